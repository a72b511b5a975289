/*
 * Names of the shared and temporary folders used for Microsoft 365 files.
 */
namespace Contracts.Constants
{
    public static class Microsoft365Constants
    {
        public const string SHARED_FOLDER_NAME = "oblazo Synergy Microsoft 365 Session Files";
        public const string TEMP_FOLDER_NAME = "Microsoft365Files";
    }
}
