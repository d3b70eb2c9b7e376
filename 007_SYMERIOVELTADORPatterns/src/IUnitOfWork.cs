/*
 * Declares a disposable unit of work that tracks new, dirty and deleted class instances until
 * commit or rollback.
 */
using System;

namespace SYMERIO.VELTADOR.Patterns
{
    public interface IUnitOfWork:IDisposable
    {
        void RegisterNew<T>(T obj) where T:class;
        void RegisterDirty<T>(T obj) where T : class;
        void RegisterDelete<T>(T obj) where T : class;
        void Commit();
        void Rollback();
    }
}
