using System;
using System.Data.Entity;
using LanteVik.Support.DataLayer.Core;

namespace LanteVik.Support.DataLayer.EntityFramework6
{
    /// <summary>
    /// Provides a single transaction that can span multiple DataContext objects in a disposable pattern.
    /// </summary>
    public class UnitOfWorkTransaction : IUnitOfWorkTransaction
    {
        private readonly DbContextTransaction _transaction;
        private bool _completed;

        /// <summary>
        /// Constructs a unit of work transaction from an existing transaction object.
        /// </summary>
        /// <param name="transaction"></param>
        public UnitOfWorkTransaction(DbContextTransaction transaction)
        {
            if (transaction == null)
            {
                throw new ArgumentNullException("transaction");
            }

            _transaction = transaction;
        }

        /// <summary>
        /// Completes the transaction.  Once done, will not allow any more contexts to join the
        /// transaction and will not automatically abort on dispose.
        /// </summary>
        public void Complete()
        {
            _completed = true;
        }

        /// <summary>
        /// Disposes the class and the underlying context and transaction.
        /// </summary>
        public void Dispose()
        {
            if (_completed)
            {
                _transaction.Commit();
            }
            else
            {
                _transaction.Rollback();
            }
            _transaction.Dispose();
        }

        /// <summary>
        /// Creates a new unit of work transaction from the specified context.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static UnitOfWorkTransaction Create(DbContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            var transaction = context.Database.BeginTransaction();

            return new UnitOfWorkTransaction(transaction);
        }
    }
}
