using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Data.SqlClient;
using System.Security.Permissions;

namespace SYMERIO.Veltador.ApplicationBlocks.TraceListeners
{
	/// <summary>
	/// Inserts a trace message into a database.
	/// </summary>
	[HostProtection(SecurityAction.LinkDemand, Synchronization = true)]
	public class DatabaseTraceListener : BaseTraceListener
	{
		/// <summary>
		/// Writes out a trace message, by calling the write method on the specific trace listener.
		/// </summary>
		/// <param name="message">Message to trace</param>
		public override void Write(string message)
		{
			string traceMessage = GetMessage(message);			// Get the trace message
			string[] formatArray = GetFormatArray();			// Get the format array
			object[] parameterList = GetParameterList(formatArray);	// Get parameter list (does not include the standard TraceListener messageFormat parameter)

			using (SqlConnection conn = new SqlConnection(Attributes["connectionString"]))
			{
				conn.Open();
				long newTraceIndex = 0;

				#region Insert Trace Log Item
				using (SqlCommand cmd = new SqlCommand("stp_TraceLogInsertItem", conn))
				{
					cmd.CommandType = CommandType.StoredProcedure;
					SqlParameter retVal = cmd.Parameters.Add("@Return_Value", SqlDbType.BigInt);
					retVal.Direction = ParameterDirection.ReturnValue;
					cmd.Parameters.AddWithValue("@TraceDateTime", DateTime.Now);
					cmd.Parameters.AddWithValue("@TraceSource", mSource);
					cmd.Parameters.AddWithValue("@TraceCategory", mTraceEventType.ToString());
					cmd.Parameters.AddWithValue("@TraceMessageID", mID);
					cmd.Parameters.AddWithValue("@TraceMessage", traceMessage);
					cmd.ExecuteNonQuery();
					newTraceIndex = long.Parse(cmd.Parameters["@Return_Value"].Value.ToString());	// Get the return value (TraceLogIndex)
				}
				#endregion

				#region Insert Trace Log Attribute Items
				// Add Trace Log Attributes, if any to the group
				for (int i = 1; i < formatArray.Length; i++)
				{
					using (SqlCommand cmd = new SqlCommand("stp_TraceLogAttributeInsertItem", conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.Parameters.AddWithValue("@ID", newTraceIndex);
						cmd.Parameters.AddWithValue("@AttributeName", formatArray[i]);
						cmd.Parameters.AddWithValue("@AttributeValue", parameterList[i].ToString());
						cmd.ExecuteNonQuery();
					}
				}
				#endregion
			}
		}

		/// <summary>
		/// Writes out a trace line, by calling the write line method on the specific trace listener.
		/// </summary>
		/// <param name="message">Message to trace</param>
		public override void WriteLine(string message)
		{
			// Dont need to line trace.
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

			list.Add("connectionString");

			return list.ToArray();
		}
	}
}
