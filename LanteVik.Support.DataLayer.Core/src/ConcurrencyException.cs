using System;

namespace LanteVik.Support.DataLayer.Core
{
    /// <summary>
    /// Data could not be saved because another writer changed it first.
    /// </summary>
    public class ConcurrencyException : Exception
    {
        public ConcurrencyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
