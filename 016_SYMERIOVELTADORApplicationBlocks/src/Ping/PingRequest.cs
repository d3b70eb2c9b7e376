using System;
using System.Collections.Generic;
using System.Timers;

namespace SYMERIO.VELTADOR.ApplicationBlocks.Messaging.Ping
{
    public class PingRequest : IDisposable
    {
        public delegate void RequestTimedOutEventHandler(PingRequest pingRequest);

        public struct HistoryItem
        {
            public DateTime DateTime;

            public PingState PingState;

            public HistoryItem(PingState pingState)
            {
                DateTime = DateTime.Now;
                PingState = pingState;
            }
        }

        private PingState mPingState;

        private Timer mTimer = new Timer();

        public PingRequest()
        { }

        public PingRequest(string source,
                           string target,
                           string sendQueue,
                           bool sendQueueIsTransactional,
                           string receiveQueue,
                           bool receiveQueueIsTransactional,
                           string messageLabel,
                           int timeOutIntervalInSeconds)
            : this()
        {
            Source = source;
            Target = target;
            SendQueue = sendQueue;
            SendQueueIsTransactional = sendQueueIsTransactional;
            ReceiveQueue = receiveQueue;
            ReceiveQueueIsTransactional = receiveQueueIsTransactional;
            MessageLabel = messageLabel;
            TimeOutIntervalInSeconds = timeOutIntervalInSeconds;

            // Set timeout interval to timer
            mTimer.Interval = timeOutIntervalInSeconds * 1000;

            History = new List<HistoryItem>();

            ID = Guid.NewGuid();
            State = PingState.New;
            CreateDateTime = DateTime.Now;
            mTimer.Elapsed += new ElapsedEventHandler(mTimeOutTimer_Elapsed);
        }

        /// <summary> Unique ID for this PingRequest. </summary>
        public Guid ID { get; set; }

        /// <summary> Application name that send the ping request. </summary>
        public string Source { get; set; }

        /// <summary> Application name that is target to the ping request. </summary>
        public string Target { get; set; }

        /// <summary> Current state of the PingRequest. </summary>
        public PingState State
        {
            get { return mPingState; }
            set
            {
                mPingState = value;
                if (History == null)
                {
                    History = new List<HistoryItem>();
                }
                History.Add(new HistoryItem(value));
            }
        }

        /// <summary> Result of the PingRequest, only valid after PingRequest is done. </summary>
        public PingResult Result { get; set; }

        /// <summary>
        /// Path of the message queue where the PingRequest must be send to.
        /// </summary>
        public string SendQueue { get; set; }

        /// <summary>
        /// Indicates if the SendQueue needs to be transactional.
        /// </summary>
        public bool SendQueueIsTransactional { get; set; }

        /// <summary>
        /// Path of the message queue where the PingRequest will return to.
        /// </summary>
        public string ReceiveQueue { get; set; }

        /// <summary>
        /// Indicates if the ReceiveQueue needs to be transactional.
        /// </summary>
        public bool ReceiveQueueIsTransactional { get; set; }

        /// <summary>
        /// Message label that will be set in the message for the message queue.
        /// </summary>
        public string MessageLabel { get; set; }

        /// <summary> Number of seconds to wait before PingRequest timesout. </summary>
        public int TimeOutIntervalInSeconds { get; set; }

        /// <summary> DateTime when the PingRequest was created. </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// List of history items for this PingRequest. Contains items indicating when a change of
        /// state was made.
        /// </summary>
        public List<HistoryItem> History { set; get; }

        #region Events
        public event RequestTimedOutEventHandler RequestTimedOutEvent;

        public void OnRequestTimedOut(PingRequest pingRequest)
        {
            if (RequestTimedOutEvent != null)
            {
                RequestTimedOutEvent(pingRequest);
            }
        }

        #endregion Events

        #region Public functions
        public void StartTimer()
        {
            mTimer.Start();
        }

        public void StopTimer()
        {
            mTimer.Stop();
        }
        #endregion Public functions

        #region Private Functions
        private void mTimeOutTimer_Elapsed(object sender,
                                           ElapsedEventArgs e)
        {
            mTimer.Stop();

            // Check if PingRequest is not done already
            if (State != PingState.ResponseReceived)
            {
                // Set result to timed out
                Result = PingResult.TimedOut;

                // Trigger event
                OnRequestTimedOut(this);
            }
        }

        public void Dispose()
        {
            if (mTimer != null)
            {
                mTimer.Stop();
                mTimer.Elapsed -= new ElapsedEventHandler(mTimeOutTimer_Elapsed);
                mTimer.Dispose();
            }
        }
        #endregion Private Functions
    }
}
