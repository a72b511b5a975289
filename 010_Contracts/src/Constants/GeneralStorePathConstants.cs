/*
 * Two store paths, each starting with a slash; contact images sit one level deeper.
 */
namespace Contracts.Constants
{
    public static class GeneralStorePathConstants
    {
        public const string CONTACT_IMAGE_FOLDER_PATH = "/Contact/Image";
        public const string ACME_FOLDER_PATH = "/ACME";
    }
}
