using Contracts.IO;
using System;

namespace Contracts.Constants
{
    /// <summary>
    /// Various constants about how browsing works
    /// </summary>
    public static class BrowserConstants
    {
        /// <summary>
        /// The protocol and domain part of all URLs to the internal IIS web service
        /// e.g. "http://synergylocal"
        /// </summary>
        public const string WEB_SERVER_PROTOCOL_AND_DOMAIN = "http://synergylocal";

        /// <summary>
        /// The path to the directory used for User Data for Edge browser instances
        /// that oblazo Synergy Client creates.
        /// </summary>
        public static string EdgeUserDataDirectory
        {
            // Each Windows account gets its own folder under its roaming ApplicationData. Path
            // here resolves from Contracts.IO, not System.IO. The folder is not created.
            get
            {
                string local_app_data = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); // C:\Users\xxx\AppData\Roaming\
                var edge_user_data_dir = Path.Combine(local_app_data, "oblazoSynergy", "edge_userdata");
                return edge_user_data_dir;
            }
        }
    }
}
