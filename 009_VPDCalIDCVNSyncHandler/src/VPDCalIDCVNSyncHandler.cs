/*
 * Queues one waiting export task named CalIDCVNExportData unless a waiting one already exists.
 * Execute ignores its argument bytes, queries the task list, creates a priority-3 task if none
 * matches, and logs its id; exceptions are logged, not rethrown.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using NotificationInterface.Logic.Interfaces;
using MISATIX.EVDATRA.BackOffice.Common;
using MISATIX.EVDATRA.PSL.External.Entities;
using MISATIX.EVDATRA.PSL.External.EF;
using MISATIX.EVDATRA.PSL.External.Manipulators;

namespace VPDCalIDCVNSyncHandler
{
    /// <summary>
    /// The metadata binds this action to the CalIDCVNExportData notification identifier.
    /// </summary>
    [Export(typeof(INotificationAction))]
    [ExportMetadata("NotificationIdentifier", "CalIDCVNExportData")]
    [ExportMetadata("PluginName", "VPDCalIDCVNSyncHandler")]
    public class VPDCalIDCVNSyncHandler : INotificationAction
    {
        private static TraceSource mTraceSource = new TraceSource("MISATIX.EVDATRA.PSL.Logging");

        public void Execute(byte[] NotificationArgs)
        {
            string mTaskName = "CalIDCVNExportData";

            try
            {
                //Add task to export calibration ID and CVN data if it is not already in the task list.
                var mTaskList = new TaskListManipulator();
                // Only Waiting tasks match, so a running or finished task of this name does not
                // block a new one.
                Task[] mTasks = mTaskList.Read(new ConcreteLinqSpecification<Task>(t =>
                    t.TaskName == mTaskName &&
                    t.State == (long)TaskState.Waiting));
                // A null result is handled the same as an empty array.
                if (mTasks == null || mTasks.Length == 0)
                {
                    Task mNewTask = new Task();
                    mNewTask.SetTaskState = TaskState.Waiting;
                    mNewTask.Priority = 3;
                    mNewTask.DateSubmitted = System.DateTime.Now;
                    mNewTask.TaskName = mTaskName;
                    // The value returned by Create is kept so that the logged Id is the one
                    // assigned on creation.
                    mNewTask = mTaskList.Create(mNewTask);
                    Logger.Message(string.Format(
                        "VPDCalIDCVNSyncHandler: task {0} added with name {1}",
                        mNewTask.Id, mNewTask.TaskName), mTraceSource);
                }
            }
            catch (Exception e)
            {
                // The caller never sees a failure.
                Logger.Exception(e, mTraceSource);
            }
        }
    }
}
