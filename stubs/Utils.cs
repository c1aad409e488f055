// Stand-in for the maker's framework assembly, which can't be had: only the member the crawler calls.
using System;
using System.Security.Cryptography;
using System.Text;

namespace GALREVAN.Framework.Common
{
    /// <summary>
    /// Helpers shared by the maker's services.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The same text always gives the same Guid: the MD5 hash of its UTF-8 bytes.
        /// </summary>
        public static Guid GenerateGuidFromString(string text)
        {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }
    }
}
