using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Security.Permissions;
namespace SYMERIO.Veltador.ApplicationBlocks.TraceListeners
{
	/// <summary>
	/// Creates and maintains a file based on a sequence number and a maximum amout of files the listener can make
	/// </summary>
	[HostProtection(SecurityAction.LinkDemand, Synchronization = true)]
	public class RollingFileTraceListener : BaseTraceListener
	{
		private string mMachineName;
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

				// Write out the message
				mWriter.WriteLine(traceMessage);

				// Update the size
				mFileSize += (traceMessage.Length + 2);

				// Flush the file if kept open, otherwise close it
				if (keepOpen)
					mWriter.Flush();
				else
					mWriter.Close();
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
		/// Orders files by their last write time, oldest first.
		/// </summary>
		private static int CompareLastWriteTime(FileInfo a, FileInfo b)
		{
			return a.LastWriteTime.CompareTo(b.LastWriteTime);
		}

		/// <summary>
		/// Cleans up the LogFile directory, deleting unneeded files to make sure logMaxNumberOfFiles is not exceeded.
		/// </summary>
		void CleanupDirectory()
		{
			DirectoryInfo dirInfo = new DirectoryInfo(Attributes["logDirectory"]);
			FileInfo[] files = dirInfo.GetFiles(Attributes["logFileNamePrefix"] + "_" + System.Environment.MachineName + "_*." + Attributes["logFileNameExtension"], SearchOption.TopDirectoryOnly);
			List<FileInfo> fileList = new List<FileInfo>();

			#region Load list of files
			for (int i = 0; i < files.Length; i++)
				fileList.Add(files[i]);
			fileList.Sort(CompareLastWriteTime);
			#endregion

			#region Cleanup the directory
			for (int i = 0; i <= (fileList.Count - int.Parse(Attributes["logMaxNumberOfFiles"])); i++)
				fileList[i].Delete();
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
			FileInfo[] files = dirInfo.GetFiles(Attributes["logFileNamePrefix"] + "_" + System.Environment.MachineName + "_*." + Attributes["logFileNameExtension"], SearchOption.TopDirectoryOnly);
			mNumberOfFiles = files.Length;
			mMachineName = System.Environment.MachineName;

			#region Csreate it if it does not exist or else open the file with the greatet Sequence Number
			if (files.Length == 0)
			{
				mSequenceNumber = 1;
				mFileSize = 0;
				mCurrentFile = Attributes["logDirectory"] + "\\" + Attributes["logFileNamePrefix"] + "_" + mMachineName + "_" + mSequenceNumber.ToString("000#") + "." + Attributes["logFileNameExtension"];
			}
			else
			{
				int strLen = Attributes["logFileNamePrefix"].Length + System.Environment.MachineName.Length + 2;
				List<FileInfo> fileList = new List<FileInfo>();

				#region Load list of files
				for (int i = 0; i < files.Length; i++)
					fileList.Add(files[i]);
				fileList.Sort(CompareLastWriteTime);
				#endregion

				#region Find the file with the greatest sequence number
				FileInfo currFile = fileList[fileList.Count - 1];
				mCurrentFile = currFile.FullName;
				mSequenceNumber = int.Parse(currFile.Name.Substring(strLen, 4));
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
			#region Check for machine name change
			// Machine name has changed
			if (mMachineName != System.Environment.MachineName)
			{
				mMachineName = System.Environment.MachineName;
				mSequenceNumber = 1;
				mFileSize = 0;
				mNumberOfFiles++;
				mCurrentFile = Attributes["logDirectory"] + "\\" + Attributes["logFileNamePrefix"] + "_" + mMachineName + "_" + mSequenceNumber.ToString("000#") + "." + Attributes["logFileNameExtension"];
				return true;
			}
			#endregion

			#region Otherwise check size
			if ((mFileSize / 1024) >= int.Parse(Attributes["logMaxFileSizeKB"]))
			{
				mFileSize = 0;
				if (mNumberOfFiles >= (int.Parse(Attributes["logMaxNumberOfFiles"]) - 1))
				{
					CleanupDirectory();
					mSequenceNumber++;
					if (mSequenceNumber > int.Parse(Attributes["logMaxNumberOfFiles"]))
						mSequenceNumber = 1;
				}
				else
				{
					mNumberOfFiles++;
					mSequenceNumber++;
				}
				mCurrentFile = Attributes["logDirectory"] + "\\" + Attributes["logFileNamePrefix"] + "_" + mMachineName + "_" + mSequenceNumber.ToString("000#") + "." + Attributes["logFileNameExtension"];
				return true;
			}
			#endregion

			return false;
		}
		#endregion
	}
}
