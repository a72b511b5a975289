/*
 * Supplies font lookup with a single candidate source: every file under the working directory,
 * searched recursively. When the working directory is unusable, the directory of the current
 * assembly path is used instead. Non-fatal exceptions yield no candidates; those
 * ExceptionExtensions.IsFatal flags are rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class CurrentDirectoryProvider : SystemFontLocator
{
    internal override IEnumerable<ResourceSequence> GetCandidates()
    {
        try
        {
            string directory = GetBaseDirectory();
            if (directory != null)
            {
                return new ResourceSequence[] { new ResourceSequence(UrlHelper.CreateUri(directory), FileSourceProvider.EnumerateFiles(directory, SearchOption.AllDirectories)) };
            }
            return Array.Empty<ResourceSequence>();
        }
        catch (Exception exception)
        {
            if (ExceptionExtensions.IsFatal(exception))
            {
                throw;
            }
            return Array.Empty<ResourceSequence>();
        }
    }

    internal static string GetBaseDirectory()
    {
        string directory = Directory.GetCurrentDirectory();
        // A working directory equal to this resolved resource string is treated as unusable.
        if (directory == ResourceStrings.ResolveString(1898397001))
        {
            directory = null;
        }
        if (directory == null)
        {
            string path = AssemblyResolver.GetCurrentPath();
            // No usable path means no base directory, and GetCandidates returns an empty array.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            directory = Path.GetDirectoryName(new Uri(path).LocalPath);
        }
        // Ensures a trailing separator, so callers can append names directly.
        if (directory[directory.Length - 1] != Path.DirectorySeparatorChar)
        {
            directory += Path.DirectorySeparatorChar.ToString();
        }
        return directory;
    }
}
