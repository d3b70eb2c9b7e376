namespace SYMERIO.VELTADOR.Model.Actions
{
    /// <summary>
    /// An action: takes its input in Parameter, Execute() does the work and leaves the result in Argument.
    /// </summary>
    public abstract class AbstractAction<TArgument, TParameter>
    {
        public TParameter Parameter { get; set; }

        public TArgument Argument { get; protected set; }

        public abstract void Execute();
    }
}
