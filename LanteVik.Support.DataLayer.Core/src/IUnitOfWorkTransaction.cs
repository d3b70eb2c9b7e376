using System;

namespace LanteVik.Support.DataLayer.Core
{
    /// <summary>
    /// A transaction that commits on dispose once completed and rolls back otherwise.
    /// </summary>
    public interface IUnitOfWorkTransaction : IDisposable
    {
        void Complete();
    }
}
