/*
 * Looks up a named Instance description in the dictionary given at construction and hands it to
 * Instancing, so each Create call builds a new object.
 */
using System;
using System.Collections.Generic;

namespace SYMERIO.VELTADOR.ApplicationBlocks.DependencyInjection {
	public class ObjectFactory {
		private Dictionary<string, Instance> mInstances;

		public ObjectFactory(Dictionary<string, Instance> instances) {
			if( instances == null ) {
				throw new ArgumentNullException("instances");
			}

			mInstances = instances;
		}

		public T Create<T>(string id) {
			Instance instance;
			if( false == mInstances.TryGetValue(id, out instance) ) {
				throw new ArgumentOutOfRangeException("id");
			}

			return Instancing.CreateInstance<T>(instance);
		}
	}
}
