using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Permissions;

namespace SYMERIO.Veltador.ApplicationBlocks.TraceListeners
{
	/// <summary>
	/// Inserts a message into the EventLog
	/// </summary>
	[HostProtection(SecurityAction.LinkDemand, Synchronization = true)]
	public class EventLogTraceListener : BaseTraceListener
	{
		/// <summary>
		/// Writes out a trace message, by calling the write method on the specific trace listener.
		/// </summary>
		/// <param name="message">Message to trace</param>
		public override void Write(string message)
		{
			// Get the trace message
			string traceMessage = GetMessage(message);

			EventLog.WriteEntry(Attributes["eventSource"], traceMessage, TransLateEventType(mTraceEventType));
		}

		/// <summary>
		/// Writes out a trace line, by calling the write line method on the specific trace listener.
		/// </summary>
		/// <param name="message">Message to trace</param>
		public override void WriteLine(string message)
		{
			// Dont need to use a trace line instead.
		}

		/// <summary>
		/// Returns supported attributes including the standards ones, and then adds additional ones specific to this listener.
		/// </summary>
		/// <returns></returns>
		protected override string[] GetSupportedAttributes()
		{
			List<string> list = new List<string>();
			foreach (string s in GetStandardCustomAttributes())
				list.Add(s);

			list.Add("eventSource");

			return list.ToArray();
		}

		#region TraslateEvent Type
		/// <summary>
		/// Translates a Trace Event to an Event Log Entry type.
		/// </summary>
		/// <param name="traceEvent">Trace Event to translate</param>
		/// <returns>EventLogEntryType of the translated event</returns>
		private EventLogEntryType TransLateEventType(TraceEventType traceEvent)
		{
			if ((traceEvent == TraceEventType.Critical) || (traceEvent == TraceEventType.Error))
				return EventLogEntryType.Error;

			if (traceEvent == TraceEventType.Warning)
				return EventLogEntryType.Warning;

			return EventLogEntryType.Information;
		}

		#endregion
	}
}
