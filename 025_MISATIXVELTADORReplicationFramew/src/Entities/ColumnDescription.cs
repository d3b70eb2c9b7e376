/*
 * Describes one table column: name, database type, size, precision, scale and nullability.
 */
using System;
using System.Data;

namespace MISATIX.VELTADOR.ReplicationFramework.Entities
{
	public class ColumnDescription
	{
		public bool IsNullable;
		public string Name;
		public int Precision;
		public int Scale;
		public string Size;
		public DbType Type;
	}
}
