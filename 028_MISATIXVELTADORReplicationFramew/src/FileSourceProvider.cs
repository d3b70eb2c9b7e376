/*
 * Exposes a folder of files as a replication source, where each file is one row keyed by its path
 * relative to the scope folder. Scope definitions are read once from the data-contract config file
 * named in the settings and then cached. Each scope maps a directory, optionally searched
 * recursively, to filters whose regex queries select file names. GetChanges lists the keys written
 * or created since a tick, and GetData reads those files into rows. Register must be called first,
 * because every public method throws until settings are assigned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using MISATIX.VELTADOR.ReplicationFramework.Exceptions;
using MISATIX.VELTADOR.ReplicationFramework.Data;

namespace MISATIX.VELTADOR.ReplicationFramework.Providers
{
	public class FileSourceProvider : ISourceProvider
	{
		/// <summary>
		/// Assigned by Register and null until then, which makes CheckPreconditions throw.
		/// </summary>
		private FileSourceSettings mSettings;

		/// <summary>
		/// Root element of the scope config file, deserialized through ContractSerialize.
		/// </summary>
		[DataContract]
		class root : ExtensibleDataObject
		{
			[DataMember]	
			public ScopeDefinitionList ScopeDefinitionList;
		}
		[CollectionDataContract]
		class ScopeDefinitionList : List<ScopeDefinition> { }

		[CollectionDataContract]
		class FilterDefinitionList : List<FilterDefinition> { }

		[DataContract]
		class FilterDefinition
		{
			[DataMember]
			public int FilterDefinitionId;
			[DataMember]
			public string Query;
			[DataMember]
			public List<string> Parameters;
		}

		[DataContract]
		class ScopeDefinition
		{
			[DataMember]
			public int Id;
			[DataMember]
			public string Path;
			[DataMember]
			public bool Recursive;		
			[DataMember]
			public BatchProperties BatchProperties;
			[DataMember]
			public FilterDefinitionList FilterDefinitionList;
		}

		/// <summary>
		/// Filled on the first read by GetScopeDefinitions and never reloaded, so later edits to
		/// the config file are not seen by this instance.
		/// </summary>
		private ScopeDefinitionList mCachedList;

		public void Register(FileSourceSettings settings)
		{
			this.mSettings = settings;
		}

		public ScopeInfo GetScopeInfo(int ScopeId)
		{
			CheckPreconditions();

			ScopeDefinition sd = GetScopeByScopeId(ScopeId);

			ScopeInfo retVal = new ScopeInfo();
			retVal.ScopeId = ScopeId;
			retVal.BatchProperties = sd.BatchProperties;
			// The table name is the last folder name of the scope path, and the column set is
			// fixed.
			retVal.TableInfo = GetTableDescription(sd.Path);

			return retVal;
		}

		public Changes GetChanges(long LastTick, FilterData CurrentFilterData)
		{
			CheckPreconditions();
			Logger.Message(string.Format("FSP: get changes on tick {0} using filter {1}", LastTick, CurrentFilterData.FilterDefinitionId));

			// The current tick is taken before enumerating, so a file written during the scan has
			// a time at or after it and is found again on the next run.
			long CurrentTick = GetActualTick();
			KeyListDictionary mods = EnumerateChanges(CurrentFilterData, LastTick);
			// With tick 0 every file passes the time test, so the modified set is already the full
			// set and a second scan is skipped.
			KeyListDictionary all = (LastTick == 0) ?
				mods :
				EnumerateChanges(CurrentFilterData, 0);

			Changes changes = new Changes();
			changes.CurrentTick = CurrentTick;
			changes.ChangedKeys = mods;
			changes.AllKeysInFilter = all;
			return changes;
		}

		public DataTable GetData(int scopeId, KeyListDictionary Keys)
		{
			CheckPreconditions();
			// File keys have a single part, so only key list 0 is read.
			Logger.Message(string.Format("FSP: get data for scope {0} #keys: {1}", scopeId, Keys[0].Count));

			ScopeDefinition sd = GetScopeByScopeId(scopeId);
			DataTable retVal = new DataTable();
			// Modified is the first column because the destination reads row[0] as the row's tick.
			retVal.Columns.Add("Modified", typeof(long));
			retVal.Columns.Add("Key", typeof(string));
			retVal.Columns.Add("Path", typeof(string));
			retVal.Columns.Add("Size", typeof(long));
			retVal.Columns.Add("CreateDate", typeof(DateTime));
			retVal.Columns.Add("ModifiedDate", typeof(DateTime));
			retVal.Columns.Add("Content", typeof(byte[])); 
			
			foreach (string key in Keys[0])
			{
				FileInfo fi = new FileInfo(Path.Combine(sd.Path, key));
				// Keys whose file no longer exists are left out, and keys such as "..\x" that
				// resolve outside the scope folder are rejected.
				if (fi.Exists && IsInsideFolder(sd.Path, fi.FullName))
				{									
					retVal.Rows.Add(
								fi.LastWriteTime.Ticks,
								key,
								key,
								fi.Length,
								fi.CreationTimeUtc,
								fi.LastWriteTimeUtc,
								File.ReadAllBytes(fi.FullName));
				}
			}		
			
			return retVal;
		}

		#region Private methods

		private void CheckPreconditions()
		{
			if (mSettings == null)
				throw new NotRegisteredException("No settings assigned");
		}

		private static bool IsInsideFolder(string basePath, string fullPath)
		{
			// The base path is made full with exactly one trailing separator, so "C:\data" does
			// not match "C:\data2\f". An empty base means the current directory, and the
			// comparison ignores case.
			string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}
		private ScopeDefinitionList GetScopeDefinitions()
		{
			if (mCachedList == null)
			{
				// Deserializes the config on the first call only.
				root rt = ContractSerialize.StreamToContractObject<root>(
					new FileStream(mSettings.ScopeConfigFile, FileMode.Open, FileAccess.Read, FileShare.Read));

				mCachedList = rt.ScopeDefinitionList;
			}
			return mCachedList;
		}

		private ScopeDefinition GetScopeByScopeId(int ScopeId)
		{
			// First throws InvalidOperationException when no scope has this id.
			return GetScopeDefinitions().Where(l => l.Id == ScopeId).First();
		}


		private bool GetScopeByFilterId(int FilterDefinitionId, ref ScopeDefinition ScopeDefinition, ref FilterDefinition FilterDefinition)
		{
			ScopeDefinitionList sdlist = GetScopeDefinitions();
			// Takes the first scope whose filter list contains the id, and First throws if none
			// does.
			ScopeDefinition = sdlist
				.Where(a => a.FilterDefinitionList
					.Where(b => b.FilterDefinitionId == FilterDefinitionId)
					.Count() > 0)
				.First();
			if (ScopeDefinition != null)
				FilterDefinition = ScopeDefinition.FilterDefinitionList
					.Where(b => b.FilterDefinitionId == FilterDefinitionId)
					.First();
			else
				FilterDefinition = null;
			return FilterDefinition != null;
		}

		private TableDescription GetTableDescription(string path)
		{
			TableDescription retVal = new TableDescription();
			retVal.TableName = new DirectoryInfo(path).Name;
			retVal.Columns = new List<ColumnDescription>();
			retVal.PrimaryKeyFields = new List<string>();
			retVal.PrimaryKeyFields.Add("Path");
			retVal.Columns.Add(new ColumnDescription() { Name = "Path", Type = DbType.String });
			retVal.Columns.Add(new ColumnDescription() { Name = "Size", Type = DbType.Int32 });
			retVal.Columns.Add(new ColumnDescription() { Name = "CreateDate", Type = DbType.DateTime });
			retVal.Columns.Add(new ColumnDescription() { Name = "ModifiedDate", Type = DbType.DateTime });
			retVal.Columns.Add(new ColumnDescription() { Name = "Content", Type = DbType.Object });
			return retVal;
		}

		private long GetActualTick()
		{
			return DateTime.Now.Ticks;
		}

		private KeyListDictionary EnumerateChanges(FilterData FilterData, long tick)
		{
			Logger.Message(string.Format("FSP: EnumerateChanges: FD: {0}, Tick: {1}", FilterData.FilterDefinitionId, tick));

			DateTime slogTime = new DateTime(tick);
			ScopeDefinition sd = null;
			FilterDefinition fd = null;
			GetScopeByFilterId(FilterData.FilterDefinitionId, ref sd, ref fd);
			string expr = fd.Query;			
			if (fd.Parameters != null)
				foreach (string param in fd.Parameters)
					expr = expr.Replace("{" + param + "}", FilterData.Parameters[param]);
			// The regex is matched against the file name only, ignores case and is not anchored
			// unless the query anchors it, so "txt" matches "a.txt.bak".
			Regex rgx = new Regex(expr, RegexOptions.IgnoreCase);

			FileInfo[] files = MatchedFiles(
				sd.Path, 
				rgx, 
				tick,
				sd.Recursive);

			KeyListDictionary matchedFileKeys = new KeyListDictionary();
			// The root length excludes any trailing separator, and the +1 below skips the
			// separator. For example, root "C:\data" (7 chars) and file "C:\data\sub\a.txt" give
			// the key "sub\a.txt".
			int rootLength = Path.GetFullPath(sd.Path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length;

			matchedFileKeys.Add(0,
				new KeyList(files
				.Select(l => l.FullName.Substring(rootLength + 1))));
				
			Logger.Message(string.Format("FSP: EnumerateChanges: Found {0} keys", matchedFileKeys[0].Count));

			return matchedFileKeys;
		}

		/// <summary>
		/// Depth-first: a folder's own files are added before those of its subfolders.
		/// </summary>
		private FileInfo[] MatchedFiles(string path, Regex query, long tick, bool Recursive)
		{
			List<FileInfo> fileNames = new List<FileInfo>();
			DirectoryInfo di = new DirectoryInfo(path);			
			
			foreach (FileInfo fileName in di.GetFiles())
				if (query.Match(fileName.Name).Success)
					if (fileName.LastWriteTime.Ticks >= tick || fileName.CreationTime.Ticks >= tick)
						fileNames.Add(fileName);

			if (Recursive)
				foreach(DirectoryInfo l in di.GetDirectories())
						fileNames.AddRange(
							MatchedFiles(l.FullName, query, tick, true));

			return fileNames.ToArray();
		}	
		#endregion
	}
}
