using System.Data.Entity.ModelConfiguration.Conventions;

namespace LanteVik.Support.DataLayer.EntityFramework6
{
    /// <summary>
    /// This convention establishes insert, update, and delete stored procedures for all entities using the DbContext this convention is configured on.
    /// The stored procedure names follow a convention such as fsPersonEntity_I2, fsPersonEntity_U2, and fsPersonEntity_D2. 
    /// </summary>
    public class StoredProcedureConvention : Convention
    {
        public StoredProcedureConvention()
        {
            Types().Configure(t =>
            {
                t.MapToStoredProcedures(s =>
                {
                    s.Insert(i => i.HasName($"fs{t.ClrType.Name}_I2"));
                    s.Update(i => i.HasName($"fs{t.ClrType.Name}_U2"));
                    s.Delete(i => i.HasName($"fs{t.ClrType.Name}_D2"));
                });
            });
        }
    }
}
