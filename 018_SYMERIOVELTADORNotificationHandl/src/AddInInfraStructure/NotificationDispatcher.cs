/*
 * Dispatches notifications to add-in actions that a MEF container discovers when it composes this
 * exported dispatcher. HandleNotification runs every action whose metadata identifier matches the
 * incoming one, and NotificationAddins reports the distinct identifiers that are available. Both
 * methods need the import below to be filled first, so composition has to happen before either is
 * called.
 */
using NotificationInterface.Logic.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Reflection;
using SYMERIO.Veltador.ApplicationBlocks.Logging;
using SYMERIO.VELTADOR.NotificationHandler.Logic.Interfaces;

namespace SYMERIO.VELTADOR.NotificationHandler.Logic.AddInInfraStructure
{
    /// <summary>
    /// Export a method to be used in NotificationHandlerEngine class and implements the  HandleNotification and
    /// NotificationAddins methods defined in INotificationDispatcher Interface
    /// </summary>
    [Export(typeof(INotificationDispatcher))]
    public class NotificationDispatcher: INotificationDispatcher
    {
        private const Int32 eventID = 20002;

        /// <summary>
        /// Filled only by MEF composition with one entry per exported INotificationAction. Lazy
        /// means each action object is created only when its Value is first read.
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<INotificationAction, INotificationMetaData>> operations;

        public void HandleNotification(string NotificationIdentifier, byte[] NotificationArgs)
        {
            Log.Current.WriteLog(TraceEventType.Information, eventID,
              string.Format("{0} Start; NotificationIdentifier = {1}",
              MethodBase.GetCurrentMethod().Name, NotificationIdentifier));

            try
            {
                foreach (Lazy<INotificationAction, INotificationMetaData> op in operations)
                {
                    // string.Equals(string) is ordinal and case-sensitive, so "Alarm" does not
                    // match "alarm".
                    if (op.Metadata.NotificationIdentifier.Equals(NotificationIdentifier))
                    {
                        try
                        {
                            Log.Current.WriteLog(TraceEventType.Information, eventID,
                                 string.Format("{0} Plugin Called; NotificationID : {1} ",
                                 op.Metadata.PluginName, NotificationIdentifier));
                            // Reading Value can construct the plugin, so a constructor failure is
                            // caught by the handler below, just like a failure in Execute.
                            op.Value.Execute(NotificationArgs);
                        }
                        catch (Exception ex)
                        {
                            // The failure is logged and not rethrown, so the remaining matching
                            // plugins still run.
                            Log.Current.WriteLog(TraceEventType.Critical, eventID,
                            string.Format("{0} Plugin Failed; NotificationID : {1}, Reason: {2}",
                            op.Metadata.PluginName, NotificationIdentifier, ex.Message));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Current.WriteLog(TraceEventType.Critical, eventID,
                 string.Format("{0} Failed; NotificationID : {1}, Reason: {2}",
                 MethodBase.GetCurrentMethod().Name, NotificationIdentifier, ex.Message));
                // Only failures outside a single plugin's call reach this point, and they go back
                // to the caller.
                throw;
            }
            finally
            {
                Log.Current.WriteLog(TraceEventType.Information, eventID,
               string.Format("{0} End; NotificationID : {1} ",
               MethodBase.GetCurrentMethod().Name, NotificationIdentifier));
            }
        }

        /// <summary>
        /// Fetches the loaded addins to the NotificationHandlerEngine
        /// </summary>
        /// <returns></returns>
        public List<string> NotificationAddins()
        {
            List<string> notificationAddins = new List<string>();
            foreach (Lazy<INotificationAction, INotificationMetaData> op in operations)
            {
                // This keeps the list distinct in first-seen order, so identifiers A, B, A give
                // [A, B].
                if (!notificationAddins.Contains(op.Metadata.NotificationIdentifier))
                {
                    notificationAddins.Add(op.Metadata.NotificationIdentifier);
                }
            }
            return notificationAddins;
        }
    }
}
