/*
 * Pairs a local path with server file information for one selected file, plus a settable read-only
 * flag.
 */
namespace Contracts.Data
{
    public class SelectedFileInfo
    {
        public string LocalPath { get; }
        public FileInfo ServerFileInfo { get; }
        public bool IsReadOnly { get; set; }

        public SelectedFileInfo( string local_path, FileInfo server_file_info )
        {
            LocalPath = local_path;
            ServerFileInfo = server_file_info;
        }

        /// <summary>
        /// Leaves both get-only properties null, and they cannot be assigned afterwards.
        /// </summary>
        public SelectedFileInfo()
        {
        }
    }
}
