namespace Contracts.IO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ZetaLongPaths;

    public static class Path
    {
        public static char DirectorySeparatorChar => System.IO.Path.DirectorySeparatorChar;

        public static char AltDirectorySeparatorChar => System.IO.Path.AltDirectorySeparatorChar;

        /// <summary>
        ///  Returns the directory part of the specified path.
        /// </summary>
        /// <param name="path">Full path of the file, long or not.</param>
        /// <returns>The directory part of the path.</returns>
        public static string GetDirectoryName(string path)
        {
            // Every failure, including the empty-path check, is rethrown as a plain Exception
            // carrying only the message, so callers cannot catch ArgumentException here.
            try
            {
                if (string.IsNullOrWhiteSpace(path))
                    throw new ArgumentException("Path cannot be null", "path");
                return ZlpPathHelper.GetDirectoryPathNameFromFilePath(path);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to get directory name for path " + path + ", Error :- " + ex.Message);
            }
        }

        // Returns "C" in "C:\temp\temp2"
        public static string GetDrive(string path)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path))
                    throw new ArgumentException("Path cannot be null", "path");
                // Takes the first character of the root, e.g. "C:\" gives "C". A UNC root such as
                // "\\server\share" gives "\", and an empty root throws and is rethrown as
                // Exception.
                return ZlpPathHelper.GetPathRoot(path).Substring(0, 1);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to get drive label for path " + path + ", Error :- " + e.Message);
            }
        }

        /// <summary>
        /// Gets an array containing the characters that are not allowed in Path names.
        /// </summary>
        public static char[] GetInvalidFileNameChars()
        {
            return System.IO.Path.GetInvalidFileNameChars();
        }
        
        
        /// <summary>
        /// Gets an array containing the characters that are not allowed in paths.
        /// </summary>
        public static char[] GetInvalidPathChars()
        {
            return System.IO.Path.GetInvalidPathChars();
        }

        /// <summary>
        /// Determines whether a Path includes a file extension.
        /// </summary>
        public static bool HasExtension(string path)
        {
            // Empty or whitespace input yields false rather than throwing, because GetExtension
            // returns "" for it.
            return !string.IsNullOrEmpty(GetExtension(path));
        }
        
        
        
        /// <summary>
        /// Returns the extension of the specified file.
        /// </summary>
        public static string GetExtension(string path)
        {
            try
            {
                // Unlike the other helpers, blank input is not an error here and returns an empty
                // string.
                if (string.IsNullOrWhiteSpace(path))
                    return "";
                return ZlpPathHelper.GetExtension(path);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to get extension for path " + path + ", Error :- " + e.Message);
            }
        }



        /// <summary>
        ///     Returns the file name of the specified path.
        /// </summary>
        /// <param name="path">The path to get the file name for</param>
        /// <returns>The file name, including its extension, for the specified path</returns>
        public static string GetFileName(string path)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path))
                    throw new ArgumentException("Path cannot be null", "path");
                return ZlpPathHelper.GetFileNameFromFilePath(path);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to get file ame for path " + path + ", Error :- " + e.Message);
            }
        }

        /// <summary>
        ///     Returns the file name substring between the last path separator and the last dot of the extension,
        ///     or if no dot whatsoever, the string following the last slash.
        /// </summary>
        public static string GetFileNameWithoutExtension(string path)
        {
            try
            {
                // No blank check, so null or empty input is handled, or rejected, by ZlpPathHelper
                // itself.
                return ZlpPathHelper.GetFileNameWithoutExtension(path);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to get file name without extension for path " + path + ", Error :- " + e.Message);
            }
        }

        /// <summary>
        ///     Changes the extension of a path string.
        /// </summary>
        public static string ChangeExtension(string path, string new_extension)
        {
            try
            {
                return ZlpPathHelper.ChangeExtension(path, new_extension);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to change extension for path " + path + " to " + new_extension + ", Error :- " + e.Message);
            }
        }

        

        public static string GetTempFileName()
        {
            // Only builds a unique name under the temp folder; no file is created.
            return Combine(new string[] { GetTempPath(), Guid.NewGuid().ToString() });
        }

        public static string GetTempPath()
        {
            return TempPathHelper.Instance.TempPath;
        }

        /// <summary>
        ///     Returns an absolute path.
        /// </summary>
        public static string GetFullPath(string path)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path))
                    throw new ArgumentException("Path cannot be null", "path");
                return ZlpPathHelper.GetFullPath(path);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to get full path for path " + path + ", Error :- " + e.Message);
            }
        }

        /// <summary>
        ///     Combines multiple paths into a single path.
        /// </summary>
        /// <param name="paths">An array of paths, each string representing another path to add to the previous path string.</param>
        /// <returns>Returns an empty string if the array has no paths.</returns>
        public static string Combine(params string[] paths)
        {
            try
            {
                // Throws on a null array, which is then rethrown as Exception.
                if (!paths.Any())
                    return "";
                
                if (paths.Length == 1)
                    return paths.First();
                if (paths.Length == 2)
                    return ZlpPathHelper.Combine(paths[0], paths[1]);
                if (paths.Length == 3)
                    return ZlpPathHelper.Combine(paths[0], paths[1], paths[2]);

                // The library overload takes three fixed parts plus an array, so parts from the
                // fourth on are copied out. With 5 parts, other_paths holds paths[3] and paths[4].
                string[] other_paths = new string[paths.Length - 3];
                for (int i = 3; i < paths.Length; i++)
                    other_paths[i - 3] = paths[i];
                return ZlpPathHelper.Combine(paths[0], paths[1], paths[2], other_paths);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to get combine paths, Error :- " + e.Message);
            }
        }

        public static string CombineWeb(params string[] paths)
        {
            // Backslashes are swapped after combining, so any backslash inside a part also becomes
            // a slash.
            return Combine(paths).Replace("\\", "/");
        }

        /// <summary>
        ///     Returns a System.Boolean value indicating whether a specified Path string contains absolute or relative path rooting information.
        /// </summary>
        /// <param name="path">The path to check.</param>
        /// <returns>True if the path is absolute, false for relative path information or an empty path.</returns>
        public static bool IsPathRooted(string path)
        {
            // Any failure, including blank input, yields false instead of an exception.
            try
            {
                if (string.IsNullOrWhiteSpace(path))
                    throw new ArgumentException("Path cannot be null", "path");
                return !string.IsNullOrEmpty(ZlpPathHelper.GetPathRoot(path));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///     Gets the root directory information of the path, eg. the drive and if there is a share, the share name.
        /// </summary>
        /// <param name="path">The file or directory to retieve the root information for.</param>
        /// <returns>
        ///     The drive specification (e.g. C:\) if it is just a local file on a drive, or it returns \\ServerName\Share\
        ///     if the path denotes a file on a networked drive.
        /// </returns>
        /// <exception cref="System.Exception">Thrown when path is null or empty, or its root cannot be determined.</exception>
        public static string GetPathRoot(string path)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(path))
                    throw new ArgumentException("Path cannot be null", "path");
                return ZlpPathHelper.GetPathRoot(path);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to get path root for " + path + ", Error :- " + e.Message);
            }
        }

        /// <summary>
        /// Determines if the given path is an absolute uri
        /// </summary>
        /// <param name="path">the path to check if it is an absolute uri</param>
        /// <returns></returns>
        public static bool IsValidAbsoluteUri(string path, bool strict=true)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;
            Uri uri;
            // Relative strings fail here even in non-strict mode.
            if(!Uri.TryCreate(path, UriKind.Absolute, out uri))
                return false;
            // Strict mode also rejects strings that parse but are not well formed, e.g. ones with
            // unescaped spaces.
            if (strict && !Uri.IsWellFormedUriString(path, UriKind.Absolute))
                return false;
            return true;
        }

        public static string GetRelativePath(string source_path, string destination_path)
        {
            // Drive colon, backslash and slash all split, so "C:\a\b" gives "C", "", "a", "b".
            string[] a_path_parts = source_path.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar).Split(new[] {System.IO.Path.VolumeSeparatorChar, System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar});
            string[] b_path_parts = destination_path.Split(new[] { System.IO.Path.VolumeSeparatorChar, System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar });
            List<string> relative_path_parts = new List<string>();

            bool div = true;
            int num_part = 0;
            for (int i = 0; i < a_path_parts.Length; i++)
            {
                // num_part records the last matching index of the common prefix; once a part
                // differs, every remaining source part adds one "..". Source parts past the end of
                // the destination also add "..".
                if (div && i < b_path_parts.Length && String.Equals(a_path_parts[i], b_path_parts[i], StringComparison.OrdinalIgnoreCase))
                    num_part = i;
                else
                {
                    div = false;
                    relative_path_parts.Add(@"..");
                }
            }
            // Index 0 matching alone, or no match, counts as unrelated and the destination comes
            // back unchanged. Differing drives therefore return the absolute destination.
            if (num_part == 0)
                return destination_path;

            List<string> end_of_path = new List<string>();
            // Destination parts after the last shared index form the tail. Source "C:\a\b" and
            // destination "C:\a\c\d" give "..\c\d".
            for (int j = num_part + 1; j < b_path_parts.Length; j++)
                end_of_path.Add(b_path_parts[j] ?? "");

            string begin_part = Combine(relative_path_parts.ToArray());
            string end_part = Combine(end_of_path.ToArray());


            return Combine(begin_part, end_part);
        }

        /// <summary>
        ///     Removes illegal filesystem characters from a path and replaces them with a character of choice.
        /// </summary>
        /// <param name="full_path">The path to fix.</param>
        /// <param name="replacement">The character to remove each illegal character with</param>
        /// <returns>A fixed path.</returns>
        public static string SanitisePathAndFilename(string full_path, string replacement = "")
        {
            // Blank input is returned as given, null included.
            if (string.IsNullOrWhiteSpace(full_path))
                return full_path;

            replacement = replacement ?? string.Empty;

            // Splitting first keeps separators out of the file-name filter, which would otherwise
            // replace them.
            string path = GetDirectoryName(full_path);
            string file = GetFileName(full_path);

            path = string.Join(replacement, path.Split(GetInvalidPathChars()));
            // Each invalid character becomes one replacement; the default "" simply deletes it.
            file = string.Join(replacement, file.Split(GetInvalidFileNameChars()));

            return Combine(path, file);
        }

        public static List<string> OrderPathsByDepth(IEnumerable<string> paths)
        {
            // Depth counts only forward slashes, so backslash paths all rank as depth zero. The
            // order is deepest first, so children come before parents.
            return paths.OrderByDescending(x => x.Count(chr => chr.Equals('/'))).ToList();
        }

        public static List<string> FindPathsNotInList(IEnumerable<string> list1, IEnumerable<string> list2)
        {
            List<string> return_value = new List<string>();
            List<string> processed1 = new List<string>();
            // Null lists count as empty.
            foreach (string item in list1 ?? new List<string>())
            {
                // Leading and trailing separators are trimmed and case is lowered so "/A/" matches
                // "a". The values returned are these normalised forms, not the inputs.
                string temp_item = item.Trim("/\\".ToCharArray());
                temp_item = temp_item.ToLower();

                processed1.Add(temp_item);
            }

            List<string> processed2 = new List<string>();
            foreach (string item in list2 ?? new List<string>())
            {
                string temp_item = item.Trim("/\\".ToCharArray());
                temp_item = temp_item.ToLower();
                processed2.Add(temp_item);
            }

            foreach (string item in processed1)
            {
                // Linear search per item, so the cost is the product of the two list sizes.
                // Duplicates in list1 are kept.
                if (!processed2.Contains(item))
                    return_value.Add(item);
            }

            return return_value;
        }

        /// <summary>
        /// Determines if the string is an absolute path, or in general just determines if it is a 'valid' path for the file system
        /// </summary>
        public static bool IsPathRootedOrUNC(string path)
        {
            if (path == null)
                return false;
            // Only a textual check: any colon anywhere counts, and a path starting with one slash
            // does not.
            return path.StartsWith("\\\\") || path.StartsWith("//") || path.Contains(":");
        }
    }
}
