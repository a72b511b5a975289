// Stand-in for the ZetaLongPaths library (not served by any registry): the members 010's Contracts.IO and TempPathHelper call, doing the file work with System.IO.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace ZetaLongPaths.Native
{
    /// <summary>Win32 CreateFile dispositions; the numbers match System.IO.FileMode.</summary>
    public enum CreationDisposition : uint
    {
        CreateNew = 1,
        CreateAlways = 2,
        OpenExisting = 3,
        OpenAlways = 4,
        TruncateExisting = 5
    }

    /// <summary>Win32 generic access rights.</summary>
    [Flags]
    public enum FileAccess : uint
    {
        GenericRead = 0x80000000,
        GenericWrite = 0x40000000,
        GenericExecute = 0x20000000,
        GenericAll = 0x10000000
    }

    /// <summary>Win32 share flags; the bits match System.IO.FileShare.</summary>
    [Flags]
    public enum FileShare : uint
    {
        None = 0,
        Read = 1,
        Write = 2,
        Delete = 4
    }

    /// <summary>Win32 file attributes; the bits match System.IO.FileAttributes.</summary>
    [Flags]
    public enum FileAttributes : uint
    {
        Readonly = 0x1,
        Hidden = 0x2,
        System = 0x4,
        Directory = 0x10,
        Archive = 0x20,
        Device = 0x40,
        Normal = 0x80,
        Temporary = 0x100,
        SparseFile = 0x200,
        ReparsePoint = 0x400,
        Compressed = 0x800,
        Offline = 0x1000,
        NotContentIndexed = 0x2000,
        Encrypted = 0x4000
    }
}

namespace ZetaLongPaths
{
    using ZetaLongPaths.Native;

    /// <summary>Static file and folder operations on (long) paths.</summary>
    public static class ZlpIOHelper
    {
        public static bool FileExists(string path) => File.Exists(path);
        public static bool DirectoryExists(string path) => Directory.Exists(path);
        public static void CreateDirectory(string path) => Directory.CreateDirectory(path);
        public static void DeleteFile(string path) { if (File.Exists(path)) File.Delete(path); }
        public static void DeleteDirectory(string path, bool recursive) { if (Directory.Exists(path)) Directory.Delete(path, recursive); }
        public static void MoveDirectory(string source, string target) => Directory.Move(source, target);

        public static void MoveFile(string source, string target, bool overwrite_existing)
        {
            if (overwrite_existing && File.Exists(target)) File.Delete(target);
            File.Move(source, target);
        }

        public static void CopyFile(string source, string target, bool overwrite_existing) => File.Copy(source, target, overwrite_existing);

        public static string ReadAllText(string path) => File.ReadAllText(path);
        public static byte[] ReadAllBytes(string path) => File.ReadAllBytes(path);
        public static void WriteAllBytes(string path, byte[] bytes) => File.WriteAllBytes(path, bytes);
        public static void WriteAllText(string path, string text) => WriteAllText(path, text, null);
        /// <summary>A null encoding writes UTF-8 without a byte order mark.</summary>
        public static void WriteAllText(string path, string text, Encoding encoding) => File.WriteAllText(path, text, encoding ?? new UTF8Encoding(false));
        public static void AppendText(string path, string text, Encoding encoding) => File.AppendAllText(path, text, encoding ?? new UTF8Encoding(false));

        public static DateTime GetFileLastWriteTime(string path) => File.GetLastWriteTime(path);
        public static DateTime GetFileCreationTime(string path) => File.GetCreationTime(path);
        public static DateTime GetFileLastAccessTime(string path) => File.GetLastAccessTime(path);
        public static void SetFileLastWriteTime(string path, DateTime date) => File.SetLastWriteTime(path, date);
        public static void SetFileCreationTime(string path, DateTime date) => File.SetCreationTime(path, date);

        public static FileAttributes GetFileAttributes(string path) => (FileAttributes)File.GetAttributes(path);
        public static void SetFileAttributes(string path, FileAttributes attributes) => File.SetAttributes(path, (System.IO.FileAttributes)attributes);

        public static ZlpFileInfo[] GetFiles(string path, string pattern) => GetFiles(path, pattern, SearchOption.TopDirectoryOnly);
        public static ZlpFileInfo[] GetFiles(string path, string pattern, SearchOption option) =>
            Directory.GetFiles(path, pattern, option).Select(f => new ZlpFileInfo(f)).ToArray();
        public static ZlpDirectoryInfo[] GetDirectories(string path, string pattern) =>
            Directory.GetDirectories(path, pattern).Select(d => new ZlpDirectoryInfo(d)).ToArray();

        /// <summary>
        /// Opens the file as CreateFile would and hands over its handle; the caller's FileStream owns it from then on.
        /// </summary>
        public static SafeFileHandle CreateFileHandle(string path, CreationDisposition disposition, Native.FileAccess access, Native.FileShare share, bool use_async)
        {
            System.IO.FileAccess io_access = 0;
            if ((access & (Native.FileAccess.GenericRead | Native.FileAccess.GenericAll)) != 0) io_access |= System.IO.FileAccess.Read;
            if ((access & (Native.FileAccess.GenericWrite | Native.FileAccess.GenericAll)) != 0) io_access |= System.IO.FileAccess.Write;
            if (io_access == 0) io_access = System.IO.FileAccess.Read;
            var stream = new FileStream(path, (FileMode)disposition, io_access, (System.IO.FileShare)share, 4096, use_async);
            // The stream object is dropped without closing its handle; the handle handed over owns it from now on.
            GC.SuppressFinalize(stream);
            return new SafeFileHandle(stream.SafeFileHandle.DangerousGetHandle(), true);
        }
    }

    /// <summary>Path string operations.</summary>
    public static class ZlpPathHelper
    {
        public static string GetDirectoryPathNameFromFilePath(string path) => Path.GetDirectoryName(path);
        public static string GetPathRoot(string path) => Path.GetPathRoot(path);
        public static string GetExtension(string path) => Path.GetExtension(path);
        public static string GetFileNameFromFilePath(string path) => Path.GetFileName(path);
        public static string GetFileNameWithoutExtension(string path) => Path.GetFileNameWithoutExtension(path);
        public static string ChangeExtension(string path, string extension) => Path.ChangeExtension(path, extension);
        public static string GetFullPath(string path) => Path.GetFullPath(path);
        public static string Combine(string path1, string path2) => Path.Combine(path1, path2);
        public static string Combine(string path1, string path2, string path3) => Path.Combine(path1, path2, path3);
        public static string Combine(string path1, string path2, string path3, params string[] paths) =>
            Path.Combine(new[] { path1, path2, path3 }.Concat(paths).ToArray());
    }

    /// <summary>A file on a (long) path.</summary>
    public class ZlpFileInfo
    {
        private readonly FileInfo _info;

        public ZlpFileInfo(string path) { _info = new FileInfo(path); }

        public string FullName => _info.FullName;
        public string Name => _info.Name;
        public long Length { get { _info.Refresh(); return _info.Length; } }
        public bool IsReadOnly { get { _info.Refresh(); return _info.IsReadOnly; } }
        public ZlpDirectoryInfo Directory => new ZlpDirectoryInfo(_info.DirectoryName);
        public Native.FileAttributes Attributes
        {
            get { return (Native.FileAttributes)File.GetAttributes(FullName); }
            set { File.SetAttributes(FullName, (System.IO.FileAttributes)value); }
        }
        public DateTime LastWriteTime => File.GetLastWriteTime(FullName);
        public DateTime CreationTime => File.GetCreationTime(FullName);
        public DateTime LastAccessTime => File.GetLastAccessTime(FullName);
    }

    /// <summary>A folder on a (long) path.</summary>
    public class ZlpDirectoryInfo
    {
        private readonly DirectoryInfo _info;

        public ZlpDirectoryInfo(string path) { _info = new DirectoryInfo(path); }

        public string FullName => _info.FullName;
        public string Name => _info.Name;
        /// <summary>Null for a root folder.</summary>
        public ZlpDirectoryInfo Parent => _info.Parent == null ? null : new ZlpDirectoryInfo(_info.Parent.FullName);
        public Native.FileAttributes Attributes
        {
            get { return (Native.FileAttributes)File.GetAttributes(FullName); }
            set { File.SetAttributes(FullName, (System.IO.FileAttributes)value); }
        }
        public DateTime CreationTime => System.IO.Directory.GetCreationTime(FullName);
        public DateTime LastAccessTime => System.IO.Directory.GetLastAccessTime(FullName);
        public DateTime LastWriteTime => System.IO.Directory.GetLastWriteTime(FullName);

        public ZlpDirectoryInfo[] GetDirectories() => GetDirectories("*", SearchOption.TopDirectoryOnly);
        public ZlpDirectoryInfo[] GetDirectories(string pattern, SearchOption option) =>
            System.IO.Directory.GetDirectories(FullName, pattern, option).Select(d => new ZlpDirectoryInfo(d)).ToArray();
        public ZlpFileInfo[] GetFiles() => GetFiles("*");
        public ZlpFileInfo[] GetFiles(string pattern) =>
            System.IO.Directory.GetFiles(FullName, pattern).Select(f => new ZlpFileInfo(f)).ToArray();
    }
}
