/*
 * Declares a disposable transaction that callers end by committing or rolling back.
 */
using System;

namespace SYMERIO.VELTADOR.Patterns
{
    public interface ITransaction:IDisposable
    {
        void Commit();
        void Rollback();
    }
}
