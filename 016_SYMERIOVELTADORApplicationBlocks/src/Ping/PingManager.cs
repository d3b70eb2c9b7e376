using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Messaging;
using System.Threading;
using SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Extensions;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Ping
{
    public class PingManager : IDisposable
    {
        private static PingManager mInstance;
        private MessageQueue mReceiveQueue;
        private bool mReceiveQueueIsTransactional;
        private EventLog mEventLog;
        private string mApplicationName;
        private bool mLogExceptions = false;
        private IMessageFormatter mFormatter;
        private Thread mReceiver;
        private volatile bool mDisposed;

        private static object mLock = new object();

        private ArrayList mTargetTypes = new ArrayList();

        #region Public Delegates

        public delegate void PingReceivedEventHandler(PingRequest pingRequest);

        public delegate void PingResultEventHandler(string applicationName, PingResult result);

        #endregion Public Delegates

        #region Public Constructors

        private PingManager()
        {
            // Set variables to default
            Items = new Dictionary<Guid, PingRequest>();
            Initialized = false;
            mLogExceptions = false;

            mTargetTypes.Add(typeof(PingRequest));
            mFormatter =
                  new XmlMessageFormatter((Type[])mTargetTypes.ToArray(typeof(Type)));
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Static instance of PingManager (Singleton)
        /// </summary>
        public static PingManager Instance
        {
            get
            {
                lock (mLock)
                {
                    if (mInstance == null)
                        mInstance = new PingManager();
                }
                return mInstance;
            }
            set
            {
                lock (mLock)
                {
                    mInstance = value;
                }
            }
        }

        /// <summary>
        /// Collection of PingRequests that are send
        /// </summary>
        public static IDictionary<Guid, PingRequest> Items
        {
            get;
            set;
        }

        /// <summary>
        /// queue where the a receiving application will puts his incomming ping messages onto.
        /// </summary>
        public string ReceiveQueue { get; set; }

        /// <summary>
        /// Flag to check if initializing has succeeded
        /// </summary>
        public bool Initialized { get; set; }

        #endregion Public Properties

        #region Public Events

        public event PingReceivedEventHandler PingReceivedEvent;

        public event PingResultEventHandler PingResultEvent;

        #endregion Public Events

        #region Public Methods

        public void OnPingReceived(PingRequest pingRequest)
        {
            if (PingReceivedEvent != null)
                PingReceivedEvent(pingRequest);
        }

        public void OnPingResult(string applicationName, PingResult result)
        {
            if (PingResultEvent != null)
                PingResultEvent(applicationName, result);
        }

        /// <summary>
        /// Initializes the PingManager.
        /// </summary>
        /// <param name="receiveQueue">MessageQueue to receive the PingResponse on.</param>
        /// <param name="receiveQueueIsTransactional">Indicates if ReceiveQueue is transactional.</param>
        /// <param name="applicationName">Name of the owning application used for logging to the EventLog.</param>
        /// <param name="logExceptions">Indicates if exceptions should be logged to the EventLog.</param>
        public void Initialize(string receiveQueue,
                               bool receiveQueueIsTransactional,
                               string applicationName,
                               bool logExceptions)
        {
            try
            {
                // Check if exceptions must be logged.
                if (logExceptions)
                {
                    mEventLog = new EventLog();
                    mEventLog.Source = applicationName;
                }

                // Check if all the required properties are not null or empty.
                if (string.IsNullOrEmpty(receiveQueue))
                    throw new PingManagerInitializationException(
                        "Receive queue name was not provided.");
                if (string.IsNullOrEmpty(applicationName))
                    throw new PingManagerInitializationException(
                        "Application name was not provided.");

                // Set properties.
                mApplicationName = applicationName;
                mLogExceptions = logExceptions;
                ReceiveQueue = receiveQueue;
                mReceiveQueueIsTransactional = receiveQueueIsTransactional;

                // Create queue
                mReceiveQueue = new MessageQueue(receiveQueue);
                mReceiveQueue.Formatter = mFormatter;
                // Set events to handle incomming messages
                mReceiveQueue.ReceiveCompleted +=
                    new ReceiveCompletedEventHandler(mReceiveQueue_ReceiveCompleted);
                // start to receive messages
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    (mReceiver = new Thread(ReceiveOffWindows) { IsBackground = true }).Start(mReceiveQueue);
                else
                    mReceiveQueue.BeginReceive();

                Initialized = true;
            }
            catch (Exception ex)
            {
                // Check if exceptions must be logged.
                if (mLogExceptions)
                    mEventLog.WriteEntry(ex.Message, EventLogEntryType.Error);

                throw new PingManagerInitializationException(
                    "Error initializing the PingManager", ex);
            }
        }

        /// <summary> Creates a PingRequest. </summary>
        /// <param name="targetName">Name of the application where the PingRequest is targeted to.</param>
        /// <param name="sendQueue">MessageQueue to send the PingRequest to.</param>
        /// <param name="sendQueueIsTransactional">Indicates if SendQueue is transactional.</param>
        /// <param name="messageLabel">
        /// Message label that will be used when sending the message.
        /// </param>
        /// <param name="timeOutInSeconds">Number of seconds to wait before PingRequest will time out.</param>
        public PingRequest CreatePingRequest(string targetName,
                                             string sendQueue,
                                             bool sendQueueIsTransactional,
                                             string messageLabel,
                                             int timeOutInSeconds)
        {
            // Check if initialized
            if (!Initialized)
            {
                throw new PingManagerNotInitializationException();
            }

            PingRequest pr = null;
            try
            {
                // Create the PingRequest
                pr = new PingRequest(mApplicationName,
                                     targetName,
                                     sendQueue,
                                     sendQueueIsTransactional,
                                     ReceiveQueue,
                                     mReceiveQueueIsTransactional,
                                     messageLabel,
                                     timeOutInSeconds);
                // Add it to the collection
                Items.Add(pr.ID, pr);
            }
            catch (Exception ex)
            {
                if (mLogExceptions)
                {
                    mEventLog.WriteEntry(ex.Message, EventLogEntryType.Error);
                }
            }

            return pr;
        }

        /// <summary>
        /// Sends the PingRequest to the specified SendQueue, with the given transactional settings and target name.
        /// </summary>
        /// <param name="pr">Instance of the PingRequest that needs to be sent.</param>
        public void SendPingRequest(PingRequest pr)
        {
            // Check if initialized
            if (!Initialized)
            {
                throw new PingManagerNotInitializationException();
            }

            try
            {
                // Get destination queue
                MessageQueue mq = new MessageQueue(pr.SendQueue);
                mq.Formatter = mFormatter;
                if (pr.SendQueueIsTransactional)
                {
                    using (MessageQueueTransaction mqt = new MessageQueueTransaction())
                    {
                        mqt.Begin();
                        mq.Send(pr, mqt);
                        mqt.Commit();
                    }
                }
                else
                {
                    mq.Send(pr);
                }

                // Start to timer to monitor for timing out of the PingRequest
                pr.RequestTimedOutEvent += new PingRequest.RequestTimedOutEventHandler(PingRequest_RequestTimedOutEvent);
                pr.StartTimer();

                pr.State = PingState.RequestSend;
            }
            catch (Exception ex)
            {
                if (mLogExceptions)
                {
                    mEventLog.WriteEntry(ex.Message, EventLogEntryType.Error);
                }

                OnPingResult(mApplicationName, PingResult.Failed);
            }
        }

        /// <summary>
        /// Sends the PingRequest back to the specified application.
        /// </summary>
        /// <param name="pr">Instance of the PingRequest that needs to be sent.</param>
        public void SendPingResponse(PingRequest pr)
        {
            // Check if initialized
            if (!Initialized)
            {
                throw new PingManagerNotInitializationException();
            }

            try
            {
                // Get destination queue
                MessageQueue mq = new MessageQueue(pr.ReceiveQueue);
                mq.Formatter = mFormatter;
                if (pr.ReceiveQueueIsTransactional)
                {
                    using (MessageQueueTransaction mqt = new MessageQueueTransaction())
                    {
                        mqt.Begin();
                        mq.Send(pr, mqt);
                        mqt.Commit();
                    }
                }
                else
                {
                    mq.Send(pr);
                }
            }
            catch (Exception ex)
            {
                if (mLogExceptions)
                {
                    mEventLog.WriteEntry(ex.Message, EventLogEntryType.Error);
                }
            }
        }

        /// <summary> Deletes a Pingrequest from the collection. </summary>
        public void DeletePingRequest(PingRequest pr)
        {
            // Check if initialized
            if (!Initialized)
            {
                throw new PingManagerNotInitializationException();
            }

            // Remove it from the collection
            if (Items.ContainsKey(pr.ID))
            {
                Items.Remove(pr.ID);
            }
        }

        public void Clear()
        {
            // Reset stuff
            mInstance = null;
            Initialized = false;
            Items = new Dictionary<Guid, PingRequest>();

            // Cleanup message queue
            if (mReceiveQueue != null)
            {
                mReceiveQueue.ReceiveCompleted -=
                    new ReceiveCompletedEventHandler(mReceiveQueue_ReceiveCompleted);
                mReceiveQueue.Dispose();
            }
            mReceiveQueue = null;
            ReceiveQueue = null;
            mApplicationName = null;
        }

        #endregion Public Methods

        #region Private Methods

        private void ProcessPingStateNew(PingRequest pr)
        {
            // Change state
            pr.State = PingState.ResponseSend;

            // Send response
            SendPingResponse(pr);

            // Trigger event
            OnPingReceived(pr);
        }

        private void ProcessPingStateResponseSend(PingRequest pr)
        {
            if (Items.ContainsKey(pr.ID))
            {
                pr = Items[pr.ID];

                // Stop timer for request timeout
                pr.StopTimer();

                // Change state
                pr.State = PingState.ResponseReceived;
                pr.Result = PingResult.Succeeded;

                // Trigger event
                OnPingResult(mApplicationName, pr.Result);
            }
            else
            {
                // Received message that was not requested by this instance
                if (mLogExceptions)
                {
                    mEventLog.WriteEntry(string.Format(
                        "Received message that was not requested by this instance.\n\nID={0}\nSource={1}\nSendQueue={2}(Transactional=({3})\nTarget={4}\nReceiveQueue={5}(Transactional={6})\nMessageLabel={7}\nTimeOutIntervalInSeconds={8}\nState={9}\n\nMessage will be ignored.",
                        pr.ID.ToString(),
                        pr.Source == null ? "?" : pr.Source,
                        pr.SendQueue == null ? "?" : pr.SendQueue,
                        pr.SendQueueIsTransactional ? "Yes" : "No",
                        pr.Target == null ? "?" : pr.Target,
                        pr.ReceiveQueue == null ? "?" : pr.ReceiveQueue,
                        pr.ReceiveQueueIsTransactional,
                        pr.MessageLabel == null ? "?" : pr.MessageLabel,
                        pr.TimeOutIntervalInSeconds.ToString(),
                        pr.State.ToString()));
                }

                // Eventhough Message is in received queue, it can just be ignored because within
                // the scope of PingRequest no new PingRequests are send within the recieved part.
            }
        }

        private void mReceiveQueue_ReceiveCompleted(object sender,
                                                    ReceiveCompletedEventArgs e)
        {
            ProcessReceivedMessage(() => e.Message);
        }

        /// <summary>
        /// Off Windows, Mono's MessageQueue never raises ReceiveCompleted and cannot cancel a pending
        /// BeginReceive: receive on a background thread until the queue is cleared, replaced or disposed
        /// (the first receive makes the broker declare the queue, which Dispose purges).
        /// </summary>
        private void ReceiveOffWindows(object queue)
        {
            do
            {
                var message = ((MessageQueue)queue).TryReceive(TimeSpan.FromSeconds(1), MessageQueueTransactionType.None);
                if (message != null)
                    ProcessReceivedMessage(() => message);
            }
            while (mReceiveQueue == queue && !mDisposed);
        }

        private void ProcessReceivedMessage(Func<Message> receivedMessage)
        {
            try
            {
                // Convert message to PingRequest
                PingRequest pr = (PingRequest)receivedMessage().Body;

                // Based upon the current state agree upon some actions
                switch (pr.State)
                {
                    case PingState.New:
                        // send PingResponse and trigger OnPingRecieved event
                        ProcessPingStateNew(pr);
                        break;

                    case PingState.ResponseSend:
                        // remove PingRequest from internal list and fire a PingResult event
                        ProcessPingStateResponseSend(pr);
                        break;

                    default:
                        // Invalid state received
                        if (mLogExceptions)
                        {
                            mEventLog.WriteEntry(
                                string.Format(
                                    "Processing PingRequest message failed, no process available for PingState '{0}'",
                                    pr.State.ToString()),
                                EventLogEntryType.Warning);
                        }
                        break;
                }
            }
            catch (InvalidOperationException ex)
            {
                // Message is not a PingRequest
                if (mLogExceptions)
                {
                    mEventLog.WriteEntry(
                                    string.Format(
                                        "Processing PingRequest message failed, message contains unknown object (MessageLabel = '{0}'): \n" +
                                        ex.Message, receivedMessage().Label),
                                    EventLogEntryType.Error);
                }
            }
            catch (Exception ex)
            {
                if (mLogExceptions)
                {
                    mEventLog.WriteEntry(ex.Message, EventLogEntryType.Error);
                }
            }
            finally
            {
                // start receiving again.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    mReceiveQueue.BeginReceive();
            }
        }

        private void PingRequest_RequestTimedOutEvent(PingRequest pr)
        {
            OnPingResult(mApplicationName, pr.Result);
        }

        public void Dispose()
        {
            if (mReceiveQueue != null)
            {
                mDisposed = true;
                mReceiver?.Join();
                mReceiveQueue.Purge();
                mReceiveQueue.ReceiveCompleted -= new ReceiveCompletedEventHandler(mReceiveQueue_ReceiveCompleted);
                mReceiveQueue.Dispose();
            }
        }

        #endregion Private Methods
    }
}
