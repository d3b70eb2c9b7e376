using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;

namespace LanteVik.Support.DataLayer.EntityFramework6
{
    /// <summary>
    /// Provides helper methods to assist in finding and cleanup orphaned entities.
    /// </summary>
    public static class OrphanedEntityExtensions
    {
        /// <summary>
        /// Searches through the entire set to find and remove all orphaned entities.
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="set"></param>
        /// <param name="isOrphanedFunc"></param>
        public static void RemoveOrphans<TEntity>(this DbSet<TEntity> set, Func<TEntity, bool> isOrphanedFunc)
            where TEntity : class
        {
            foreach (var entity in set.Local.Where(isOrphanedFunc).ToList())
            {
                set.Remove(entity);
            }
        }

        /// <summary>
        /// Determines whether this entity is orphaned - that is, that the parent object such as property or list item that contained this entity no longer has a reference to this entity.
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="context"></param>
        /// <param name="entity"></param>
        /// <param name="navigationProperty"></param>
        /// <returns></returns>
        public static bool IsEntityOrphaned<TEntity, TProperty>(this DbContext context, TEntity entity, Expression<Func<TEntity, TProperty>> navigationProperty)
            where TEntity : class
            where TProperty : class
        {
            var entry = context.Entry(entity);
            var referenceEntry = entry.Reference(navigationProperty);
            return entry.State != EntityState.Deleted && referenceEntry.CurrentValue == null;
        }
    }
}
