/*
 * Runs a caller's delegate and maps selected Entity Framework failures to data-layer exception
 * types. Both public Execute overloads go through DoExecute, and the value-returning one captures
 * its result in a closure variable. Concurrency conflicts become ConcurrencyException. Update or
 * command failures whose inner-exception chain holds SQL Server error 1205 become
 * DeadlockException. Anything else is rethrown unchanged.
 */
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using LanteVik.Support.DataLayer.Core;

namespace LanteVik.Support.DataLayer.EntityFramework6
{
    /// <summary>
    /// Helper class to execute actions and translate exceptions to be usable levels.
    /// </summary>
    public static class TranslateExceptionHelper
    {
        /// <summary>
        /// Executes a function and returns the result, translating exceptions to be valid.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="func"></param>
        /// <returns></returns>
        public static TResult Execute<TResult>(Func<TResult> func)
        {
            // If func throws, the exception leaves DoExecute, so this default is never returned.
            var returnResult = default(TResult);
            DoExecute(() =>
            {
                returnResult = func();
            });

            return returnResult;
        }

        /// <summary>
        /// Executes an action and throws valid exceptions.
        /// </summary>
        /// <param name="action"></param>
        public static void Execute(System.Action action)
        {
            DoExecute(action);
        }

        private static void DoExecute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                var translatedException = TranslateException(exception);

                // A new exception is thrown with the original as its inner exception; otherwise
                // the bare rethrow below keeps the original stack trace.
                if (!ReferenceEquals(translatedException, exception))
                {
                    throw translatedException;
                }

                throw;
            }
        }

        private static bool CheckDeadlock(Exception e)
        {
            var deadlockFound = false;
            // The search starts below the outer exception, so the outer one is never tested
            // itself; it walks the whole chain and stops at the first match.
            var innerException = e.InnerException;
            while (innerException != null && (!deadlockFound))
            {
                var sqlException = innerException as SqlException;
                if (sqlException != null && sqlException.Number == 1205)
                {
                    deadlockFound = true;
                }

                innerException = innerException.InnerException;
            }

            return deadlockFound;
        }


        private static Exception TranslateException(Exception exception)
        {
            // This check comes first because DbUpdateConcurrencyException derives from
            // DbUpdateException; in the other order, concurrency failures would fall into the
            // deadlock check instead.
            var updateConcurrencyException = exception as DbUpdateConcurrencyException;
            if (updateConcurrencyException != null)
            {
                return new ConcurrencyException("Data could not be saved because of a concurrency conflict", updateConcurrencyException);
            }

            var dbUpdateException = exception as DbUpdateException;
            if (dbUpdateException != null && CheckDeadlock(dbUpdateException))
            {
                return new DeadlockException("Deadlock occurred while trying to save changes", dbUpdateException);
            }

            // Failures while running commands arrive as EntityCommandExecutionException rather
            // than DbUpdateException, so they get their own check with the same message.
            var entityCommandExecutionException = exception as EntityCommandExecutionException;
            if (entityCommandExecutionException != null && CheckDeadlock(entityCommandExecutionException))
            {
                return new DeadlockException("Deadlock occurred while trying to save changes", entityCommandExecutionException);
            }

            // Returning the same instance tells DoExecute to rethrow without wrapping.
            return exception;
        }
    }
}
