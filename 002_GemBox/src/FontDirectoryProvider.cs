/*
 * Collects font folders and per-profile name lists for font lookup. GetCandidates reads folder
 * entries from an XML settings file when one exists, resolves each to a full path, adds built-in
 * defaults, drops folders that do not exist and pairs each folder with a recursive file listing.
 * GetNames runs only when the same settings file exists; it reads a list for a profile path,
 * cleans it and keeps the result per path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

internal sealed class FontDirectoryProvider : SystemFontLocator
{
    /// <summary>
    /// Fallback folders, added after the configured ones only when no configured entry matches by
    /// exact, case-sensitive string comparison.
    /// </summary>
    private static readonly string[] defaultDirectories =
    {
        ResourceStrings.ResolveString(1898420409),
        ResourceStrings.ResolveString(1898420379),
        ResourceStrings.ResolveString(1898187885),
    };

    internal override IEnumerable<ResourceSequence> GetCandidates()
    {
        var directories = new List<string>();
        var pdfSettingsFilePath = ResourceStrings.ResolveString(1898187922);
        if (File.Exists(pdfSettingsFilePath))
        {
            var readerSettings = new XmlReaderSettings { CloseInput = true, DtdProcessing = DtdProcessing.Ignore, IgnoreComments = true, IgnoreProcessingInstructions = true, IgnoreWhitespace = true };
            using var reader = XmlReader.Create(ResourceStrings.ResolveString(1898187922), readerSettings);
            // Only elements one level below the root with the expected local name and no namespace
            // count, and the very next node must be text, so an empty or nested element adds
            // nothing.
            while (reader.Read())
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Depth == 1) && (reader.LocalName == ResourceStrings.ResolveString(1898346280)) && (reader.NamespaceURI.Length == 0))
                {
                    var basePath = ResolveBasePath(reader.GetAttribute(ResourceStrings.ResolveString(1898187958), string.Empty));
                    if (reader.Read() && (reader.NodeType == XmlNodeType.Text))
                    {
                        var directory = reader.Value;
                        // basePath is null or empty when the attribute is missing or unrecognized,
                        // or when the chosen environment variable is unset; the text is then used
                        // as written, and a relative result later resolves against the current
                        // directory.
                        if (!string.IsNullOrEmpty(basePath))
                            directory = Path.Combine(basePath, directory);
                        // A two-character prefix is replaced with the user's home folder.
                        if (directory.StartsWith(ResourceStrings.ResolveString(1898187947), StringComparison.Ordinal))
                            directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), directory.Substring(2));
                        if (!directory.EndsWith('/'))
                            directory += ResourceStrings.ResolveString(1898397001);
                        if (!Path.IsPathRooted(directory))
                            directory = Path.GetFullPath(directory);
                        directories.Add(directory);
                    }
                }
        }
        foreach (var directory in defaultDirectories)
            if (!directories.Contains(directory))
                directories.Add(directory);
        // Existence is checked last, so a missing folder is dropped whether it was configured or a
        // default, and configured duplicates are kept in file order.
        directories.RemoveAll(a => !Directory.Exists(a));
        return Array.ConvertAll(directories.ToArray(), a => new ResourceSequence(new(a, UriKind.Absolute), FileSourceProvider.EnumerateFiles(a, SearchOption.AllDirectories)));
    }

    private static readonly BoundedCache<string, string[]> namesCache = new(50, 0, int.MaxValue, 1024, null, StringComparer.Ordinal, null);

    /// <summary>
    /// Prefers the face stored under a fixed name and falls back to the base selection when that
    /// lookup yields null.
    /// </summary>
    internal override FontSelectionBase SelectEntry(FontFaceCollection values) => values[ResourceStrings.ResolveString(1898187996)] ?? base.SelectEntry(values);

    internal override IEnumerable<string> GetNames(string profilePath)
    {
        if (string.IsNullOrWhiteSpace(profilePath))
            return Array.Empty<string>();
        var pdfSettingsFilePath = ResourceStrings.ResolveString(1898187922);
        if (!File.Exists(pdfSettingsFilePath))
            return Array.Empty<string>();
        return namesCache.GetOrAdd(profilePath, new Func<string, string[]>(ReadNames));
    }

    private static string[] ReadNames(string _profilePath)
    {
        try
        {
            if (!ListReader.TryReadList(_profilePath, out string[] optionDestinationProfiles))
                return Array.Empty<string>();
            var profiles = new List<string>();
            foreach (var _profile in optionDestinationProfiles)
            {
                // Quotes, apostrophes and spaces are trimmed, then case-insensitive matching drops
                // the profile path itself and repeats, e.g. "A", ' a ', 'B' and the path give [A,
                // B].
                var profile = _profile?.Trim('"', '\'', ' ');
                if (!profile.Equals(_profilePath, StringComparison.OrdinalIgnoreCase) && !profiles.Any(a => a.Equals(profile, StringComparison.OrdinalIgnoreCase)))
                    profiles.Add(profile);
            }
            return profiles.ToArray();
        }
        catch
        {
            // Any exception while reading or filtering, including one raised by a null entry,
            // gives an empty array rather than a partial list.
            return Array.Empty<string>();
        }
    }

    private static string ResolveBasePath(string attribute)
    {
        // Maps the attribute: two values mean the current directory, one an environment variable,
        // one the settings file's own folder, and anything else, null included, gives null.
        if (attribute == ResourceStrings.ResolveString(1898345624) || attribute == ResourceStrings.ResolveString(1898187979))
            return Directory.GetCurrentDirectory();
        if (attribute == ResourceStrings.ResolveString(1898188029))
            return Environment.GetEnvironmentVariable(ResourceStrings.ResolveString(1898188006));
        if (attribute == ResourceStrings.ResolveString(1898188023))
            return Path.GetDirectoryName(ResourceStrings.ResolveString(1898187922));
        return null;
    }
}
