using SYMERIO.VELTADOR.Patterns.DefaultSpecification;

namespace SYMERIO.VELTADOR.Patterns
{
    public abstract class AbstractSpecification<T> : ISpecification<T>
    {
        public abstract bool IsSatisfiedBy(T candidate);

        // The combinators build the DefaultSpecification classes (NotSpecification is internal to this assembly).
        public AbstractSpecification<T> And(ISpecification<T> other)
        {
            return new AndSpecification<T>(this, other);
        }

        public AbstractSpecification<T> Or(ISpecification<T> other)
        {
            return new OrSpecification<T>(this, other);
        }

        public AbstractSpecification<T> Not()
        {
            return new NotSpecification<T>(this);
        }
    }
}
