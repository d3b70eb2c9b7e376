using System;

namespace SYMERIO.VELTADOR.Patterns
{
    /// <summary>
    /// Provides a simple means to creat a default singleton.
    /// </summary>
    /// <typeparam name="T">The object that you wish to create as a singleton.</typeparam>
    public class Singleton<T, TFactory> where T:class where TFactory:IFactory<T>, new()
    {
        private static T mInstance;

        private static readonly object mLocker = new object();

        /// <summary>
        /// Gets the singleton instance of type T.
        /// </summary>
        /// <value>The singleton instance.</value>
        /// <exception cref="System.Exception">Transparently bubbles up the exception thrown by the constructor.</exception>
        public static T Current
        {
            get
            {
                lock (mLocker)
                {
                    if (mInstance == null)
                    {
                        try
                        {
                            mInstance = new TFactory().Create();
                        }
                        catch (System.Reflection.TargetInvocationException tie)
                        {
                            throw tie.InnerException; 
                        }
                    }

                    return mInstance;
                }
            }
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public static void Refresh()
        {
            lock (mLocker)
            {
                // if we implement IDisposable just cast it and we are good to go...
                IDisposable disp = mInstance as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
                mInstance = null;
            }
        }
    }
}
