/*
 * Folder names for OData plugins and their staging area.
 */
namespace Contracts.Constants
{
    public static class ODataConstants
    {
        public const string FOLDER_NAME = "ODataPlugins";
        public const string PLUGIN_STAGING_FOLDER = "PluginStaging";
    }
}
