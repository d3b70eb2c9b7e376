/*
 * Converts a DataTable to and from the compressed byte form sent over the service. Serializing
 * writes the table to binary and then deflates it, and deserializing inflates the blob and
 * rebuilds the table. Each action reads Parameter and writes its result to Argument, so Execute
 * must run before Argument is read.
 */
using System.Data;
using System.Runtime.Serialization.Formatters.Binary;
using SYMERIO.VELTADOR.Model.Actions;
using MISATIX.VELTADOR.ReplicationFramework.Data;

namespace MISATIX.VELTADOR.ReplicationFramework.Services.Logic
{
    public class DeserializeTableAction : AbstractAction<DataTable, byte[]>
    {
        public const int maxbuffersize = 8192;

        public override void Execute()
        {
            byte[] dataBlob = Zip.InflateBlob(Parameter);
            Argument = ContractSerialize.BinToDataTable(dataBlob);
        }
    }

    public class SerializeTableAction : AbstractAction<byte[], DataTable>
    {
        public override void Execute()
        {
            byte[] dataBlob = ContractSerialize.DataTableToBin(Parameter);
            Argument = Zip.DeflateBlob(dataBlob);
        }
    }

}
