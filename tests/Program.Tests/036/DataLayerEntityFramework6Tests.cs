using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using Examples;
using LanteVik.Support.DataLayer.Core;
using LanteVik.Support.DataLayer.EntityFramework6;
using Xunit;

namespace Program.Tests
{
    public class DataLayerEntityFramework6Tests
    {
        [Fact]
        public void Conventions_ShapeTablesForeignKeysAndProcedures()
        {
            var store = Context036.BuildModel().StoreModel;
            Assert.Contains(store.Container.EntitySets, s => s.Table == "Child036" && s.ElementType.Properties.Any(p => p.Name == "ParentId"));
            Assert.Equal(new[] { "fsChild036_D2", "fsChild036_I2", "fsChild036_U2", "fsParent036_D2", "fsParent036_I2", "fsParent036_U2" },
                store.Functions.Select(f => (string)f.MetadataProperties["StoreFunctionNameAttribute"].Value).OrderBy(n => n));
        }

        [Fact]
        public void RemoveOrphans_DeletesOnlyChildrenWithoutParent()
        {
            using (var context = new Context036(Context036.BuildModel().Compile()))
            {
                var parent = new Parent036 { Id = 1 };
                Child036 kept = new Child036 { Id = 1, Parent = parent }, dropped = new Child036 { Id = 2, Parent = parent };
                parent.Children.AddRange(new[] { kept, dropped });
                context.Parents.Attach(parent);
                parent.Children.Remove(dropped);
                context.ChangeTracker.DetectChanges();
                context.Children.RemoveOrphans(c => context.IsEntityOrphaned(c, x => x.Parent));
                Assert.Equal(EntityState.Deleted, context.Entry(dropped).State);
                Assert.NotEqual(EntityState.Deleted, context.Entry(kept).State);
            }
        }

        [Fact]
        public void TranslateExceptionHelper_TranslatesConcurrencyAndPassesTheRestThrough()
        {
            Assert.Equal(7, TranslateExceptionHelper.Execute(() => 7));
            var concurrency = new DbUpdateConcurrencyException("changed");
            Assert.Same(concurrency, Assert.Throws<ConcurrencyException>(() => TranslateExceptionHelper.Execute(() => { throw concurrency; })).InnerException);
            var other = new DbUpdateException("other");
            Assert.Same(other, Assert.Throws<DbUpdateException>(() => TranslateExceptionHelper.Execute(() => { throw other; })));
        }

        [Theory]
        [InlineData("dbo.fsFind", "@Name", null)]
        [InlineData("fsFind; DROP TABLE Parent036", "@Name", "storedProcedureName")]
        [InlineData("fsFind", "@Name; --", "parameters")]
        public void StoredProcedureCalls_AcceptOnlyPlainNames(string procedure, string parameter, string rejected)
        {
            using (var context = new Context036(Context036.BuildModel().Compile()))
            {
                Func<object> call = () => context.Parents.QueryByProcedure(procedure, new SqlParameter(parameter, "x"));
                if (rejected == null)
                    Assert.Equal("EXEC dbo.fsFind @Name = @Name", call().ToString());
                else
                    Assert.Equal(rejected, Assert.Throws<ArgumentException>(call).ParamName);
            }
        }
    }
}
