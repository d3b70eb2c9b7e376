using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Data.SQLite;

namespace MISATIX.VELTADOR.ReplicationFramework.Providers.Settings
{
    /// <summary>
    /// The Source FileProvider Settings
    /// </summary>
    public class FileSourceSettings
    {
        /// <summary>
        /// Path to the Metadead file
        /// </summary>
        public String ScopeConfigFile;

    }

    /// <summary>
    /// The Destination FileProvider Settings
    /// </summary>  
    public class FileDestinationSettings
    {
        /// <summary>
        /// File that holds the Destination status file relative to the RootPath
        /// </summary>
        public String ScopeStatusFile;

        /// <summary>
        /// Destination path
        /// </summary>
        public String RootPath;

    }

    /// <summary>
    /// The Destination SQLServer Settings
    /// </summary>   
    public class SqlDestinationSettings
    {
        /// <summary>
        /// Destination SQL Connection
        /// </summary>
        public SqlConnection Connection;
        /// <summary>
        /// Destination Status table name
        /// </summary>
        public String ScopeStatusTableName;
    }

    /// <summary>
    /// The Destination LOB SQlServer Settings
    /// </summary>   
    public class SqlDestinationLDBSettings
    {
        /// <summary>
        /// Destination SQL Connection
        /// </summary>
        public SqlConnection Connection;
        /// <summary>
        /// Destination Status table name
        /// </summary>
        public String ScopeStatusTableName;

        public string[] EncryptedColumns;
    }

    /// <summary>
    /// The Source SQLServer Settings
    /// </summary> 
    public class SqlSourceSettings
    {
        /// <summary>
        /// Source SQL Connection
        /// </summary>
        public SqlConnection Connection;
        /// <summary>
        /// Source Scope table name
        /// </summary>
        public String ScopeDefinitionTableName;

        public String FilterDefinitionTableName;

        public String FilterParametersTableName;
    }

    /// <summary>
    /// The Destination SQL CE Settings
    /// </summary>   
    public class SqlCeDestinationSettings
    {
        /// <summary>
        /// Destination SQL Connection
        /// </summary>
        public SqlCeConnection Connection;
        /// <summary>
        /// Destination Status table name
        /// </summary>
        public String ScopeStatusTableName;
        /// <summary>
        /// List of DataColumns to be decrypted.
        /// </summary>
        public string[] EncryptedColumns;
    }


    public class SQLiteDestinationSettings
    {
        /// <summary>
        /// Destination SQL Connection
        /// </summary>
        public SQLiteConnection Connection;
        /// <summary>
        /// Destination Status table name
        /// </summary>
        public String ScopeStatusTableName;
        /// <summary>
        /// List of DataColumns to be decrypted.
        /// </summary>
        public string[] EncryptedColumns;
    }
}
