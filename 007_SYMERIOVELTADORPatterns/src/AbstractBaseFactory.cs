namespace SYMERIO.VELTADOR.Patterns
{
    /// <summary>
    /// Provides a interanl base class for all for factories.
    /// </summary>
    public class AbstractBaseFactory
    {
        /// <summary>
        /// Return a name for the factory to allow for debugging.
        /// </summary>
        protected virtual string Name
        {
            get { return GetType().ToString(); }
        }
    }
}
