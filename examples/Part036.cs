using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using LanteVik.Support.DataLayer.Core;
using LanteVik.Support.DataLayer.EntityFramework6;

namespace Examples
{
    public class Parent036
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public virtual List<Child036> Children { get; set; } = new List<Child036>();
    }

    public class Child036
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public virtual Parent036 Parent { get; set; }
    }

    /// <summary>A caller's context: its model is shaped by the 036 conventions, built for SQL Server without a connection.</summary>
    public class Context036 : DbContext
    {
        static Context036() { Database.SetInitializer<Context036>(null); }

        public Context036(DbCompiledModel model)
            : base(new SqlConnection("Data Source=127.0.0.1;Initial Catalog=Example036;Integrated Security=True"), model, true) { }

        public DbSet<Parent036> Parents { get; set; }
        public DbSet<Child036> Children { get; set; }

        public static DbModel BuildModel()
        {
            var modelBuilder = new DbModelBuilder();
            modelBuilder.ApplyDefaultConventions();
            modelBuilder.ApplyStoredProcedureConvention();
            modelBuilder.Entity<Parent036>();
            modelBuilder.Entity<Child036>();
            return modelBuilder.Build(new DbProviderInfo("System.Data.SqlClient", "2008"));
        }
    }

    public static class Part036
    {
        public static int Run(string[] args)
        {
            var model = Context036.BuildModel();
            // 1. the model the conventions shaped: tables, columns, procedures
            foreach (var set in model.StoreModel.Container.EntitySets)
                Console.WriteLine("table {0}: {1}", set.Table, string.Join(", ", set.ElementType.Properties.Select(p => p.Name)));
            foreach (var f in model.StoreModel.Functions)
                Console.WriteLine("procedure {0}: {1}", f.Name, f.MetadataProperties["StoreFunctionNameAttribute"].Value);

            // 2. orphans among tracked entities
            using (var context = new Context036(model.Compile()))
            {
                var parent = new Parent036 { Id = 1, Name = "parent" };
                parent.Children.Add(new Child036 { Id = 1, Name = "kept", Parent = parent });
                parent.Children.Add(new Child036 { Id = 2, Name = "dropped", Parent = parent });
                context.Parents.Attach(parent);
                parent.Children.RemoveAt(1);
                context.ChangeTracker.DetectChanges();
                context.Children.RemoveOrphans(c => context.IsEntityOrphaned(c, x => x.Parent));
                foreach (var child in context.ChangeTracker.Entries<Child036>().Select(e => e.Entity))
                    Console.WriteLine("child {0}: {1}, orphaned {2}", child.Name, context.Entry(child).State, context.IsEntityOrphaned(child, c => c.Parent));
            }

            // 3. exception translation
            Console.WriteLine("result passed through: " + TranslateExceptionHelper.Execute(() => args.Length));
            try
            {
                TranslateExceptionHelper.Execute(() => { throw new DbUpdateConcurrencyException("row changed by another writer"); });
            }
            catch (ConcurrencyException e)
            {
                Console.WriteLine("{0}: {1} (inner {2})", e.GetType().Name, e.Message, e.InnerException.GetType().Name);
            }
            return 0;
        }
    }
}
