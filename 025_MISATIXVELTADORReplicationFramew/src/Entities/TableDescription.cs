/*
 * Table name, columns and primary key field names for a replicated table.
 */
using System.Collections.Generic;

namespace MISATIX.VELTADOR.ReplicationFramework.Entities
{
	public class TableDescription
	{
		public List<ColumnDescription> Columns;
		public List<string> PrimaryKeyFields;
		public string TableName;
	}
}
