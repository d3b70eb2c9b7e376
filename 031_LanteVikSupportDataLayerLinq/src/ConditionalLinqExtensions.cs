/*
 * Adds a query step only when a flag holds. When picks one of two wrappers by the flag, and Apply
 * on that wrapper either runs the given step on the source or hands the source back untouched.
 */
using System;
using System.Linq;

namespace LanteVik.Support.DataLayer.Linq
{
    public static class ConditionalLinqExtensions
    {
        public static IConditionalQueryable<T> When<T>(
            this IQueryable<T> source, bool condition)
        {
            // When the condition is false the step is never invoked, so its lambda need not be
            // valid then.
            if (!condition)
            {
                IConditionalQueryable<T> response = new FalseConditionalQueryable<T>(source);
                return response;
            }

            return new TrueConditionalQueryable<T>(source);
        }
    }

    internal class TrueConditionalQueryable<T> : IConditionalQueryable<T>
    {
        private readonly IQueryable<T> _source;

        public TrueConditionalQueryable(IQueryable<T> source)
        {
            _source = source;
        }

        public IQueryable<T> Apply(Func<IQueryable<T>, IQueryable<T>> queryPart)
        {
            return queryPart(_source);
        }
    }

    internal class FalseConditionalQueryable<T> : IConditionalQueryable<T>
    {
        private readonly IQueryable<T> _source;

        public FalseConditionalQueryable(IQueryable<T> source)
        {
            _source = source;
        }

        public IQueryable<T> Apply(Func<IQueryable<T>, IQueryable<T>> queryPart)
        {
            // queryPart is ignored, even when null, so the query comes back unchanged.
            return _source;
        }
    }
}
