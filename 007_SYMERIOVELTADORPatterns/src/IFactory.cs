/*
 * Declares factory contracts for zero to three creation arguments, and each lets Configure install
 * a replacement factory of the same shape.
 */
namespace SYMERIO.VELTADOR.Patterns
{
    public interface IFactory<T>
    {
        T Create();
        /// <summary>
        /// AbstractFactory sends every later Create call to the factory set here, and null restores
        /// its own CreateInstance.
        /// </summary>
        void Configure(IFactory<T> replacementFactory);
    }

    public interface IFactory<T, TParameter>
    {
        T Create(TParameter p);
        void Configure(IFactory<T,TParameter> replacementFactory);
    }

    public interface IFactory<T, TParameter1, TParameter2>
    {
        T Create(TParameter1 p1, TParameter2 p2);
        void Configure(IFactory<T, TParameter1, TParameter2> replacementFactory);
    }

    public interface IFactory<T, TParameter1, TParameter2, TParameter3>
    {
        T Create(TParameter1 p1, TParameter2 p2, TParameter3 p3);
        void Configure(IFactory<T, TParameter1, TParameter2, TParameter3> replacementFactory);
    }
}
