/*
 * Queues a "SyncSoftware" task when this plugin's notification arrives, unless a task with that
 * name in state 0 already exists. Lookup and creation both go through TaskListManipulator, and any
 * exception is logged rather than passed to the caller.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq.Expressions;

using MISATIX.EVDATRA.BackOffice.Common;

using SYMERIO.VELTADOR.Patterns;

using NotificationInterface.Logic.Interfaces;

using MISATIX.EVDATRA.PSL.External.EF;
using MISATIX.EVDATRA.PSL.External.Manipulators;
using MISATIX.EVDATRA.PSL.External.Entities;


namespace VPDSoftwareSyncHandler
{
    /// <summary>
    /// The NotificationIdentifier metadata links this action to "SyncSoftware" notifications when
    /// the host resolves INotificationAction exports.
    /// </summary>
    [Export(typeof(INotificationAction))]
    [ExportMetadata("NotificationIdentifier", "SyncSoftware")]
    [ExportMetadata("PluginName", "VPDSoftwareSyncHandler")]

    public class VPDSoftwareSyncHandler : INotificationAction
    {
        private static TraceSource mTraceSource = new TraceSource("MISATIX.EVDATRA.PSL.Logging");

        public void Execute(byte[] NotificationArgs)
        {
            try
            {
                string mTaskName = "SyncSoftware";

                TaskListManipulator mTaskManipulator = new TaskListManipulator();
                // Only tasks of this name in state 0 count, so a repeat notification adds nothing
                // while such a task exists.
                MISATIX.EVDATRA.PSL.External.EF.Task[] tasks = mTaskManipulator.Read(new ConcreteLinqSpecification<MISATIX.EVDATRA.PSL.External.EF.Task>(l => (l.TaskName == mTaskName) && (l.State == 0)));
                // A null result and an empty array both mean no matching task.
                if (tasks == null || tasks.Length == 0)
                {
                    MISATIX.EVDATRA.PSL.External.EF.Task task = new MISATIX.EVDATRA.PSL.External.EF.Task();
                    task.SetTaskState = MISATIX.EVDATRA.PSL.External.Entities.TaskState.READY;
                    task.Priority = 3;
                    task.DateSubmitted = DateTime.Now;
                    task.TaskName = mTaskName;
                    // The returned task is kept because the log line reads its Id.
                    task = mTaskManipulator.Create(task);
                    Logger.Message(String.Format("VPDSoftwareSyncHandler: task {0} added with name {1}", task.Id, task.TaskName), mTraceSource);
                }
            }
            catch (Exception eX)
            {
                // Errors are logged only, so the caller sees no failure.
                Logger.Exception(eX, mTraceSource);
            }
        }
    }
}
