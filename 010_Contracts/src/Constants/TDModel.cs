/*
 * Holds master file names, a project file suffix, and fixed message and description text for
 * project creation and the v14-to-v15 upgrade.
 */
namespace Contracts.Constants
{
    public static class TDModel
    {
        public const string MASTER_SUBSCRIBER_FILE = "master_files.xml";
        public const string MASTER_PROVIDER_FILE = "master_shares";
        public const string TD_MODEL_PROJECT_SUFFIX = ".project";

        public const string NEW_PROJECT_COMMIT_MESSAGE = "Project created";
        public const string OLD_V14_PROJECTS = "Upgraded v14 Projects";
        public const string V15_UPGRADE_ASSOCIATION_DESCRIPTION = "v14 -> v15 upgrade";
    }
}
