using System;
using System.Linq;
using System.Text;
using System.Security;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

using System.Security.Policy;
using System.Security.Principal;
using System.Management;

using System.Net.NetworkInformation;
using System.Security.Cryptography.Xml;
using MISATIX.VELTADOR.Security.Enums;
using MISATIX.VELTADOR.Security.Entities;

namespace MISATIX.VELTADOR.Security
{
    public class Crypto
    {
        private static byte[] mId = null;
        private const int CHUNK_SIZE = 80;
        private const int ENCRYPTED_SIZE = 128;
        private const int mSizeOfBuffer = 8192;

        [Obsolete("This method is improperly named. It actually returns an ecnryptor. Use GetEncryptor2 instead.")]
        public static ICryptoTransform GetDecryptor(string sharedSecret)
        {
            return GetEncryptor2(sharedSecret);
        }

        public static ICryptoTransform GetEncryptor2(string sharedSecret, byte[] iv = null)
        {
            using (var rm = GenerateRijndaelManaged(sharedSecret, iv))
            {
                return rm.CreateEncryptor();
            }
        }

        public static ICryptoTransform GetDecryptor2(string sharedSecret, byte[] iv = null)
        {
            using (var rm = GenerateRijndaelManaged(sharedSecret, iv))
            {
                return rm.CreateDecryptor();
            }
        }

        /// <summary>
        /// Uses a SharedSecret to produce a keyed Rijndael algorithm.
        /// </summary>
        /// <param name="sharedSecret">The secret the key is derived from.</param>
        /// <param name="iv">Initial Vector. Set this parameter to null if you want to let the method produce one. 
        /// Otherwise, pass in an initial vector. A practical use of this is the decoding of blocks when generating a hash of 
        /// a block-centric file encoding.  In that scenario, each block requires it's own IV.</param>
        /// <returns></returns>
        private static RijndaelManaged GenerateRijndaelManaged(string sharedSecret, byte[] iv = null)
        {
            if (String.IsNullOrEmpty(sharedSecret))
            {
                throw new ArgumentNullException("sharedSecret");
            }

            Rfc2898DeriveBytes _rdb = new Rfc2898DeriveBytes
            (
                sharedSecret,
                Crypto.Unprotect(Properties.Settings.Default.InternalAESSalt, GenerateEntropy(), DataProtectionScope.LocalMachine)
            );

            RijndaelManaged _result = new RijndaelManaged();

            try
            {
                _result.Key = _rdb.GetBytes(_result.KeySize / 8);
                _result.IV = (iv == null) ? _rdb.GetBytes(_result.BlockSize / 8) : iv;
                return _result;
            }
            catch
            {
                _result.Dispose();
                throw;
            }
        }


        public static byte[] EncriptBytesAES(byte[] plainBytes, ICryptoTransform encryptor)
        {
            using (var msEncrypt = new MemoryStream())
            {
                using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    csEncrypt.Write(plainBytes, 0, plainBytes.Length);
                }

                return msEncrypt.ToArray();
            }
        }

        /// <summary>
        /// Encrypts the given <paramref name ="plainText" /> using AES-256-CBC using a 
        /// key and IV that are derived from the string <paramref name ="sharedSecret" />.
        /// </summary>
        /// <param name="plainText">The content to be encrypted</param>
        /// <param name="sharedSecret">The key to be used for the encrytion. This should be 
        /// manually entered by the user or will be derived from the PW Box</param>
        /// <returns></returns>
        public static string EncryptStringAES(string plainText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(plainText))
                throw new ArgumentNullException("plainText");
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException("sharedSecret");

            string encryptedString = null;
            RijndaelManaged rjndlKey = null;
            try
            {
                Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(
                    sharedSecret,
                    Crypto.Unprotect(Properties.Settings.Default.InternalAESSalt, GenerateEntropy(), DataProtectionScope.LocalMachine)
                    );
                rjndlKey = new RijndaelManaged();
                rjndlKey.Key = derive.GetBytes(rjndlKey.KeySize / 8);
                rjndlKey.IV = derive.GetBytes(rjndlKey.BlockSize / 8);
                ICryptoTransform encryptor = rjndlKey.CreateEncryptor(rjndlKey.Key, rjndlKey.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    using (var swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(plainText);
                    }

                    encryptedString = Convert.ToBase64String(msEncrypt.ToArray());
                }
            }
            finally
            {
                if (rjndlKey != null)
                    rjndlKey.Clear();
            }

            return encryptedString;
        }



        /// <summary>
        /// Decrypts a string using AES-256-CBC, where the key is derived from the
        /// string <paramref name ="sharedSecret" />.
        /// </summary>
        /// <param name="cipherText">The content to be decrypted</param>
        /// <param name="sharedSecret">The key to be used for the encrytion. This should be 
        /// manually entered by the user or will be derived from the PW Box</param>
        /// <returns></returns>
        public static string DecryptStringAES(string cipherText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(cipherText))
                throw new ArgumentNullException("cipherText");
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException("sharedSecret");

            RijndaelManaged rjndlKey = null;

            string plaintext = null;

            try
            {
                Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(
                    sharedSecret,
                    Crypto.Unprotect(Properties.Settings.Default.InternalAESSalt, GenerateEntropy(), DataProtectionScope.LocalMachine)
                    );
                rjndlKey = new RijndaelManaged();
                rjndlKey.Key = derive.GetBytes(rjndlKey.KeySize / 8);
                rjndlKey.IV = derive.GetBytes(rjndlKey.BlockSize / 8);
                ICryptoTransform decryptor = rjndlKey.CreateDecryptor(rjndlKey.Key, rjndlKey.IV);

                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                using (var msDecrypt = new MemoryStream(cipherBytes))
                {
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    using (var srDecrypt = new StreamReader(csDecrypt))
                    {
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }

            }
            finally
            {
                if (rjndlKey != null)
                    rjndlKey.Clear();
            }

            return plaintext;
        }


        /// <summary>
        /// Encrypts a stream using AES-256-CBC, where the key is derived from the
        /// string <paramref name ="sharedSecret" />.
        /// </summary>
        /// <param name="inputStream">Contains the plain text to be encrypted</param>
        /// <param name="outputFile">What will be written into this file is the encrypted
        /// string.</param>
        /// <param name="sharedSecret">The key to be used for the encrytion. This should be 
        /// manually entered by the user or will be derived from the PW Box</param>
        /// <param name="isBase64Output">Indicate if the output file should be encoded into Base 64 before it is finalized</param>
        /// <param name="isSigned">Indicate if the output file should be signed with Signing Key</param>
        public static void EncryptStreamToFileAES(Stream inputStream, string outputFile, string sharedSecret, Boolean isBase64Output, Boolean isSigned)
        {
            if (string.IsNullOrEmpty(outputFile))
                throw new ArgumentNullException("outputFile");
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException("sharedSecret");

            RijndaelManaged rjndlKey = null;
            try
            {
                Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes
                (
                    sharedSecret,
                    Crypto.Unprotect(Properties.Settings.Default.InternalAESSalt, GenerateEntropy(), DataProtectionScope.LocalMachine)
                );

                rjndlKey = new RijndaelManaged();
                rjndlKey.Key = derive.GetBytes(rjndlKey.KeySize / 8);
                rjndlKey.IV = derive.GetBytes(rjndlKey.BlockSize / 8);
                ICryptoTransform encryptor = rjndlKey.CreateEncryptor(rjndlKey.Key, rjndlKey.IV);
               
                if (isBase64Output | isSigned)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                        {
                            CopyStream(inputStream, cs);
                        }

                        Byte[] unencodedBytes = ms.ToArray();

                        using (FileStream outputStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                        {
                            if (isSigned)
                            {
                                XmlDocument _doc = CreateXMLDoc( Convert.ToBase64String(unencodedBytes));
                                SignXml(_doc);
                                Byte[] _encodedBytes = Encoding.ASCII.GetBytes(XMLDocToString(_doc));
                                outputStream.Write(_encodedBytes, 0, _encodedBytes.Length);
                            }
                            else
                            {
                                var encodedBytes = Encoding.ASCII.GetBytes(Convert.ToBase64String(unencodedBytes));
                                outputStream.Write(encodedBytes, 0, encodedBytes.Length);
                            }
                           
                        }
                    }
                 }
                else
                using (var outputStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                using (var cs = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write))
                {
                    CopyStream(inputStream, cs);
                }

            }
            finally
            {
                if (rjndlKey != null)
                    rjndlKey.Clear();
            }

           
        }
        public static void EncryptFileAES(string inputFile, string outputFile, string sharedSecret, Boolean isBase64Output, Boolean isSigned)
        {
            if (string.IsNullOrEmpty(inputFile))
                throw new ArgumentNullException("inputFile");
            if (string.IsNullOrEmpty(outputFile))
                throw new ArgumentNullException("outputFile");
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException("sharedSecret");

            FileStream inputStream = new FileStream(inputFile, FileMode.Open, FileAccess.Read);
            RijndaelManaged rjndlKey = null;
            try
            {
                Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes
                (
                    sharedSecret,
                    Crypto.Unprotect(Properties.Settings.Default.InternalAESSalt, GenerateEntropy(), DataProtectionScope.LocalMachine)
                );
                rjndlKey = new RijndaelManaged();
                rjndlKey.Key = derive.GetBytes(rjndlKey.KeySize / 8);
                rjndlKey.IV = derive.GetBytes(rjndlKey.BlockSize / 8);
                ICryptoTransform encryptor = rjndlKey.CreateEncryptor(rjndlKey.Key, rjndlKey.IV);

                if (isBase64Output | isSigned)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                        {
                            CopyStream(inputStream, cs);
                        }

                        Byte[] unencodedBytes = ms.ToArray();

                        using (FileStream outputStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                        {
                            if (isSigned)
                            {
                                XmlDocument _doc = CreateXMLDoc(Convert.ToBase64String(unencodedBytes));
                                SignXml(_doc);
                                Byte[] _encodedBytes = Encoding.ASCII.GetBytes(XMLDocToString(_doc));
                                outputStream.Write(_encodedBytes, 0, _encodedBytes.Length);
                            }
                            else
                            {
                                var encodedBytes = Encoding.ASCII.GetBytes(Convert.ToBase64String(unencodedBytes));
                                outputStream.Write(encodedBytes, 0, encodedBytes.Length);
                            }
                        }
                    }
                }
                else
                    using (FileStream outputStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                    using (CryptoStream cs = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write))
                    {
                        CopyStream(inputStream, cs);
                    }
            }
            finally
            {
                if (rjndlKey != null)
                    rjndlKey.Clear();
            }
        }

        /// <summary>
        /// Decrypts a file using AES-256-CBC, where the key is derived from the
        /// string <paramref name ="sharedSecret" />.
        /// </summary>
        /// <param name="inputFile">Contains the encrpyted text to be decrypted</param>
        /// <param name="outputFile">What will be written into this file is the decrypted
        /// string.</param>
        /// <param name="sharedSecret">The key to be used for the encrytion. This should be 
        /// manually entered by the user or will be derived from the PW Box</param>
        public static void DecryptFileAES(string inputFile, string outputFile, string sharedSecret, Boolean isBase64Input, Boolean isSigned)
        {
            if (string.IsNullOrEmpty(inputFile))
                throw new ArgumentNullException("inputFile");
            if (string.IsNullOrEmpty(outputFile))
                throw new ArgumentNullException("outputFile");
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException("sharedSecret");

            FileStream inputStream = new FileStream(inputFile, FileMode.Open, FileAccess.Read);
            RijndaelManaged rjndlKey = null;

            try
            {
                Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes
                (
                    sharedSecret,
                    Crypto.Unprotect(Properties.Settings.Default.InternalAESSalt, GenerateEntropy(), DataProtectionScope.LocalMachine)
                );
                rjndlKey = new RijndaelManaged();
                rjndlKey.Key = derive.GetBytes(rjndlKey.KeySize / 8);
                rjndlKey.IV = derive.GetBytes(rjndlKey.BlockSize / 8);
                ICryptoTransform decryptor = rjndlKey.CreateDecryptor(rjndlKey.Key, rjndlKey.IV);

                Byte[] decodedBytes=null;
                if (isBase64Input)
                {
                    if (isSigned)
                    {
                        string _fileString = string.Empty;
                        _fileString = System.IO.File.ReadAllText(inputFile, Encoding.Default);
                        XmlDocument _doc = new XmlDocument();
                        _doc.LoadXml(_fileString);
                        if (VerifyXml(_doc))
                        {
                            string _encodedString = _doc.SelectSingleNode("root/object").InnerText;
                            decodedBytes= Convert.FromBase64String(_encodedString);
                        }
                        
                    }
                    else
                    {
                        StreamReader reader = new StreamReader(inputStream);
                        decodedBytes = Convert.FromBase64String(reader.ReadToEnd());
                    }
                    using (MemoryStream ms = new MemoryStream())
                    {
                        ms.Write(decodedBytes, 0, decodedBytes.Length);
                        ms.Seek(0, SeekOrigin.Begin);
                        using (var outputStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                        using (var cs = new CryptoStream(outputStream, decryptor, CryptoStreamMode.Write))
                        using (StreamReader reader = new StreamReader(ms))
                        {
                            CopyStream(ms, cs);
                        }
                    }
                 }
                else
                    using (var outputStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                    using (var cs = new CryptoStream(outputStream, decryptor, CryptoStreamMode.Write))
                    using (StreamReader reader = new StreamReader(inputStream))
                    {
                        CopyStream(inputStream, cs);
                    }
            }
            finally
            {
                if (rjndlKey != null)
                    rjndlKey.Clear();
            }
        }


        public static string DecryptFileAES(string inputFile, string sharedSecret, Boolean isBase64Input, Boolean isSigned)
        {
            if (string.IsNullOrEmpty(inputFile))
                throw new ArgumentNullException("inputFile");
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException("sharedSecret");

            FileStream inputStream = new FileStream(inputFile, FileMode.Open, FileAccess.Read);
            RijndaelManaged rjndlKey = null;
           
            string result = null;
            try
            {
                Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes
                (
                    sharedSecret,
                    Crypto.Unprotect(Properties.Settings.Default.InternalAESSalt, GenerateEntropy(), DataProtectionScope.LocalMachine)
                );
                rjndlKey = new RijndaelManaged();
                rjndlKey.Key = derive.GetBytes(rjndlKey.KeySize / 8);
                rjndlKey.IV = derive.GetBytes(rjndlKey.BlockSize / 8);
                ICryptoTransform decryptor = rjndlKey.CreateDecryptor(rjndlKey.Key, rjndlKey.IV);

                Byte[] decodedBytes = null;
                if (isBase64Input)
                {
                    if (isSigned)
                    {
                        string _fileString = string.Empty;
                        _fileString = File.ReadAllText(inputFile, Encoding.Default);
                        XmlDocument _doc = new XmlDocument();
                        _doc.LoadXml(_fileString);
                        if (VerifyXml(_doc))
                        {
                            string _encodedString = _doc.SelectSingleNode("root/object").InnerText;
                            decodedBytes = Convert.FromBase64String(_encodedString);
                        }

                    }
                    else
                    {
                        StreamReader reader = new StreamReader(inputStream);
                        decodedBytes = Convert.FromBase64String(reader.ReadToEnd());
                    }
                    using (MemoryStream ms = new MemoryStream())
                    {
                        ms.Write(decodedBytes, 0, decodedBytes.Length);
                        ms.Seek(0, SeekOrigin.Begin);
                        using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                        using (StreamReader reader = new StreamReader(cs))
                        {
                            result= reader.ReadToEnd();
                        }
                    }
                }
            }
            finally
            {
                if (rjndlKey != null)
                    rjndlKey.Clear();
            }
            return result;
        }

        public static Byte[] EncryptBytesAES(Byte[] plainBytes, string sharedSecret, byte[] iv=null)
        {
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException("sharedSecret");
            Byte[] encryptedBytes = null;
            RijndaelManaged rjndlKey = null;
            try
            {
                Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes
                (
                    sharedSecret,
                    Crypto.Unprotect(Properties.Settings.Default.InternalAESSalt, GenerateEntropy(), DataProtectionScope.LocalMachine)
                );
                rjndlKey = new RijndaelManaged();
                rjndlKey.Key = derive.GetBytes(rjndlKey.KeySize / 8);
                rjndlKey.IV = (iv==null)?derive.GetBytes(rjndlKey.BlockSize / 8):iv;
                ICryptoTransform encryptor = rjndlKey.CreateEncryptor(rjndlKey.Key, rjndlKey.IV);

                

                using (MemoryStream ms = new MemoryStream())
                {

                    using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        cs.Write(plainBytes, 0, plainBytes.Length);
                    }

                    encryptedBytes = ms.ToArray();
                }
            }
           
            finally
            {
                if (rjndlKey != null)
                    rjndlKey.Clear();
            }
            return encryptedBytes;
        }

        public static Byte[] DecryptBytesAES(Byte[] cipherBytes, string sharedSecret, byte[] iv=null)
        {
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException("sharedSecret");
            RijndaelManaged rjndlKey = null;
            Byte[] decryptedBytes = null;
            try
            {
                Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes
                (
                    sharedSecret,
                    Crypto.Unprotect(Properties.Settings.Default.InternalAESSalt, GenerateEntropy(), DataProtectionScope.LocalMachine)
                );
                rjndlKey = new RijndaelManaged();
                rjndlKey.Key = derive.GetBytes(rjndlKey.KeySize / 8);
                rjndlKey.IV = (iv == null) ? derive.GetBytes(rjndlKey.BlockSize / 8) : iv;
                ICryptoTransform decryptor = rjndlKey.CreateDecryptor(rjndlKey.Key, rjndlKey.IV);

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                    }

                    decryptedBytes = ms.ToArray();
                }
            }
            finally
            {
                if (rjndlKey != null)
                    rjndlKey.Clear();
            }
            return decryptedBytes;
        }

        public static Byte[] DecryptSignBytesAES(Byte[] signedCipherData, string sharedSecret)
        {
            string _xmlString = Encoding.Default.GetString(signedCipherData);
            XmlDocument _doc = new XmlDocument();
            _doc.LoadXml(_xmlString);
            if (VerifyXml(_doc))
            {
                string _encodedString = _doc.SelectSingleNode("root/object").InnerText;
                var _plainBytes= Convert.FromBase64String(_encodedString);
                return DecryptBytesAES(_plainBytes, sharedSecret);

            }
            else
                return null;
        }

        public static Byte[] SignBytes(Byte[] cipherData)
        {
            string _encodedString = Convert.ToBase64String(cipherData);
            XmlDocument _doc = new XmlDocument();
            XmlDeclaration _dec = _doc.CreateXmlDeclaration("1.0", null, null);
            _doc.AppendChild(_dec);
            XmlElement _root = _doc.CreateElement("root");
            _doc.AppendChild(_root);
            XmlElement _object = _doc.CreateElement("object");
            _object.InnerText = _encodedString;
            _root.AppendChild(_object);
            SignXml(_doc);
            return Encoding.Default.GetBytes(_doc.OuterXml);
        }

        #region *** Base 64 encode/decode operations ***

        /// <summary>
        /// Decrypts the stream with the internal encryption key and returns the readable hash
        /// of the decrypted content. The stream is positioned back at its start afterwards.
        /// </summary>
        /// <param name="sourceFileStream"></param>
        /// <param name="hashMethod"></param>
        /// <returns></returns>
        public static string CalculateDecryptedHashFromEncryptedStream(FileStream sourceFileStream, Enums.Hasher.Method hashMethod)
        {
            sourceFileStream.Seek(0, SeekOrigin.Begin);

            using (var sha = Hasher.GetHashAlgorithm(hashMethod))
            {
                sha.Initialize();

                using (var rm = new RijndaelManaged())
                using (var feDecryptor = Crypto.GetDecryptor2(Crypto.GetKeys().InternalEncryptionKey))
                using (CryptoStream cryptoStream = new CryptoStream(sourceFileStream, feDecryptor, CryptoStreamMode.Read, true))
                {
                    var buf = new byte[4096];
                    int i;
                    while ((i = cryptoStream.Read(buf, 0, buf.Length)) > 0)
                    {
                        sha.TransformBlock(buf, 0, i, null, 0);
                    }

                    sourceFileStream.Seek(0, SeekOrigin.Begin);

                    sha.TransformFinalBlock(new byte[0], 0, 0);

                    return Hasher.ConvertBytesToReadableString(sha.Hash, true, false);
                }
            }

        }


        /// <summary>
        /// Given an encrypted stream in AES, this method will find the last "good"
        /// block in the stream. Usually this is the last block, but in the event that 
        /// io fails in the middle of writing a block, this will let you recover from the error.
        /// </summary>
        /// <param name="sourceFileStream"></param>
        /// <returns></returns>
        public static Block GetLastDecryptedBlockAndPosition(FileStream sourceFileStream)
        {
            sourceFileStream.Seek(0, SeekOrigin.Begin);

            int blockSize = 0;
            using (var rm = new RijndaelManaged())
            {
                blockSize = rm.BlockSize / 8;
            }

            int maxScan = blockSize * 2;
            int scanCount = 0;

            long currentFilePosition = sourceFileStream.Length;

            bool isRetry = false;
            while (isRetry || currentFilePosition > 0)
            {
                try
                {
                    if (currentFilePosition < blockSize) // empty file
                        break;

                    while (currentFilePosition % blockSize != 0)
                        currentFilePosition--;

                    var iv = new byte[blockSize];

                    //There was an initial version(s) of the app that wrote two IV blocks
                    //before the start of the encryption. There can also be the possibility
                    //that an IV block was written and that no data has been written after it.
                    //Here, we need to test for these conditions.
                    if (sourceFileStream.Length / blockSize % 2 == 0)
                    {
                        sourceFileStream.Position = currentFilePosition - blockSize;
                        sourceFileStream.Read(iv, 0, blockSize);

                        return new Block { Bytes = new byte[] { }, PreviousIV = iv, Length = 0, HumanReadable = "", Position = currentFilePosition - blockSize };
                    }

                    sourceFileStream.Position = currentFilePosition - blockSize * 2;
                    sourceFileStream.Read(iv, 0, blockSize);

                    var cipher = new byte[blockSize];
                    sourceFileStream.Read(cipher, 0, blockSize);

                    var plaintext = DecryptBytesAES(cipher, Crypto.GetKeys().InternalEncryptionKey, iv);
                    string plaintext_hr = Encoding.Default.GetString(plaintext);
                    var length = plaintext_hr.Length;

                    if (plaintext.Length == 0)
                    {
                        return new Block { Bytes = new byte[] { }, PreviousIV = iv, Length = 0, HumanReadable = "", Position = currentFilePosition };
                    }

                    return new Block { Bytes = plaintext, PreviousIV = iv, Length = length, HumanReadable = plaintext_hr, Position = currentFilePosition - blockSize + length };
                }
                catch (Exception ex)
                {
                    isRetry = true;
                    currentFilePosition--;
                    scanCount++;
                    if (scanCount > maxScan)
                    {
                        throw new Exception("Could not finding the last correct byte, returnin position 0", ex);
                    }
                }
            }

            return new Block { Bytes = new byte[] { }, Length = 0, HumanReadable = "", Position = 0 };
        }

        #endregion






        #region *** End-user encryption/decryption operations ***

        /// <summary>
        /// Protects string data with user provided entropy and scope.
        /// </summary>
        /// <param name="data">The string to protect</param>
        /// <param name="entropy">External entropy </param>
        /// <param name="scope">Current-User or Local-Machine key</param>
        public static Byte[] Protect(string data, byte[] entropy, System.Security.Cryptography.DataProtectionScope scope)
        {
            if (string.IsNullOrEmpty(data))
                throw new ArgumentNullException("data");
            return ProtectedData.Protect(StringToByteArray(data), entropy, scope);
        }

        /// <summary>
        /// Decrypts binary data with user provided entropy and scope.
        /// </summary>
        /// <param name="data">Encrypted data as Base64-String</param>
        /// <param name="entropy">External entropy</param>
        /// <param name="scope">DataProtectionScope (user-Key or Local-Machine-Key)</param>
        public static Byte[] Unprotect(string data, byte[] entropy, System.Security.Cryptography.DataProtectionScope scope)
        {
            if (string.IsNullOrEmpty(data))
                throw new ArgumentNullException("data");
            return ProtectedData.Unprotect(Crypto.Base64StringToByteArray(data), entropy, scope);
        }

        /// <summary>
        /// Protects string data with external entropy.
        /// </summary>
        /// <param name="data">The string to protect</param>
        /// <param name="entropy">External entropy</param>
        public static Byte[] Protect(string data, byte[] entropy)
        {
            if (String.IsNullOrEmpty(data))
                throw new ArgumentNullException("data");

            return ProtectedData.Protect(StringToByteArray(data), entropy, System.Security.Cryptography.DataProtectionScope.LocalMachine);
        }

        /// <summary>
        /// Decrypt binary data with external entropy.
        /// </summary>
        /// <param name="data">Encrypted data as Base64-String</param>
        /// <param name="entropy">External entropy</param>
        public static Byte[] Unprotect(string data, byte[] entropy)
        {
            if ( string.IsNullOrEmpty(data))
                throw new ArgumentNullException("data");
            
            return ProtectedData.Unprotect(Crypto.Base64StringToByteArray(data), entropy, System.Security.Cryptography.DataProtectionScope.LocalMachine);
        }

        #endregion





        #region *** System encryption/decryption operations ***

        /// <summary>
        /// Returns the machine-specific entropy, computed once from hardware IDs.
        /// </summary>
        /// <returns></returns>
        public static Byte[] GenerateEntropy()
        {
            if (mId == null)
                mId = DetermineUniqueBytes();

            return mId;
        }

        #region Helpers for generating a unique ID.

        /// <summary>
        /// Create a hash of unique hardware ID's. On most machines, the mother-board and processor
        /// are needed to generate the ID.
        /// </summary>
        /// <returns></returns>
        private static Byte[] DetermineUniqueBytes()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return GetHash(File.ReadAllText("/etc/machine-id").Trim()); // no WMI off Windows: the machine id
            String _str = GetBIOSSerial() + GetCPUID() + GetMotherBoardID();
            return GetHash(_str);
        }

        private static string GetCPUID()
        {
            string cpuId = string.Empty;
            ManagementClass mc = new ManagementClass("Win32_Processor");
            ManagementObjectCollection moc = mc.GetInstances();

            foreach (ManagementObject mo in moc)
            {
                if (cpuId == string.Empty)
                {
                    cpuId = mo.Properties["ProcessorId"].Value.ToString();
                }
            }
            return cpuId;
        }
        private static string GetMotherBoardID()
        {
            ManagementClass mc = new ManagementClass("Win32_BaseBoard");
            ManagementObjectCollection moc = mc.GetInstances();
            String serial;
            try
            {
                var enumerable = moc;
                var enumerator = enumerable.GetEnumerator();
                enumerator.MoveNext();
                serial = ((ManagementObject)enumerator.Current).Properties["SerialNumber"].Value.ToString();
            }
            catch
            {
                serial = string.Empty;
            }
            return serial;
        }

        /// <summary>
        /// Since most machines have network capabilities, this will produce a MAC address.
        /// However, mac-addresses are volitile as they can be easily spoofed. Unless a future
        /// requirement of the app needs it, better to ignore it.
        /// </summary>
        /// <returns></returns>
        private static string GetMacAddress()
        {
            string mac = "";
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in nics)
            {
                PhysicalAddress pa = ni.GetPhysicalAddress();
                mac += pa.ToString();
            }
            return mac;
        }

        /// <summary>
        /// Get the BIOS serial number. This would not cause a false-negative situation for us.
        /// This means if it comes back as empty, it will not inadvertently cause the app not
        /// to be started.
        /// </summary>
        /// <returns></returns>
        private static string GetBIOSSerial()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");
            foreach (ManagementObject wmi in searcher.Get())
            {
                try
                {
                    return wmi.GetPropertyValue("SerialNumber").ToString();
                }
                catch { }
            }
            return string.Empty;
        }

        /// <summary>
        /// Unusde method, but potentially one we approach in the future.
        /// </summary>
        /// <returns></returns>
        public static string GetHardDiskSerial()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_LogicalDisk"); //Win32_NetworkAdapterConfiguration for pulling mac-address
            foreach (ManagementObject wmi in searcher.Get())
            {
                try
                {
                    return wmi.GetPropertyValue("VolumeSerialNumber").ToString();
                }
                catch { }
            }
            return string.Empty;
        }


        /// <summary>
        /// Produces an MD5 hash of the ASCII bytes of the combined hardware ID's.
        /// </summary>
        /// <param name="s">The combined hardware id's used as key-material.</param>
        /// <returns>A 16-byte array.</returns>
        private static Byte[] GetHash(String s)
        {
            MD5 encoder = new MD5CryptoServiceProvider();

            ASCIIEncoding enc = new ASCIIEncoding();
            var plainTextBytes = enc.GetBytes(s);
            var enctryptedBytes = encoder.ComputeHash(plainTextBytes);

            return enctryptedBytes;
        }

        /// <summary>
        /// Writes the bytes as upper-case hex values with a dash after every two bytes.
        /// </summary>
        /// <param name="bt"></param>
        /// <returns></returns>
        private static string GetHexString(byte[] bt)
        {
            string s = string.Empty;
            for (int i = 0; i < bt.Length; i++)
            {
                byte b = bt[i];
                int n = (int)b;
                int n1 = n & 15;
                int n2 = (n >> 4) & 15;
                if (n2 > 9)
                    s += ((char)(n2 - 10 + (int)'A')).ToString();
                else
                    s += n2.ToString();
                if (n1 > 9)
                    s += ((char)(n1 - 10 + (int)'A')).ToString();
                else
                    s += n1.ToString();
                if ((i + 1) != bt.Length && (i + 1) % 2 == 0) s += "-";
            }
            return s;
        }
        #endregion
        #endregion



        #region *** Asymmetric encryptzion ***

        // Encoding.Default (ANSI) is one byte a character on Windows; Mono's (UTF-8) garbles the cipher text and
        // lengthens a plain-text chunk past RSA's limit.
        private static Encoding DefaultEncoding
        {
            get { return Environment.OSVersion.Platform != PlatformID.Win32NT ? Encoding.GetEncoding(28591) : Encoding.Default; }
        }

        /// <summary>
        /// Encrypts a given string with RSA, in chunks, using the key container named by
        /// the exchange encryption key.
        /// </summary>
        /// <param name="plainText"></param>
        /// <returns>RSA-encrypted string.</returns>
        public static string EncryptStringAsym(string plainText)
        {
            if (String.IsNullOrEmpty(plainText))
                throw new ArgumentException("plainText");
            RSACryptoServiceProvider.UseMachineKeyStore = true;
            StringBuilder _encryptedText = new StringBuilder();
            try
            {
                CspParameters cp = new CspParameters { KeyContainerName = Crypto.ByteArrayToString(Crypto.Unprotect(Properties.Settings.Default.ExchangeEncryptionKey,
                        Crypto.GenerateEntropy(), DataProtectionScope.LocalMachine)) };



                RSACryptoServiceProvider rsaKey = new RSACryptoServiceProvider(cp);

                int count = (int)Math.Truncate((Decimal)(plainText.Length / CHUNK_SIZE)) + 1;
                string _str = string.Empty;
                int _length = 0;
                
                for (int i = 0; i < count; i++)
                {
                    if (i == count - 1 || plainText.Length<CHUNK_SIZE) //if last chunk or less than one chunk
                        _length = plainText.Length - i * CHUNK_SIZE;
                    else
                        _length = CHUNK_SIZE;
                    _str = plainText.Substring(i * CHUNK_SIZE, _length);

                    //encrypt and append to string
                    _encryptedText.Append(DefaultEncoding.GetString(rsaKey.Encrypt(DefaultEncoding.GetBytes(_str), true)));

                }


            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: {0}", ex.ToString());

            }

            return _encryptedText.ToString();

        }

        /// <summary>
        /// Decrypts a given string with RSA, in chunks, using the key container named by
        /// the internal signing key.
        /// </summary>
        /// <param name="encryptedText"></param>
        /// <returns>Raw non-encrypted strings</returns>
        public static string DecryptStringAsym(string encryptedText)
        {
            if (string.IsNullOrEmpty(encryptedText))
                throw new ArgumentException("encryptedText");
            RSACryptoServiceProvider.UseMachineKeyStore = true;
            StringBuilder _plainText = new StringBuilder();
            try
            {
                CspParameters cp = new CspParameters { KeyContainerName = Crypto.ByteArrayToString(Crypto.Unprotect(Properties.Settings.Default.InternalSigningKey,
                        Crypto.GenerateEntropy(), DataProtectionScope.LocalMachine)) };



                RSACryptoServiceProvider rsaKey = new RSACryptoServiceProvider(cp);

                int count = encryptedText.Length / ENCRYPTED_SIZE;
                string _str = string.Empty;

                for (int i = 0; i < count; i++)
                {
                    //decrypt and append to StringBuilder
                    _str = encryptedText.Substring(i * ENCRYPTED_SIZE, ENCRYPTED_SIZE);
                    _plainText.Append(DefaultEncoding.GetString(rsaKey.Decrypt(DefaultEncoding.GetBytes(_str), true)));

                }


            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: {0}", ex.ToString());

            }

            return _plainText.ToString();
        }


        #endregion

        #region *** Signing ***


        /// <summary>
        /// Adds an enveloped XML signature, made with the internal signing key, to the
        /// document element.
        /// </summary>
        /// <param name="xmlDoc"></param>
        public static void SignXml(XmlDocument xmlDoc)
        {
            if (xmlDoc == null)
                throw new ArgumentException("xmlDoc");

            RSACryptoServiceProvider.UseMachineKeyStore = true;
            SignedXml signedXml = new SignedXml(xmlDoc);

            CspParameters cp = new CspParameters { KeyContainerName = Crypto.ByteArrayToString(Crypto.Unprotect(Properties.Settings.Default.InternalSigningKey,
                        Crypto.GenerateEntropy(), DataProtectionScope.LocalMachine)) };

            signedXml.SigningKey = new RSACryptoServiceProvider(cp);
            Reference reference = new Reference();
            reference.Uri = "";

            XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
            reference.AddTransform(env);
            signedXml.AddReference(reference);
            signedXml.ComputeSignature();

            XmlElement xmlDigitalSignature = signedXml.GetXml();
            xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));
        }

        public static bool VerifyXml(XmlDocument Doc)
        {
            if (Doc == null)
                throw new ArgumentException("Doc");
            RSACryptoServiceProvider.UseMachineKeyStore = true;



            //create signedXMl object
            SignedXml signedXml = new SignedXml(Doc);

            // Find the "Signature" node and create a new
            // XmlNodeList object.
            XmlNodeList nodeList = Doc.GetElementsByTagName("Signature");

            // Throw an exception if no signature was found.
            if (nodeList.Count <= 0)
            {
                throw new CryptographicException("Verification failed: No Signature was found in the document.");
            }

            // Only one signature for the entire XML document is supported.
            // Throw an exception if more than one signature was found.
            if (nodeList.Count >= 2)
            {
                throw new CryptographicException("Verification failed: More that one signature was found for the document.");
            }

            // Load the first <signature> node.  
            signedXml.LoadXml((XmlElement)nodeList[0]);

            CspParameters cp = new CspParameters { KeyContainerName = Crypto.ByteArrayToString(Crypto.Unprotect(Properties.Settings.Default.InternalSigningKey,
                        Crypto.GenerateEntropy(), DataProtectionScope.LocalMachine)) };

            return signedXml.CheckSignature(new RSACryptoServiceProvider(cp));
        }
        #endregion



        #region *** String/Bytes Conversion helpers ***

        /// <summary>
        /// Mostly a helper-method for the security class, but could have more broad applications. This takes a
        /// base 64 string, and transforms it into a datatype more suitable for security operations.
        /// </summary>
        public static Byte[] Base64StringToByteArray(string input)
        {
            if (string.IsNullOrEmpty(input))
                throw new ArgumentNullException("input");


            return Convert.FromBase64String(input);
        }

        public static String ByteArrayToBase64String(Byte[] input)
        {
            if (input == null || input.Length == 0)
                throw new ArgumentNullException("input");


            return Convert.ToBase64String(input);
        }

        /// <summary>
        /// Converts a string to its raw UTF-16 bytes, two bytes per character.
        /// </summary>
        /// <param name="input">The string to convert</param>
        /// <returns>A byte array twice as long as the string.</returns>
        public static Byte[] StringToByteArray(string input)
        {
            if (string.IsNullOrEmpty(input))
                throw new ArgumentNullException("input");

            Byte[] data = new Byte[input.Length * 2];
            Buffer.BlockCopy(input.ToCharArray(), 0, data, 0, data.Length);
            return data;
        }

        /// <summary>
        /// Inverse of StringToByteArray(), converts raw UTF-16 bytes back to a string.
        /// </summary>
        /// <param name="input">An array of UTF-16 bytes</param>
        /// <returns>A string half as long as the array</returns>
        public static string ByteArrayToString(Byte[] input)
        {
            if (input == null || input.Length == 0)
                throw new ArgumentNullException("input");
            char[] _outputChars = new char[input.Length / 2];
            Buffer.BlockCopy(input, 0, _outputChars, 0, input.Length);
            return new string(_outputChars);
        }
        #endregion

        #region *** Stream Helpers ***
        /// <summary>
        /// Copies contents of a stream into another and closes both.
        /// </summary>
        /// <param name="input">Filestream of the input file</param>
        /// <param name="output">Filestream of the output file</param>
        private static void CopyStream(Stream input, Stream output)
        {
            using (output)
            using (input)
            {
                var buffer = new byte[mSizeOfBuffer];
                int bytesRead;
                while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, bytesRead);
                }
            }


        }

        private static void CopyStreamBase64Encode(Stream input, Stream output)
        {
            
            var buffer_count = 3;
            var buffer = new byte[buffer_count];
            int byteCounts = 0;
            using (var sw = new StreamWriter(output))
            {
                do
                {
                    // Read may return anything from 0 to 3.
                    byteCounts= input.Read(buffer, 0, buffer.Length);
                    string val = Convert.ToBase64String(buffer, 0, byteCounts);

                    sw.Write(val);

                }
                while (byteCounts == buffer.Length); // if we didn't read all 

            }
            

        }
        #endregion
        public static Entities.Keys GetKeys()
        {
            return new Keys
            {
                InternalEncryptionKey = Properties.Settings.Default.InternalEncryptionKey,
                InternalSigningKey = Properties.Settings.Default.InternalSigningKey,
                ExchangeEncryptionKey = Properties.Settings.Default.ExchangeEncryptionKey,
                ExchangeSigningKey = Properties.Settings.Default.ExchangeSigningKey,
                LocalDatabaseKey = Properties.Settings.Default.LocalDatabaseKey,
                CompanyEncryptionKey = Properties.Settings.Default.CompanyKey,
                DallatiaKeyfileIdKey = Properties.Settings.Default.DallatiaKeyfileId,
                DallatiaSaltKey = Properties.Settings.Default.DallatiaSalt,
                DallatiaPasswordKey = Properties.Settings.Default.DallatiaPassword
            };

        }

        private static XmlDocument CreateXMLDoc(string encryptedObject)
        {
            XmlDocument _doc = new XmlDocument();
            XmlDeclaration _dec = _doc.CreateXmlDeclaration("1.0", null, null);
            _doc.AppendChild(_dec);
            XmlElement _root = _doc.CreateElement("root");
            _doc.AppendChild(_root);
            XmlElement _object = _doc.CreateElement("object");
            _object.InnerText = encryptedObject;
            _root.AppendChild(_object);
            return _doc;
        }
        private static string XMLDocToString(XmlDocument doc)
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter tx = new XmlTextWriter(sw);
            doc.WriteTo(tx);
            return sw.ToString();
        }

        private static string CreateString(XmlDocument doc)
        {
            XmlElement _root = doc.GetElementById("object");
            return _root.InnerText; 
        }

        
    }
}
