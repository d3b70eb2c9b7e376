using System;
using System.Security.Cryptography;
using System.Text;

namespace MISATIX.EVDATRA.BackOffice.Common
{
    /// <summary>
    /// The hash algs to choose from
    /// </summary>
    public enum HashAlgorithms
    {
        /// <summary>
        /// MD5
        /// </summary>
        Default,

        /// <summary>
        /// SHA1
        /// </summary>
        SHA1,

        /// <summary>
        /// SHA256 bits
        /// </summary>
        SHA256,

        /// <summary>
        /// SHA384 bits
        /// </summary>
        SHA384,

        /// <summary>
        /// SHA512 bits
        /// </summary>
        SHA512
    }

    public class Hash
    {
        /// <summary>
        /// Hashes the provided plaintext using the provided hashing algorithm and optional
        /// salt array.  Returns a base64 string.
        /// </summary>
        /// <param name="plainText">Plaintext value to be hashed.</param>
        /// <param name="hashAlgorithm">Hashing algorithm to use.</param>
        /// <param name="saltBytes">Array of bytes that make up the salt.</param>
        /// <returns></returns>
        public static string ComputeHash(string plainText,
                                         HashAlgorithms hashAlgorithm,
                                         byte[] saltBytes)
        {
            //Check if we have a salt
            if (saltBytes == null)
            {
                saltBytes = GenerateRandomSalt();
            }

            //Convert string into an byte array of bytes
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            //Append salt to the end of the plaintext
            byte[] plainTextWithSaltBytes =
                   new byte[plainTextBytes.Length + saltBytes.Length];

            for (int i = 0; i < plainTextBytes.Length; i++)
            {
                plainTextWithSaltBytes[i] = plainTextBytes[i];
            }

            for (int i = 0; i < saltBytes.Length; i++)
            {
                plainTextWithSaltBytes[plainTextBytes.Length + i] =
                                                                 saltBytes[i];
            }

            byte[] hashBytes;
            using (HashAlgorithm tHashAlg = GetHashAlgoritm(hashAlgorithm))
            {
                hashBytes = tHashAlg.ComputeHash(plainTextWithSaltBytes);
            }

            byte[] valueToSave = new byte[hashBytes.Length + saltBytes.Length];

            for (int i = 0; i < hashBytes.Length; i++)
            {
                valueToSave[i] = hashBytes[i];
            }

            for (int i = 0; i < saltBytes.Length; i++)
            {
                valueToSave[hashBytes.Length + i] = saltBytes[i];
            }

            //Convert the colleciton of bytes to a base64 string before returning
            return Convert.ToBase64String(valueToSave);
        }

        /// <summary>
        /// Generates the random salt.
        /// </summary>
        /// <returns>A random set of bytes</returns>
        private static byte[] GenerateRandomSalt()
        {
            int minSaltSize = 4;
            int maxSaltSize = 8;

            byte[] tSaltBytes = new byte[new Random().Next(minSaltSize,
                                                          maxSaltSize)];

            new RNGCryptoServiceProvider().GetNonZeroBytes(tSaltBytes);

            return tSaltBytes;
        }

        /// <summary>
        /// Returns the appropriate concrete class based on the provided enum
        /// </summary>
        /// <param name="hashAlgorithm">HashAlgorithm enum</param>
        /// <returns>A HashAlgorithm derivative.</returns>
        private static HashAlgorithm GetHashAlgoritm(HashAlgorithms hashAlgorithm)
        {
            HashAlgorithm tHashAlg;

            switch (hashAlgorithm)
            {
                case HashAlgorithms.SHA1:

                    tHashAlg = new SHA1Managed();
                    break;

                case HashAlgorithms.SHA256:
                    tHashAlg = new SHA256Managed();
                    break;

                case HashAlgorithms.SHA384:

                    tHashAlg = new SHA384Managed();
                    break;

                case HashAlgorithms.SHA512:

                    tHashAlg = new SHA512Managed();
                    break;

                case HashAlgorithms.Default:

                    tHashAlg = new MD5CryptoServiceProvider();
                    break;

                default:
                    tHashAlg = new MD5CryptoServiceProvider();
                    break;
            }

            return tHashAlg;
        }

        /// <summary>
        /// Gets the size of the hash in bytes.
        /// </summary>
        /// <param name="hashAlgorithm">The hash algorithm.</param>
        /// <returns></returns>
        private static int GetHashSizeInBytes(HashAlgorithms hashAlgorithm)
        {
            int size;

            switch (hashAlgorithm)
            {
                case HashAlgorithms.SHA1:
                    size = 160;
                    break;

                case HashAlgorithms.SHA256:
                    size = 256;
                    break;

                case HashAlgorithms.SHA384:
                    size = 384;
                    break;

                case HashAlgorithms.SHA512:
                    size = 512;
                    break;

                default:
                    size = 128;
                    break;
            }

            //return the size of the hash converted from bits => auto round down
            //divided by 8 bits in a byte thus yields bytes
            return size / 8;
        }

        /// <summary>
        /// Verifies the provided plaintext and hashed value if they are
        /// equal or not.
        /// </summary>
        /// <param name="plainText">The plaintext.</param>
        /// <param name="hashAlgorithm">The hashing algorithm.</param>
        /// <param name="hashValue">The hash value.</param>
        /// <returns>True if the hashs are equal.</returns>
        public static bool VerifyHash(string plainText,
                                      HashAlgorithms hashAlgorithm,
                                      string hashValue)
        {
            //Looks a bit confusing or backward a bit confusing
            //however, we are USING (inserting and removing) 
            //the salt back into an existing hash value, (that includes
            //a salt value) to produce a new hash from the provided
            //plain text, then we perform an equality check.
            //The mistake people make is inssiting the hash algo
            //will remain uninfluennced by the salt's presence.

            //Convert base64-encoded hash value into a byte array.
            byte[] hashWithSaltBytes = Convert.FromBase64String(hashValue);

            //Pull out the salt from the end of the hash
            int hashSizeInBytes = GetHashSizeInBytes(hashAlgorithm);

            //Make sure that the hashWithSaltBytes array holds more
            //than the hash object;
            if (hashWithSaltBytes.Length < hashSizeInBytes)
            {
                return false;
            }

            byte[] saltBytes = new byte[hashWithSaltBytes.Length - hashSizeInBytes];

            //Snag the salt bytes
            for (int i = 0; i < saltBytes.Length; i++)
            {
                saltBytes[i] = hashWithSaltBytes[hashSizeInBytes + i];
            }

            //Compute the combinediHash
            string compHash = ComputeHash(plainText, hashAlgorithm, saltBytes);

            return (hashValue == compHash);
        }
    }
}
