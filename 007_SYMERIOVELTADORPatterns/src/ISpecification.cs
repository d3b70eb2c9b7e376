namespace SYMERIO.VELTADOR.Patterns
{
    public interface ISpecification<T>
    {
        bool IsSatisfiedBy(T candidate);
    }
}
