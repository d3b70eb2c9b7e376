/*
 * Fetches the pending messages for one session with a single GetUpdates call on a fresh
 * NotificationServiceClient, logging the start and end. A failure aborts the client, is logged as
 * critical and is rethrown unchanged. NotificationListen then sorts it by type into a pause, a
 * reconnect or a stop.
 */
using SYMERIO.Veltador.ApplicationBlocks.Logging;
using SYMERIO.VELTADOR.NotificationClient.Logic.Exceptions;
using SYMERIO.VELTADOR.NotificationService.Contracts;
using System;
using System.Diagnostics;

namespace SYMERIO.VELTADOR.NotificationClient.Logic
{
    public partial class NotificationClientConnector
    {
            internal Message[] GetMessages(SessionKey sessionKey)
            {
                Log.Current.WriteLog(
                        TraceEventType.Information,
                        eventID,
                        string.Format("{0} Start", System.Reflection.MethodBase.GetCurrentMethod().Name));
                try
                {
                    var notificationClient = new NotificationServiceClient();

                    var cmdArgs = new GetUpdatesRequest();
                    cmdArgs.Session = sessionKey;

                    GetUpdatesResponse response = new GetUpdatesResponse();
                    try
                    {
                        response = notificationClient.GetUpdates(cmdArgs);
                    }
                    catch (Exception e)
                    {
                        notificationClient.Abort();
                        Log.Current.WriteLog(
                                    TraceEventType.Critical,
                                    eventID,
                                    string.Format("{0} Failed; Reason: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.GetType().Name + " " + e.Message));
                        // A bare throw keeps the original exception type, and the catch order in
                        // NotificationListen depends on that type.
                        throw;
                    }
                    finally
                    {
                        notificationClient.Close();
                    }
                    // Reached only when GetUpdates returned, so this is the service's own reply
                    // and not the placeholder response created above.
                    return response.Messages;
                }
                finally
                {
                    Log.Current.WriteLog(
                        TraceEventType.Information,
                        eventID,
                        string.Format("{0} End", System.Reflection.MethodBase.GetCurrentMethod().Name));
                }
            }
    }
}
