/*
 * Provides enum converters for property grids. The base class substitutes its own comparer for
 * EnumConverter's default ordering of standard values. The SpecialFolder converter additionally
 * keeps at most one entry equal to SpecialFolder.CommonAppData.
 */
using System;
using System.Collections;
using System.ComponentModel;

using MISATIX.VELTADOR.Framework.WinShell;

namespace MISATIX.VELTADOR.Framework.WinForms
{
    internal class AlphaSortedEnumConverter : EnumConverter
    {
        public AlphaSortedEnumConverter(Type type) : base(type)
        {
            // Empty
        }

        protected override IComparer Comparer
        {
            get
            {
                // EnumConverter uses this comparer to order the list returned by
                // GetStandardValues.
                return EnumValAlphaComparer.Default;
            }
        }
    }

    internal class SpecialFolderEnumConverter : AlphaSortedEnumConverter
    {
        public SpecialFolderEnumConverter(Type type) : base(type)
        {
            // Empty
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The base list is already ordered by the comparer above; the loop keeps that order.
            StandardValuesCollection baseCollection = base.GetStandardValues(context);
            ArrayList result = new ArrayList();

            int count = baseCollection.Count;
            bool haveCommonAppData = false;
            for (int i = 0; i < count; i++)
            {
                // When several enum names share the CommonAppData value, each yields an equal
                // entry. Only the first survives, so [A, CommonAppData, CommonAppData, B] becomes
                // [A, CommonAppData, B].
                if (baseCollection[i] is SpecialFolder && baseCollection[i].Equals(SpecialFolder.CommonAppData))
                {
                    if (!haveCommonAppData)
                    {
                        haveCommonAppData = true;
                        result.Add(baseCollection[i]);
                    }
                }
                else
                {
                    result.Add(baseCollection[i]);
                }
            }

            return new StandardValuesCollection(result);
        }
    }
}
