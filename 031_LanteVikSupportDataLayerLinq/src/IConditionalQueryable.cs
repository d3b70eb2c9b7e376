/*
 * Contract for applying an optional step to a query, returning the resulting query.
 */
using System;
using System.Linq;

namespace LanteVik.Support.DataLayer.Linq
{
    public interface IConditionalQueryable<T>
    {
        IQueryable<T> Apply(Func<IQueryable<T>, IQueryable<T>> queryPart);
    }
}
