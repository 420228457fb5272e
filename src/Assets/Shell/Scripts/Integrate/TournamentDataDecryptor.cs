/*
 * Decrypts a Base64 AES-CBC payload into pipe-separated fields and copies the first eight, by
 * position, into a TournamentData object that callers read through GetTournamentData. Decryption
 * runs once in the constructor, so the object is filled or left empty before any getter call. A
 * separate Base64 helper converts ASCII text to and from Base64 without any encryption.
 */
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System;

namespace Integrate.Tournament
{
    public class TournamentDataDecryptor
    {
        TournamentData data = new TournamentData();

        public TournamentDataDecryptor(string tStr)
        {
            string key;
            key = "YOUR_AES_KEY_16C";

            // A null tStr leaves data with every property null rather than throwing.
            string[] array = RetrieveEncryptedRequestArray(tStr, key);
            if (array == null)
            {
                return;
            }
            // Fields are mapped by position, and a payload with fewer than eight parts throws
            // IndexOutOfRangeException. ThumbnailImage is never filled here.
            data.TourAPI = array[0];
            data.Token = array[1];
            data.SessionId = array[2];
            data.RoomId = array[3];
            data.ImageUrl = array[4];
            data.Mode = array[5];
            data.RoomType = array[6];
            data.PlayerCurrency = array[7];
        }

        public TournamentData GetTournamentData()
        {
            return data;
        }

        public string[] RetrieveEncryptedRequestArray(string targetStr, string key)
        {
            if(targetStr == null)
            {
                return null;
            }

            // Input that is not valid Base64 throws FormatException here.
            var stream = new MemoryStream(Convert.FromBase64String(targetStr));
            var aesManager = new AesManaged();
            aesManager.Mode = System.Security.Cryptography.CipherMode.CBC;
            // UTF-16 encoding gives two bytes per character, so the key must be 8, 12 or 16
            // characters long to yield a 16, 24 or 32-byte AES key.
            aesManager.Key = Encoding.Unicode.GetBytes(key);
            // Mode, key, zero IV and PKCS7 padding must all match the encrypting side, or
            // decryption fails or returns garbage.
            aesManager.IV = new byte[16];
            aesManager.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            ICryptoTransform decryptTransform = aesManager.CreateDecryptor();
            var cryptStream = new CryptoStream(stream, decryptTransform, CryptoStreamMode.Read);
            // Splitting with StringSplitOptions.None keeps empty fields, so each value keeps its
            // index.
            string textArray = new StreamReader(cryptStream).ReadToEnd();

            // at-least for now use "|" for separating string datas
            return textArray.Split(new string[] { "|" }, System.StringSplitOptions.None);
        }
    }

    public class TournamentData
    {
        public string TourAPI { get; set; }
        public string Token { get; set; }
        public string SessionId { get; set; }
        public string RoomId { get; set; }
        public string ImageUrl { get; set; }
        public string ThumbnailImage { get; set; }
        public string Mode { get; set; }
        public string RoomType { get; set; }
        public string PlayerCurrency { get; set; }
    }

    public class Base64
    {
        public static string Encrypt(string clearText)
        {
            if(clearText == null)
            {
                return "";
            }
            // Non-ASCII characters become '?' before encoding. For example, "ab" gives "YWI=".
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(clearText));

        }
        public static string Decrypt(string enText)
        {
            // Unlike Encrypt, a null input throws here instead of returning an empty string.
            return Encoding.ASCII.GetString(Convert.FromBase64String(enText));

        }
    }
}
