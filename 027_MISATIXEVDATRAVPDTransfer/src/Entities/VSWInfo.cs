/*
 * Holds an export start and end date with a list of software file strings; the constructor creates
 * an empty list, so entries can be added without a null check.
 */
using System;
using System.Collections.Generic;

namespace MISATIX.EVDATRA.VPDTransfer.Entities
{
    [Serializable]
    public class VSWInfo
    {
        public DateTime ExportStartDate { set; get; }
        public DateTime ExportEndDate { set; get; }
        public List<string> SoftwareFileList { set; get; }
        
        public VSWInfo()
        {
            SoftwareFileList = new List<string>();
        }
    }
}
