using System;

namespace LanteVik.Support.DataLayer.Core
{
    /// <summary>
    /// The database chose this call as the victim of a deadlock.
    /// </summary>
    public class DeadlockException : Exception
    {
        public DeadlockException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
