/*
 * Category names under which settings are grouped; multi-word texts contain spaces, unlike the
 * member names.
 */
namespace Contracts.Constants
{
    public static class SettingCategories
    {
        public const string System = "System";
        public const string ClientBehaviour = "Client Behaviour";
        public const string Permissions = "Permissions";
        /// <summary>
        /// Its stored text is "Transmittals", not "Issuing", so look-ups by text must use that.
        /// </summary>
        public const string Issuing = "Transmittals";
        public const string CAD = "CAD";
        public const string Search = "Search";
        public const string Tasks = "Tasks";
        public const string Addresses = "Addresses";
        public const string NamingRules = "Naming Rules";
        public const string Web = "Web";
    }
}
