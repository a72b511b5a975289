using System;
using System.Collections.Generic;
using System.IO;
using ZetaLongPaths;

namespace Contracts.IO
{
  /// <summary>
  /// Class that wraps the ZlpDirectoryInfo, to remove max path (260 chars) restriction
  /// </summary>
  public class DirectoryInfo
  {
    /// <summary>
    /// Every member forwards to this wrapped ZetaLongPaths object, which is what lets paths run
    /// past 260 characters.
    /// </summary>
    private ZlpDirectoryInfo _info;

    /// <summary>
    /// Creates a new instance of DirectoryInfo, which represents a directory on the file system
    /// </summary>
    /// <param name="path">The directory for which we're creating this info eg. c:\temp\dir</param>
    public DirectoryInfo(string path)
    {
      _info = new ZlpDirectoryInfo(path);
    }

    /// <summary>
    /// Internal so that only this library wraps ZlpDirectoryInfo instances it already holds,
    /// without another path lookup.
    /// </summary>
    internal DirectoryInfo(ZlpDirectoryInfo info)
    {
      _info = info;
    }

    /// <summary>
    /// Returns the directory for which this info refers to eg. c:\temp\dir
    /// </summary>
    public string FullName
    {
      get
      {
        return _info.FullName;
      }
    }

    /// <summary>
    /// Gets the parent directory for which this info refers to eg. if FullName= c:\temp\dir, Parent=temp
    /// </summary>
    public DirectoryInfo Parent
    {
      get
      {
        // A root directory has no parent, so null is passed on rather than wrapped.
        if(_info.Parent == null)
          return null;

        return new DirectoryInfo(_info.Parent);
      }
    }

    /// <summary>
    /// Gets the drive on which the directory resides color drive:, eg. if FullName=c:\temp\dir, DriveInfo=color c:
    /// </summary>
    public DriveInfo DriveInfo
    {
      get
      {
        try
        {
          // Any failure, eg. a path with no drive part such as a network share, is rewrapped with
          // the full name in the message.
          return new DriveInfo(Path.GetDrive(_info.FullName));

        }
        catch (Exception e)
        {

          throw new Exception("There was an error getting the drive info " + _info.FullName + ", Error :- " + e.Message);
        }
      }
    }

    /// <summary>
    /// Gets the creation time for this directory
    /// </summary>
    public DateTime CreationTime
    {
      get
      {
        return _info.CreationTime;
      }
    }

    /// <summary>
    /// Gets the last access time for this directory
    /// </summary>
    public DateTime LastAccessTime
    {
      get
      {
        return _info.LastAccessTime;
      }
    }

    /// <summary>
    /// Gets the last write time for this directory
    /// </summary>
    public DateTime LastWriteTime
    {
      get
      {
        return _info.LastWriteTime;
      }
    }

    /// <summary>
    /// Gets the name of the folder eg. if Fullname=c:\temp\dir, returns "dir"
    /// </summary>
    public string Name
    {
      get
      {
        return _info.Name;
      }
    }

    /// <summary>
    /// Gets the attributes set on this directory, eg Hidden, ReadOnly, Directory etc
    /// </summary>
    public FileAttributes Attributes
    {
      get
      {
        // The flag values are cast across unchanged, so both enums must share the Windows
        // attribute bit values.
        return File.ToSystemAttributes(_info.Attributes);
      }
      set
      {
        _info.Attributes = File.ToNativeAttributes(value);
      }
    }

    /// <summary>
    /// Gets all of the directories under the current FullName
    /// </summary>
    /// <returns>The directories available under the current FullName, eg. if Fullname is c:\temp, returns all the folders immediately under temp</returns>
    public DirectoryInfo[] GetDirectories()
    {
      try
      {
        ZlpDirectoryInfo[] dirs = _info.GetDirectories();

        List<DirectoryInfo> infos = new List<DirectoryInfo>();

        foreach(var dir in dirs)
        {
          // Each child is wrapped from its existing ZlpDirectoryInfo rather than rebuilt from a
          // path string.
          infos.Add(new DirectoryInfo(dir));
        }

        return infos.ToArray();
      }
      catch(Exception e)
      {
        throw new Exception("There was an error getting all sub directories of " + _info.FullName + ", Error :- " + e.Message);
      }
    }

    /// <summary>
    /// Gets all of the files in the current FullName directory, if FullName is not a directory a .net exception is thrown
    /// </summary>
    /// <returns>The files available under the current FullName, eg. if Fullname is c:\temp, returns all the files immediately under temp</returns>
    public FileInfo[] GetFiles()
    {
      try
      {
        ZlpFileInfo[] infos = _info.GetFiles();

        List<FileInfo> files = new List<FileInfo>();

        foreach(var info in infos)
        {
          // Each file is rebuilt from its full path string, unlike GetDirectories, which wraps the
          // native object.
          files.Add(new FileInfo(info.FullName));
        }

        return files.ToArray();
      }
      catch(Exception e)
      {
        throw new Exception("There was an error getting all files of " + _info.FullName + ", Error :- " + e.Message);
      }
    }

    /// <summary>
    /// Gets all the files in the current FullName directory that match the specified search pattern
    /// </summary>
    /// <param name="pattern">The search pattern eg. *.txt</param>
    /// <returns>The files that match the search pattern</returns>
    public FileInfo[] GetFiles(string pattern)
    {
      try
      {
        ZlpFileInfo[] infos = _info.GetFiles(pattern);

        List<FileInfo> files = new List<FileInfo>();

        foreach(var info in infos)
        {
          files.Add(new FileInfo(info.FullName));
        }

        return files.ToArray();
      }
      catch(Exception e)
      {
        throw new Exception("There was an error getting all files of " + _info.FullName + ", pattern: " + pattern + ", Error :- " + e.Message);
      }
    }
  }

}
