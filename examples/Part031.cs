using System;
using System.Linq;
using LanteVik.Support.DataLayer.Linq;

namespace Examples
{
    // 031 Linq: Examples.exe 031 <minimum or "-"> <numbers...>: the filter is applied only when a minimum is given.
    public static class Part031
    {
        public static int Run(string[] args)
        {
            var numbers = args.Skip(1).Select(int.Parse).AsQueryable();
            bool filter = args[0] != "-";
            int min = filter ? int.Parse(args[0]) : 0;
            var result = numbers.When(filter).Apply(q => q.Where(n => n >= min));
            Console.WriteLine(string.Join(" ", result));
            return 0;
        }
    }
}
