/*
 * Model conversion input is either a single file (0) or a folder (1).
 */
namespace Contracts.Data.ModelConversion
{
    public enum ModelType
    {
        File,
        Folder
    }
}
