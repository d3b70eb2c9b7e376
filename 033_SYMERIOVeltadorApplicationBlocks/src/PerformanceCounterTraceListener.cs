using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Configuration;
using System.Security.Permissions;
namespace SYMERIO.Veltador.ApplicationBlocks.TraceListeners
{
	/// <summary>
	/// Trace Listener to handle increasing performance counters
	/// </summary>
	[HostProtection(SecurityAction.LinkDemand, Synchronization = true)]
	public class PerformanceCounterTraceListener : BaseTraceListener
	{
		Dictionary<string, PerformanceCounter> mPerfomanceCounter;

		/// <summary>
		/// Default Constructor, loads the performance counters
		/// </summary>
		public PerformanceCounterTraceListener()
		{
			mPerfomanceCounter = new Dictionary<string, PerformanceCounter>();
			LoadPerformanceCounters();
		}

		/// <summary>
		/// Writes out a trace message, by calling the write method on the specific trace listener.
		/// </summary>
		/// <param name="message">Message to trace</param>
		public override void Write(string message)
		{
			if (SearchType("Exception", mMessage))
			{
				if (mPerfomanceCounter.ContainsKey(mMessage.GetType().Name))
					mPerfomanceCounter[mMessage.GetType().Name].Increment();
			}
			else
			{
				if (mPerfomanceCounter.ContainsKey((string)mMessage))
					mPerfomanceCounter[(string)mMessage].Increment();
			}
		}

		/// <summary>
		/// Writes out a trace line, by calling the write line method on the specific trace listener.
		/// </summary>
		/// <param name="message">Message to trace</param>
		public override void WriteLine(string message)
		{
			// dont need to use a trace line
		}

		/// <summary>
		/// Loads the performance counters from the exeConfig
		/// </summary>
		private void LoadPerformanceCounters()
		{
			// Here we create a section object that represents the 
			// <performanceCounterTraceListener> section in the exeConfig file.
			ClientSettingsSection section = (ClientSettingsSection)ConfigurationManager.GetSection("performanceCounterTraceListenerSettings");

			foreach (SettingElement pcSetting in section.Settings)
			{
				string[] performanceCounterSettingValue = pcSetting.Value.ValueXml.InnerText.Split(';');
				if (performanceCounterSettingValue.Length != 2)
					throw new Exception(string.Format("Configuration item invalid must be in the form <CategoryName;CounterName>, Name: {0}, Value: {1}", pcSetting.Name, pcSetting.Value.ValueXml.InnerText));

				mPerfomanceCounter.Add(pcSetting.Name, new PerformanceCounter(performanceCounterSettingValue[0], performanceCounterSettingValue[1], false));
			}

		}
	}
}
