/*
 * Computes SHA-1 digests with one lazily created shared hasher. A lock guards it because a single
 * hash object cannot serve concurrent calls. Hex-string forms of the digest are also offered.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using cdslog;

namespace cdscommon
{
    public abstract class Sha1Helper
    {
        private static object _sha1_lock = new object();
        private static SHA1CryptoServiceProvider _sha1 = null;

        public static byte[] Hash(byte[] bytes)
        {
            lock (_sha1_lock)
            {
                if (_sha1 == null) _sha1 = new SHA1CryptoServiceProvider();
                try
                {
                    return _sha1.ComputeHash(bytes);
                }
                catch (ObjectDisposedException)
                {

                    // If the shared hasher was disposed elsewhere, it is replaced and the hash is
                    // retried once; a second failure is logged and null is returned.
                    try
                    {
                        _sha1 = new SHA1CryptoServiceProvider();
                        return _sha1.ComputeHash(bytes);
                    }
                    catch (ObjectDisposedException ex)
                    {
                        
                        cdsout.LogError(ex);
                    }
                    
                }

                return null;
            }
        }

        public static string StringHash(byte[] bytes)
        {
            byte[] hash = Hash(bytes);
            if (hash == null) return String.Empty;
            // Produces uppercase hex with the dashes removed: bytes AB 01 give "AB-01", then
            // "AB01". A SHA-1 digest becomes 40 characters, and a failed hash gives an empty
            // string.
            return BitConverter.ToString(hash).Replace("-", String.Empty);
        }

        public static string StringHash(string str, Encoding encoding)
        {
            return StringHash(encoding.GetBytes(str));
        }
    }
}
