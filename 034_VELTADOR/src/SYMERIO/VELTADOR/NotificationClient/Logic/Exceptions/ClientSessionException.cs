/*
 * Exception thrown by CreateSession around any failure to open a session; EstablishSession retries
 * on it only when auto-reconnect is enabled.
 */
using System;

namespace SYMERIO.VELTADOR.NotificationClient.Logic.Exceptions
{
    [Serializable]
    public class ClientSessionException : Exception
    {
        public ClientSessionException()
        {
        }

        public ClientSessionException(string message) : base(message)
        {
        }

        public ClientSessionException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
