using System;
using SYMERIO.VELTADOR.Patterns;
using Xunit;

namespace Program.Tests
{
    public class PatternsTests
    {
        class Greeter : AbstractFactory<string, string>
        {
            protected override string CreateInstance(string p) { return "Hello " + p; }
        }

        class Fake : AbstractFactory<string, string>
        {
            protected override string CreateInstance(string p) { return "fake " + p; }
        }

        public class Disposable : IDisposable
        {
            public bool Disposed;
            public void Dispose() { Disposed = true; }
        }

        class Even : AbstractSpecification<int>
        {
            public override bool IsSatisfiedBy(int candidate) { return candidate % 2 == 0; }
        }

        class Big : AbstractSpecification<int>
        {
            public override bool IsSatisfiedBy(int candidate) { return candidate > 10; }
        }

        [Fact]
        public void Factory_defers_to_the_configured_replacement()
        {
            var factory = new Greeter();
            Assert.Equal("Hello a", factory.Create("a"));
            factory.Configure(new Fake());
            Assert.Equal("fake a", factory.Create("a"));
        }

        [Fact]
        public void Singleton_is_shared_until_Refresh_disposes_it()
        {
            var first = Singleton<Disposable>.Current;
            Assert.Same(first, Singleton<Disposable>.Current);
            Singleton<Disposable>.Refresh();
            Assert.True(first.Disposed);
            Assert.NotSame(first, Singleton<Disposable>.Current);
        }

        [Theory]
        [InlineData(12, true, true, false)]
        [InlineData(4, false, true, false)]
        [InlineData(13, false, true, true)]
        [InlineData(3, false, false, true)]
        public void Specifications_combine(int n, bool and, bool or, bool not)
        {
            Assert.Equal(and, new Even().And(new Big()).IsSatisfiedBy(n));
            Assert.Equal(or, new Even().Or(new Big()).IsSatisfiedBy(n));
            Assert.Equal(not, new Even().Not().IsSatisfiedBy(n));
        }
    }
}
