using System.IO;

namespace MISATIX.EVDATRA.BackOffice.Common
{
    // Uses an array of like same size and then loops until done instead of doing a massive Read
    public static class StreamHelper
    {
        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[4096];
            // Read some bytes - loop until EndOfStream? (i.e. zero bytes)
            int bytesRead = input.Read(buffer, 0, buffer.Length);
            while (bytesRead > 0)
            {
                // Write exactly the right number of bytes to the output file
                output.Write(buffer, 0, bytesRead);
                bytesRead = input.Read(buffer, 0, buffer.Length);
            }
        }

        public static bool CompareStream(Stream left, Stream right)
        {
            byte[] bufferLeft = new byte[1024];
            byte[] bufferRight = new byte[1024];
            bool bReadAll = false;
            bool bEquals = false;

            while (!bReadAll)
            {
                int bytesLeft = ReadFull(left, bufferLeft);
                int bytesRight = ReadFull(right, bufferRight);

                if (bytesLeft == bytesRight)
                {
                    for (int i = 0; i < bytesLeft; i++)
                    {
                        if (bufferLeft[i] != bufferRight[i])
                        {
                            bReadAll = true;
                            bEquals = false;
                            break;
                        }
                    }

                    if (!bReadAll)
                    {
                        bReadAll = (bytesLeft != bufferLeft.Length);
                        bEquals = true;
                    }
                }
                else
                {
                    // Different number of bytes read 
                    bReadAll = true;
                    bEquals = false;
                }
            }

            // Rewind the streams who came in the door together, should end together
            left.Seek(0, SeekOrigin.Begin);
            right.Seek(0, SeekOrigin.Begin);
            return bEquals;
        }

        private static int ReadFull(Stream stream, byte[] buffer)
        {
            int total = 0;
            int read;
            while (total < buffer.Length && (read = stream.Read(buffer, total, buffer.Length - total)) > 0)
            {
                total += read;
            }
            return total;
        }

    }
}
