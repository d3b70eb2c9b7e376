/*
 * Cloneable contract pairing a module id with a component group and a parts class, each readable
 * and settable.
 */
using System;

namespace BridgeBase.Interfaces
{
    public interface ITechnicalData : ICloneable
    {
        string GetModuleId();
        string GetComponentGroup();
        string GetPartsClass();
        void SetModuleId(string id);
        void SetComponentGroup(string cmp);
        void SetPartsClass(string pcl);
    }
}
