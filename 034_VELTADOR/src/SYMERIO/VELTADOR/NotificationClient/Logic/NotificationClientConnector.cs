/*
 * Wraps the service's subscribe and unsubscribe calls for one session key, each made through a
 * fresh NotificationServiceClient that is closed after success and aborted on failure. Both
 * methods reject a null key before any client is created. Both log the start and end under this
 * class's event ID, and both rethrow service failures after logging, so NotificationClientManager
 * decides what happens next.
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
            /// <summary>
            /// This event ID is also used by the logging in GetMessages, CreateSession and
            /// RemoveSession.
            /// </summary>
            private const int eventID = 20004;

            /// <summary>
            /// Returns the service's Result flag. The manager records the message ID for replay
            /// after a reconnect only when this returns true.
            /// </summary>
            internal Boolean SubscribeMessage(SessionKey sessionKey, String messageID)
            {
                Log.Current.WriteLog(
                        TraceEventType.Information,
                        eventID,
                        string.Format("{0} Start; messageID = {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, messageID));

                try
                {
                    // Guards callers that pass a key directly, such as the subscription replay in
                    // EstablishSession, not only the public manager methods.
                    if (sessionKey == null)
                    {
                        throw new Exception("Session needs to be started first.");
                    }

                    SubscribeRequest cmdArgs = new SubscribeRequest();
                    cmdArgs.Session = sessionKey;
                    cmdArgs.MessageID = messageID;

                    var notificationClient = new NotificationServiceClient();

                    var subscribed = false;
                    try
                    {
                        SubscribeResponse response = notificationClient.SubscribeMessage(cmdArgs);
                        // Close runs before Result is read, so a failure while closing lands in
                        // the catch below, aborts the client and is rethrown instead of returning
                        // a result.
                        notificationClient.Close();
                        subscribed = response.Result;
                    }
                    catch (Exception e)
                    {
                        notificationClient.Abort();
                        Log.Current.WriteLog(
                                    TraceEventType.Critical,
                                    eventID,
                                    string.Format("{0} Failed; sessionID : {1} , Reason: {2}", System.Reflection.MethodBase.GetCurrentMethod().Name, messageID, e.GetType().Name + " " + e.Message));

                        throw;
                    }
                    return subscribed;

                }
                finally
                {
                    Log.Current.WriteLog(
                        TraceEventType.Information,
                        eventID,
                        string.Format("{0} End; messageID = {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, messageID));
                }
            }
            /// <summary>
            /// Same shape as SubscribeMessage; the returned flag decides whether the manager
            /// removes the ID from its replay set.
            /// </summary>
            internal Boolean UnSubscribeMessage(SessionKey sessionKey, String messageID)
            {
                Log.Current.WriteLog(
                        TraceEventType.Information,
                        eventID,
                        string.Format("{0} Start; messageID = {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, messageID));
                try
                {
                    if (sessionKey == null)
                    {
                        throw new Exception("Session needs to be started first.");
                    }

                    UnSubscribeRequest cmdArgs = new UnSubscribeRequest();
                    cmdArgs.Session = sessionKey;
                    cmdArgs.MessageID = messageID;
                    var notificationClient = new NotificationServiceClient();
                    var unSubscribed = false;

                    try
                    {
                        UnSubscribeResponse response = notificationClient.UnSubscribeMessage(cmdArgs);
                        notificationClient.Close();
                        unSubscribed = response.Result;
                    }
                    catch (Exception e)
                    {
                        notificationClient.Abort();
                        Log.Current.WriteLog(
                                TraceEventType.Critical,
                                eventID,
                                string.Format("{0} Failed; messageID : {1} , Reason: {2}", System.Reflection.MethodBase.GetCurrentMethod().Name, messageID, e.GetType().Name + " " + e.Message));
                        throw;
                    }
                    return unSubscribed;
                }
                finally
                {
                    Log.Current.WriteLog(
                        TraceEventType.Information,
                        eventID,
                        string.Format("{0} End; messageID = {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, messageID));
                }
            }
    }
}
