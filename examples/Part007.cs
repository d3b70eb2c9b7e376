using System;
using SYMERIO.VELTADOR.Patterns;

namespace Examples
{
    // 007 Patterns: Examples.exe 007 <number>...  (factory + Configure, Singleton + Refresh, And/Or/Not specifications)
    public static class Part007
    {
        public class Counter : IDisposable
        {
            public static int Made;
            public readonly int Number = ++Made;
            public void Dispose() { Console.WriteLine("singleton #" + Number + " disposed"); }
        }

        class GreetingFactory : AbstractFactory<string, string>
        {
            protected override string CreateInstance(string name) { return "Hello " + name; }
        }

        class ShoutingFactory : AbstractFactory<string, string>
        {
            protected override string CreateInstance(string name) { return "HELLO " + name.ToUpperInvariant() + "!"; }
        }

        class Spec : AbstractSpecification<int>
        {
            private readonly Func<int, bool> mTest;
            public Spec(Func<int, bool> test) { mTest = test; }
            public override bool IsSatisfiedBy(int candidate) { return mTest(candidate); }
        }

        public static int Run(string[] args)
        {
            var factory = new GreetingFactory();
            Console.WriteLine(factory.Create("world"));
            factory.Configure(new ShoutingFactory());
            Console.WriteLine(factory.Create("world") + " (after Configure)");

            Console.WriteLine("singleton #" + Singleton<Counter>.Current.Number + ", again #" + Singleton<Counter>.Current.Number);
            Singleton<Counter>.Refresh();
            Console.WriteLine("after Refresh: singleton #" + Singleton<Counter>.Current.Number);

            var even = new Spec(n => n % 2 == 0);
            var big = new Spec(n => n > 10);
            foreach (string a in args)
            {
                int n = int.Parse(a);
                Console.WriteLine("{0}: even and >10 = {1}, even or >10 = {2}, not even = {3}", n,
                    even.And(big).IsSatisfiedBy(n), even.Or(big).IsSatisfiedBy(n), even.Not().IsSatisfiedBy(n));
            }
            return 0;
        }
    }
}
