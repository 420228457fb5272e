using System;
using System.Security.Cryptography;
using System.Text;

namespace GSLibrary.Common.Security {
    /// <summary>
    /// AES (ECB, PKCS7) keyed by the session key (the ticket's part before "##"): the key's UTF-8 bytes,
    /// zero-padded to 16, 24 or 32 bytes. Messages travel as hex strings of the cipher bytes.
    /// </summary>
    public static class AESEncryption {
        public static byte[] AES_Encrypt(string plainText, string key) {
            using (Aes aes = CreateAes(key)) {
                return aes.EncryptEcb(Encoding.UTF8.GetBytes(plainText), PaddingMode.PKCS7);
            }
        }

        public static string AES_Decrypt(byte[] cipherBytes, string key) {
            using (Aes aes = CreateAes(key)) {
                return Encoding.UTF8.GetString(aes.DecryptEcb(cipherBytes, PaddingMode.PKCS7));
            }
        }

        public static string ByteArrayToString(byte[] bytes) {
            return Convert.ToHexString(bytes);
        }

        public static byte[] StringToByteArray(string hex) {
            return Convert.FromHexString(hex.Trim());
        }

        private static Aes CreateAes(string key) {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key ?? "");
            int size = keyBytes.Length <= 16 ? 16 : keyBytes.Length <= 24 ? 24 : 32;
            byte[] aesKey = new byte[size];
            Array.Copy(keyBytes, aesKey, Math.Min(keyBytes.Length, size));
            Aes aes = Aes.Create();
            aes.Key = aesKey;
            return aes;
        }
    }
}
