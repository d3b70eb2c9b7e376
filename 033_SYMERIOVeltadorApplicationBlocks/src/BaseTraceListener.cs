using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SYMERIO.Veltador.ApplicationBlocks.TraceListeners
{
	/// <summary>
	/// Base class for the collection of trace listeners to inherit from.
	/// </summary>
	public abstract class BaseTraceListener : TraceListener
	{
		protected object mMessage;
		protected int mID;
		protected TraceEventType mTraceEventType;
		protected string mSource;
		protected TraceEventCache mTraceEventCache;

		/// <summary>
		/// Writes out a trace message, by calling the write method on the specific trace listener.
		/// </summary>
		/// <param name="message">Message to trace</param>
		public abstract override void Write(string message);

		/// <summary>
		/// Writes out a trace line, by calling the write line method on the specific trace listener.
		/// </summary>
		/// <param name="message">Message to trace</param>
		public abstract override void WriteLine(string message);

		/// <summary>
		/// Traces a message, after saving localy the input parameters
		/// </summary>
		/// <param name="eventCache">Inforamtion regarding the trace inputs</param>
		/// <param name="source">Trace Source</param>
		/// <param name="eventType">Event Type (TraceEventType)</param>
		/// <param name="id">Event ID</param>
		/// <param name="data">Message to trace</param>
		public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
		{
			SaveParameters(eventCache, source, eventType, id, data);
			base.TraceData(eventCache, source, eventType, id, data);
		}

		/// <summary>
		/// Saves tracing parameters locally
		/// </summary>
		/// <param name="eventCache"></param>
		/// <param name="source"></param>
		/// <param name="eventType"></param>
		/// <param name="id"></param>
		/// <param name="data"></param>
		protected void SaveParameters(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
		{
			mTraceEventCache = eventCache;
			mSource = source;
			mTraceEventType = eventType;
			mID = id;
			mMessage = data;
		}

		/// <summary>
		/// Create a message string based on the messageFormat atttribute. Replaces all standard place holders.
		/// </summary>
		/// <param name="baseMessage">Trace Message</param>
		/// <returns>Replaced messageFormat attribute with all the place holders replaced by the trace parameters</returns>
		protected string GetMessage(string baseMessage)
		{
			string traceMessage = "";

			#region Is this an exception message, if so then handle an exception message differently
			if (SearchType("Exception", mMessage))
			{
				traceMessage = ((Exception)mMessage).Message;
				string[] patternArray = GetFormatArray();

				if (patternArray.Length > 0)
					traceMessage = string.Format(patternArray[0], GetParameterList(patternArray));

				traceMessage += Environment.NewLine;
				traceMessage += FormatExceptionMessage((Exception)mMessage);

				return traceMessage;
			}
			#endregion
			traceMessage += mMessage.ToString();

			string[] patternArrayTemp = GetFormatArray();

			if (patternArrayTemp.Length == 0)
				traceMessage = baseMessage;
			else
				traceMessage = string.Format(patternArrayTemp[0], GetParameterList(patternArrayTemp));

			return traceMessage;

		}

		/// <summary>
		/// Gets a messageFormat array, splitting the string appropritaly.
		/// </summary>
		/// <returns>messageFormat array</returns>
		protected string[] GetFormatArray()
		{
			#region Is there a "messageFormat" attribute
			if (!string.IsNullOrEmpty(Attributes["messageFormat"]))
			{
				return Attributes["messageFormat"].Split(new string[] { "||" }, StringSplitOptions.None);
			}
			else
				return new string[] { };
			#endregion
		}

		/// <summary>
		/// Gets a parameter list, replacing all the standard messageFormat parameters to their respective values.
		/// </summary>
		/// <param name="formatArray">messageFormat array, from GetFormatArray</param>
		/// <returns>Parameter list</returns>
		protected object[] GetParameterList(string[] formatArray)
		{
			// Create result parameter
			object[] parameterList = new object[formatArray.Length];

			// Set the first attribute to be the message.
			parameterList[0] = mMessage.ToString();

			for (int i = 1; i <= formatArray.Length - 1; i++)
			{
				switch (formatArray[i].ToUpper())
				{
					case "DATETIME":
						parameterList[i] = DateTime.Now;
						break;
					case "SOURCENAME":
						parameterList[i] = mSource;
						break;
					case "EVENTTYPE":
						parameterList[i] = mTraceEventType.ToString();
						break;
					case "MESSAGEID":
						parameterList[i] = mID.ToString();
						break;
					case "CORRELATIONID":
						parameterList[i] = (Trace.CorrelationManager.LogicalOperationStack.Count > 0) ? Trace.CorrelationManager.LogicalOperationStack.Peek().ToString() : "None";
						break;
					case "CALLSTACK":
						parameterList[i] = Environment.StackTrace;
						break;
					case "LOGICALOPERATIONSTACK":
						if (Trace.CorrelationManager.LogicalOperationStack.Count == 0)
							parameterList[i] = "None";
						else
						{
							string operations = "";
							foreach (object operation in Trace.CorrelationManager.LogicalOperationStack)
							{
								operations += operation.ToString() + ", ";
							}
							operations = operations.Remove(operations.Length - 2);
							parameterList[i] = operations;
						}
						break;
					case "PROCESSID":
						parameterList[i] = Process.GetCurrentProcess().Id.ToString();
						break;
					case "THREADID":
						parameterList[i] = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
						break;
					case "TIMESTAMP":
						parameterList[i] = Stopwatch.GetTimestamp().ToString();
						break;
					case "MACHINENAME":
						parameterList[i] = Environment.MachineName;
						break;
					case "APPLICATIONNAME":
						parameterList[i] = AppDomain.CurrentDomain.FriendlyName;
						break;
					case "USERNAMEENVIRONMENT":
						parameterList[i] = Environment.UserName;
						break;
					case "USERNAMENETWORK":
						parameterList[i] = System.Net.CredentialCache.DefaultNetworkCredentials.UserName;
						break;
					case "USERDOMAINNAMEENVIRONMENT":
						parameterList[i] = Environment.UserDomainName;
						break;
					case "USERDOMAINNAMENETWORK":
						parameterList[i] = System.Net.CredentialCache.DefaultNetworkCredentials.Domain;
						break;
					case "NEWLINE":
						parameterList[i] = Environment.NewLine;
						break;
					default:
						parameterList[i] = "Unknown parameter: " + formatArray[i];
						break;
				}
			}

			return parameterList;
		}

		/// <summary>
		/// Returns stanrd custom attributes for the trace listeners, currently just messageFormat. Then specific
		/// ones can add their own custom attributes to this list.
		/// </summary>
		/// <returns></returns>
		protected List<string> GetStandardCustomAttributes()
		{
			List<string> list = new List<string>();
			list.Add("messageFormat");
			return list;
		}

		#region Search Object Type
		/// <summary>
		/// Searches an objct for a specific type, including inheriatance hierarchy
		/// </summary>
		/// <param name="typeName">Name of the type</param>
		/// <param name="data">Object to check</param>
		/// <returns>True if object is type</returns>
		protected bool SearchType(string typeName, object data)
		{
			Type inType = data.GetType();
			if (inType.Name == typeName)
				return true;

			#region Check for inherited types
			while (inType.BaseType != null)
			{
				inType = inType.BaseType;
				if (inType.Name == typeName)
					return true;
			}
			#endregion

			// Type not found
			return false;
		}
		#endregion

		#region Format Exception Message
		/// <summary>
		/// Format an exception message into a string that can be outputted
		/// </summary>
		/// <param name="ex">Exception</param>
		/// <returns>String that outputs the exception information</returns>
		private string FormatExceptionMessage(Exception ex)
		{
			string exceptionMsg = "";

			exceptionMsg += string.Format("{0,-20}Exception Message : {1} {3}{0, -20}Stack trace: {3}{2}", " ", ex.Message, ex.StackTrace, Environment.NewLine);

			Exception innerEx = ex.InnerException;

			while (innerEx != null)
			{
				exceptionMsg += string.Format("{3}{0,-25}Inner Exception : {1} {3}{0,-25}Stack trace: {3}{2}", " ", innerEx.Message, innerEx.StackTrace, Environment.NewLine);
				innerEx = innerEx.InnerException;
			}
			return exceptionMsg;
		}

		#endregion
	}
}
