using System;
using System.ServiceModel;

namespace ServicePlatform.Channels
{
    // Define error log level 
    internal class DefaultLogLevelSpecifier : ILogLevelSpecifier
    {
        public LogLevel DefineLogLevel(Exception error)
        {
            // If not needed, set None
            if (!ShouldLogException(error))
            {
                return LogLevel.None;
            }

            // Set Error by default
            return LogLevel.Error;
        }

        private static bool ShouldLogException(Exception error)
        {
            // Don't log platform fault exceptions
            if (error is FaultException)
            {
                return false;
            }

            return true;
        }
    }
}
