/*
 * An Exception subclass whose only constructor takes the message text.
 */
using System;

namespace ServicePlatform
{
    public class ValidationException : Exception
    {        
        public ValidationException(string message) : base(message)
        {          

        }     
    }
}
