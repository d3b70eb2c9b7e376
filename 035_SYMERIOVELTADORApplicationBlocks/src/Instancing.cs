/*
 * Builds objects by reflection from Instance descriptions. The Instance overload either calls a
 * static parse method on a string value, or builds each parameter recursively and then picks a
 * constructor by the declared argument types. The other overloads do the member lookup, the
 * invocation and the type checks, and throw TypeLoadException when no member matches or the result
 * is not a T.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SYMERIO.VELTADOR.ApplicationBlocks.DependencyInjection {
	public class Instancing {
		public static T CreateInstance<T>(Instance instance) {
			// A non-empty ParseMethod takes precedence over any Parameters; when ParseClass is
			// null the method is looked up on Type itself.
			if( instance.ParseMethod != null && instance.ParseMethod.Length > 0 ) {
				return CreateInstance<T>(instance.ParseClass != null ? instance.ParseClass : instance.Type, instance.ParseMethod, instance.Value);
			} else {
				List<Type> argTypes = new List<Type>();
				List<object> args = new List<object>();

				foreach( Instance parameter in instance.Parameters ) {
					// Declared parameter types, not the runtime types of the built arguments, are
					// what select the constructor overload.
					argTypes.Add(Type.GetType(parameter.Type, true));
					// Arguments are built with T as object, so their own type check always passes
					// and a null from ParseNull is allowed.
					args.Add(CreateInstance<object>(parameter));
				}

				return CreateInstance<T>(instance.Type, argTypes.ToArray(), args.ToArray());
			}
		}

		public static T CreateInstance<T>(string type, params object[] args) {
			List<Type> argTypes = new List<Type>(args.Length);

			foreach( object arg in args ) {
				// Each argument's runtime type is used, so a null argument cannot go through this
				// overload.
				argTypes.Add(arg.GetType());
			}

			return CreateInstance<T>(type, argTypes.ToArray(), args);
		}

		public static T CreateInstance<T>(string type, Type[] argTypes, object[] args) {
			int argTypesCount = (argTypes != null ? argTypes.Length : 0);
			int argsCount = (args != null ? args.Length : 0);
			// Mismatched lengths are rejected before any type is loaded.
			if( argTypesCount != argsCount ) {
				throw new ArgumentException("Arguments argTypes and args differ in length.");
			}

			Type t = Type.GetType(type, true);
			// Both public and non-public instance constructors are considered.
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, argTypes, null);

			if( ctor == null ) {
				throw new TypeLoadException(string.Format("Cannot find appropriate constructor for type <{0}>", type));
			}

			object rc = ctor.Invoke(args);

			if( rc == null ) {
				throw new TypeLoadException(string.Format("Unable to instance object for type <{0}>", type));
			}

			if( !( rc is T ) ) {
				throw new TypeLoadException(string.Format("Instance is not of expected type <{0},{1}>", typeof ( T ).ToString(), type));
			}

			return (T)rc;
		}

		public static T CreateInstance<T>(string type, string parseMethod, string value) {
			Type t = Type.GetType(type, true);
			Type[] argTypes = new Type[] { typeof( string ) };
			MethodInfo method = t.GetMethod(parseMethod, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, argTypes, null);

			if( method == null ) {
				throw new TypeLoadException(string.Format("Cannot find appropriate static method <{0}> for type <{1}>", parseMethod, type));
			}

			object rc = method.Invoke(null, new object[] { value });

			// A null result is accepted only when T is a class or a Nullable type; for example,
			// ParseNull feeding an int target throws here.
			if( rc == null && !typeof ( T ).IsClass && Nullable.GetUnderlyingType(typeof ( T )) == null ) {
				throw new TypeLoadException(string.Format("Instance is not nullable <{0}>", typeof ( T ).ToString(), type));
			}

			if( null != rc && !( rc is T ) ) {
				throw new TypeLoadException(string.Format("Instance is not of expected type <{0},{1}>", typeof ( T ).ToString(), type));
			}

			return (T)rc;
		}
	}
}
