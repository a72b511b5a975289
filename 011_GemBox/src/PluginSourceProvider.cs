/*
 * Gathers .dll entries into one case-insensitive dictionary keyed by path or URI and returns them
 * as a single PluginSource rooted at httpAddressBase. GetSources first takes files from the
 * httpAddressBase directory, then paths listed under two registry keys, then, when WPF is loaded,
 * .dll resources of the application assembly. A file path already present is skipped, so earlier
 * sources win among files, while a resource entry replaces the file entry keyed by the base path
 * plus the same file name. The two font overrides look up a fixed name in the given set and fall
 * back to the base class when that yields null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

internal sealed class PluginSourceProvider : FallbackFontTable
{
    private readonly string? httpAddressBase;

    #region Constructors

    internal PluginSourceProvider(string? httpAddressBase)
        => this.httpAddressBase = httpAddressBase;

    #endregion

	#region Methods

	internal override IEnumerable<PluginSource> GetSources()
	{
		// Keys ignore case, so paths differing only by letter case count as one entry.
		var assemblyDictionary = new Dictionary<string, FontSource>(StringComparer.OrdinalIgnoreCase);

		AddAssemblies(GetFiles(httpAddressBase, "*.dll"), assemblyDictionary);

		AddAssemblies(GetRegistryFilePaths(@"HKEY_LOCAL_MACHINE\SOFTWARE\GemBox\Presentation", httpAddressBase), assemblyDictionary);
		AddAssemblies(GetRegistryFilePaths(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\GemBox\Presentation", httpAddressBase), assemblyDictionary);

		if (WpfSupport.IsWpfLoaded && WpfSupport.TryGetAssembly(out Assembly assemblyApp))
			AddAssemblies(AssemblyResourceReader.GetSource(assemblyApp, StringTable.GetString(-1061014099)), assemblyDictionary, httpAddressBase);

		// httpAddressBase must parse as an absolute URI here.
		return new[] { new PluginSource(new Uri(httpAddressBase!, UriKind.Absolute), assemblyDictionary.Values) };
	}

    internal override FontDescriptor ResolveLocalOverride(FontFileSet fontFiles) => fontFiles[StringTable.GetString(-1060856200)] ?? base.ResolveLocalOverride(fontFiles);

    internal override FontDescriptor ResolveDefaultOverride(FontFileSet fontFiles) => fontFiles[StringTable.GetString(-1061014110)] ?? base.ResolveDefaultOverride(fontFiles);

    /// <summary>
    /// A null or missing directory yields no files, and subdirectories are not searched.
    /// </summary>
    private static string[] GetFiles(string? path, string searchPattern) => !Directory.Exists(path) ? Array.Empty<string>() : Directory.GetFiles(path, searchPattern, SearchOption.TopDirectoryOnly);

    private static List<string> GetRegistryFilePaths(string registryPath, string? basePath)
    {
        var invalidPathChars = Path.GetInvalidPathChars();
        var filePaths = new List<string>();

        using RegistryKey? registryKey = GetRegistryKey(registryPath);

        if (registryKey is not null)
        {
            foreach (string valueName in registryKey.GetValueNames())
            {
                var valueData = registryKey.GetValue(valueName) as string;

                // Non-string values and strings holding invalid path characters are skipped.
                if (valueData is null || valueData.IndexOfAny(invalidPathChars) >= 0)
                    continue;

                // A bare name such as "a.dll" equals its own file name, so it becomes basePath
                // combined with it, while a full path is kept as is.
                if (Path.GetFileName(valueData) == valueData)
                    valueData = Path.Combine(basePath!, valueData);

                filePaths.Add(valueData);
            }
        }

        return filePaths;
    }

    private static RegistryKey? GetRegistryKey(string path)
    {
        // For "HKEY_LOCAL_MACHINE\SOFTWARE\X" the hive is the text before the first backslash and
        // "SOFTWARE\X" the subkey, and text with no backslash gives null.
        int firstSlash = path.IndexOf('\\');

        if (firstSlash < 0)
            return null;

        RegistryKey? baseKey = GetRegistryBaseKey(path.Substring(0, firstSlash));

        return baseKey?.OpenSubKey(path.Substring(firstSlash + 1));
    }

    private static RegistryKey? GetRegistryBaseKey(string keyName)
    {
        switch (keyName)
        {
            case @"HKEY_LOCAL_MACHINE":
                return Registry.LocalMachine;

            case @"HKEY_CURRENT_USER":
                return Registry.CurrentUser;

            default:
                return null;
        }
    }

    private static void AddAssemblies(PluginSource assembly, Dictionary<string, FontSource> assemblyDictionary, string? virtualPath)
    {
        foreach (FontSource source in assembly)
		{
			var fileName = Path.GetFileName(source.GetUri().LocalPath);
			
			// Only resources whose URI path ends in .dll are taken.
			if (fileName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
			{
				assemblyDictionary.Remove(Path.Combine(virtualPath!, fileName));
				assemblyDictionary.Add(source.GetUri().ToString(), source);
			}
		}
	}

	private static void AddAssemblies(IList<string> assemblies, Dictionary<string, FontSource> assemblyDictionary)
	{
		foreach (var assembly in assemblies)
		{
			// A path must be new, pass validation and exist on disk before it is wrapped.
			if (!assemblyDictionary.ContainsKey(assembly) && PathValidator.IsValid(assembly) && File.Exists(assembly))
				assemblyDictionary.Add(assembly, new FileEntry2(assembly));
		}
	}
	#endregion
}
