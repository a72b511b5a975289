/*
 * Contract for a file store addressed by relative paths. It checks, lists, reads, adds, deletes
 * and copies files and directories, maps numeric IDs to relative paths, and provides local copies.
 * Several calls report failure through an out error string instead of a return value.
 */
using System.Collections.Generic;
using System.IO;

namespace Contracts.ServiceContracts.Storage
{
    public interface IStorageProviderService
    {
        bool FileExists(string relative_path);

        void CopyDirectory(string source, string destination);

        List<string> GetFilePaths(string relative_path);

        Stream GetFile(string relative_path);

        // returns success
        bool AddFile(string relative_path, Stream data, bool overwrite_if_exists, out string error);

        void DeleteFile(string relative_path);

        void DeleteDirectory(string relative_path);
        /// <summary>
        /// Takes the same relative path form as DeleteDirectory, but is limited to empty
        /// directories.
        /// </summary>
        void DeleteDirectoryIfEmpty(string relative_path);

        /// <summary>
        /// Maps a numeric ID to a relative path, optionally under parent_folder, which defaults to
        /// null.
        /// </summary>
        string GetRelativeIdPath(long id, string parent_folder = null);
        /// <summary>
        /// Copies from a source path into the store, with flags for recursion and overwriting
        /// existing files.
        /// </summary>
        void AddDirectory(string source, string dest_relative_path, bool recursive, bool overwrite_files);

        void GetFileCopiedToPath(string store_relative_path, string target_path);

        /// <summary>
        /// Like GetRelativeIdPath, but it also takes a file name for the returned path.
        /// </summary>
        string GetRelativeIdDirectoryAndPath(long id, string file_name, string parent_folder = null);

        /// <summary>
        /// Like AddFile, it returns its failure text through out error, but it hands back a stream
        /// instead of a bool.
        /// </summary>
        Stream GetFileWriteStream(string relative_path, bool overwrite_if_exists, out string error);

        /// <summary>
        /// The source path is absolute and the destination is relative, unlike most calls here.
        /// </summary>
        bool CopyFile(string from_path_absolute, string to_path_relative, out string error);

        /// <summary>
        /// Returns a local path, and delete_after comes back through an out parameter with it.
        /// </summary>
        string GetLocalFilePath(string relative_path, out bool delete_after);
    }
}
