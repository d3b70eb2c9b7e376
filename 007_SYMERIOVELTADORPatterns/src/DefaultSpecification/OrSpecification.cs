/*
 * Combines two specifications so that a candidate passes when either one is satisfied.
 */
namespace SYMERIO.VELTADOR.Patterns.DefaultSpecification
{
    public class OrSpecification<T>:AbstractSpecification<T>
    {
        private ISpecification<T> mOperandOne;
        private ISpecification<T> mOperandTwo;

        public OrSpecification(ISpecification<T> operandOne, ISpecification<T> operandTwo)
        {
            mOperandOne = operandOne;
            mOperandTwo = operandTwo;
        }

        public override bool IsSatisfiedBy(T candidate)
        {
            // The || short-circuits: once the first operand accepts the candidate, the second is
            // never evaluated.
            return mOperandOne.IsSatisfiedBy(candidate) || mOperandTwo.IsSatisfiedBy(candidate);
        }
    }
}
