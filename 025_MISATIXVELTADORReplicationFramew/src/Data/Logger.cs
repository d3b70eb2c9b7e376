/*
 * Writes informational messages and critical exception reports to a named TraceSource, whose
 * listeners come from configuration. Each exception report is prefixed with the module, type and
 * name of the method that called into the logger. That method is found by walking up the stack
 * past frames whose declaring type is Logger.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace MISATIX.VELTADOR.ReplicationFramework.Data
{
	[DebuggerNonUserCode]
	public static class Logger
	{
		private static readonly TraceSource mLoggingTraceSource = new TraceSource("MISATIX.VELTADOR.ReplicationFramework.Logging");
		public static void Message(string message)
		{
			mLoggingTraceSource.TraceData(TraceEventType.Information, 100, message);
		}

		public static void Exception(Exception exception)
		{

			var msgResult = new StringBuilder();
			var methodBase = GetMethodBase();
			msgResult.AppendFormat("{0}, {1}, {2}, {3}", methodBase.Module, methodBase.ReflectedType, methodBase.Name, exception.ToString());

			mLoggingTraceSource.TraceData(TraceEventType.Critical, 100, msgResult.ToString());
		}

		[DebuggerNonUserCode]
		public abstract class CallStack
		{
			public static MethodBase MethodBase(int stackPosition)
			{
				// Frame 0 is this method itself, so positions are counted from here.
				var sf = new StackTrace().GetFrame(stackPosition);
				var methodBase = sf.GetMethod();
				return methodBase;
			}
		}


        public static MethodBase GetMethodBase()
        {
            var callstackfound = false; 
            var i = 1;
            while (!callstackfound)
            {
                // Frame 1 is GetMethodBase and frame 2 is Exception, both declared in Logger, so
                // they are skipped. The first frame from another type, normally frame 3, is
                // returned. Types are compared by simple name only.
                var callingMethod = Logger.CallStack.MethodBase(i);
                //checks wether the callingMethod is part of this class. If so, stacktrace is not relevant so go one higher
                if (callingMethod.DeclaringType.Name != MethodBase
                                   .GetCurrentMethod()
                                   .DeclaringType.Name)
                {
                    return callingMethod;
                }
                i++;
            }
            return null;
        }
    }
}
