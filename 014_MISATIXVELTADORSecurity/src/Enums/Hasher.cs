using System;
using System.Security.Cryptography;
using System.Text;

namespace MISATIX.VELTADOR.Security.Enums
{
    public static class Hasher
    {
        public enum Method
        {
            MD5,
            SHA1,
            SHA256,
            SHA512
        }

        public static HashAlgorithm GetHashAlgorithm(Method method)
        {
            switch (method)
            {
                case Method.MD5: return MD5.Create();
                case Method.SHA1: return SHA1.Create();
                case Method.SHA256: return SHA256.Create();
                case Method.SHA512: return SHA512.Create();
                default: throw new ArgumentOutOfRangeException("method");
            }
        }

        /// <summary>
        /// Writes the bytes as hex, upper or lower case, optionally with a dash between the bytes.
        /// </summary>
        public static string ConvertBytesToReadableString(byte[] bytes, bool upperCase, bool withDashes)
        {
            var result = new StringBuilder();
            foreach (byte b in bytes)
            {
                if (withDashes && result.Length > 0)
                    result.Append('-');
                result.Append(b.ToString(upperCase ? "X2" : "x2"));
            }
            return result.ToString();
        }
    }
}
