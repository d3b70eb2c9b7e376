/*
 * Runs DbCommands against SQL Server or SQL Server Compact connections and returns the results as
 * a table, first row, scalar, affected-row count or per-column string lists. It also turns those
 * column lists into quoted, comma-separated SQL value lists. Each executing method opens the
 * command's connection if needed and closes it in a finally block, so the connection is closed
 * after every call, even one that arrived already open. GetDataList builds a KeyListDictionary
 * keyed by column ordinal, which CombineToKeyList and KeyINClause then read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Data.Common;
using MISATIX.VELTADOR.ReplicationFramework.Entities;

namespace MISATIX.VELTADOR.ReplicationFramework.Data
{
    /// <summary>
    /// Provides helper methods for handling SQL Server database operations.
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>
        /// Joins one row's key column values in CombineToKeyList; for example, values "5" and "A"
        /// become "5|&amp;|A".
        /// </summary>
        public const string ListFieldSeparator = "|&|";
        /// <summary>
        /// Executes the specified SQL command and returns a <see cref="DataTable"/> containing the results.
        /// </summary>
        /// <param name="cmd">The SQL command to execute.</param>
        /// <returns>A <see cref="DataTable"/> containing results from the command.</returns>
        public static DataTable GetDataTable(DbCommand cmd)
        {
            DataTable dt = new DataTable();
            DbDataAdapter da = null;

            // Only SqlCommand and SqlCeCommand get an adapter; for any other command type the
            // connection is still opened and closed, but the returned table is empty.
            if (cmd is SqlCommand)
            {
                da = new SqlDataAdapter();
            }
            else if (cmd is System.Data.SqlServerCe.SqlCeCommand)
            {
                da = new System.Data.SqlServerCe.SqlCeDataAdapter();
            }

            if (cmd.Connection.State != System.Data.ConnectionState.Open)
            {
                cmd.Connection.Open();
            }

            try
            {
                if(da != null)
                {
                    da.SelectCommand = cmd;
                    da.Fill(dt);
                }
            }
            finally
            {
                cmd.Connection.Close();
            }

            return dt;
        }

        /// <summary>
        /// Reads the whole result into memory as strings, one KeyList per column, where entry i of
        /// each list belongs to row i.
        /// </summary>
        public static KeyListDictionary GetDataList(DbCommand cmd)
        {
            KeyListDictionary ListDictionary = new KeyListDictionary();

            if (cmd.Connection.State != System.Data.ConnectionState.Open)
            {
                cmd.Connection.Open();
            }

            try
            {
                DbDataReader dr = cmd.ExecuteReader();
                int fieldsnumber = dr.FieldCount;

                for(int i = 0; i < fieldsnumber; i++)
                {
                    // One list per column ordinal is created before reading, so a query with no
                    // rows still yields an entry for each column, each holding no values.
                    ListDictionary.Add(i, new KeyList());
                }

                while (dr.Read())
                {
                    for(int i = 0; i < fieldsnumber; i++)
                    {
                        // Every value is stored through ToString, so a database null is stored as
                        // an empty string.
                        ListDictionary[i].Add(dr[i].ToString());
                    }
                }

                dr.Close();
            }
            finally
            {
                cmd.Connection.Close();
            }

            return ListDictionary;
        }

        public static string CombineToKeyList(KeyListDictionary keyList)
        {
            KeyList values = new KeyList();

            // The row count is taken from column 0, so the dictionary must contain key 0 and every
            // column list must be at least as long. For example, {0:["1","2"], 1:["a","b"]} yields
            // "1|&|a" and "2|&|b", and the method returns '1|&|a', '2|&|b'.
            for (int i = 0; i < keyList[0].Count; i++)
            {
                string concatVal = string.Empty;

                for (int j = 0; j < keyList.Count; j++)
                {
                    if (j > 0)
                    {
                        concatVal += ListFieldSeparator;
                    }

                    concatVal += keyList[j][i];
                }

                values.Add(concatVal);
            }

            // Single quotes inside a value are doubled so each value stays one SQL string literal;
            // with no rows the method returns '' so an IN list built from it is never empty.
            if (values.Count > 0)
                return String.Join(", ", values.Select(l => "'" + (l ?? string.Empty).Replace("'", "''") + "'").ToArray());
            else
                return "''";
        }

        public static string KeyINClause(KeyListDictionary keyList, int listcolumn)
        {
            KeyList values = new KeyList();

            // The row count comes from column 0 while the values come from listcolumn, which must
            // be an existing key.
            for (int j = 0; j < keyList[0].Count; j++)
            {
                values.Add(keyList[listcolumn][j]);
            }

            // With no values the result is an empty string, unlike the '' returned by
            // CombineToKeyList.
            if (values.Count > 0)
                return String.Join(", ", values.Select(l => "'" + (l ?? string.Empty).Replace("'", "''") + "'").ToArray());
            else
                return "";
        }

        /// <summary>
        /// Collects only the first column of each result row, as strings, in reading order.
        /// </summary>
        public static List<string> GetParametersList(DbCommand cmd)
        {
            List<string> Params = new List<string>();

            if (cmd.Connection.State != System.Data.ConnectionState.Open)
            {
                cmd.Connection.Open();
            }

            try
            {
                DbDataReader dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    Params.Add(dr[0].ToString());
                }

                dr.Close();
            }
            finally
            {
                cmd.Connection.Close();
            }

            return Params;
        }

        /// <summary>
        /// Executes the SQL and returns the first row from the results.
        /// </summary>
        public static DataRow GetDataRow(DbCommand cmd)
        {
            // Returns the first row of the filled table, or null when the query returns no rows.
            DataTable dt = GetDataTable(cmd);

            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }

            return null;
        }

        /// <summary>
        /// Executes the SQL and returns the scalar result.
        /// </summary>
        public static object GetDataScalar(DbCommand cmd)
        {
            if (cmd.Connection.State != System.Data.ConnectionState.Open)
            {
                cmd.Connection.Open();
            }

            try
            {
                return cmd.ExecuteScalar();
            }
            finally
            {
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Executes the SQL non query.
        /// </summary>
        public static int ExecuteNonQuery(DbCommand cmd)
        {
            if (cmd.Connection.State != System.Data.ConnectionState.Open)
            {
                cmd.Connection.Open();
            }

            try
            {
                return cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Converts a .NET type to its matching SQL Server type.
        /// </summary>
        public static SqlDbType GetDBType(Type type)
        {
            // A new SqlParameter serves as the mapping: its DbType converter parses the CLR type
            // name (for example "Int32" becomes DbType.Int32), and setting DbType also updates
            // SqlDbType (SqlDbType.Int).
            SqlParameter p = new SqlParameter();
            TypeConverter tc = TypeDescriptor.GetConverter(p.DbType);

            if (tc.CanConvertFrom(type))
            {
                p.DbType = (DbType)tc.ConvertFrom(type.Name);
            }
            else
            {
                // If the name cannot be parsed, the exception is swallowed and the parameter's
                // default SqlDbType is returned.
                try
                {
                    p.DbType = (DbType)tc.ConvertFrom(type.Name);
                }
                catch (Exception)
                {
                }
            }

            return p.SqlDbType;
        }
    }
}
