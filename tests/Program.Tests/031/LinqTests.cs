using System.Linq;
using LanteVik.Support.DataLayer.Linq;
using Xunit;

namespace Program.Tests
{
    public class LinqTests
    {
        [Theory]
        [InlineData(true, new[] { 12, 15 })]
        [InlineData(false, new[] { 4, 12, 15 })]
        public void When_applies_the_query_part_only_if_the_condition_holds(bool condition, int[] expected)
        {
            var numbers = new[] { 4, 12, 15 }.AsQueryable();
            Assert.Equal(expected, numbers.When(condition).Apply(q => q.Where(n => n > 10)).ToArray());
        }
    }
}
