namespace MISATIX.VELTADOR.Security.Entities
{
    /// <summary>
    /// A decrypted AES block of a stream, with the IV before it and its position in the stream.
    /// </summary>
    public class Block
    {
        public byte[] Bytes { get; set; }
        public byte[] PreviousIV { get; set; }
        public int Length { get; set; }
        public string HumanReadable { get; set; }
        public long Position { get; set; }
    }
}
