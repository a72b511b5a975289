/// <summary>
/// Gathers the font files for one directory into a single source collection. GetSources fills a
/// path-keyed dictionary in a fixed order. It adds matching files from the directory first, then
/// file names listed under two registry keys. Each file is added only if it is supported, exists on
/// disk and is not already keyed. When an assembly is available, its fonts then replace directory
/// entries that have the same file name. The result is one collection tagged with the directory's
/// absolute URI, and both lookup overrides try one named candidate before falling back to the base
/// class.
/// </summary>
internal sealed class ModuleSourceLocator : SourceProvider
{
    private readonly string fontDirectory;
    internal ModuleSourceLocator(string path)
    {
        fontDirectory = path;
    }

    internal override System.Collections.Generic.IEnumerable<UriItemCollection> GetSources()
    {
        // Keys compare with OrdinalIgnoreCase, so paths that differ only in case, such as Dir\X
        // and dir\x, share one entry and the first one added is kept.
        System.Collections.Generic.Dictionary<string, FontBase> fonts = new System.Collections.Generic.Dictionary<string, FontBase>((System.Collections.Generic.IEqualityComparer<string>)System.StringComparer.OrdinalIgnoreCase);
        AddFiles(GetFiles(fontDirectory, StringResources.GetString(1104308528)), fonts);
        // The registry lists are added after the directory scan, so a path already found on disk
        // keeps its earlier entry.
        AddFiles(GetRegistryFiles(StringResources.GetString(1104279414), fontDirectory), fonts);
        AddFiles(GetRegistryFiles(StringResources.GetString(1104278714), fontDirectory), fonts);
        System.Reflection.Assembly assembly;
        if (ImageSignatureProbe.IsAvailable && ImageSignatureProbe.TryGetAssembly(out assembly))
        {
            AddAssemblyFonts(FontManager.GetAssemblyFontSource(assembly, StringResources.GetString(1104278767)), fonts, fontDirectory);
        }

        // new Uri with UriKind.Absolute throws UriFormatException when fontDirectory is not an
        // absolute path, and this happens only after all scanning is done.
        return new UriItemCollection[1] { new UriItemCollection(new System.Uri(fontDirectory, System.UriKind.Absolute), fonts.Values) };
    }

    internal override FontFace LookupResource(CandidateGroupSet candidates)
    {
        return candidates[StringResources.GetString(1104278546)] ?? base.LookupResource(candidates);
    }

    internal override FontFace LookupAlternateResource(CandidateGroupSet candidates)
    {
        return candidates[StringResources.GetString(1104278534)] ?? base.LookupAlternateResource(candidates);
    }

    private static string[] GetFiles(string directory, string pattern)
    {
        // A missing directory yields an empty array instead of letting Directory.GetFiles throw
        // DirectoryNotFoundException.
        if (!System.IO.Directory.Exists(directory))
        {
            return System.Array.Empty<string>();
        }

        return System.IO.Directory.GetFiles(directory, pattern, System.IO.SearchOption.TopDirectoryOnly);
    }

    private static System.Collections.Generic.List<string> GetRegistryFiles(string keyPath, string directory)
    {
        char[] invalidChars = System.IO.Path.GetInvalidPathChars();
        System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>();
        Microsoft.Win32.RegistryKey key = OpenRegistryKey(keyPath);

        try
        {
            if (key != null)
            {
                foreach (string valueName in key.GetValueNames())
                {
                    string file = key.GetValue(valueName) as string;
                    // Values that are not strings, or that contain invalid path characters, are
                    // dropped, so Path.GetFileName and Path.Combine never receive them.
                    if (file != null && file.IndexOfAny(invalidChars) < 0)
                    {
                        // A bare file name, where GetFileName returns the whole string, is
                        // resolved against the directory; a value that includes a folder is kept
                        // as written.
                        if (System.IO.Path.GetFileName(file) == file)
                        {
                            file = System.IO.Path.Combine(directory, file);
                        }

                        files.Add(file);
                    }
                }
            }
        }
        finally
        {
            // The finally block disposes the key even if reading its values throws; key is null
            // when OpenRegistryKey found nothing, and the list is then returned empty.
            if (key != null)
            {
                key.Dispose();
            }
        }

        return files;
    }

    private static Microsoft.Win32.RegistryKey OpenRegistryKey(string path)
    {
        // Splits at the first backslash: for R\A\B the root name is R and the subkey path is A\B;
        // with no backslash there is nothing to open.
        int separatorIndex = path.IndexOf('\\');
        if (separatorIndex < 0)
        {
            return null;
        }

        // An unrecognized root name makes GetRootKey return null, and the ?. operator then returns
        // null without opening anything.
        return GetRootKey(path.Substring(0, separatorIndex))?.OpenSubKey(path.Substring(separatorIndex + 1));
    }

    private static Microsoft.Win32.RegistryKey GetRootKey(string name)
    {
        if (name == StringResources.GetString(1104278586))
        {
            return Microsoft.Win32.Registry.LocalMachine;
        }

        if (name == StringResources.GetString(1104278621))
        {
            return Microsoft.Win32.Registry.CurrentUser;
        }

        return null;
    }

    private static void AddAssemblyFonts(UriItemCollection source, System.Collections.Generic.Dictionary<string, FontBase> fonts, string directory)
    {
        foreach (FontBase item in source)
        {
            string text = System.IO.Path.GetFileName(item.GetUri().LocalPath);
            // Only items whose file name ends with the resource suffix are used; each one removes
            // any directory entry with the same file name and is added under its full URI string,
            // where Dictionary.Add throws if that key already exists.
            if (text.EndsWith(StringResources.GetString(1104281408), System.StringComparison.OrdinalIgnoreCase))
            {
                fonts.Remove(System.IO.Path.Combine(directory, text));
                fonts.Add(item.GetUri().ToString(), item);
            }
        }
    }

    private static void AddFiles(System.Collections.Generic.IList<string> files, System.Collections.Generic.Dictionary<string, FontBase> fonts)
    {
        foreach (string item in files)
        {
            // Paths already keyed, unsupported files and paths that do not exist are skipped
            // without error.
            if (!fonts.ContainsKey(item) && FontProvider.IsSupportedFile(item) && System.IO.File.Exists(item))
            {
                fonts.Add(item, (FontBase)new FileSourceEntry(item));
            }
        }
    }
}
