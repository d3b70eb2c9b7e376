/*
 * Connects a notification client to a notification handler. StartNotificationClient creates both
 * engines, attaches the client's events and starts listening under the configured hardware ID. On
 * each session start, the subscription section is read again, the external-to-internal ID map is
 * rebuilt, and each configured NotificationID is subscribed. Each received notification has its
 * identifier translated through that map, falling back to the original ID, and is then passed to
 * the handler with its payload. StopNotificationClient uses the client created by
 * StartNotificationClient, so it must be called after it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using SYMERIO.Veltador.ApplicationBlocks.Logging;
using SYMERIO.VELTADOR.NotificationClient.Logic;
using SYMERIO.VELTADOR.NotificationHandler.Logic;
using PSLNotificationController.Configuration;

namespace PSLNotificationController
{
    public class PSLNotificationController
    {
        /// <summary>
        /// Rebuilt on every session start and read by the reception handler for each notification;
        /// keys are external IDs and values are internal IDs.
        /// </summary>
        private readonly Dictionary<string, string> _externalToInternalNotificationIdMapping = new Dictionary<string, string>();

        private NotificationHandlerManager notificationHandler;

        private NotificationClientManager notificationManager;
        /// <summary>
        /// Event ID attached to every log entry this class writes.
        /// </summary>
        private const int eventID = 20005;

        /// <summary>
        /// Starts the Notification Client.
        /// </summary>
        public void StartNotificationClient()
        {
            // The outer try/finally only guarantees the End log entry; exceptions from creating
            // the engines or reading settings still reach the caller, while a
            // StartNotificationListener failure is caught below.
            try
            {
                Log.Current.WriteLog(TraceEventType.Information, eventID, $@"{MethodBase.GetCurrentMethod().Name} Start");
                //create the notification client engine
                notificationManager = NotificationClientManager.CreateNotificationClientEngine();
                //create the notification message handler engine
                notificationHandler = NotificationHandlerManager.CreateNotificationHandlerEngine(ConfigurationManager.AppSettings.Get("AddInPath"));
                //read the hardwareID from the config file
                string hardwareID = ConfigurationManager.AppSettings.Get("HardwareId");
                //register to the notification reception event
                notificationManager.NotificationReceived += NotificationManager_NotificationReceived;

                // Handlers are attached before the listener starts so that session and reception
                // events raised once listening begins reach this class.
                notificationManager.ClientSessionStarted +=
                    notificationManager_ClientSessionStarted;
                notificationManager.ClientSessionStopped +=
                    notificationManager_ClientSessionStopped;

                //start the notification client 
                try
                {
                    // A failure here is logged as Critical and not rethrown; the engines and
                    // handlers set up above stay in place.
                    notificationManager.StartNotificationListener(hardwareID, true);
                }
                catch (Exception ex)
                {
                    Log.Current.WriteLog(TraceEventType.Critical, eventID, $@"{MethodBase.GetCurrentMethod().Name} Failed. Reason: {ex.Message}");
                }
            }
            finally
            {
                Log.Current.WriteLog(TraceEventType.Information, eventID, $@"{MethodBase.GetCurrentMethod().Name} End");
            }
        }

        private void notificationManager_ClientSessionStopped(object sender, ClientTerminatedEventArgs e)
        {
            // Only a SessionFault termination is logged; other termination codes produce no entry.
            if (e.TerminationCode == ClientTerminatedEventArgs.eTerminationCode.SessionFault)
            {
                Log.Current.WriteLog(TraceEventType.Critical, eventID, $@"{MethodBase.GetCurrentMethod().Name} Notification Session faulted. Reason: {e.TerminationReason}");
            }
        }

        private void notificationManager_ClientSessionStarted(object sender, EventArgs e)
        {
            // The as cast yields null when the section is absent or of another type, and both
            // helpers below treat null as having no subscriptions.
            SubscriptionConfigSection subscriptions =
                    ConfigurationManager.GetSection(
                            "MISATIX.EVDATRA.PSL.NotificationService/Subscriptions") as
                        SubscriptionConfigSection;

            // Clearing first drops mappings from an earlier session that the current configuration
            // no longer lists.
            _externalToInternalNotificationIdMapping.Clear();

            AddExternalToInternalNotificationIdMappingEntries(subscriptions, _externalToInternalNotificationIdMapping);

            RegisterSubscriptions(subscriptions);
        }

        private void AddExternalToInternalNotificationIdMappingEntries(SubscriptionConfigSection subscriptions, IDictionary<string, string> mapping)
        {
            // Indexer assignment rather than Add means a repeated external ID keeps the last
            // internal ID instead of throwing.
            foreach (var keyValuePair in GenerateExternalToInternalNotificationIdMappingEntries(subscriptions))
            {
                mapping[keyValuePair.Key] = keyValuePair.Value;
            }
        }

        private IEnumerable<KeyValuePair<string, string>> GenerateExternalToInternalNotificationIdMappingEntries(SubscriptionConfigSection subscriptions)
        {
            // A null section yields an empty sequence, which leaves the map empty.
            if (subscriptions != null)
            {
                foreach (SubscriptionConfigElement subscription in subscriptions.Subscriptions)
                {
                    yield return new KeyValuePair<string, string>(subscription.NotificationID,subscription.InternalNotificationID);
                }
            }
        }

        /// <summary>
        /// Subscribes each configured NotificationID in order. An exception from SubscribeMessage
        /// ends the loop, which leaves later entries unsubscribed, and it propagates after the End
        /// log entry.
        /// </summary>
        private void RegisterSubscriptions(SubscriptionConfigSection subscriptions)
        {
            Log.Current.WriteLog(TraceEventType.Information, eventID, $@"{MethodBase.GetCurrentMethod().Name} Start");
            try
            {
                if (subscriptions != null)
                {
                    //subscribe to all notifications specified
                    foreach (SubscriptionConfigElement subscription in
                        subscriptions.Subscriptions)
                    {
                        //subscribe to the required notification
                        notificationManager.SubscribeMessage(subscription.NotificationID);
                        Log.Current.WriteLog(TraceEventType.Information, eventID, $@"{MethodBase.GetCurrentMethod().Name} Subscribed to notification : {subscription.NotificationID}.");
                    }
                }
                else
                {
                    Log.Current.WriteLog(TraceEventType.Information, eventID, $@"{MethodBase.GetCurrentMethod().Name} No Subscriptions found.");
                }
            }
            finally
            {
                Log.Current.WriteLog(TraceEventType.Information, eventID, $@"{MethodBase.GetCurrentMethod().Name} End");
            }
        }

        /// <summary>
        /// For example, with an entry NotificationID "A" and InternalNotificationID "B", an
        /// incoming identifier "A" reaches the handler as "B", while an unlisted "C" reaches it as
        /// "C".
        /// </summary>
        private void NotificationManager_NotificationReceived(object sender, NotificationReceivedEventArgs e)
        {
            var externalNotificationId = e.Identifier;
            var internalNotificationId = TranslateExternalNotificationIdToInternal(externalNotificationId);
            //handle the notification reception
            notificationHandler.HandleNotification(internalNotificationId, e.Payload);
        }

        private string TranslateExternalNotificationIdToInternal(string externalNotificationId)
        {
            string internalNotificationId;
            // The lookup is case-sensitive because the dictionary uses the default string
            // comparer, and a null identifier makes TryGetValue throw.
            if (_externalToInternalNotificationIdMapping.TryGetValue(externalNotificationId, out internalNotificationId))
            {
                Log.Current.WriteLog(TraceEventType.Information, eventID, $@"{MethodBase.GetCurrentMethod().Name} External notification ID '{externalNotificationId}' translated to internal notification ID '{internalNotificationId}'.");
                return internalNotificationId;
            }

            // Unmapped IDs are returned unchanged, so notifications without a configured entry
            // still reach the handler.
            Log.Current.WriteLog(TraceEventType.Information, eventID, $@"{MethodBase.GetCurrentMethod().Name} External notification ID '{externalNotificationId}' has no internal notification ID. Keep using external notification ID as internal notification ID.");
            return externalNotificationId;
        }


        /// <summary>
        /// Stops the Notification Client.
        /// </summary>
        public async Task StopNotificationClient()
        {
            //stop the notification client 
            await notificationManager.StopNotificationClientSession();
            //dereference the notification reception event
            notificationManager.NotificationReceived -= NotificationManager_NotificationReceived;
            // Handlers are removed only after the session stop completes, so events raised while
            // it ends are still handled, and if the stop throws they stay attached.
            notificationManager.ClientSessionStarted -=
                notificationManager_ClientSessionStarted;
            notificationManager.ClientSessionStopped -=
                notificationManager_ClientSessionStopped;
        }
    }
}
