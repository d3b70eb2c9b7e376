using System.Data;
using MISATIX.VELTADOR.ReplicationFramework.Entities;

namespace MISATIX.VELTADOR.ReplicationFramework.Interfaces
{
    /// <summary>
    /// Defines functionality to be implemented by Source Providers
    /// </summary>
    public interface ISourceProvider
    {
        ScopeInfo GetScopeInfo(int ScopeId);

        /// <summary>
        /// Retrieves the list of changes since the last session, for the table and filter data specified
        /// </summary>
        /// <param name="LastTick">last session tick to retrieve changed data from</param>
        /// <param name="FilterData">filters for avoiding data overwrite. Take a look at the FilterData object for details.</param>
        /// <returns>delta data for the selected table from the LastTick onwards</returns>
        Changes GetChanges(long LastTick, FilterData FilterData);

        /// <summary>
        /// Retrieves the desired table rows from the server based on the table id and filter data provided
        /// </summary>
        /// <param name="scopeId">the scope identifier</param>
        /// <param name="keysDictionary">the dictionary with all keys to be retrieved (use either column names and list of values, or a single column and list of combined values to be split with the "|&|" separator)</param>
        /// <returns>the rows from the desired table</returns>
        DataTable GetData(int scopeId, KeyListDictionary keysDictionary);
    }
}
