using System;
using System.IO;
using System.Collections.Generic;
using ZetaLongPaths;

namespace Contracts.IO
{
  /// <summary>
  /// This class is a wrapper for directory operations.
  /// It makes use of zetalongpaths to get rid of the max path limit of 260 characters.
  /// </summary>
  public static class Directory
  {
    /// <summary>
    /// Moves a directory from source to target.
    /// </summary>
    /// <param name="source">The source directory eg. c:\temp\source</param>
    /// <param name="target">The target directory eg. c:\temp\target</param>
    public static void Move(string source,string target)
    {
      try
      {
        if(string.IsNullOrWhiteSpace(source))
          throw new ArgumentException("Source cannot be null", "source");

        if(string.IsNullOrWhiteSpace(target))
          throw new ArgumentException("Target cannot be null", "target");

        ZlpIOHelper.MoveDirectory(source, target);
      }
      catch(Exception e)
      {
        // The original exception is not kept as InnerException; only its message text survives in
        // the new one.
        throw new Exception("There was an error trying to move a file from " + source + " to " + target + ", Error :-" + e.Message);
      }
    }

    /// <summary>
    /// Creates a new directory at the specified path.
    /// </summary>
    /// <param name="path">The path for the directory eg. c:\temp\new directory</param>
    /// <returns>A DirectoryInfo object containing info about the folder created</returns>
    public static DirectoryInfo CreateDirectory(string path)
    {
      try
      {
        if(string.IsNullOrWhiteSpace(path))
          throw new ArgumentException("Path cannot be null", "path");

        // CreateDirectory succeeds on an existing directory, so callers need not check Exists
        // first; the returned DirectoryInfo is built from the same path afterwards.
        ZlpIOHelper.CreateDirectory(path);

        return new DirectoryInfo(path);
      }
      catch(Exception e)
      {
        throw new Exception("There was an error trying to create directory " + path + ", Error :-" + e.Message);
      }
    }

    /// <summary>
    /// Checks to see if a specified directory exists.
    /// </summary>
    /// <param name="path">The directory to check eg. c:\temp\my directory</param>
    /// <returns>true if directory exists otherwise false</returns>
    public static bool Exists(string path)
    {
      try
      {
        if(string.IsNullOrWhiteSpace(path))
          throw new ArgumentException("Path cannot be null", "path");

        // A blank path throws here rather than returning false, unlike File.Exists, which returns
        // false for blank input.
        return ZlpIOHelper.DirectoryExists(path);
      }
      catch(Exception e)
      {
        throw new Exception("There was an error trying to check if a directory exists " + path + ", Error :-" + e.Message);
      }
    }

    /// <summary>
    /// Deletes the specified directory
    /// </summary>
    /// <param name="path">The directory to delete eg. c:\temp\delete</param>
    public static void Delete(string path)
    {
      // Non-recursive delete, so the call fails when the directory still holds files or sub
      // directories.
      Delete(path, false);
    }

    /// <summary>
    /// Deletes the specified directory, optionally deleting all files and folders in the directory
    /// </summary>
    /// <param name="path">The directory to delete eg. c:\temp\delete</param>
    /// <param name="recursive">True to delete the directory, all its sub directories and files</param>
    public static void Delete(string path, bool recursive)
    {
      try
      {
        if(string.IsNullOrWhiteSpace(path))
          throw new ArgumentException("Path cannot be null", "path");

        ZlpIOHelper.DeleteDirectory(path, recursive);
      }
      catch(Exception e)
      {
        throw new Exception("There was an error trying to delete directory " + path + ", Error :-" + e.Message);
      }
    }

    /// <summary>
    /// Deletes the specified directory, optionally deleting all files and folders in the directory, if error occurs, doesn't throw
    /// </summary>
    /// <param name="path">The directory to delete eg. c:\temp\delete</param>
    /// <param name="recursive">True to delete the directory, all its sub directories and files</param>
    public static void SafeDelete(string path, bool recursive)
    {
      try
      {
        // Exists throws on a blank path, and that throw is swallowed below along with any delete
        // error, so this method never throws.
        if(Exists(path))
        {
          Delete(path, recursive);
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Retrieves all the files in the specified path
    /// </summary>
    /// <param name="path">The directory eg. c:\temp\files</param>
    /// <returns>The full path of all files found eg. c:\temp\files\file1.txt, c:\temp\files\file2.txt etc</returns>
    public static string[] GetFiles(string path)
    {
      // The pattern "*" with TopDirectoryOnly lists only the files directly in the folder, not
      // those in sub folders.
      return GetFiles(path, "*", SearchOption.TopDirectoryOnly);
    }

    /// <summary>
    /// Retrieves all files in the specified path that match the specified pattern
    /// </summary>
    /// <param name="path">The directory eg. c:\temp\files</param>
    /// <param name="pattern">The pattern to look for eg. *.txt</param>
    /// <returns>The full path of all files found eg. c:\temp\files\file1.txt, c:\temp\files\file2.txt etc</returns>
    public static string[] GetFiles(string path, string pattern)
    {
      return GetFiles(path, pattern, SearchOption.TopDirectoryOnly);
    }

    /// <summary>
    /// Gets the parent directory, if no parent directory is found returns null
    /// </summary>
    /// <param name="path">The directory eg. c:\temp\files, c:\temp\files\</param>
    /// <returns>A DirectoryInfo object of the directory "files"</returns>
    public static DirectoryInfo GetParent(string path)
    {
      try
      {
        if(string.IsNullOrWhiteSpace(path))
          throw new ArgumentException("Path cannot be null", "path");

        // The parent comes from the path text, so the directory does not need to exist; a root
        // such as c:\ gives null.
        DirectoryInfo di = new DirectoryInfo(path);

        return di.Parent;
      }
      catch(Exception e)
      {
        throw new Exception("There was an error trying to get the parent of " + path + ", Error :- " + e.Message);
      }
    }

    /// <summary>
    /// Retrieves all files in the specified path that match the specified pattern
    /// </summary>
    /// <param name="path">The directory eg. c:\temp\files</param>
    /// <param name="extension">The extension to look for eg. *.txt</param>
    /// <param name="option">Whether to get all files including sub directories in the specified directory or just in the top level directory</param>
    /// <returns>The full path of all files found eg. c:\temp\files\file1.txt, c:\temp\files\file2.txt etc</returns>
    public static string[] GetFiles(string path, string extension, SearchOption option)
    {
      try
      {
        if(string.IsNullOrWhiteSpace(path))
          throw new ArgumentException("Path cannot be null", "path");

        // The extension parameter is passed on as a search pattern, so it needs the wildcard form,
        // eg. *.txt rather than txt.
        ZlpFileInfo[] files = ZlpIOHelper.GetFiles(path, extension, option);

        List<string> paths = new List<string>();

        foreach(ZlpFileInfo info in files)
          paths.Add(info.FullName);

        return paths.ToArray();
      }
      catch(Exception e)
      {
        throw new Exception("There was an error trying to get files from path " + path + " of extension " + extension + ", Error :- " + e.Message);
      }
    }

    /// <summary>
    /// Same as GetFiles but returns a FileInfo which contains extra info about the file at the path
    /// </summary>
    /// <param name="path"></param>
    /// <param name="extension"></param>
    /// <param name="option"></param>
    /// <returns></returns>
    public static FileInfo[] GetFileInfos(string path, string extension, SearchOption option)
    {
      try
      {
        if(string.IsNullOrWhiteSpace(path))
          throw new ArgumentException("Path cannot be null", "path");

        ZlpFileInfo[] files = ZlpIOHelper.GetFiles(path, extension, option);

        List<FileInfo> fileInfos = new List<FileInfo>();

        foreach(ZlpFileInfo info in files)
        {
          // Each ZlpFileInfo is wrapped directly, so no second path lookup is made per file.
          fileInfos.Add(new FileInfo(info));
        }

        return fileInfos.ToArray();
      }
      catch(Exception e)
      {
        throw new Exception("There was an error trying to get file info from path " + path + " of extension " + extension + ", Error :- " + e.Message);
      }
    }

    /// <summary>
    /// Retrieves all the sub directories from the specified path
    /// </summary>
    /// <param name="path">The path eg. c:\temp\path</param>
    /// <returns>The full path eg. c:\temp\path\folder will be returned for each sub folder found</returns>
    public static string[] GetDirectories(string path)
    {
      try
      {
        if(string.IsNullOrWhiteSpace(path))
          throw new ArgumentException("Path cannot be null", "path");

        ZlpDirectoryInfo start = new ZlpDirectoryInfo(path);

        // Only the immediate sub folders are returned, unlike the pattern overload, which searches
        // every level.
        ZlpDirectoryInfo[] dirs = start.GetDirectories();

        List<string> paths = new List<string>();

        foreach(ZlpDirectoryInfo info in dirs)
            paths.Add(info.FullName);

        return paths.ToArray();
      }
      catch(Exception e)
      {
        throw new Exception("There was an error trying to get all directories under path " + path + ", Error :- " + e.Message);
      }
    }

    /// <summary>
    /// Retrieves all the sub directories from the specified path that match the directory name eg. *fish* or derive
    /// </summary>
    /// <param name="path">The path eg. c:\temp\path</param>
    /// <param name="pattern">The search pattern eg. *fish* or derive</param>
    /// <returns>The full path eg. c:\temp\path\fish folder will be returned for each sub folder found</returns>
    public static string[] GetDirectories(string path, string pattern)
    {
      try
      {
        if(string.IsNullOrWhiteSpace(path))
          throw new ArgumentException("Path cannot be null", "path");

        ZlpDirectoryInfo start = new ZlpDirectoryInfo(path);

        // This overload always searches every level below the path, so a match deep in the tree is
        // returned too, not just direct children.
        ZlpDirectoryInfo[] dirs = start.GetDirectories(pattern, SearchOption.AllDirectories);

        List<string> paths = new List<string>();

        foreach(ZlpDirectoryInfo info in dirs)
          paths.Add(info.FullName);

        return paths.ToArray();
      }
      catch(Exception e)
      {
        throw new Exception("There was an error trying to get all directories matching the pattern under path " + path + ", Error :- " + e.Message);
      }
    }

    /// <summary>
    /// Recursively copies the contents of a source directory to a destination directory
    /// </summary>
    /// <param name="source">The source directory eg. c:\temp\source</param>
    /// <param name="dest">The destination directory eg. c:\temp\target</param>
    /// <param name="recursive">Whether to also copy sub directories</param>
    public static void CopyDirectory(string source, string dest, bool recursive)
    {
      // Get the subdirectories for the specified directory.
      DirectoryInfo dir = new DirectoryInfo(source);

      // The DirectoryInfo above is built before this check, so a missing source still reports its
      // full name in the error.
      if(!Exists(source))
      {
        throw new Exception("Source directory not found: " + dir.FullName);
      }

      // The sub folder list is taken before dest is created, so copying into a folder inside the
      // source does not make the new folder a copy target too.
      DirectoryInfo[] dirs = dir.GetDirectories();
      // If the destination directory doesn't exist, create it.
      CreateDirectory(dest);

      // Get the files in the directory and copy them to the new location.
      FileInfo[] files = dir.GetFiles();

      foreach(FileInfo file in files)
      {
        string temppath = IO.Path.Combine(dest, file.Name);

        // No overwrite flag, so the copy fails on the first file that already exists at the
        // target; the files copied before it stay in place.
        File.Copy(file.FullName, temppath);
      }

      // If copying subdirectories, copy them and their contents to new location.
      if(recursive)
      {
        // Each sub folder is copied with recursive set to true, so everything below the top level
        // is copied whatever depth the caller wanted beyond it.
        foreach(DirectoryInfo subdir in dirs)
        {
          string temppath = IO.Path.Combine(dest, subdir.Name);

          CopyDirectory(subdir.FullName, temppath, true);
        }
      }
    }

    /// <summary>
    /// Moves the source directory to the destination directory, if source and dest are on different drives it performs a copy and delete the source
    /// </summary>
    /// <param name="src">The source directory eg. c:\temp\source</param>
    /// <param name="dest">The destination directory eg. c:\temp\target or d:\temp\</param>
    public static void MoveDirectory(string src, string dest)
    {
      // compare the source drive letter to target drive letter
      // to determine if they are different drives
      string source_drive_letter = new DirectoryInfo(src).DriveInfo.Name;
      // Drive names are compared ignoring case, eg. "C:\" and "c:\" count as the same drive and
      // take the plain move path.
      string target_drive_letter = new DirectoryInfo(dest).DriveInfo.Name;

      // if they are the same drive, just move the directory rather
      // than copying then deleting the content
      if(string.Equals(source_drive_letter, target_drive_letter, StringComparison.OrdinalIgnoreCase))
      {
        // A plain move works only within one volume, hence the drive check above.
        Move(src, dest);
      }
      else
      {
        // You cannot move items to another drive
        // so copy the items then delete the source
        CopyDirectory(src, dest, true);

        // delete can be done recursively
        Delete(src, true);
      }
    }

    /// <summary>
    /// Deletes a directory and any file set to readonly in that directory
    /// </summary>
    /// <param name="path">The directory to delete eg. c:\temp\path to delete </param>
    public static void DeleteDirectoryAndReadonlyFiles(string path)
    {
      if(!Exists(path))
        return;

      // Only files are listed; the folders themselves keep their attributes apart from the top one
      // below.
      string[] files = GetFiles(path, "*.*", SearchOption.AllDirectories);

      // in case theres any readonly folders, us the file to remove readonly from all
      foreach(string file in files)
      {
        // Setting Archive alone replaces every other attribute, clearing ReadOnly, Hidden and
        // System so the recursive delete can remove the file.
        File.SetAttributes(file, FileAttributes.Archive);
      }

      // The top folder gets only the Directory attribute, clearing any ReadOnly flag on it before
      // the delete.
      File.SetAttributes(path, FileAttributes.Directory);

      Delete(path, true);
    }

    /// <summary>
    /// Deletes a directory and any file set to readonly in that directory, if error occcurs doesn't throw
    /// </summary>
    /// <param name="path">The directory to delete eg. c:\temp\path to delete </param>
    public static void SafeDeleteDirectoryAndReadonlyFiles(string path)
    {
      // Unlike SafeDelete, the listing and attribute steps before the delete can still throw; only
      // the final delete is silent.
      if(!Exists(path))
        return;

      string[] files = GetFiles(path, "*.*", SearchOption.AllDirectories);

      // in case theres any readonly folders, us the file to remove readonly from all
      foreach(string file in files)
      {
        File.SetAttributes(file, FileAttributes.Archive);
      }

      File.SetAttributes(path, FileAttributes.Directory);

      SafeDelete(path, true);
    }
  }
}
