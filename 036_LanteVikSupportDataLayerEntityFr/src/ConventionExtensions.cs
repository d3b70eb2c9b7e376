/*
 * Configures Entity Framework 6 model building. One extension drops plural table names and
 * registers a store-model convention that renames foreign-key columns, and another registers the
 * stored-procedure mapping convention. For each foreign-key association, the naming convention
 * checks each end in turn. When every column name on that end ends in an underscore plus the
 * matching column name on the other end, it removes the first underscore from each name.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;

namespace LanteVik.Support.DataLayer.EntityFramework6
{
    /// <summary>
    /// Provides convenience methods on the DbContext to apply default conventions.
    /// </summary>
    public static class ConventionExtensions
    {
        /// <summary>
        /// Applies the default conventions used by LanteVik development teams.
        /// </summary>
        /// <param name="modelBuilder"></param>
        public static void ApplyDefaultConventions(this DbModelBuilder modelBuilder)
        {
            // With this convention removed, tables take the entity type name as it stands rather
            // than a pluralized form.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            modelBuilder.Conventions.Add<ForeignKeyNamingConvention>();

        }

        /// <summary>
        /// Applies a convention to generate stored procedure maps for all entities.
        /// </summary>
        /// <param name="modelBuilder"></param>
        public static void ApplyStoredProcedureConvention(this DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Add<StoredProcedureConvention>();
        }
    }

    public class ForeignKeyNamingConvention : IStoreModelConvention<AssociationType>
    {
        public void Apply(AssociationType association, DbModel model)
        {
            if (association.IsForeignKey)
            {
                var constraint = association.Constraint;
                // Both ends are checked in turn, so whichever end carries the underscored names is
                // renamed, and an end whose names don't match keeps them.
                if (DoPropertiesHaveDefaultNames(constraint.FromProperties, constraint.ToRole.Name,
                    constraint.ToProperties))
                {
                    NormalizeForeignKeyProperties(constraint.FromProperties);
                }

                if (DoPropertiesHaveDefaultNames(constraint.ToProperties, constraint.FromRole.Name,
                    constraint.FromProperties))
                {
                    NormalizeForeignKeyProperties(constraint.ToProperties);
                }
            }
        }

        private bool DoPropertiesHaveDefaultNames(ReadOnlyMetadataCollection<EdmProperty> properties, string roleName, ReadOnlyMetadataCollection<EdmProperty> otherEndProperties)
        {
            // Ends with different column counts cannot be paired position by position, so they
            // never count as default names.
            if (properties.Count != otherEndProperties.Count)
            {
                return false;
            }

            for (var i = 0; i < properties.Count; i++)
            {
                // Every position must match; for example 'Customer_Id' matches the other end's
                // 'Id', but 'CustomerId' does not.
                if (!properties[i].Name.EndsWith("_" + otherEndProperties[i].Name))
                {
                    return false;
                }
            }

            return true;
        }

        private void NormalizeForeignKeyProperties(ReadOnlyMetadataCollection<EdmProperty> properties)
        {
            for (var i = 0; i < properties.Count; i++)
            {
                var propertyName = properties[i].Name;
                var indexOfUnderscore = propertyName.IndexOf('_');
                // A name with no underscore, or one that starts with it (index 0), is left
                // unchanged.
                if (indexOfUnderscore > 0)
                {
                    var role = propertyName.Substring(0, indexOfUnderscore);
                    var restOfName = propertyName.Substring(indexOfUnderscore + 1);
                    string newPropertyName;

                    // 'Customer_CustomerId' splits into 'Customer' and 'CustomerId', which already
                    // starts with 'Customer', so the result is 'CustomerId' rather than
                    // 'CustomerCustomerId'; 'Order_Id' becomes 'OrderId'.
                    if (restOfName.StartsWith(role))
                    {
                        newPropertyName = restOfName;
                    }
                    else
                    {
                        newPropertyName = role + restOfName;
                    }

                    // The rename is made in place on the store-model property passed to the
                    // convention.
                    properties[i].Name = newPropertyName;
                }
            }
        }
    }
}
