using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System;

namespace LanteVik.Support.DataLayer.EntityFramework6
{
    /// <summary>
    /// Provides methods to support calling stored procedures
    /// </summary>
    public static class StoredProcedureExtensions
    {
        private static readonly Regex ProcedureNamePattern = new Regex(@"^[\w\.\[\]]+$");
        private static readonly Regex ParameterNamePattern = new Regex(@"^@?\w+$");

        /// <summary>
        /// Executes a stored procedure that queries the database and returns DbSet data that matches the query.
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="dbset"></param>
        /// <param name="procedureName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static IEnumerable<TEntity> QueryByProcedure<TEntity>(this DbSet<TEntity> dbset, string procedureName, params SqlParameter[] parameters)
            where TEntity : class
        {
            if (string.IsNullOrWhiteSpace(procedureName))
            {
                throw new ArgumentException("Parameter storedProcedureName cannot be null or empty.", "storedProcedureName");
            }

            ValidateProcedureName(procedureName);

            var builder = new StringBuilder();
            builder.AppendFormat("EXEC {0} ", procedureName);
            AddParameterList(parameters, builder);

            return dbset.SqlQuery(builder.ToString(), parameters);
        }

        /// <summary>
        /// <para>
        ///     Convenience method for executing the stored procedures submitted with the stored procedure 
        ///     convention.  The stored procedure name passed in the "procedureName" parameter is converted 
        ///     into a convention-based stored procedure call for executing a stored procedure on the database.
        /// </para>
        /// <para>
        ///     The method sets up the parameter list to be passed in from the parameters of the calling
        ///     method.  It also determines and creates the return value parameter.
        /// </para>
        /// </summary>
        /// <param name="context"></param>
        /// <param name="procedureName"></param>
        /// <param name="parameters"></param>
        /// <returns>Stored procedure result</returns>
        public static int ExecuteProcedure(this DbContext context, string procedureName, params SqlParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(procedureName))
            {
                throw new ArgumentException("Parameter storedProcedureName cannot be null or empty.", "storedProcedureName");
            }

            ValidateProcedureName(procedureName);

            var builder = new StringBuilder();
            builder.AppendFormat("EXEC @ReturnValue = {0} ", procedureName);
            AddParameterList(parameters, builder);

            var returnValueParameter = new SqlParameter
            {
                ParameterName = "@ReturnValue",
                Direction = ParameterDirection.Output,
                DbType = DbType.Int32
            };

            context.Database.ExecuteSqlCommand(builder.ToString(), parameters.Concat(new[] { returnValueParameter }).ToArray());

            return (int)returnValueParameter.Value;
        }

        private static void ValidateProcedureName(string procedureName)
        {
            if (!ProcedureNamePattern.IsMatch(procedureName))
            {
                throw new ArgumentException("Parameter storedProcedureName is not a valid procedure name.", "storedProcedureName");
            }
        }

        private static void AddParameterList(SqlParameter[] parameters, StringBuilder builder)
        {
            for (var i = 0; i < parameters.GetLength(0); i++)
            {
                if (parameters[i].ParameterName == null || !ParameterNamePattern.IsMatch(parameters[i].ParameterName))
                {
                    throw new ArgumentException("Parameter name is not a valid SQL parameter name.", "parameters");
                }

                if (i > 0)
                {
                    builder.Append(", ");
                }

                builder.Append(parameters[i].ParameterName);
                builder.Append(" = ");
                builder.Append(parameters[i].ParameterName);
            }
        }
    }
}
