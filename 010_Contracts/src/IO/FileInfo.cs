/*
 * Wraps a ZetaLongPaths ZlpFileInfo and exposes a subset of file properties over it. Most members
 * read straight from the wrapped object. CreationTime and OpenRead instead call File's static
 * methods with the full path, and Attributes converts through File. The Utc-suffixed times convert
 * the wrapped object's times with ToUniversalTime.
 */
namespace Contracts.IO
{
    using System;
    using ZetaLongPaths;

    public class FileInfo
    {

        /// <summary>
        /// The one wrapped object that every member reads through; the internal constructor reuses
        /// a given instance instead of creating one.
        /// </summary>
        private ZlpFileInfo _info;

        
        public FileInfo(string path)
        {
            _info = new ZlpFileInfo(path);
        }

        public bool IsReadOnly => _info.IsReadOnly;



        /// <summary>
        /// Goes through File by full path and returns that call's value with no UTC conversion,
        /// unlike CreatedTimeUtc below.
        /// </summary>
        public DateTime CreationTime { get { return File.GetCreationTime(_info.FullName); } set { File.SetCreationTime(_info.FullName, value); } }

        internal FileInfo(ZlpFileInfo info)
        {
            _info = info;
        }

        public string FullName => _info.FullName;
        public long Length => _info.Length;
        /// <summary>
        /// Builds a new DirectoryInfo wrapper on every read.
        /// </summary>
        public DirectoryInfo Directory => new DirectoryInfo(_info.Directory);
        
        public string Name => _info.Name;


        public System.IO.FileAttributes Attributes
        {
            // Translates flags both ways between System.IO.FileAttributes and the wrapped
            // library's attribute type.
            get { return File.ToSystemAttributes(_info.Attributes); }
            set { _info.Attributes = File.ToNativeAttributes(value); }
        }

        public DateTime LastWriteTimeUtc => _info.LastWriteTime.ToUniversalTime();

        /// <summary>
        /// Returns the time the Path has been created in UTC
        /// </summary>
        public DateTime CreatedTimeUtc => _info.CreationTime.ToUniversalTime();

        public DateTime LastAccessTimeUtc => _info.LastAccessTime.ToUniversalTime();

        /// <summary>
        /// Opens the path for reading.
        /// </summary>
        /// <returns></returns>
        public System.IO.FileStream OpenRead() => File.OpenRead(_info.FullName);
    }
}
