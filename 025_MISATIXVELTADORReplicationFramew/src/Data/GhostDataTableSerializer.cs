/*
 * Holds a DataTable as plain lists so it can be binary-serialized. Load copies the column names,
 * the column type names and each row's values; Save builds a new table from them in the same
 * column order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace MISATIX.VELTADOR.ReplicationFramework.Data
{
	[Serializable]
	public class GhostDataTableSerializer
	{
		private List<string> mColNames;
		private List<string> mColTypes;
		private ArrayList mDataRows;

		public void Load(DataTable dt)
		{
			mColNames = new List<string>();
			mColTypes = new List<string>();
			mDataRows = new ArrayList();

			foreach (DataColumn dc in dt.Columns)
			{
				mColNames.Add(dc.ColumnName);
				mColTypes.Add(dc.DataType.FullName);
			}

			foreach (DataRow dr in dt.Rows)
			{
				mDataRows.Add(dr.ItemArray);
			}
		}

		public DataTable Save()
		{
			var result = new DataTable();


			// An instance that was never loaded gives an empty table.
			if (mColNames != null)
			{
				for (int i = 0; i < mColNames.Count; i++)
				{
					// Type.GetType with a FullName that carries no assembly searches only the
					// calling assembly and the core library, so column types are expected to come
					// from there.
					var dc = new DataColumn(mColNames[i], Type.GetType(mColTypes[i]));
					result.Columns.Add(dc);
				}

				for (int i = 0; i < mDataRows.Count; i++)
				{
					DataRow dr = result.NewRow();
					dr.ItemArray = (object[])(mDataRows[i]);
					result.Rows.Add(dr);
				}
			}

			return result;
		}
	}
}
