using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Diagnostics;
using System.Security.Permissions;

namespace SYMERIO.Veltador.ApplicationBlocks.TraceListeners
{
	/// <summary>
	/// Sends a trace message as en email
	/// </summary>
	[HostProtection(SecurityAction.LinkDemand, Synchronization = true)]
	public class EMailTraceListener : BaseTraceListener
	{
		/// <summary>
		/// Writes out a trace message, by calling the write method on the specific trace listener.
		/// </summary>
		/// <param name="message">Message to trace</param>
		public override void Write(string message)
		{
			// Get the trace message
			string traceMessage = GetMessage(message);

			using (System.Net.Mail.MailMessage newMailMessage = new System.Net.Mail.MailMessage(Attributes["mailFrom"], Attributes["mailTo"]))
			{
				newMailMessage.Subject = Attributes["mailSubject"];

				if (bool.Parse(Attributes["mailBodyIsHtml"]))
				{
					newMailMessage.IsBodyHtml = true;
					newMailMessage.Body = "<!DOCTYPE HTML PUBLIC \"-//IETF//DTD HTML//EN\"><HTML><HEAD><META http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\"><TITLE></TITLE></HEAD><BODY>" + traceMessage + "</BODY></HTML>";
				}
				else
					newMailMessage.Body = traceMessage;

				if ((mTraceEventType == TraceEventType.Critical) || (mTraceEventType == TraceEventType.Error) || (mTraceEventType == TraceEventType.Warning))
					newMailMessage.Priority = MailPriority.High;

				using (SmtpClient newEmailMessage = new SmtpClient(Attributes["mailServer"]))
				{
					newEmailMessage.Send(newMailMessage);
				}
			}
		}

		/// <summary>
		/// Writes out a trace line, by calling the write line method on the specific trace listener.
		/// </summary>
		/// <param name="message">Message to trace</param>
		public override void WriteLine(string message)
		{
			// Dont need to line trace, instead needs to use a trace line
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

			list.Add("mailFrom");
			list.Add("mailTo");
			list.Add("mailSubject");
			list.Add("mailServer");
			list.Add("mailBodyIsHtml");


			return list.ToArray();
		}
	}
}
