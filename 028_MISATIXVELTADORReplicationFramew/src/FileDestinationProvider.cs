using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

using MISATIX.VELTADOR.ReplicationFramework.Data;
using MISATIX.VELTADOR.ReplicationFramework.Entities;
using MISATIX.VELTADOR.ReplicationFramework.Exceptions;
using MISATIX.VELTADOR.ReplicationFramework.Interfaces;
using MISATIX.VELTADOR.ReplicationFramework.Providers.Settings;

namespace MISATIX.VELTADOR.ReplicationFramework.Providers
{
    public class FileDestinationProvider : IDestinationProvider
    {
        [DataContract]
        class root : ExtensibleDataObject
        {
            [DataMember]
            public ScopeStatusList ScopeStatusList;
        }

        [CollectionDataContract]
        class ScopeStatusList : List<ScopeStatus>
        {
        }

        [DataContract]
        class ScopeStatus
        {
            [DataMember]
            public int ScopeId;
            [DataMember]
            public int FilterDefinitionId;
            [DataMember]
            public long LastTick;
        }

        private FileDestinationSettings mSettings;
        private ScopeStatusList mCachedList;

        /// <summary>
        ///     Registers the specified settings which e.g. contains the connection strings which
        ///     shall be used to connect to the database.
        /// </summary>
        /// <param name="settings">
        ///     The settings which shall be used to initialize the provider
        ///     and used to specify the connection to the database.
        /// </param>
        public void Register( FileDestinationSettings settings )
        {
            // Save the settings
            mSettings = settings;
        }

        /// <summary>
        ///     Gets information about the last state of the scope that has been done from the
        ///     destination. The returned object contains the exact point in time when the last
        ///     synchronization has been performed. When no previous synchronization has been
        ///     performed an empty value is returned.
        /// </summary>
        /// <param name="ScopeId">Identifier of the scope for which to get the status information.</param>
        /// <param name="FilterDefinitionId">
        ///     Identifier of the filter which is applied to
        ///     the scope.
        /// </param>
        /// <returns>The time in UTC which represents the previous point in time of the synchronization.</returns>
        public long GetLastScopeInfo( int ScopeId, int FilterDefinitionId )
        {
            ScopeStatus status = GetScopeStatusList().Where( l => l.ScopeId == ScopeId && l.FilterDefinitionId == FilterDefinitionId ).FirstOrDefault();

            if ( status != null ) return status.LastTick;

            return 0;
        }

        /// <summary>
        ///     Updates the information of the last status the scope has been synchronized to the
        ///     destination. In order to be able to register when the last synchronization has been
        ///     performed the replication engine uses a time represented by <code>Ticks</code>.
        /// </summary>
        /// <param name="ScopeId">Identifier of the scope for which to update the status information.</param>
        /// <param name="FilterDefinitionId">
        ///     Identifier of the filter which is applied to
        ///     the scope.
        /// </param>
        /// <param name="CurrentTick">The time, in UTC, when the last synchronization has been done.</param>
        public void UpdateScope( int ScopeId, int FilterDefinitionId, long CurrentTick )
        {
            ScopeStatus status = GetScopeStatusList().Where( l => l.ScopeId == ScopeId && l.FilterDefinitionId == FilterDefinitionId ).FirstOrDefault();

            if ( status != null )

                status.LastTick = CurrentTick;

            else
            {
                GetScopeStatusList().Add( new ScopeStatus() { ScopeId = ScopeId, FilterDefinitionId = FilterDefinitionId, LastTick = CurrentTick } );
            }

            SaveScopeStatusList();
        }

        /// <summary>
        ///     Gets all the data information from the destination database for the specific node.
        /// </summary>
        /// <returns></returns>
        public KeyListDictionary GetCurrentKeys( TableDescription TableInfo )
        {
            Data.Logger.Message( string.Format( "FDP: GetCurrentKeys: TableInfo: {0}", TableInfo.TableName ) );

            string root = Path.GetFullPath( Path.Combine( mSettings.RootPath, TableInfo.TableName ) );

            KeyListDictionary found;

            if ( Directory.Exists( root ) )
            {
                FileInfo[] files = FindFiles( root );

                found = new KeyListDictionary();
                found.Add( 0, new KeyList( files.Select( l => l.FullName.Substring( root.Length + 1 ) ) ) );
            }
            else
            {
                found = new KeyListDictionary();
                found.Add( 0, new KeyList() );
            }

            Data.Logger.Message( string.Format( "FSP: EnumerateChanges: Found {0} keys", found[0].Count ) );

            return found;
        }

        /// <summary>
        ///     Removes the specified keys from the destination database. The keys represent
        ///     rows which has been deleted in the source and shall therefor also be removed
        ///     from the destination.
        /// </summary>
        /// <param name="TableInfo">The information about the table to remove rows from.</param>
        /// <param name="Keys">The keys representing the rows to remove.</param>
        public void RemoveKeys( TableDescription TableInfo, KeyListDictionary Keys )
        {
            Data.Logger.Message( string.Format( "FDP: RemoveKeys: TableInfo: {0}", TableInfo.TableName ) );

            // Create the root
            string root = Path.Combine( mSettings.RootPath, TableInfo.TableName );

            // Remove all out of band keys
            foreach ( string filename in Keys[0] )
            {
                string fullName = GetPathInRoot( root, filename );
                if ( fullName == null ) continue;

                File.Delete( fullName );
            }

            CleanEmptyDirectories( root );
        }

        /// <summary>
        ///     Applies data which have been received from the source. The rows added to the DataTable shall be inserted,
        ///     modified, or deleted in the destination.
        /// </summary>
        /// <param name="TableInfo">The information about the table to which the data shall be applied.</param>
        /// <param name="Data">The changed rows which shall be applied to the database.</param>
        public void ApplyData( TableDescription TableInfo, DataTable Data )
        {
            Logger.Message( string.Format( "FDP: ApplyData: TableInfo: {0}", TableInfo.TableName ) );

            // Create the root
            string root = Path.Combine( mSettings.RootPath, TableInfo.TableName );

            foreach ( DataRow row in Data.Rows )
            {
                long version = Convert.ToInt64( row[0] );

                string filename = row[1].ToString();
                string fullName = GetPathInRoot( root, filename );
                if ( fullName == null ) continue;

                // NULL values means the row has been deleted
                if ( row[TableInfo.PrimaryKeyFields[0]] == DBNull.Value )
                {
                    File.Delete( fullName );
                }
                else
                {
                    // Make sure the root exists
                    string dir = Path.GetDirectoryName( fullName );
                    if ( !Directory.Exists( dir ) )
                        Directory.CreateDirectory( dir );

                    byte[] content = (byte[]) row["Content"];

                    File.WriteAllBytes( fullName, content );

                    // Update the file time information
                    FileInfo info;
                    info = new FileInfo( fullName );

                    // Don't span time zones.
                    info.CreationTimeUtc = (DateTime) row["CreateDate"];
                    info.LastWriteTimeUtc = (DateTime) row["ModifiedDate"];
                }
            }

            CleanEmptyDirectories( root );
        }

        #region Helpers

        /// <summary>
        ///     Checks that everything is in best order
        /// </summary>
        private void CheckPreconditions()
        {
            if ( mSettings == null ) throw new NotRegisteredException( "No settings assigned" );
        }

        /// <summary>
        ///     Combines the root with the specified relative name and returns the full path,
        ///     or null when the result lies outside the root.
        /// </summary>
        private static string GetPathInRoot( string root, string relativeName )
        {
            string fullRoot = Path.GetFullPath( root ).TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar ) + Path.DirectorySeparatorChar;
            string fullName = Path.GetFullPath( Path.Combine( root, relativeName ) );

            if ( !fullName.StartsWith( fullRoot, StringComparison.OrdinalIgnoreCase ) ) return null;

            return fullName;
        }

        private ScopeStatusList GetScopeStatusList()
        {
            if ( mCachedList == null )
            {
                if ( File.Exists( mSettings.ScopeStatusFile ) )
                {
                    using ( var stream = new FileStream( mSettings.ScopeStatusFile, FileMode.Open, FileAccess.Read, FileShare.Read ) )
                        mCachedList = ContractSerialize.StreamToContractObject<root>( stream ).ScopeStatusList;
                }
                else
                    mCachedList = new ScopeStatusList();
            }

            return mCachedList;
        }

        private void SaveScopeStatusList()
        {
            if ( mCachedList != null )
            {
                string xml = ContractSerialize.ContractObjectToXml<root>( new root() { ScopeStatusList = mCachedList } );

                File.WriteAllText( mSettings.ScopeStatusFile, xml );
            }
        }

        /// <summary>
        ///     Recursively search for all files in the specified path.
        ///     It will search all the way down in the directory tree.
        /// </summary>
        /// <param name="path">The root path where to start the search.</param>
        /// <returns>A <code>FileInfo</code> array representing all the files.</returns>
        /// <remarks>
        ///     Unfortunately System.IO.Directory.GetFiles( file, "*.*", SearchOption.AllDirectories ) can't handle some systems
        ///     with some system/hidden files.
        /// </remarks>
        private FileInfo[] FindFiles( string path )
        {
            DirectoryInfo dir = new DirectoryInfo( path );

            List<FileInfo> files = new List<FileInfo>( dir.GetFiles() );

            foreach ( DirectoryInfo d in dir.GetDirectories() )
            {
                if ( d.Name != "." && d.Name != ".." )
                    files.AddRange( FindFiles( d.FullName ) );
            }

            return files.ToArray();
        }

        /// <summary>
        ///     Recursively removes all empty directories.
        /// </summary>
        /// <param name="path"></param>
        private void CleanEmptyDirectories( string path )
        {
            DirectoryInfo root = new DirectoryInfo( path );

            if ( root.Exists )
            {
                // Cleanup sub-directories
                foreach ( DirectoryInfo dir in root.GetDirectories() )
                    CleanEmptyDirectories( dir.FullName );

                // Check if we can remove ourself
                if ( root.GetDirectories().Length == 0 && root.GetFiles().Length == 0 )
                    Directory.Delete( path );
            }
        }

        #endregion
    }
}
