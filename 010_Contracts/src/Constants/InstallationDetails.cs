/*
 * Windows registry paths, value names and file names for locating the installed client; each base
 * path has a Wow6432Node twin for reading the 32-bit registry view from a 64-bit process.
 */
namespace Contracts.Constants
{
    public static class InstallationDetails
    {
        public const string CLIENT_PRODUCT_KEY_BASE = @"SOFTWARE\oblazo\oblazo Synergy";
        public const string CLIENT_PRODUCT_KEY_BASE_FROM_64_PROCESS_TO_32_REGISTRY = @"SOFTWARE\Wow6432Node\oblazo\oblazo Synergy";
        public const string CLIENT_PRODUCT_NAME_KEY = "oblazoSynergyClientProduct";
        /// <summary>
        /// Ends with a backslash so that a product's uninstall key name can be appended directly.
        /// </summary>
        public const string UNINSTALL_KEY_BASE = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        public const string UNINSTALL_KEY_BASE_FROM_64_PROCESS_TO_32_REGISTRY = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\";
        public const string INSTALL_LOCATION_KEY = "InstallLocation";
        public const string CLIENT_APP = "oblazoSynergyClient.exe";
        public const string CLIENT_APP_BASE = "app";
    }
}
