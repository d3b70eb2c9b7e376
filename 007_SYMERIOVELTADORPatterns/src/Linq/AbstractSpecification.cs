using System;
using System.Linq.Expressions;

namespace SYMERIO.VELTADOR.Patterns.Linq
{
    /// <summary>
    /// A specification given as an expression, so that a repository can hand it to a LINQ query.
    /// </summary>
    public abstract class AbstractSpecification<T> : ISpecification<T>
    {
        private Func<T, bool> mCompiled;

        protected AbstractSpecification(Expression<Func<T, bool>> predicate)
        {
            Predicate = predicate;
        }

        public Expression<Func<T, bool>> Predicate { get; private set; }

        public bool IsSatisfiedBy(T candidate)
        {
            if (mCompiled == null)
                mCompiled = Predicate.Compile();
            return mCompiled(candidate);
        }
    }
}
