using System.IO;
using System.IO.Compression;
using System.Linq;

using GZipSharp = ICSharpCode.SharpZipLib.GZip;
using Deflate = ICSharpCode.SharpZipLib.Zip.Compression;

namespace MISATIX.EVDATRA.BackOffice.Common
{
    public class Zip
    {
        public const int MAXBUFFERSIZE = 8192;

        /// <summary>
        /// Uncompress data 
        /// </summary>
        /// <param name="data">Compressed data</param>
        /// <returns>uncompressed byte array</returns>
        public static byte[] InflateBlob(byte[] data)
        {
            MemoryStream stmOutputStream = new MemoryStream();
            Deflate.Inflater inflater = new Deflate.Inflater(true);
            byte[] writeData = new byte[Zip.MAXBUFFERSIZE];

            //Pass the compressed data to the input buffer of the inflater
            inflater.SetInput(data);

            //loop to decompress datain chunks of 8k
            while (!inflater.IsFinished)
            {
                int size = inflater.Inflate(writeData);

                stmOutputStream.Write(writeData, 0, size);

                if (size <= 0)
                {
                    break;
                }
            }
            stmOutputStream.Close();
            //return the uncompressed byte as an array  
            return stmOutputStream.ToArray();
        }
       
        /// <summary>
        /// Compress data 
        /// </summary>
        /// <param name="data">Data that needs compressed</param>
        /// <returns>Compressed byte array</returns>
        public static byte[] DeflateBlob(byte[] data)
        {
            return Zip.DeflateBlob(data, 3);
        }

        /// <summary>
        /// Compress data 
        /// </summary>
        /// <param name="data">Data that needs compressed</param>
        /// <param name="level">Compression level between 0-9 
        /// (0=no compression, 
        /// 9=best compression but highest cpu usage)
        /// </param> 
        /// <returns>Compressed byte array</returns>
        public static byte[] DeflateBlob(byte[] data, int level)
        {
            Deflate.Deflater deflater = new Deflate.Deflater(level >= 0 && level <= 9 ? level : 3, true);
            deflater.SetInput(data);
            deflater.Finish();
            MemoryStream outputStream = new MemoryStream(data.Length);
            byte[] writeData = new byte[Zip.MAXBUFFERSIZE];

            //loop to compress data in chunks of 8k
            while (!deflater.IsFinished)
            {
                int size = deflater.Deflate(writeData);
                outputStream.Write(writeData, 0, size);
            }
            //return compressed byte array
            return outputStream.ToArray();
        }

        /// <summary>
        /// GZip G zips a byte array
        /// </summary>
        /// <param name="data">Data to be g zipped.</param>
        /// <returns>A byte array containing the gzipped data.</returns>
        public static byte[] GZipBlob(byte[] data)
        {
            MemoryStream ms = new MemoryStream();
            GZipStream zipStream = new GZipStream(ms, CompressionMode.Compress);
            zipStream.Write(data, 0, data.Length);
            zipStream.Close();
            return ms.ToArray();
        }

        /// <summary>
        /// Unzips a gzipped byte array.
        /// </summary>
        /// <param name="data">A GZipped byte array. </param>
        /// <returns>An unzipped byte array. </returns>
        public static byte[] GUnzipBlob(byte[] data)
        {
            MemoryStream inStream = new MemoryStream(data);
            MemoryStream outStream = new MemoryStream();
            using (GZipStream zipStream = new GZipStream(
                    inStream, CompressionMode.Decompress, false))
            {
                StreamHelper.CopyStream(zipStream, outStream);
            }

            return outStream.ToArray();
        }
    }
}
