/*
 * Sorts objects alphabetically by their ToString text, compared with the invariant culture, so the
 * order does not depend on the machine's culture.
 */
using System.Collections;
using System.Globalization;

namespace MISATIX.VELTADOR.Framework.WinForms {
	/* Performs alphabetical comparison for the enumerated values */

	internal class EnumValAlphaComparer : IComparer {
		CompareInfo compareInfo;
		static EnumValAlphaComparer defaultInstance;

		/// <summary>
		/// A shared instance is built once here and returned by Default.
		/// </summary>
		static EnumValAlphaComparer() {
			defaultInstance = new EnumValAlphaComparer();
		}

		public EnumValAlphaComparer() : base() {
			compareInfo = CultureInfo.InvariantCulture.CompareInfo;
		}

		public int Compare(object object1, object object2) {
			// A null argument throws from ToString.
			return compareInfo.Compare(object1.ToString(), object2.ToString());
		}

		public static EnumValAlphaComparer Default {
			get { return defaultInstance; }
		}
	}
}
