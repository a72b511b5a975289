/*
 * Describes a file to retrieve by path, and whether to delete it after retrieval.
 */
namespace Contracts.Data
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FileRetrieval
    {
        #region Data

        public string path_to_file;
		public bool delete_after;

        #endregion
	}
}
