/*
 * Event data for NotificationReceived handlers, built by the manager from each service message's
 * Identifier and Payload. The payload array is stored and returned as the same reference, so a
 * change one handler makes to it is seen by every later handler.
 */
using System;

namespace SYMERIO.VELTADOR.NotificationClient.Logic
{
    public class NotificationReceivedEventArgs : EventArgs
    {
        #region Instance Data Members
        private String _Identifier;
        private byte[] _Payload;
        #endregion // Instance Data Members

        #region Constructors
        public NotificationReceivedEventArgs(String identifier, byte[] payload)
        {
            _Payload = payload;
            _Identifier = identifier;
        }
        #endregion // Constructors

        #region Properties
        public String Identifier
        {
            get { return _Identifier; }
        }
        public byte[] Payload
        {
            get { return _Payload; }
        }
        #endregion // Properties
    }
}
