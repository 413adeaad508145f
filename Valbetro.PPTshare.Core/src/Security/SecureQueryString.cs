/*
 * Turns name/value pairs into one URL-safe text and back. ToString URL-encodes the pairs, puts
 * their SHA-256 hash in front, encrypts both with AES under a random IV and writes IV plus
 * ciphertext as base64 with '-' and '_' and no padding. The two-argument constructor undoes each
 * step in reverse order and then checks the hash. Any decoding or decryption failure, text too
 * short or hash mismatch surfaces as InvalidQueryStringException.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Valbetro.PPTshare.Core.Security
{
    /// <summary>
    /// Name/value pairs kept encrypted with a key in one URL-safe text: ToString gives the text, the two-argument
    /// constructor reads it back. The text carries a SHA-256 hash of the pairs, so text that was altered or made with
    /// another key throws InvalidQueryStringException.
    /// </summary>
    public class SecureQueryString : NameValueCollection
    {
        private readonly byte[] _key;

        public SecureQueryString(string Key)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // Hashing the key gives exactly 32 bytes, an AES-256 key, whatever the key
                // string's length.
                this._key = sha.ComputeHash(Encoding.UTF8.GetBytes(Key));
            }
        }

        public SecureQueryString(string Key, string EncryptedText) : this(Key)
        {
            byte[] plain;
            try
            {
                // Restores the base64 characters and padding: a 22-character text gets (4 − 22 %
                // 4) % 4 = 2 '=' signs, and a 24-character text gets 0.
                string b64 = EncryptedText.Replace('-', '+').Replace('_', '/');
                byte[] data = Convert.FromBase64String(b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '='));
                using (Aes aes = this.CreateAes())
                {
                    byte[] iv = new byte[16];
                    // The first 16 bytes are the IV; data shorter than that throws in Array.Copy
                    // and is reported through the catch below.
                    Array.Copy(data, iv, 16);
                    plain = aes.CreateDecryptor(aes.Key, iv).TransformFinalBlock(data, 16, data.Length - 16);
                }
            }
            catch (Exception e)
            {
                throw new InvalidQueryStringException("Invalid query string: " + e.Message);
            }
            // Fewer than 32 decrypted bytes cannot hold the hash, so the text is rejected before
            // any comparison.
            if (plain.Length < 32)
            {
                throw new InvalidQueryStringException("Invalid query string");
            }
            byte[] hash = new byte[32];
            byte[] pairs = new byte[plain.Length - 32];
            Array.Copy(plain, hash, 32);
            Array.Copy(plain, 32, pairs, 0, pairs.Length);
            if (!CommonUtil.CompareBytes(hash, Hash(pairs)))
            {
                throw new InvalidQueryStringException("The query string was altered or made with another key");
            }
            // The checked bytes are parsed as an ordinary query string, and the decoded pairs are
            // added to this collection.
            this.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(pairs)));
        }

        /// <summary>
        /// A new random IV each time, so the same pairs give a different text on every call.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string name in this.AllKeys)
            {
                // The pairs are joined as name=value&name=value; a name with several values yields
                // them comma-joined as one value.
                sb.Append(sb.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(name)).Append('=').Append(HttpUtility.UrlEncode(this[name]));
            }
            byte[] pairs = Encoding.UTF8.GetBytes(sb.ToString());
            MemoryStream plain = new MemoryStream();
            plain.Write(Hash(pairs), 0, 32);
            plain.Write(pairs, 0, pairs.Length);
            using (Aes aes = this.CreateAes())
            {
                aes.GenerateIV();
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain.ToArray(), 0, (int)plain.Length);
                byte[] data = new byte[16 + cipher.Length];
                aes.IV.CopyTo(data, 0);
                cipher.CopyTo(data, 16);
                // Base64 '+' and '/' become '-' and '_', and the padding is dropped, so the text
                // can sit in a URL unescaped.
                return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
        }

        private Aes CreateAes()
        {
            Aes aes = Aes.Create();
            aes.Key = this._key;
            return aes;
        }

        private static byte[] Hash(byte[] data)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(data);
            }
        }
    }
}
