/*
 * Holds an export start and end date with a list of configuration strings; the constructor creates
 * an empty list, so entries can be added without a null check.
 */
using System;
using System.Collections.Generic;

namespace MISATIX.EVDATRA.VPDTransfer.Entities
{
    [Serializable]
    public class VCDInfo
    {
        public DateTime ExportStartDate { set; get; }
        public DateTime ExportEndDate { set; get; }
        public List<string> ConfigurationList { set; get; }
        
        public VCDInfo()
        {
            ConfigurationList = new List<string>();
        }
    }
}
