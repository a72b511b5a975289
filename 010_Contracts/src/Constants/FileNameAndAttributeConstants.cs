/*
 * Fixed texts for a required field, a deleted-file marker and a clear command.
 */
namespace Contracts.Constants
{
    public static class FileNameAndAttributeConstants
    {
        public const string REQUIRED_FIELD_TEXT = "required";
        public const string DELETED_FILE_IN_MANAGED_FOLDER = "INVALID_a2e961ac-f77f-48b1-80d8-66ff6e3179d0";
        public const string CLEAR = "<<Clear>>";
    }
}
