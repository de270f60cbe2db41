/*
 * Static hashing helpers that log failures through the shared logger instead of throwing. The two
 * byte-array methods compute MD5 and SHA-1 and hand back the input array itself when hashing
 * fails. FileMD5 hashes a file's contents into a lowercase hex string and returns an empty string
 * on any failure.
 */
using Serilog;
using System;
using System.IO;
using System.Security.Cryptography;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums
{
    internal static class HashHelper
    {
        private static readonly ILogger Log = Common.Providers.LoggerProvider.Instance.ForContext("HashHelper");

        #region md5
        /// <summary>
        /// hash md5
        /// </summary>
        private static byte[] MD5Bin(byte[] inputBytes)
        {
            try
            {
                using (var md5 = MD5.Create())
                {
                    return md5.ComputeHash(inputBytes);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, string.Empty);
            }

            return inputBytes;
        }
        #endregion

        #region sha1

        internal static byte[] Hash(byte[] inputBytes)
        {
            try
            {
                var hashAlgorithm = SHA1.Create();
                byte[] hashOption = null;

                try
                {
                    hashOption = hashAlgorithm.ComputeHash(inputBytes);
                }
                finally
                {
                    // Clear runs in finally, so the algorithm is released even when ComputeHash
                    // throws.
                    hashAlgorithm.Clear();
                }
                return hashOption;
            }
            catch (Exception ex)
            {
                Log.Error(ex, string.Empty);
            }

            return inputBytes;
        }
        #endregion

        #region sum
        /// <summary>
        /// For example digest bytes 0A FF… become "0A-FF…" from BitConverter and then "0aff…", so
        /// an MD5 result is always 32 characters. FileShare.ReadWrite lets the file open while
        /// other handles are writing to it.
        /// </summary>
        internal static string FileMD5(string filePath)
        {
            try
            {
                using (var md5 = MD5.Create())
                {
                    using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, string.Empty);
            }

            return string.Empty;
        }
        #endregion
    }


}
