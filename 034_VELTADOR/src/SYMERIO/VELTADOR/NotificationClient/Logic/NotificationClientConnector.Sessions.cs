/*
 * Opens and removes service sessions, each call on its own NotificationServiceClient, logging the
 * start and end with the session identifier. CreateSession turns any failure into
 * ClientSessionException, the one type that EstablishSession may retry. RemoveSession only logs a
 * failure and aborts the client, then returns normally so that shutdown in NotificationListen can
 * finish.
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
        /// An empty sessionID is replaced with a new GUID before the request, so every call that
        /// uses the default gets a distinct identifier. A null sessionID is not equal to
        /// string.Empty, so it is sent as null.
        /// </summary>
        internal SessionKey CreateSession(string sessionID = "")
        {
            Log.Current.WriteLog(
                        TraceEventType.Information,
                        eventID,
                        string.Format("{0} Start; SessionID: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, sessionID));
            SessionKey result = null;

            try
            {
                var notificationClient = new NotificationServiceClient();
                if (sessionID == string.Empty)
                {
                    sessionID = Guid.NewGuid().ToString();
                }

                try
                {
                    var createSessionCmd = new CreateSessionRequest();
                    createSessionCmd.Identifier = sessionID;

                    CreateSessionResponse rst = notificationClient.CreateSession(createSessionCmd);
                    result = rst.SessionKey;
                    // Close is inside the try, so a failure while closing also ends up as
                    // ClientSessionException.
                    notificationClient.Close();
                }
                catch (Exception e)
                {
                    notificationClient.Abort();
                    Log.Current.WriteLog(
                                TraceEventType.Critical,
                                eventID,
                                string.Format("{0} Failed; sessionID : {1} , Reason: {2}", System.Reflection.MethodBase.GetCurrentMethod().Name, sessionID, e.GetType().Name + " " + e.Message));

                    // Wrapping keeps the original error as InnerException and gives callers a
                    // single type to catch.
                    throw new ClientSessionException("Session could not be created", e);
                }
                return result;
            }
            finally
            {
                Log.Current.WriteLog(
                    TraceEventType.Information,
                    eventID,
                    string.Format("{0} End; SessionID: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, sessionID));
            }
        }
        /// <summary>
        /// A failed removal is logged and the client is aborted, but nothing is rethrown, so the
        /// call returns the same way it does on success.
        /// </summary>
        internal void RemoveSession(SessionKey sessionKey)
        {
            Log.Current.WriteLog(
                        TraceEventType.Information,
                        eventID,
                        string.Format("{0} Start", System.Reflection.MethodBase.GetCurrentMethod().Name));

            try
            {
                var notificationClient = new NotificationServiceClient();
                try
                {
                    var cmdArgs = new RemoveSessionRequest();
                    cmdArgs.Session = sessionKey;
                    notificationClient.RemoveSession(cmdArgs);
                    notificationClient.Close();
                }
                catch (Exception e)
                {
                    Log.Current.WriteLog(
                                TraceEventType.Critical,
                                eventID,
                                string.Format("{0} Failed; Reason: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.GetType().Name + " " + e.Message));

                    notificationClient.Abort();
                }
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
