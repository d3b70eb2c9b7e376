using System;
using MISATIX.EVDATRA.PSL.External.Entities;

namespace MISATIX.EVDATRA.PSL.External.EF
{
    /// <summary>
    /// A task of the PSL task list.
    /// </summary>
    public class Task
    {
        public long Id { get; set; }
        public string TaskName { get; set; }
        public long State { get; set; }
        public long Priority { get; set; }
        public DateTime DateSubmitted { get; set; }

        public TaskState SetTaskState
        {
            set { State = (long)value; }
        }
    }
}
