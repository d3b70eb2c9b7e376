/*
 * Compresses and decompresses byte arrays as raw deflate data, with no zlib header or checksum
 * (the true flag on Inflater and Deflater), so both sides must use these same settings. Output is
 * gathered in 8192-byte chunks into a memory stream.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace MISATIX.VELTADOR.ReplicationFramework.Data
{
	public class Zip
	{

		public const int MAXBUFFERSIZE = 8192;

		#region "Inflate"

		public static byte[] InflateBlob(byte[] data)
		{
			MemoryStream memOutStream = new MemoryStream();
			var inflater = new Inflater(true);
			inflater.SetInput(data);
			var buffer = new byte[MAXBUFFERSIZE];
			while (!inflater.IsFinished)
			{
				int byteRead = inflater.Inflate(buffer);
				memOutStream.Write(buffer, 0, byteRead);
			}
			memOutStream.Close();
			return memOutStream.ToArray();
		}

		#endregion

		public static byte[] DeflateBlob(byte[] data)
		{
			return DeflateBlob(data, 3);
		}


		public static byte[] DeflateBlob(byte[] data, int level)
		{
			// Levels outside -1 (the library default) to 9 fall back to 3; for example, 12 becomes
			// 3.
			var deflater = new Deflater((level >= Deflater.DEFAULT_COMPRESSION && level <= Deflater.BEST_COMPRESSION) ? level : 3, true);
			deflater.SetInput(data);
			// Finish marks the end of the input so the loop can drain all output until IsFinished.
			deflater.Finish();
			var memOutStream = new MemoryStream(data.Length);
			var buffer = new byte[MAXBUFFERSIZE];
			while (!deflater.IsFinished)
			{
				int byteRead = deflater.Deflate(buffer);
				memOutStream.Write(buffer, 0, byteRead);
			}
			return memOutStream.ToArray();
		}
	}
}
