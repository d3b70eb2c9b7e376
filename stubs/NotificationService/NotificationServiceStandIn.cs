// A stand-in for the SYMERIO.VELTADOR NotificationService, the outside server that 034's NotificationServiceClient
// talks to. It implements INotificationService over BasicHttpBinding: sessions, subscriptions, publish/broadcast/send
// queued per session, GetUpdates long-polling what is queued for the session, faults for an unknown session.
// State is in memory, so a restart forgets every session (as a restarted server would).
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using SYMERIO.VELTADOR.NotificationService.Contracts;

namespace NotificationService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class NotificationServiceStandIn : INotificationService
    {
        private class Session
        {
            public readonly HashSet<string> Subscriptions = new HashSet<string>();
            public readonly List<Message> Queue = new List<Message>();
        }

        private readonly Dictionary<Guid, Session> _sessions = new Dictionary<Guid, Session>();
        private ServiceHost _host;
        private string _address;
        private int _polls;
        private bool _stopping;

        /// <summary>How long GetUpdates waits for a message before it answers with none.</summary>
        public TimeSpan PollTime { get; set; } = TimeSpan.FromSeconds(1);

        /// <summary>Hosts a new stand-in at the address (e.g. http://127.0.0.1:8734/NotificationService).</summary>
        public static NotificationServiceStandIn Start(string address)
        {
            var service = new NotificationServiceStandIn { _address = address };
            service._host = new ServiceHost(service);
            service._host.AddServiceEndpoint(typeof(INotificationService), new BasicHttpBinding(), address);
            Task.Factory.StartNew(() => service._host.Open(), TaskCreationOptions.LongRunning).Wait(); // not on the calling thread: Mono's ServiceHost.Open leaves an ambient transaction scope on the thread that opens it
            return service;
        }

        /// <summary>Ends every session (as the service going away does) and closes the host.</summary>
        public void Stop()
        {
            _stopping = true;
            EndSessions();
            lock (_sessions)
                while (_polls > 0)
                    Monitor.Wait(_sessions);
            Thread.Sleep(200); // lets the answers to the ended polls go out
            try { _host.Close(TimeSpan.FromSeconds(5)); }
            catch (Exception) { _host.Abort(); }
        }

        /// <summary>Forgets every session: pending and later GetUpdates of these sessions fault (unknown session).</summary>
        public void EndSessions()
        {
            lock (_sessions)
            {
                _sessions.Clear();
                Monitor.PulseAll(_sessions);
            }
        }

        /// <summary>Stops, waits a second (so the port's old connections are gone) and starts a new, empty stand-in.</summary>
        public NotificationServiceStandIn Restart()
        {
            Stop();
            Thread.Sleep(1000);
            return Start(_address);
        }

        public CreateSessionResponse CreateSession(CreateSessionRequest identifier)
        {
            if (_stopping)
                throw new FaultException("Service stopping");
            var key = new SessionKey { Identifier = identifier.Identifier, Key = Guid.NewGuid() };
            lock (_sessions) _sessions[key.Key] = new Session();
            return new CreateSessionResponse { SessionKey = key };
        }

        public RemoveSessionResponse RemoveSession(RemoveSessionRequest sessionID)
        {
            lock (_sessions)
            {
                if (sessionID.Session != null) _sessions.Remove(sessionID.Session.Key);
                Monitor.PulseAll(_sessions);
            }
            return new RemoveSessionResponse();
        }

        public GetUpdatesResponse GetUpdates(GetUpdatesRequest sessionID)
        {
            lock (_sessions)
            {
                var session = Find(sessionID.Session);
                var until = DateTime.UtcNow + PollTime;
                TimeSpan left;
                _polls++;
                while (session != null && session.Queue.Count == 0 && _sessions.ContainsValue(session) && (left = until - DateTime.UtcNow) > TimeSpan.Zero)
                    Monitor.Wait(_sessions, left);
                _polls--;
                Monitor.PulseAll(_sessions);
                if (session == null || !_sessions.ContainsValue(session))
                    throw new FaultException<SessionFault>(new SessionFault { Message = "Unknown session" }, "Unknown session");
                var messages = session.Queue.ToArray();
                session.Queue.Clear();
                return new GetUpdatesResponse { Messages = messages };
            }
        }

        public SubscribeResponse SubscribeMessage(SubscribeRequest subscriptionParameter)
        {
            lock (_sessions)
                return new SubscribeResponse { Result = FindForSubscription(subscriptionParameter.Session).Subscriptions.Add(subscriptionParameter.MessageID) };
        }

        public UnSubscribeResponse UnSubscribeMessage(UnSubscribeRequest subscriptionParameter)
        {
            lock (_sessions)
                return new UnSubscribeResponse { Result = FindForSubscription(subscriptionParameter.Session).Subscriptions.Remove(subscriptionParameter.MessageID) };
        }

        public PublishMessageResponse PublishMessage(PublishMessageRequest messageParameter)
        {
            Enqueue(s => s.Subscriptions.Contains(messageParameter.Message.Identifier), messageParameter.Message);
            return new PublishMessageResponse();
        }

        public PublishNotificationMessageResponse PublishNotificationMessage(PublishNotificationMessageRequest messageIdentifier)
        {
            Enqueue(s => s.Subscriptions.Contains(messageIdentifier.MessageID), new Message { Identifier = messageIdentifier.MessageID });
            return new PublishNotificationMessageResponse();
        }

        public BroadcastMessageResponse BroadcastMessage(BroadcastMessageRequest message)
        {
            Enqueue(s => true, message.Message);
            return new BroadcastMessageResponse();
        }

        public BroadcastNotificationMessageReponse BroadcastNotificationMessage(BroadcastNotificationMessageRequest messageIdentifier)
        {
            Enqueue(s => true, new Message { Identifier = messageIdentifier.MessageID });
            return new BroadcastNotificationMessageReponse();
        }

        public SendNotificationMessageResponse SendNotificationMessage(SendNotificationMessageRequest message)
        {
            lock (_sessions)
            {
                if (Find(message.Session) == null)
                    throw new FaultException<SendMessageFault>(new SendMessageFault { Message = "Unknown session" }, "Unknown session");
                Enqueue(s => s == Find(message.Session), message.Message);
            }
            return new SendNotificationMessageResponse();
        }

        private Session Find(SessionKey key)
        {
            Session session;
            return key != null && _sessions.TryGetValue(key.Key, out session) ? session : null;
        }

        private Session FindForSubscription(SessionKey key)
        {
            var session = Find(key);
            if (session == null)
                throw new FaultException<SubsciptionFault>(new SubsciptionFault { Message = "Unknown session" }, "Unknown session");
            return session;
        }

        private void Enqueue(Func<Session, bool> to, Message message)
        {
            lock (_sessions)
            {
                foreach (var session in _sessions.Values.Where(to))
                    session.Queue.Add(message);
                Monitor.PulseAll(_sessions);
            }
        }

        public Task<CreateSessionResponse> CreateSessionAsync(CreateSessionRequest r) { return Task.FromResult(CreateSession(r)); }
        public Task<RemoveSessionResponse> RemoveSessionAsync(RemoveSessionRequest r) { return Task.FromResult(RemoveSession(r)); }
        public Task<GetUpdatesResponse> GetUpdatesAsync(GetUpdatesRequest r) { return Task.FromResult(GetUpdates(r)); }
        public Task<BroadcastMessageResponse> BroadcastMessageAsync(BroadcastMessageRequest r) { return Task.FromResult(BroadcastMessage(r)); }
        public Task<BroadcastNotificationMessageReponse> BroadcastNotificationMessageAsync(BroadcastNotificationMessageRequest r) { return Task.FromResult(BroadcastNotificationMessage(r)); }
        public Task<SendNotificationMessageResponse> SendNotificationMessageAsync(SendNotificationMessageRequest r) { return Task.FromResult(SendNotificationMessage(r)); }
        public Task<SubscribeResponse> SubscribeMessageAsync(SubscribeRequest r) { return Task.FromResult(SubscribeMessage(r)); }
        public Task<UnSubscribeResponse> UnSubscribeMessageAsync(UnSubscribeRequest r) { return Task.FromResult(UnSubscribeMessage(r)); }
        public Task<PublishNotificationMessageResponse> PublishNotificationMessageAsync(PublishNotificationMessageRequest r) { return Task.FromResult(PublishNotificationMessage(r)); }
        public Task<PublishMessageResponse> PublishMessageAsync(PublishMessageRequest r) { return Task.FromResult(PublishMessage(r)); }
    }
}
