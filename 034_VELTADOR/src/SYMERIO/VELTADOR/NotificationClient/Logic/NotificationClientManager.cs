/*
 * Runs a single shared notification client. StartNotificationListener launches NotificationListen
 * on a background task, which obtains a session through EstablishSession and then polls the
 * service in a loop, raising NotificationReceived for each message. IDs subscribed through
 * SubscribeMessage are kept in _subscriptions so that EstablishSession can replay them whenever it
 * obtains a new session key. The flags _started and _cancel are shared between the caller's thread
 * and the listener task: StopNotificationClientSession sets _cancel, then waits for the listener
 * to remove its session and clear _started. Transport errors pause the loop for ten seconds, while
 * any other exception faults the task, and the task's continuation resets state and raises
 * ClientSessionStopped with the error text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SYMERIO.Veltador.ApplicationBlocks.Logging;
using SYMERIO.VELTADOR.NotificationClient.Logic.Exceptions;
using SYMERIO.VELTADOR.NotificationService.Contracts;
using MS = System.Runtime.Serialization;

namespace SYMERIO.VELTADOR.NotificationClient.Logic
{
    /// <summary>
    /// Tells handlers why a session ended. RaiseClientSessionStopped fills it with either
    /// SessionClosedNormal and an empty reason, or SessionFault and the error text.
    /// </summary>
    public class ClientTerminatedEventArgs : EventArgs
    {
        #region Instance Data Members
        private String _TerminationReason;
        private eTerminationCode _TerminationCode;
        #endregion // Instance Data Members

        #region Public Enums
        public enum eTerminationCode
        {
            SessionClosedNormal,
            SessionFault,
            GeneralFault
        }
        #endregion // Public Enums

        #region Constructors
        public ClientTerminatedEventArgs(
            eTerminationCode terminationCode,
            String terminationReason)
        {
            _TerminationReason = terminationReason;
            _TerminationCode = terminationCode;
        }
        #endregion // Constructors

        #region Properties
        public String TerminationReason
        {
            get { return _TerminationReason; }
        }
        public eTerminationCode TerminationCode
        {
            get { return _TerminationCode; }
        }
        #endregion // Properties
    }

    /// <summary>
    /// The constructor is private, so instances come only from CreateNotificationClientEngine.
    /// Message and session-start events are raised on the listener task's thread, not on the
    /// caller's thread.
    /// </summary>
    public class NotificationClientManager
    {
        // Event IDs for logging
        private const int eventID = 20003;

        /// <summary>
        /// These locks are static. The first guards creation of the shared instance; the other two
        /// serialize EstablishSession and NotificationListen.
        /// </summary>
        private static object createSessionLock = new object();
        private static object establishSessionLock = new object();
        private static object listenLock = new object();

        public delegate void ClientSessionStartedEventHandler(
            object sender,
            EventArgs e);

        public delegate void ClientSessionStoppedEventHandler(
            object sender,
            ClientTerminatedEventArgs e);

        public delegate void NotificationReceivedEventHandler(
            object sender,
            NotificationReceivedEventArgs e);

        public event ClientSessionStartedEventHandler ClientSessionStarted;
        public event ClientSessionStoppedEventHandler ClientSessionStopped;
        public event NotificationReceivedEventHandler NotificationReceived;
        
        /// <summary>
        /// Stays null until EstablishSession creates a session. SubscribeMessage and
        /// UnSubscribeMessage refuse to run while it is null, and the faulted-task continuation
        /// sets it back to null.
        /// </summary>
        private SessionKey _sessionKey;
        private static NotificationClientManager _current;
        
        private bool _autoReconnect;
        /// <summary>
        /// Passed to CreateSession on every connect and reconnect; when it is empty, each
        /// connection gets a fresh GUID identifier.
        /// </summary>
        private string _sessionID;
        /// <summary>
        /// Holds message IDs the service has confirmed. It is locked because callers change it
        /// while the listener task replays it. It is recreated on every start, so a restart forgets
        /// earlier subscriptions.
        /// </summary>
        private HashSet<string> _subscriptions;
        /// <summary>
        /// Set by HandleStopTask and read by the listen loop and by the reconnect back-off, so a
        /// running service call or pause finishes before the flag is seen.
        /// </summary>
        private bool _cancel;
        /// <summary>
        /// True from StartNotificationListener until the listen loop has removed its session or the
        /// task has faulted; HandleStopTask polls it.
        /// </summary>
        private bool _started;

        private NotificationClientManager()
        {
        }

        /// <summary>
        /// Creates the shared instance on the first call, under createSessionLock; later calls
        /// return that same instance, so all callers share one listener and one subscription set.
        /// </summary>
        public static NotificationClientManager CreateNotificationClientEngine()
        {
            lock (createSessionLock)
            {
                if (_current == null)
                {
                    _current = new NotificationClientManager();
                }
            }
            return _current;
        }
        /// <summary>
        /// A call made while the listener is already started does nothing, and its sessionID and
        /// autoReconnect values are ignored.
        /// </summary>
        public void StartNotificationListener(string sessionID= "", bool autoReconnect = false)
        {
            Log.Current.WriteLog(
                   TraceEventType.Information,
                   eventID,
                   string.Format("{0} Start; sessionID = {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, sessionID));

            try
            {
                if (!_started)
                {
                    _sessionID = sessionID;
                    _autoReconnect = autoReconnect;
                    _cancel = false;
                    _started = true;
                    _subscriptions = new HashSet<string>();

                    // Listening runs on a thread-pool task. The continuation below runs only if
                    // NotificationListen throws, so a requested stop is reported by HandleStopTask
                    // instead.
                    Task.Run(() =>
                {
                    NotificationListen();
                }).ContinueWith((t) =>
                {
                    StringBuilder message = new StringBuilder();
                    // Returning true marks every inner exception as handled; their messages are
                    // joined one per line to form the stop reason.
                    t.Exception.Handle((ex) =>
                    {
                        message.Append(ex.Message);
                        message.Append(Environment.NewLine);

                        Log.Current.WriteLog(
                                TraceEventType.Critical,
                                eventID,
                                string.Format("{0} Failed; sessionID : {1} , Reason: {2}", System.Reflection.MethodBase.GetCurrentMethod().Name, sessionID, ex.GetType().Name + " " + ex.Message));
                        return true;
                    });
                    // Clearing _started releases a waiting HandleStopTask and allows a later
                    // restart. The message is non-empty, so RaiseClientSessionStopped reports
                    // SessionFault.
                    _started = false;
                    _sessionKey = null;
                    RaiseClientSessionStopped(message.ToString());
                }, TaskContinuationOptions.OnlyOnFaulted);
                }
            }
            finally
            {
                Log.Current.WriteLog(
                    TraceEventType.Information,
                    eventID,
                    string.Format("{0} End; sessionID = {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, sessionID));
            }      
        }
        
        /// <summary>
        /// Forwards the request to the service with the current session key. The ID is recorded
        /// only when the service returns true, so that EstablishSession subscribes it again after a
        /// reconnect. Service errors are logged and rethrown.
        /// </summary>
        public bool SubscribeMessage(string messageID)
        {
            Log.Current.WriteLog(
                   TraceEventType.Information,
                   eventID,
                   string.Format("{0} Start; messageID = {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, messageID));
            try
            {
                // The key is set only after EstablishSession has created a session, and
                // _subscriptions exists by then because StartNotificationListener creates it
                // before the task runs.
                if(_sessionKey == null)
                {
                    throw new Exception("Session needs to be started first.");
                }
                var subscribed = false;
                var cnc = new NotificationClientConnector();
                try
                {
                    subscribed = cnc.SubscribeMessage(_sessionKey, messageID);
                    if (subscribed)
                    {
                        // Adding an ID that is already present leaves the set unchanged, so a
                        // repeated subscription is replayed only once.
                        lock (_subscriptions) { _subscriptions.Add(messageID); }
                    }
                }
                catch (Exception e)
                {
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
        /// Mirrors SubscribeMessage. The ID leaves _subscriptions only when the service confirms,
        /// so after a failed unsubscribe the ID is still replayed on reconnect.
        /// </summary>
        public bool UnSubscribeMessage(string messageID)
        {
            Log.Current.WriteLog(
                    TraceEventType.Information,
                    eventID,
                    string.Format("{0} Start; messageID = {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, messageID));
            try
            {

                if (_sessionKey == null)
                {
                    throw new Exception("Session needs to be started first.");
                }
            
                var nClientConnector = new NotificationClientConnector();
                var unSubscribed = false;

                try
                {
                    unSubscribed = nClientConnector.UnSubscribeMessage(_sessionKey, messageID);
                    if (unSubscribed)
                    {
                        lock (_subscriptions) { _subscriptions.Remove(messageID); }
                    }
                }
                catch (Exception e)
                {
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
        /// <summary>
        /// Returns HandleStopTask's task without awaiting it. The End log here is written once that
        /// task first yields, which can happen before the stop completes.
        /// </summary>
        public Task StopNotificationClientSession()
        {
            Log.Current.WriteLog(
                   TraceEventType.Information,
                   eventID,
                   string.Format("{0} Start", System.Reflection.MethodBase.GetCurrentMethod().Name));
            try
            {
                return HandleStopTask();
            }
            finally
            {
                Log.Current.WriteLog(
                    TraceEventType.Information,
                    eventID,
                    string.Format("{0} End", System.Reflection.MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Requests cancellation, polls _started every 50 ms until the listener clears it, then
        /// raises ClientSessionStopped as SessionClosedNormal. If the listener is not running, the
        /// event is raised at once.
        /// </summary>
        private async Task HandleStopTask()
        {
            Log.Current.WriteLog(
                    TraceEventType.Information,
                    eventID,
                    string.Format("{0} Start", System.Reflection.MethodBase.GetCurrentMethod().Name));
            try
            {
                if (_started)
                {
                    _cancel = true;
                }
                // The listen loop sees _cancel only between passes or between one-second back-off
                // steps, so this wait can span a running service call and a pending 10 s pause.
                while (_started)
                {
                    await Task.Delay(50);
                }
                RaiseClientSessionStopped();
            }
            finally
            {
                Log.Current.WriteLog(
                    TraceEventType.Information,
                    eventID,
                    string.Format("{0} End", System.Reflection.MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// An empty message means a normal close. Any other value, including null, is reported as
        /// SessionFault carrying that text.
        /// </summary>
        public void RaiseClientSessionStopped(string message = "")
        {
            if (message == string.Empty)
            {
                OnClientSessionStopped(
                    new ClientTerminatedEventArgs(
                        ClientTerminatedEventArgs.eTerminationCode.SessionClosedNormal, ""));
            }
            else
            {
                OnClientSessionStopped(
                    new ClientTerminatedEventArgs(
                        ClientTerminatedEventArgs.eTerminationCode.SessionFault, message));
            }
        }
        /// <summary>
        /// Passes null rather than EventArgs.Empty, so handlers receive a null e.
        /// </summary>
        public void RaiseClientSessionStarted()
        {
            OnClientSessionStarted(null);
        }
        /// <summary>
        /// Copies the service message's Identifier and Payload into the event data. If a handler
        /// throws, the exception reaches the general catch in NotificationListen and ends the
        /// listener.
        /// </summary>
        private void MessageReceived(Message message)
        {
            Log.Current.WriteLog(
                    TraceEventType.Information,
                    eventID,
                    string.Format("{0} Start; MessageID: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, message.Identifier));
            try
            {
                OnNotificationReceived(
                    new NotificationReceivedEventArgs(message.Identifier, message.Payload));
            }
            finally
            {
                Log.Current.WriteLog(
                    TraceEventType.Information,
                    eventID,
                    string.Format("{0} End; MessageID: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, message.Identifier));
            }
            
        }
        /// <summary>
        /// Handlers run synchronously on the listener task, so a slow handler delays the next poll.
        /// </summary>
        protected virtual void OnNotificationReceived(NotificationReceivedEventArgs e)
        {
            if (NotificationReceived != null)
            {
                NotificationReceived(this, e);
            }
        }
        protected virtual void OnClientSessionStopped(ClientTerminatedEventArgs e)
        {
            if (ClientSessionStopped != null)
            {
                ClientSessionStopped(this, e);
            }
        }
        protected virtual void OnClientSessionStarted(EventArgs e)
        {
            if (ClientSessionStarted != null)
            {
                ClientSessionStarted(this, e);
            }
        }
        
        //Establish session after (re)connecting to service
        private void EstablishSession()
        {
            Log.Current.WriteLog(
                    TraceEventType.Information,
                    eventID,
                    string.Format("{0} Start", System.Reflection.MethodBase.GetCurrentMethod().Name));

            NotificationClientConnector cnc = null;
            try
            {
                // Creates a session and replays every recorded subscription. Only
                // ClientSessionException is retried, and only when auto-reconnect is on; any other
                // failure, such as an error during the replay, is rethrown and ends the listener.
                lock (establishSessionLock)
                {
                    int counter = 1;
                    var retry = true;

                    while (retry)
                    {
                        try
                        {
                            cnc = new NotificationClientConnector();
                            // The new key is stored before the replay. A SubscribeMessage call
                            // arriving meanwhile uses this key and waits on the same lock that the
                            // replay holds.
                            _sessionKey = cnc.CreateSession(_sessionID);
                            lock (_subscriptions)
                            if (_subscriptions.Count > 0)
                            {
                                foreach (string s in _subscriptions)
                                {
                                    // The replay ignores the returned flag; the ID stays recorded
                                    // either way.
                                    cnc.SubscribeMessage(_sessionKey, s);
                                }
                            }

                            // Started is raised only after the replay, so handlers see the session
                            // with its subscriptions restored.
                            RaiseClientSessionStarted();

                            retry = false;
                        }
                        catch (ClientSessionException e)
                        {
                            Log.Current.WriteLog(
                                TraceEventType.Critical,
                                eventID,
                                string.Format("{0} Failed; Reason: {1}, Retry: {2}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.GetType().Name + " " + e.Message, _autoReconnect.ToString()));
                            // Without auto-reconnect, the first failure leaves the loop and
                            // propagates to NotificationListen.
                            if (!_autoReconnect)
                            {
                                throw;
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Current.WriteLog(
                                TraceEventType.Critical,
                                eventID,
                                string.Format("{0} Failed; Reason: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.GetType().Name + " " + e.Message));

                            throw;
                        }

                        // The back-off counter runs 2 through 11 and then wraps to 1, so the waits
                        // in seconds are 1, 2, 3, 5, 8, 13, 21, 34, 55, 89, then 1, 1, 2, 3 and so
                        // on again.
                        if (retry && _autoReconnect)
                        {
                            if (counter > 10)
                            {
                                counter = 1;
                            }
                            else
                            {
                                counter++;
                            }

                            var ofDelay = FibonacciDelay(counter);

                            // The wait runs in one-second steps so that a stop is noticed within a
                            // second. A stop sets retry to false and returns to NotificationListen
                            // without a new session.
                            for (var i = 0; i < ofDelay; i++)
                            {
                                Task.Delay(1000).Wait();
                                if (_cancel)
                                {
                                    retry = false;
                                    break;
                                }
                            }
                        }
                    }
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
        private void NotificationListen()
        {
            Log.Current.WriteLog(
                   TraceEventType.Information,
                   eventID,
                   string.Format("{0} Start", System.Reflection.MethodBase.GetCurrentMethod().Name));

            var cnc = new NotificationClientConnector();
            try
            {
                // listenLock keeps a second listen loop from running at the same time as this one.
                // A session is created on the first pass and again whenever needsSession is set.
                lock (listenLock)
                {
                    _started = true;
                    var needsSession = true;
                    var waitFlag = false;
                    var timeoutCount = 0;

                    while (!_cancel)
                    {
                        if (needsSession)
                        {
                            EstablishSession();
                        }

                        needsSession = false;

                        try
                        {
                            // Each pass makes one service call, and every returned message is
                            // raised in the order received before the next call.
                            var messages = cnc.GetMessages(_sessionKey);

                            foreach (Message message in messages)
                            {
                                MessageReceived(message);
                            }

                        }
                        catch (System.ServiceModel.FaultException<SessionFault> e)
                        {
                            // This catch comes before CommunicationException because
                            // FaultException<SessionFault> derives from it. With auto-reconnect,
                            // the next pass creates a new session immediately; otherwise the loop
                            // pauses and retries with the same key.
                            Log.Current.WriteLog(
                                TraceEventType.Critical,
                                eventID,
                                string.Format("{0} Failed; Reason: {1}, autoReconnect: {2}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.GetType().Name + " " + e.Message, _autoReconnect.ToString()));

                            if (_autoReconnect)
                            {
                                needsSession = true;
                            }
                            else
                            {
                                waitFlag = true;
                            }
                        }
                        catch (System.ServiceModel.EndpointNotFoundException e)
                        {
                            // EndpointNotFoundException also derives from CommunicationException,
                            // so this catch must stay above that one. Both pause and then retry on
                            // the same session.
                            Log.Current.WriteLog(
                                    TraceEventType.Critical,
                                    eventID,
                                    string.Format("{0} Failed; Reason: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.GetType().Name + " " + e.Message));
                            waitFlag = true;
                        }
                        catch (System.ServiceModel.CommunicationException e)
                        {
                            Log.Current.WriteLog(
                                TraceEventType.Critical,
                                eventID,
                                 string.Format("{0} Failed; Reason: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.GetType().Name + " " + e.Message));
                            waitFlag = true;
                        }
                        catch (System.Net.WebException e) when (Environment.OSVersion.Platform != PlatformID.Win32NT)
                        {
                            // off Windows (Mono) a connection the service broke off arrives unwrapped, not as CommunicationException
                            Log.Current.WriteLog(
                                TraceEventType.Critical,
                                eventID,
                                 string.Format("{0} Failed; Reason: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.GetType().Name + " " + e.Message));
                            waitFlag = true;
                        }
                        catch (TimeoutException e)
                        {
                            // Counts timeouts. With auto-reconnect, timeouts 1 to 9 only pause;
                            // the tenth pauses, then makes the next pass open a new session and
                            // resets the count to 0. Without auto-reconnect, timeouts only pause.
                            timeoutCount++;
                            var message = string.Format("{0} Failed ({1} / 10); Reason: {2} {3}", System.Reflection.MethodBase.GetCurrentMethod().Name, timeoutCount, e.GetType().Name, e.Message);
                            Log.Current.WriteLog(
                                 TraceEventType.Critical,
                                 eventID,
                                 message);
                            if (_autoReconnect && timeoutCount >= 10)
                            {
                                needsSession = true;
                                timeoutCount = 0;
                            }
                            waitFlag = true;
                        }
                        catch (Exception e)
                        {
                            // Anything else, including an exception from a NotificationReceived
                            // handler, ends the loop and faults the task, and
                            // StartNotificationListener's continuation then reports it.
                            Log.Current.WriteLog(
                                TraceEventType.Critical,
                                eventID,
                                string.Format("{0} Failed !!; Reason: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.GetType().Name + " " + e.Message));
                            throw;
                        }

                        // The 10 s pause blocks the task thread. It is skipped if a stop was
                        // requested during the failing pass, and _cancel is not checked again
                        // until the pause ends.
                        if (waitFlag && !_cancel)
                        {
                            try
                            {
                                Task.Delay(10000).Wait();
                            }
                            catch (TaskCanceledException)
                            {
                                Log.Current.WriteLog(
                                    TraceEventType.Information,
                                    eventID,
                                    string.Format("Task Cancelled"));
                            }
                            waitFlag = false;
                        }
                    }

                    try
                    {
                        // On a normal exit the session is removed before _started is cleared, so
                        // HandleStopTask finishes only after the removal. RemoveSession logs and
                        // swallows service errors itself.
                        cnc.RemoveSession(_sessionKey);
                    }
                    catch (Exception e)
                    {
                        Log.Current.WriteLog(
                                TraceEventType.Critical,
                                eventID,
                                string.Format("{0} Failed; Reason: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, e.GetType().Name + " " + e.Message));
                        throw;
                    }
                    _started = false;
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

        /// <summary>
        /// Returns the nValue-th Fibonacci number, with F(0)=0 and F(1)=1; for example 2 gives 1, 5
        /// gives 5 and 11 gives 89. EstablishSession passes only values from 1 to 11.
        /// </summary>
        private int FibonacciDelay(int nValue)
        {
            var n1 = 0;
            var n2 = 1;
            int nTemp = 0;
            if (nValue == 0 || nValue == 1)
            {
                return nValue;
            }
            for (var i = 2; i <= nValue; i++)
            {
                nTemp = n1 + n2;
                n1 = n2;
                n2 = nTemp;
            }
            return nTemp;
        }
        /// <summary>
        /// If the listener is still marked as started when the object is finalized, this makes one
        /// attempt to remove the session and ignores any failure.
        /// </summary>
        ~NotificationClientManager()
        {
            if (_started)
            {
                try
                {
                    var cnc = new NotificationClientConnector();
                    cnc.RemoveSession(_sessionKey);
                }
                catch
                {
                    // Not our problem...
                }
            }
        }
    }
}
