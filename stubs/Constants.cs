// Stand-in for the maker's framework assembly, which can't be had: only the member the crawler calls.
using System;

namespace GALREVAN.Framework.Constants
{
    /// <summary>
    /// Fixed values shared by the maker's services.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Well-known users.
        /// </summary>
        public static class UserConstants
        {
            public static readonly Guid AdministratorId = new Guid("00000000-0000-0000-0000-000000000001");
        }
    }
}
