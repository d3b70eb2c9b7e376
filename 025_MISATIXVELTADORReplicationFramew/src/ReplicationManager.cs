/*
 * Runs one replication pass for a scope and filter. It reads scope metadata from the source, works
 * out which row keys to delete, insert or refresh against the destination, moves row data in
 * batches, and records the new tick on the destination. Register must be called first. When
 * intermediate storage is present, batches are queued there and drained by GetData, and a saved
 * session lets a failed run resume without recomputing keys. Without storage, each batch is
 * applied directly. The steps share state through instance fields set in order by Replicate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MISATIX.VELTADOR.ReplicationFramework.Data;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Exceptions;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;

namespace MISATIX.VELTADOR.ReplicationFramework
{
	public class ReplicationNumberOfBatchesEventArgs : EventArgs
	{
		public int Batches { get; set; }
		/// <summary>
		/// Read anew on each access, not fixed when the args are created.
		/// </summary>
		public DateTime CurrentDateTime { get { return DateTime.Now; } }

	}
	public class ReplicationManager
	{
		/// <summary>
		/// Declared as plain EventHandler, so handlers cast the args to
		/// ReplicationNumberOfBatchesEventArgs to read the count.
		/// </summary>
		public event EventHandler ReplicationNumberOfBatches;
		protected virtual void OnNumberOfBatches(ReplicationNumberOfBatchesEventArgs e)
		{
			ReplicationNumberOfBatches?.Invoke(this, e);
		}
		#region "Declarations"
		private ISourceProvider mSourceProvider;
		private IDestinationProvider mDestinationProvider;
		private IIntermediateStorageProvider mIntermediateStorage = null;

		private int mScopeId;
		private int mFilterDefinitionId;
		private TableDescription mTableInfo;
		private BatchProperties mBatchProperties;
		private long mPreviousTick;
		private long mCurrentTick;
		#endregion
		#region "Register"
		public void Register(ISourceProvider sourceProvider, IDestinationProvider destinationProvider, IIntermediateStorageProvider intermediateStorage)
		{
			mSourceProvider = sourceProvider;
			mDestinationProvider = destinationProvider;
			mIntermediateStorage = intermediateStorage;
		}
		#endregion
		/// <summary>
		/// If a saved session exists, change detection is skipped and the session's tick is reused.
		/// Errors while transferring batches are logged and returned by GetData rather than
		/// rethrown, leaving the scope tick unchanged so the next call resumes. Errors from the
		/// earlier steps, including an abort, propagate to the caller.
		/// </summary>
		public void Replicate(int scopeId, FilterData currentFilterData)
		{
			try
			{
				// Signalled once in finally, which releases any Abort call waiting on this pass.
				mStopEvent = new System.Threading.CountdownEvent(1);
				mAborting = false;

				mThread = System.Threading.Thread.CurrentThread;

				GetScopeInfo(scopeId, currentFilterData.FilterDefinitionId);
				if (!GetSession())
				{
					GetLastScopeInfo();
					GetChanges(currentFilterData);
				}
				var error = GetData();
				if (error == null)
				{
					Logger.Message("RM: Scope replication finished");
					if (mIntermediateStorage != null)
					{
						mIntermediateStorage.RemoveSession(mScopeId, mFilterDefinitionId);
					}
					// The tick advances only after every batch was applied without error.
					mDestinationProvider.UpdateScope(mScopeId, mFilterDefinitionId, mCurrentTick);
				}
			}
			finally
			{
				mAborting = false;
				mThread = null;
				mStopEvent.Signal();
			}
		}

		#region "Abort Implentation"

		private bool mAborting;
		private System.Threading.Thread mThread;
		private System.Threading.CountdownEvent mStopEvent;
		/// <summary>
		/// Sets the flag and blocks until Replicate's finally signals; the pass stops by throwing
		/// at its next CheckAbort. Does nothing when no pass is running.
		/// </summary>
		public void Abort()
		{
			if (mThread != null)
			{
				mAborting = true;
				mStopEvent.Wait();
			}
		}
		private void CheckAbort()
		{
			if (mAborting)
			{
				throw new ApplicationException("Replication aborted");
			}
		}
		#endregion
		#region "Get Scope Info"
		private void GetScopeInfo(int scopeId, int filterDefinitionId)
		{
			CheckAbort();
			var scopeInfo = mSourceProvider.GetScopeInfo(scopeId);
			mScopeId = scopeInfo.ScopeId;
			mTableInfo = scopeInfo.TableInfo;
			mBatchProperties = scopeInfo.BatchProperties;
			mFilterDefinitionId = filterDefinitionId;
		}
		#endregion
		#region "Intermediate Storage"
		/// <summary>
		/// Returns true when storage holds a session for this scope and filter, and takes the
		/// target tick from it.
		/// </summary>
		private bool GetSession()
		{
			CheckAbort();
			if (mIntermediateStorage != null)
			{
				IntermediateSession session = mIntermediateStorage.GetIntermediateSession(mScopeId, mFilterDefinitionId);
				if (session != null)
				{
					mCurrentTick = session.NewTick;
					return true;
				}
			}
			return false;
		}
		#endregion
		#region "Get Last Scope Info"
		private void GetLastScopeInfo()
		{
			CheckAbort();

			mPreviousTick = mDestinationProvider.GetLastScopeInfo(mScopeId, mFilterDefinitionId);
		}
		#endregion
		#region "Get Changes"

		/// <summary>
		/// Keys are compared as combined strings. Removed keys are destination keys that are not in
		/// the filter. New keys are filter keys that are neither in the destination nor changed.
		/// Updated keys are the changed keys followed by the new ones. The updated keys are cut
		/// into chunks; for example, 25 keys with size 10 give chunks at offsets 0, 10 and 20
		/// holding 10, 10 and 5 keys, which makes three batches. Removed keys are deleted only
		/// after all chunks are applied or queued.
		/// </summary>
		private void GetChanges(FilterData current)
		{
			CheckAbort();
			var changes = mSourceProvider.GetChanges(mPreviousTick, current);
			mCurrentTick = changes.CurrentTick;
			var allKeysInFilter = changes.AllKeysInFilter;
			var currentKeys = mDestinationProvider.GetCurrentKeys(mTableInfo);
			var remKeys = new KeyListDictionary();
			var newKeys = new KeyListDictionary();
			var updatedKeys = new KeyListDictionary();
			remKeys = GetCurrentKeysExceptAllKeysInFilter(currentKeys, allKeysInFilter);
			newKeys = GetAllKeysInFiletrExceptCurrentKeysExpectChangedKeys(allKeysInFilter, currentKeys, changes.ChangedKeys);
			updatedKeys = GetChangedKeysConcatenatedWithNewKeys(changes.ChangedKeys, newKeys);
			// A size of 0 makes one chunk of all updated keys. With no updated keys the loop does
			// not run and zero batches are reported.
			var maxKeyListSize = (mBatchProperties.MaxKeyListSize == 0) ? updatedKeys[0].Count : mBatchProperties.MaxKeyListSize;// set the maxKeyLitSize number for "Take" method

			var totalBatches = 0;

			for (int i = 0; i < updatedKeys[0].Count; i = i + maxKeyListSize)
			{
				var chunk = new KeyListDictionary();
				for (int key = 0; key < updatedKeys.Count; key++)
				{
					// Every key column is sliced at the same offset, so positions in the chunk
					// still line up row by row.
					var chunkRow = new KeyList(updatedKeys[key].Skip(i).Take(maxKeyListSize));
					chunk[key] = chunkRow;
				}
				var intermediateSessionBatch = new IntermediateSessionBatch { Keys = chunk };
				// Without storage, the data is fetched and applied at once; with storage, the
				// batch is queued for GetData.
				if (mIntermediateStorage == null)
				{
					mDestinationProvider.ApplyData(mTableInfo, mSourceProvider.GetData(mScopeId, chunk));
				}
				else
				{
					mIntermediateStorage.InsertBatch(mScopeId, mFilterDefinitionId, intermediateSessionBatch);
				}
				totalBatches++;
			}
			OnNumberOfBatches(new ReplicationNumberOfBatchesEventArgs { Batches = totalBatches });

			Logger.Message(string.Format("RM: found (local: {0}, infilter: {1}, removed: {2}, new: {3}, updates: {4}", currentKeys[0].Count, allKeysInFilter[0].Count, remKeys[0].Count, newKeys[0].Count, updatedKeys[0].Count));
			mDestinationProvider.RemoveKeys(mTableInfo, remKeys);
			allKeysInFilter = null;
		}

		private KeyListDictionary GetChangedKeysConcatenatedWithNewKeys(KeyListDictionary changedKeys, KeyListDictionary nk)
		{
			var ck = new List<string>(CombineKeys(changedKeys));
			var nkList = new List<string>(CombineKeys(nk));
			return SplitKeys(ck.Concat(nkList), changedKeys.Count);
		}

		private KeyListDictionary GetAllKeysInFiletrExceptCurrentKeysExpectChangedKeys(KeyListDictionary akif, KeyListDictionary ck, KeyListDictionary changes)
		{
			var akiflist = new List<string>(CombineKeys(akif));
			var cklist = new List<string>(CombineKeys(ck));
			var updatedKeyList = new List<string>(CombineKeys(changes));
			// Except yields distinct elements, so duplicate keys collapse to one.
			return SplitKeys(akiflist.Except(cklist).Except(updatedKeyList), akif.Count);
		}

		private KeyListDictionary GetCurrentKeysExceptAllKeysInFilter(KeyListDictionary ck, KeyListDictionary akif)
		{
			var ckList = new List<string>(CombineKeys(ck));
			var akifList = new List<string>(CombineKeys(akif));
			return SplitKeys(ckList.Except(akifList), ck.Count);
		}
		private KeyListDictionary GetKeyListDifference(KeyListDictionary ksource, KeyListDictionary kcomparedto)
		{
			var ksorceList = new List<string>(CombineKeys(ksource));
			var kcomparedtoList = new List<string>(CombineKeys(kcomparedto));
			return (SplitKeys(ksorceList.Except(kcomparedtoList), ksource.Count));
		}

		private KeyListDictionary SplitKeys(IEnumerable<string> combKeys, int numberOfKeys)
		{
			KeyListDictionary keyList = new KeyListDictionary();
			// The inverse of CombineKeys: each combined key is split on the separator and part i
			// goes to list i, so "1|-|a" with two columns adds "1" to list 0 and "a" to list 1.
			// Key values must not contain the separator.
			for (int i = 0; i < numberOfKeys; i++)
			{
				keyList.Add(i, new KeyList());
			}

			foreach (string item in combKeys)
			{
				string[] splittedKeys = item.Split(new[] { "|-|" }, StringSplitOptions.None);

				for (int i = 0; i < numberOfKeys; i++)
				{
					keyList[i].Add(splittedKeys[i]);
				}
			}

			return keyList;
		}

		/// <summary>
		/// combnies multiple keys to one combined key 
		/// </summary>
		private IEnumerable<string> CombineKeys(KeyListDictionary keyList)
		{
			List<string> resultKeyList = new List<string>();

			// For each row position, the values of all key columns are joined with "|-|", so
			// {0:["1","2"],1:["a","b"]} gives "1|-|a" and "2|-|b". The row count is taken from
			// list 0, which must exist.
			for (int item = 0; item < keyList[0].Count; item++)
			{
				string resultKey = string.Empty;

				for (int key = 0; key < keyList.Count; key++)
				{
					if (key > 0)
					{
						resultKey += "|-|";
					}
					resultKey += keyList[key][item];
				}

				resultKeyList.Add(resultKey);
			}

			return resultKeyList;
		}

		private void UpdateScope()
		{
			mDestinationProvider.UpdateScope(mScopeId, mFilterDefinitionId, mCurrentTick);
		}
		#endregion
		#region "Data"

		/// <summary>
		/// Drains stored batches one at a time. Each batch is fetched from the source and applied
		/// to the destination, and only then removed from storage, so a failure leaves the
		/// unfinished batch queued. Any exception is logged, the session is saved and the exception
		/// is returned. Without storage the loop never runs and null is returned.
		/// </summary>
		private Exception GetData()
		{
			Exception result = null;
			try
			{
				while (mIntermediateStorage != null)
				{
					var batch = mIntermediateStorage.GetNextBatch(mScopeId, mFilterDefinitionId);
					if (batch == null)
					{
						break;
					}
					Logger.Message(string.Format("RM: Processing batch with ID {0}.", batch.Id));
					// The session is saved before the work, so an interruption during a batch
					// still leaves a session to resume from.
					SaveIntermediatestate();
					CheckAbort();
					KeyListDictionary keyList = batch.Keys;
					DataTable data = mSourceProvider.GetData(mScopeId, keyList);
					CheckAbort();
					mDestinationProvider.ApplyData(mTableInfo, data);
					mIntermediateStorage.RemoveBatch(mScopeId, mFilterDefinitionId, batch.Id);
				}
			}
			catch (Exception ex)
			{
				Logger.Message(string.Format("RM: Exception occures during replication. Still keys to process...", new object[0]));
				Logger.Exception(ex);
				result = ex;
				SaveIntermediatestate();
			}
			return result;
		}

		private void SaveIntermediatestate()
		{
			if (mIntermediateStorage != null)
			{
				// Stores the current target tick so a later Replicate finds the session and skips
				// change detection.
				mIntermediateStorage.SaveIntermediateSession(mScopeId, mFilterDefinitionId, new IntermediateSession { NewTick =  mCurrentTick});
			}
		}

		#endregion


	}
}
