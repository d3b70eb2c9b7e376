using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Security.Permissions;

namespace SYMERIO.Veltador.ApplicationBlocks.TraceListeners
{
	/// <summary>
	/// Creates and maintains a set of log files based on date of the log file.
	/// </summary>
	[HostProtection(SecurityAction.LinkDemand, Synchronization = true)]
	public class DateRollingFileTraceListener : BaseTraceListener
	{
		private DateTime mFileDate;
		private int mSequenceNumber;
		private long mFileSize;
		private string mCurrentFile;
		private TextWriter mWriter;
		private bool mInitialized;
		private int mNumberOfFiles;

		/// <summary>
		/// Writes out a trace message, by calling the write method on the specific trace listener.
		/// </summary>
		/// <param name="message">Message to trace</param>
		public override void Write(string message)
		{
			#region Check for Initialization
			if (!mInitialized)
			{
				CheckForFile();
				mInitialized = true;
			}
			#endregion

			// Get the trace message
			string traceMessage = GetMessage(message);

			// Is keep open set
			bool keepOpen = bool.Parse(Attributes["logKeepFileOpen"]);

			// Lock the object
			lock (this)
			{
				#region Open / Close File if neccessay.
				// Check to see if the file needs to be recreated.
				if ((CheckFileNameChange()) || (keepOpen == false) || (mWriter == null))
				{
					if ((keepOpen) && (mWriter != null))
						mWriter.Close();

					mWriter = new StreamWriter(mCurrentFile, true);
				}
				#endregion

				try
				{
					// Write out the message
					mWriter.WriteLine(traceMessage);

					// Update the size
					mFileSize += (traceMessage.Length + 2);

					// Flush the file if kept open, otherwise close it
					if (keepOpen)
						mWriter.Flush();
				}
				finally
				{
					if (!keepOpen)
						mWriter.Close();
				}
			}

			if (mNumberOfFiles >= int.Parse(Attributes["logMaxNumberOfFiles"]))
				CleanupDirectory();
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

			list.Add("logDirectory");
			list.Add("logCreateDirectory");
			list.Add("logFileNamePrefix");
			list.Add("logFileNameExtension");
			list.Add("logMaxFileSizeKB");
			list.Add("logMaxNumberOfFiles");
			list.Add("logKeepFileOpen");


			return list.ToArray();
		}

		/// <summary>
		/// Checks to see if the logKeepFileOpen is true, then closes the file
		/// </summary>
		public override void Close()
		{
			base.Close();
			if (bool.Parse(Attributes["logKeepFileOpen"]))
				if (mInitialized)
					mWriter.Close();
		}

		#region Cleanup Directory
		/// <summary>
		/// Cleans up the LogFile directory, deleting unneeded files to make sure logMaxNumberOfFiles is not exceeded.
		/// </summary>
		void CleanupDirectory()
		{
			DirectoryInfo dirInfo = new DirectoryInfo(Attributes["logDirectory"]);
			FileInfo[] files = dirInfo.GetFiles(Attributes["logFileNamePrefix"] + "*." + Attributes["logFileNameExtension"], SearchOption.TopDirectoryOnly);
			SortedList<string, FileInfo> fileList = new SortedList<string, FileInfo>();

			#region Load list of files
			for (int i = 0; i < files.Length; i++)
				fileList.Add(files[i].Name, files[i]);
			#endregion

			#region Cleanup the directory
			for (int i = 0; i < (fileList.Count - int.Parse(Attributes["logMaxNumberOfFiles"])); i++)
				fileList.Values[i].Delete();
			#endregion
		}
		#endregion

		#region Check File
		/// <summary>
		/// Creates the directory and logs file if needed
		/// </summary>
		private void CheckForFile()
		{
			// Create the directory if needed
			DirectoryInfo dirInfo = new DirectoryInfo(Attributes["logDirectory"]);
			if ((bool.Parse(Attributes["logCreateDirectory"])) && (!dirInfo.Exists))
				dirInfo.Create();

			// Check to see if the file exists
			FileInfo[] files = dirInfo.GetFiles(Attributes["logFileNamePrefix"] + "*." + Attributes["logFileNameExtension"], SearchOption.TopDirectoryOnly);
			mNumberOfFiles = files.Length;

			FileInfo[] dayFiles = dirInfo.GetFiles(Attributes["logFileNamePrefix"] + DateTime.Now.ToString("yyyyMMdd") + "*." + Attributes["logFileNameExtension"], SearchOption.TopDirectoryOnly);
			mFileDate = System.DateTime.Today;
			#region Csreate it if it does not exist or else open the file with the greatet Sequence Number
			if (dayFiles.Length == 0)
			{
				mSequenceNumber = 0;
				mFileSize = 0;
				mCurrentFile = Attributes["logDirectory"] + "\\" + Attributes["logFileNamePrefix"] + mFileDate.ToString("yyyyMMdd") + mSequenceNumber.ToString("000#") + "." + Attributes["logFileNameExtension"];
			}
			else
			{
				int strLen = Attributes["logFileNamePrefix"].Length + 8;
				int highSeqNum = 0;
				int sequenceNum = 0;
				FileInfo currFile = dayFiles[0];
				#region Find the file with the greatest sequence number
				foreach (FileInfo fileName in dayFiles)
				{
					sequenceNum = int.Parse(fileName.Name.Substring(strLen, 4));
					if (sequenceNum > highSeqNum)
					{
						highSeqNum = sequenceNum;
						currFile = fileName;
					}
				}

				mCurrentFile = currFile.FullName;
				mSequenceNumber = highSeqNum;
				mFileSize = currFile.Length;
				#endregion
			}
			#endregion
		}
		#endregion

		#region CheckFileNameChanged
		/// <summary>
		/// Checks to see if the files name has to be changed (ie, new sequence number etc)
		/// </summary>
		/// <returns>Whether the file name has changed</returns>
		private bool CheckFileNameChange()
		{
			#region Check for date change
			// Date has changed
			if (mFileDate != System.DateTime.Today)
			{
				mFileDate = System.DateTime.Today;
				mSequenceNumber = 0;
				mFileSize = 0;
				mNumberOfFiles++;
				mCurrentFile = Attributes["logDirectory"] + "\\" + Attributes["logFileNamePrefix"] + mFileDate.ToString("yyyyMMdd") + mSequenceNumber.ToString("000#") + "." + Attributes["logFileNameExtension"];
				return true;
			}
			#endregion

			#region Otherwise check size
			if ((mFileSize / 1024) >= int.Parse(Attributes["logMaxFileSizeKB"]))
			{
				mSequenceNumber++;
				mFileSize = 0;
				mNumberOfFiles++;
				mCurrentFile = Attributes["logDirectory"] + "\\" + Attributes["logFileNamePrefix"] + mFileDate.ToString("yyyyMMdd") + mSequenceNumber.ToString("000#") + "." + Attributes["logFileNameExtension"];
				return true;
			}
			#endregion

			return false;
		}
		#endregion

	}
}
