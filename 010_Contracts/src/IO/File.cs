using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using ZetaLongPaths;
using ZetaLongPaths.Native;

namespace Contracts.IO
{
	/// <summary>
	/// This class is a wrapper for file operations.
	/// It makes use of zetalongpaths to get rid of the max path limit of 260 characters.
	/// </summary>
	public static class File
	{
		/// <summary>
		/// Copies a file, if it fails tries three times before giving up
		/// </summary>
		/// <param name="source">The source file</param>
		/// <param name="target">The destination file target</param>
		/// <param name="overwrite">Whether to overwrite the target file if it already exists</param>
		public static void CopyWithRetry(string source, string target, bool overwrite)
		{
			// Despite the name, this holds the most recent error, since each failed try overwrites
			// it.
			Exception first_error = null;

			const int retry_count = 3;
			// Three tries with a pause after each failure, including the last, so a file that is
			// always locked costs three sleeps before the throw.
			for(int i = 0; i < retry_count; i++)
			{
				try
				{
					DoCopy(source, target, overwrite);

					return;
				}
				catch(Exception e)
				{
					first_error = e;
					// sleep for a bit
					SleepForRetry();
				}
			}

			// copy failed after multiple retries, so give up and rethrow exception
			if(first_error != null)
            {
				// Rethrowing with "throw e" resets the stack trace to this line, though the
				// message from DoCopy is kept.
				throw first_error;
            }

		}

		/// <summary>
		/// Deletes the specified file, but if it fails it tries 3 times in case the file is locked by another process, sleeping between retries
		/// </summary>
		/// <param name="file">The file to delete eg. c:\temp\file.txt</param>
		public static void SafeDeleteWithRetry(string file)
		{
			// Delete with is_silent false throws on failure, which is caught so the loop can
			// retry; after three failures the method returns without any error.
			for(int i = 0; i < 3; i++)
			{
				try
				{
					File.Delete(file, false);

					// On success the loop stops at once, so no sleep follows.
					break;
				}
				catch
				{
				}
				// sleep for a bit and try again
				SleepForRetry();
			}
		}

		/// <summary>
		/// Copies a file to the destination file
		/// </summary>
		/// <param name="source">The source file eg. c:\temp\source.txt </param>
		/// <param name="target">The destination file eg. c:\temp\target.txt</param>
		/// <param name="overwrite">True to overwrite the target file if it already exists</param>
		public static void Copy(string source, string target, bool overwrite)
		{
			// Every plain copy goes through the retry loop, so a failing copy blocks for three
			// retry pauses before it throws.
			CopyWithRetry(source, target, overwrite);
		}

		private static void DoCopy(string source, string target, bool overwrite)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(source))
					throw new ArgumentException("Source cannot be null", "source");

				if(string.IsNullOrWhiteSpace(target))
					throw new ArgumentException("Target cannot be null", "target");

				// The overwrite flag decides whether an existing target makes the copy fail.
				ZlpIOHelper.CopyFile(source, target, overwrite);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to copy " + source + " to " + target + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Copies a file to the destination file
		/// </summary>
		/// <param name="source">The source file eg. c:\temp\source.txt</param>
		/// <param name="target">The destination file eg. c:\temp\target.txt</param>
		public static void Copy(string source, string target)
		{
			Copy(source, target, false);
		}

		/// <summary>
		/// Copies a file to the destination file if the source file's LastModifiedTimeStamp is newer
		/// </summary>
		/// <param name="source">The source file eg. c:\temp\source.txt</param>
		/// <param name="target">The destination file eg. c:\temp\target.txt</param>
		public static void CopyIfNewer(string source, string target)
		{
			// A missing source is ignored quietly rather than reported as an error.
			if(!Exists(source))
				return;

			//if the target doesn't exist just copy it
			if(!Exists(target))
			{
				Copy(source, target);

				return;
			}

			DateTime source_time = GetLastWriteTimeUtc(source);
			DateTime target_time = GetLastWriteTimeUtc(target);

			//if the source is newer than the target overwrite the target with the copy
			if(source_time > target_time)
			{
				// Only a strictly newer source overwrites; equal times leave the target untouched.
				Copy(source, target, true);
			}
		}

		/// <summary>
		/// Determines whether the given path refers to an existing file on disk.
		/// </summary>
		/// <param name="path">The file in which to determine existence for eg. c:\temp\somefile.txt</param>
		/// <returns>True if the file exists</returns>
		public static bool Exists(string path)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					return false;

				return ZlpIOHelper.FileExists(path);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to determine if " + path + " exists! Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Deletes the specified file if it exists. Can optionally throw an exception if the delete fails
		/// </summary>
		/// <param name="path">The file to delete, eg. c:\temp\file.txt</param>
		/// <param name="is_silent">True to make this a silent delete, i.e not throwing if the delete fails</param>
		public static void Delete(string path, bool is_silent = false)
		{
			// A missing file returns early, so deleting a file that is not there is not an error,
			// whether silent or not.
			if(!Exists(path))
				return;

			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				ZlpIOHelper.DeleteFile(path);
			}
			catch(Exception e)
			{
				if(!is_silent)
				{
					// With is_silent set, every failure, including access denied, is dropped with
					// no sign to the caller.
					throw new Exception("Unable to delete file " + path + "! Is it open in another application?, Error :- " + e.Message);
				}
			}
		}

		/// <summary>
		/// Writes the specified text to the specified file using UTF8 encoding, if the file already exists it is overwritten
		/// </summary>
		/// <param name="path">The file to write to, eg. c:\temp\test.txt</param>
		/// <param name="text">The text to write</param>
		public static void WriteAllText(string path, string text)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				// The null encoding is left to ZetaLongPaths to resolve to its default.
				ZlpIOHelper.WriteAllText(path, text, null);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to writer all text to " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Creates the specified file and returns a filestream object for performing subsequent operations on the opened file
		/// </summary>
		/// <param name="path">The file to open eg. c:\temp\new file.txt</param>
		/// <returns>A filestream upon which subsequent operations may be performed</returns>
		public static FileStream Create(string path)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				//if directory doesn't exist, create it
				string output_file_directory = Path.GetDirectoryName(path);

				// Path.GetDirectoryName is the wrapper in this namespace, not System.IO.Path; the
				// parent folders are created so that the file create below can succeed.
				if(!Directory.Exists(output_file_directory))
				{
					Directory.CreateDirectory(output_file_directory);
        }

				// CreateAlways truncates an existing file; the share mode lets other handles write
				// but not read while this stream is open.
				var file_handle = ZlpIOHelper.CreateFileHandle(path, CreationDisposition.CreateAlways,
					ZetaLongPaths.Native.FileAccess.GenericAll, ZetaLongPaths.Native.FileShare.Write, false);

				// The FileStream takes ownership of the handle, so disposing the stream closes the
				// file.
				return new HandleFileStream(file_handle, System.IO.FileAccess.ReadWrite);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to create file at " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Writes the specified text to the specified file using the specified encoding, if the file already exists it is overwritten
		/// </summary>
		/// <param name="path">The file to write to, eg. c:\temp\test.txt</param>
		/// <param name="text">The text to write</param>
		/// <param name="encoding">The character encoding to use</param>
		public static void WriteAllText(string path, string text, Encoding encoding)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				ZlpIOHelper.WriteAllText(path, text, encoding);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to write all text to path " + path + " + with encoding " + encoding + ", error :- " + e.Message);
			}
		}

		/// <summary>
		/// Appends the specified text to the specified text file, if it doesn't exist a new file is created. Uses UTF8 encoding
		/// </summary>
		/// <param name="path">The file eg. c:\temp\output.txt</param>
		/// <param name="text">The text to append</param>
		public static void AppendAllText(string path, string text)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				// The null encoding is left to ZetaLongPaths to resolve to its default.
				ZlpIOHelper.AppendText(path, text, null);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to append all text to path " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Writes all the lines specified to the given file, if it already exists then its overwritten, new lines are created automatically, no need to include them
		/// </summary>
		/// <param name="path">The file eg. c:\temp\new.txt</param>
		/// <param name="text">The collection of lines to write to the file</param>
		public static void WriteAllLines(string path, IEnumerable<string> text)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				StringBuilder sb = new StringBuilder();

				foreach(var item in text)
				{
					// AppendLine adds Environment.NewLine after every item, so the file ends with
					// a trailing line break and an empty sequence writes an empty file.
					sb.AppendLine(item);
				}

				ZlpIOHelper.WriteAllText(path, sb.ToString(), null);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to write all lines to path " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Opens the specified file using the mode and access specified
		/// </summary>
		/// <param name="path">The file to open eg. c:\temp\file.txt</param>
		/// <param name="mode">The mode to open the file in</param>
		/// <returns>A FileStream object to perform subsequent operations</returns>
		public static FileStream Open(string path, FileMode mode)
		{
			// Opens with exclusive access: no other handle may read or write the file until this
			// stream is closed.
			return Open(path, mode, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
		}

		/// <summary>
		/// Opens the specified file using the mode and access specified
		/// </summary>
		/// <param name="path">The file name to open</param>
		/// <param name="mode">The mode in which to open the file eg. FileMode.Open, FileMode.OpenOrCreate etc</param>
		/// <param name="access">The FileAccess desired eg. Read, Write etc</param>
		/// <returns>A FileStream object in which subsequent ops can be performed on</returns>
		public static FileStream Open(string path, FileMode mode, System.IO.FileAccess access)
		{
			{
				return Open(path, mode, access, System.IO.FileShare.None);
			}
		}

		/// <summary>
		/// Returns the last utc datetime the file at the specified paths was written to, if the file doesn't exist returns DateTime.MinValue
		/// </summary>
		/// <param name="path">The file to get time for eg. c:\temp\testfile.txt</param>
		/// <returns>The last utc time the file was written to eg. 27 june 2016 4.10pm</returns>
		public static DateTime GetLastWriteTimeUtc(string path)
		{
			// The local time from ZetaLongPaths is converted here, so times on both sides of a
			// daylight saving change compare correctly.
			DateTime ret;

			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				ret = ZlpIOHelper.GetFileLastWriteTime(path);

				ret = ret.ToUniversalTime();

			}
			catch(Exception e)
			{
				throw new Exception("Unable to get last write time for path " + path + ", Error :- " + e.Message);
			}

			return ret;
		}

		/// <summary>
		/// Returns the datetime the file located at the specfified path in utc
		/// </summary>
		/// <param name="path">The path to the file eg. c:\temp\text.txt</param>
		/// <returns>The UTC datetime the file was created or DateTime.MinValue if file doesn't exist</returns>
		public static DateTime GetCreationTimeUtc(string path)
		{
			DateTime ret;

			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				ret = ZlpIOHelper.GetFileCreationTime(path);
				ret = ret.ToUniversalTime();
			}
			catch(Exception e)
			{
				throw new Exception("Unable to get creation time in utc for path " + path + ", Error :- " + e.Message);
			}

			return ret;
		}

		/// <summary>
		/// Gets the creation time of the file specified by the provided path
		/// </summary>
		/// <param name="path">The file whose creation time we wish to get eg. c:\temp\file.txt</param>
		/// <returns>The time the file was created as a datetime object, if the file doesn't exist returns DateTime.MinValue</returns>
		public static DateTime GetCreationTime(string path)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				return ZlpIOHelper.GetFileCreationTime(path);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to get creation time for path " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Reads all the contents of the file specified into a byte array
		/// </summary>
		/// <param name="path">The file which we wish to read eg. c:\temp\file.txt</param>
		/// <returns>A byte array containing the file contents</returns>
		public static byte[] ReadAllBytes(string path)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				return ZlpIOHelper.ReadAllBytes(path);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to read all bytes from path " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Opens a text file, reads all text in the file and closes the file.
		/// </summary>
		/// <param name="path">The file to be opened.</param>
		/// <returns>A string containing all text in the file.</returns>
		public static string ReadAllText(string path)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				return ZlpIOHelper.ReadAllText(path);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to read all text from path " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Opens a text file, reads all text in the file, closes the file and then deletes it.
		/// </summary>
		/// <param name="path">The file to be opened.</param>
		/// <returns>A string containing all text in the file.</returns>
		public static string ReadAllTextAndDelete(string path)
		{
			try
			{
				// The finally block deletes the file even when the read throws, so a failed read
				// still loses the file.
				return ReadAllText(path);
			}
			finally
			{
				// SafeDelete never throws, so a delete failure cannot hide the read result or the
				// read error.
				SafeDelete(path);
			}
		}

		/// <summary>
		/// Opens the specified file for reading and returns a FileStream object to perform the operation on the specified file
		/// </summary>
		/// <param name="path">The file the perform read ops on eg. c:\temp\file.txt</param>
		/// <returns></returns>
		public static FileStream OpenRead(string path)
		{
			return Open(path, FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
		}

		/// <summary>
		/// Opens the specified file for writing and returns a FileStream object to perform the operation on the specified file
		/// </summary>
		/// <param name="path">The file the perform write ops on eg. c:\temp\file.txt</param>
		/// <returns></returns>
		public static FileStream OpenWrite(string path)
		{
			return Open(path, FileMode.OpenOrCreate, System.IO.FileAccess.Write, System.IO.FileShare.None);
		}

		/// <summary>
		/// Reads all lines in the specified text file
		/// </summary>
		/// <param name="path">The file to read eg. c:\temp\file.txt</param>
		/// <returns>The lines in the file</returns>
		public static string[] ReadAllLines(string path)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				//just read all the file then split into lines
				string text = ZlpIOHelper.ReadAllText(path);

				// Splitting on Environment.NewLine leaves lone \n line breaks inside the lines,
				// and text ending in a newline gives an empty last element, eg. "a\r\nb\r\n" gives
				// "a", "b", "".
				return text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to read all lines from path " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Gets the last UTC datetime the specified file was accessed
		/// </summary>
		/// <param name="path">The file to find out the last access time for eg. c:\temp\test.txt</param>
		/// <returns>The last UTC datetime the file was accessed</returns>
		public static DateTime GetLastAccessTimeUtc(string path)
		{
			DateTime ret;

			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				ret = ZlpIOHelper.GetFileLastAccessTime(path);
				ret = ret.ToUniversalTime();
			}
			catch(Exception e)
			{
				throw new Exception("Unable to get last file access time in utc for path " + path + ", Error :- " + e.Message);
			}

			return ret;
		}

		/// <summary>
		/// Gets the last  datetime the specified file was accessed
		/// </summary>
		/// <param name="path">The file to find out the last access time for eg. c:\temp\test.txt</param>
		/// <returns>The last  datetime the file was accessed</returns>
		public static DateTime GetLastAccessTime(string path)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				return ZlpIOHelper.GetFileLastAccessTime(path);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to get last access time for path " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Writes all the lines specified to the given file, if it already exists then its overwritten, new lines are created automatically, no need to include them
		/// </summary>
		/// <param name="path">The file eg. c:\temp\new.txt</param>
		/// <param name="text">The collection of lines to write to the file</param>
		public static void WriteAllLines(string path, string[] text)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				StringBuilder sb = new StringBuilder();

				foreach(var line in text)
				{
					sb.AppendLine(line);
				}

				ZlpIOHelper.WriteAllText(path, sb.ToString(), null);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to write all text to path " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Creates a new file, writes the specified byte array to the file, and then closes the file. If the target file already exists, it is overwritten.
		/// </summary>
		/// <param name="path">The file to write to eg. c:\temp\file.txt</param>
		/// <param name="bytes">The byte array to write to the file</param>
		public static void WriteAllBytes(string path, byte[] bytes)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				// A new file goes through Create so that missing parent folders are made first; an
				// existing file is overwritten in place.
				if(!Exists(path))
				{
					using(var file = Create(path))
					{
						file.Write(bytes, 0, bytes.Length);
					}
				}
				else
				{
					ZlpIOHelper.WriteAllBytes(path, bytes);
				}
			}
			catch(Exception e)
			{
				throw new Exception("Unable to write all bytes to path " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Sets the creation time of the specified file using utc datetime
		/// </summary>
		/// <param name="path">The file to set the creation time on eg. c:\temp\file.txt</param>
		/// <param name="date">The datetime in which to set as the creation time in UTC</param>
		public static void SetCreationTimeUtc(string path, DateTime date)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				// ZetaLongPaths takes local time, so the UTC value is converted first; a DateTime
				// of Unspecified kind is treated as local by ToLocalTime.
				ZlpIOHelper.SetFileCreationTime(path, date.ToLocalTime());
			}
			catch(Exception e)
			{
				throw new Exception("Unable to set creation time in utc for path " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Sets the creation time of the specified file
		/// </summary>
		/// <param name="path">The file to set the creation time on eg. c:\temp\file.txt</param>
		/// <param name="date">The datetime in which to set as the creation time</param>
		public static void SetCreationTime(string path, DateTime date)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				ZlpIOHelper.SetFileCreationTime(path, date);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to set creation time for path " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Sets the last write time of the file specified to the time provided
		/// </summary>
		/// <param name="path">The file to set the last write time of eg. c:\temp\file.txt</param>
		/// <param name="utc">The datetime to set as the last write time of the file in UTC time</param>
		public static void SetLastWriteTimeUtc(string path, DateTime utc)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				// Converted to local time for ZetaLongPaths, the same as SetCreationTimeUtc.
				ZlpIOHelper.SetFileLastWriteTime(path, utc.ToLocalTime());
			}
			catch(Exception e)
			{
				throw new Exception("Unable to set the last file write time for path " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Sets file attributes on a specified path
		/// </summary>
		/// <param name="path">The path to set the file attributes on eg. c:\temp\folder or some/folder/on/path</param>
		/// <param name="a">An enum denoting which attributes to set on</param>
		public static void SetAttributes(string path, System.IO.FileAttributes a)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				// stop it from failing if the file no longer exists
				if(!Exists(path))
					return;

				ZlpIOHelper.SetFileAttributes(path, ToNativeAttributes(a));
			}
			catch(Exception e)
			{
				throw new Exception("Unable to set all file attributes for file " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Gets all attributes for the specified file
		/// </summary>
		/// <param name="path">The file eg. c:\temp\file.txt</param>
		/// <returns>A FileAttributes object containing various attributes set on the file, Readonly, Archive, System, Temporary etc</returns>
		public static System.IO.FileAttributes GetAttributes(string path)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				return ToSystemAttributes(ZlpIOHelper.GetFileAttributes(path));
			}
			catch(Exception e)
			{
				throw new Exception("Unable to get all file attributes for file  " + path + ", Error :- " + e.Message);
			}
		}

		internal static ZetaLongPaths.Native.FileAttributes ToNativeAttributes(System.IO.FileAttributes a)
		{
			// A straight cast, valid only while both enums keep the same bit values.
			return (ZetaLongPaths.Native.FileAttributes)a;
		}

		internal static System.IO.FileAttributes ToSystemAttributes(ZetaLongPaths.Native.FileAttributes a)
		{
			return (System.IO.FileAttributes)a;
		}

		/// <summary>
		/// Gets the last datetime the file was written to
		/// </summary>
		/// <param name="path">The file to match eg. c:\temp\file.txt</param>
		/// <returns>The datetime the file was last written, oro  DateTime.MinValue if file doesnt exist</returns>
		public static DateTime GetLastWriteTime(string path)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				return ZlpIOHelper.GetFileLastWriteTime(path);
			}
			catch(Exception e)
			{
				throw new Exception("Unable to get last write time for file " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Sets the last datetime the specified file was written to
		/// </summary>
		/// <param name="path">The file to set the time upon eg. c:\temp\file.txt</param>
		/// <param name="date_time">The datetime to utilize</param>
		public static void SetLastWriteTime(string path, DateTime date_time)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				ZlpIOHelper.SetFileLastWriteTime(path, date_time);

			}
			catch(Exception e)
			{
				throw new Exception("Unable to set last write time on file " + path + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Moves a file to the specified target path
		/// </summary>
		/// <param name="source">The file to move eg. c:\temp\source.txt</param>
		/// <param name="target">The target location eg. d:\temp\target.txt</param>
		/// <param name="override_existing">Whether to override the target file if it exists</param>
		public static void MoveWithRetry(string source, string target, bool override_existing = false)
		{
			Exception first_error = null;

			const int retry_count = 3;
			for (int i = 0; i < retry_count; i++)
			{
				try
				{
					DoMove(source, target, override_existing);

					return;
				}
				catch (Exception e)
				{
					first_error = e;
					// sleep for a bit
					SleepForRetry();
				}
			}

			// move failed after multiple retries, so give up and rethrow exception
			if (first_error != null)
			{
				throw first_error;
			}
		}

		private static void SleepForRetry()
		{
			// The default pause is 10 ms; the environment variable overrides it when it parses as
			// an integer, and a negative value makes Thread.Sleep throw.
			var retryTimeMS = 10;
			var env_var_retry = Environment.GetEnvironmentVariable("oblazoSynergyFileOpRetryTimeMS");

			if (!string.IsNullOrWhiteSpace(env_var_retry))
			{
				if (int.TryParse(env_var_retry, out int var_retry))
				{
					retryTimeMS = var_retry;
				}
			}

			// Read on every call, so changing the variable affects the next retry without a
			// restart.
			Thread.Sleep(retryTimeMS);
		}

		/// <summary>
		/// Moves a file to the specified target path
		/// </summary>
		/// <param name="source">The file to move eg. c:\temp\source.txt</param>
		/// <param name="target">The target location eg. d:\temp\target.txt</param>
		/// <param name="override_existing">Whether to override the target file if it exists</param>
		public static void Move(string source, string target, bool override_existing = false)
		{
			MoveWithRetry(source, target, override_existing);
		}

		private static readonly object _lock_obj = new object();

		private static void DoMove(string source, string target, bool override_existing = false)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(source))
					throw new ArgumentException("Source cannot be null", "source");

				if (string.IsNullOrWhiteSpace(target))
					throw new ArgumentException("Target cannot be null", "target");

				// Path here is the wrapper in this namespace; for a bare file name with no folder
				// part the value may be empty, which makes Directory.Exists throw.
				string new_temp_target_directory = Path.GetDirectoryName(target);

				// The lock only guards the check and create of the folder within this process; the
				// move itself runs outside it.
				lock (_lock_obj)
				{
					if (!Directory.Exists(new_temp_target_directory))
					{
						Directory.CreateDirectory(new_temp_target_directory);
					}
				}

				// With override_existing false, an existing target makes the move fail on every
				// retry.
				ZlpIOHelper.MoveFile(source, target, override_existing);
			}
			catch (Exception e)
			{
				throw new Exception("Unable to move file " + source + " to " + target + ", Error :- " + e.Message);
			}
		}

		/// <summary>
		/// Opens a file based on a path
		/// </summary>
		/// <param name="path">The path to open the stream upon eg. c:\temp\file.txt</param>
		/// <param name="mode">The mode upon which to read from the file</param>
		/// <param name="access">The file permission upon which to read or write from the file</param>
		/// <param name="share">How to share the file in regards to locking</param>
		/// <returns>A filestream upon which to perform any desired ops</returns>
		public static FileStream Open(string path, FileMode mode, System.IO.FileAccess access, System.IO.FileShare share)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(path))
					throw new ArgumentException("Path cannot be null", "path");

				// OpenAlways is also the fallback for any mode value not listed below.
				CreationDisposition disposition = CreationDisposition.OpenAlways;

				switch(mode)
				{
					case System.IO.FileMode.Append:
						// Append has no native disposition of its own, so it opens or creates and
						// then seeks to the end below.
						disposition = CreationDisposition.OpenAlways;
						break;
					case System.IO.FileMode.Create:
						disposition = CreationDisposition.CreateAlways;
						break;
					case System.IO.FileMode.CreateNew:
						disposition = CreationDisposition.CreateNew;
						break;
					case System.IO.FileMode.Open:
						disposition = CreationDisposition.OpenExisting;
						break;
					case System.IO.FileMode.OpenOrCreate:
						disposition = CreationDisposition.OpenAlways;
						break;
					case System.IO.FileMode.Truncate:
						disposition = CreationDisposition.TruncateExisting;
						break;
				}
				// The share flags are cast directly, so they depend on System.IO.FileShare sharing
				// the Win32 bit values.
				var file_handle = ZlpIOHelper.CreateFileHandle(path, disposition, ToZLPFileAccess(access), (ZetaLongPaths.Native.FileShare)share, false);

				var file_stream = new HandleFileStream(file_handle, access);

				if(mode == System.IO.FileMode.Append)
				{
					file_stream.Seek(0, System.IO.SeekOrigin.End);
				}

				return file_stream;
			}
			catch(Exception e)
			{
				throw new Exception("Unable to open file " + path + " with mode " + mode + ", access " + access + ", share " + share + ", Error :- " + e.Message);
			}
		}

		private static ZetaLongPaths.Native.FileAccess ToZLPFileAccess(System.IO.FileAccess access)
		{
			switch(access)
			{
				case System.IO.FileAccess.Read:
					return ZetaLongPaths.Native.FileAccess.GenericRead;
				case System.IO.FileAccess.ReadWrite:
					// ReadWrite maps to both generic rights combined rather than to GenericAll.
					return ZetaLongPaths.Native.FileAccess.GenericRead | ZetaLongPaths.Native.FileAccess.GenericWrite;
				case System.IO.FileAccess.Write:
					return ZetaLongPaths.Native.FileAccess.GenericWrite;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Deletes the specified file, ignoring any errors and returning silently
		/// </summary>
		/// <param name="temp_file">The file to delete eg. c:\temp</param>
		public static void SafeDelete(string temp_file)
		{
			try
			{
				if(Exists(temp_file))
				{
					Delete(temp_file, false);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Checks two file write times to see if they've changed, optionally you can find out whether to check an evironment variable and the max seconds difference
		/// </summary>
		/// <param name="mod_time_1">File one to compare</param>
		/// <param name="mod_time_2">File two to compare</param>
		/// <param name="max_seconds">If times differ by only this amount then they are not considered different</param>
		/// <param name="check_env_var">If true then the evironment variable oblazoSynergyAlwaysDownloadFilesWithChangedWriteTime is checked</param>
		/// <returns></returns>
		public static bool HasFileWriteTimeChanged(DateTime mod_time_1, DateTime mod_time_2, int max_seconds = 1, bool check_env_var = false)
		{
			bool always_download_changed_times = false;

			// check for optional environment variable for always down-loading file if version modified time changes
			if(check_env_var)
            {
				// Only the exact text "1" turns this on; a missing variable gives null, and the
				// null check leaves it off.
				always_download_changed_times = Environment.GetEnvironmentVariable("oblazoSynergyAlwaysDownloadFilesWithChangedWriteTime")?.Equals("1") == true;
			}

			var time_difference = mod_time_1 - mod_time_2;

			// Times less than max_seconds apart count as equal, eg. 0.6 s apart with the default
			// of 1 is up to date, while exactly 1 s apart is changed.
			var upToDate = Math.Abs(time_difference.TotalSeconds) < max_seconds;

			if(always_download_changed_times)
			{
				// With the variable set, any difference at all, even one tick, counts as a change,
				// whatever max_seconds is.
				upToDate = Math.Abs(time_difference.TotalMilliseconds) <= 0;
			}

			return !upToDate;
		}

    /// <summary>
    /// Calculates the SHA256 hash of a file 
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static byte[] CalculateSha256Hash(string filename)
    {
	    // File.Open with only a mode opens for read and write with no sharing, so hashing fails
	    // while another process has the file open, and needs write access.
	    using(var sha = SHA256.Create())
		using(var stream = File.Open(filename, FileMode.Open))
		{
		    return sha.ComputeHash(stream);
		}
	}

		/// <summary>
		/// A FileStream that closes the handle it was built from when it is disposed, as .NET's does; Mono's
		/// FileStream(SafeFileHandle) leaves the handle open.
		/// </summary>
		private sealed class HandleFileStream : FileStream
		{
			private readonly Microsoft.Win32.SafeHandles.SafeFileHandle handle;

			public HandleFileStream(Microsoft.Win32.SafeHandles.SafeFileHandle handle, System.IO.FileAccess access) : base(handle, access)
			{
				this.handle = handle;
			}

			protected override void Dispose(bool disposing)
			{
				base.Dispose(disposing);
				if(disposing)
					handle.Dispose();
			}
		}
	}

}
