/*
 * Static file helpers: one hashes a file's whole contents with SHA-256 into a hex string, and the
 * other returns the file's extension.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace MediaTagModel
{
	public static class Utils
	{
        public static string GetFileCheckSum(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                var sha = new SHA256Managed();
                byte[] checksum = sha.ComputeHash(stream);
                // BitConverter gives uppercase pairs such as "0A-FF"; dropping the dashes yields
                // "0AFF", so a full digest is 64 hex characters.
                string result = BitConverter.ToString(checksum).Replace("-", String.Empty);
                return result;
                
            }
        }

        public static String GetFileExtension(string filePath)
        {
            FileInfo fi = new FileInfo(filePath);
            // Extension keeps the leading dot, so "clip.mp4" gives ".mp4"; it is empty when the
            // name has no extension.
            return fi.Extension;
        }

	}
}
