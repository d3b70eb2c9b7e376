using System;
using System.Linq.Expressions;

using SYMERIO.VELTADOR.Patterns.Linq;

namespace MISATIX.EVDATRA.BackOffice.Common
{
    public class ConcreteLinqSpecification<T> :
      AbstractSpecification<T>
    {
        public ConcreteLinqSpecification(Expression<Func<T, bool>>
          predicate) : base(predicate) { }
    }
}
