/*
 * Inverts a wrapped specification, so candidates pass exactly when the operand rejects them.
 */
namespace SYMERIO.VELTADOR.Patterns.DefaultSpecification
{
    class NotSpecification<T>:AbstractSpecification<T>
    {
        private ISpecification<T> mOperand;

        public NotSpecification(ISpecification<T> operand)
        {
            mOperand = operand;
        }

        public override bool IsSatisfiedBy(T candidate)
        {
            // The constructor does not check for null, so a null operand fails here.
            return !mOperand.IsSatisfiedBy(candidate);
        }
    }
}
