/*
 * Builds a FontTableParser from files found on the machine and exposes its lookups through three
 * interfaces; the lookup members forward to the parser. The static constructor picks per-platform
 * directory patterns that may contain environment variables. The instance constructor gets files
 * either from a SystemFontPaths enumeration on macOS or by scanning those directories, then loads
 * each file. Files that fail to load are skipped, so the catalog can be partial or empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

internal sealed class SystemFontCatalog : INameList, IResourceCollection, IFontFamilyResolver
{
	private readonly FontTableParser parser;
	private readonly IReadOnlyCollection<string> searchedPaths;

	private static readonly IReadOnlyCollection<string> pluginSearchPaths;

	static SystemFontCatalog()
	{
		if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
		{
			pluginSearchPaths = new[]
			{
				@"%ProgramW6432%\GemBox\GemBoxImagingCodecs\"
				, @"%ProgramFiles%\GemBox\GemBoxImagingCodecs\"
				, @"C:\Program Files (x86)\GemBox\GemBoxImagingCodecs\"
			};
		}
		else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
		{
			pluginSearchPaths = new[]
			{
				"/opt/GemBox/GemBoxImagingCodecs/"
				, "/usr/local/share/GemBox/GemBoxImagingCodecs/"
				, "/usr/share/GemBox/GemBoxImagingCodecs/"
				, "/usr/lib/GemBox/GemBoxImagingCodecs/"
			};
		}
		else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
		{
			pluginSearchPaths = new[]
			{
				"/Library/Application Support/GemBox/GemBoxImagingCodecs/",
				"/Users/Shared/GemBox/GemBoxImagingCodecs/",
				"%HOME%/Library/Application Support/GemBox/GemBoxImagingCodecs/",
				"%HOME%/.libgembox/GemBoxImagingCodecs/"
			};
		}
		else if (RuntimeInformation.IsOSPlatform(OSPlatform.Create(OSPlatform.Windows.ToString() + "/" + OSPlatform.Linux.ToString())))
		{
			pluginSearchPaths = new[] { "/Library/Frameworks/Mono.framework/External/libgembox/GemBoxImagingCodecs/" };
		}
		else
		{
			// An unrecognised platform gets an empty list, so the scan finds no files.
			pluginSearchPaths = Array.Empty<string>();
		}
	}

	public SystemFontCatalog()
	{
		IEnumerable<string> codecFiles;
		SystemFontPaths runner = null;

		// Unless the AppContext switch named by the resource string is set to true, macOS uses the
		// SystemFontPaths enumeration and reports no searched directories. With the switch set,
		// macOS also scans directories.
		if (!(AppContext.TryGetSwitch(StringResources.GetString(1104341997), out var isEnabled) && isEnabled)
			&& RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
		{
			runner = new SystemFontPaths();
			codecFiles = runner.Distinct();
			this.searchedPaths = Array.Empty<string>();
		}
		else
		{
			// Directories are expanded and checked for existence now, but files are enumerated
			// lazily and recursively. Files are kept by case-insensitive .dll, .exe or .xml
			// extension.
			var expandedSearchPaths = pluginSearchPaths.Select(p => Environment.ExpandEnvironmentVariables(p)).Where(p => Directory.Exists(p)).ToArray();
			codecFiles = expandedSearchPaths.SelectMany(p => Directory.EnumerateFiles(p, "*", SearchOption.AllDirectories)).Where(p => Path.GetExtension(p).Equals(".dll", StringComparison.OrdinalIgnoreCase) || Path.GetExtension(p).Equals(".exe", StringComparison.OrdinalIgnoreCase) || Path.GetExtension(p).Equals(".xml", StringComparison.OrdinalIgnoreCase));
			this.searchedPaths = expandedSearchPaths;
		}

		this.parser = MakeCodecsArray(codecFiles, this.searchedPaths);
		// Distinct is deferred, so runner is read only while MakeCodecsArray enumerates
		// codecFiles, and it must stay undisposed until then.
		runner?.Dispose();
	}

	public IEnumerable<FontHandle> Fonts()
	{
		return this.parser.Fonts();
	}

	public IEnumerable<string> Directories()
	{
		// Returns the expanded existing directories, or an empty list on the macOS enumeration
		// path.
		return this.searchedPaths;
	}

	public FontHandle Find(string name)
	{
		return this.parser.Find(name);
	}

	public bool TryFind(string name, out FontHandle font)
	{
		return this.parser.TryFind(name, out font);
	}

	public IEnumerable<FontHandle> GetAll(CultureInfo culture)
	{
		return this.parser.GetAll(culture);
	}

	public FontHandle Find(string name, CultureInfo culture)
	{
		return this.parser.Find(name, culture);
	}

	public bool TryFind(string name, CultureInfo culture, out FontHandle font)
	{
		return this.parser.TryFind(name, culture, out font);
	}

	bool IFontFamilyResolver.TryResolve(string name, CultureInfo culture, FontStyles2 style, [NotNullWhen(true)] out ElementProcessor result)
	{
		return ((IFontFamilyResolver)this.parser).TryResolve(name, culture, style, out result);
	}

	IEnumerable<ElementProcessor> IFontFamilyResolver.ResolveAll(string name, CultureInfo culture)
	{
		return ((IFontFamilyResolver)this.parser).ResolveAll(name, culture);
	}

	IEnumerable<FontStyles2> IFontFamilyResolver.ResolveFamilies(string name, CultureInfo culture)
	{
		return ((IFontFamilyResolver)this.parser).ResolveFamilies(name, culture);
	}

	IEnumerator<ElementProcessor> IFontFamilyResolver.GetFaces()
	{
		return ((IFontFamilyResolver)this.parser).GetFaces();
	}

	private static FontTableParser MakeCodecsArray(IEnumerable<string> codecFiles, IReadOnlyCollection<string> searchedPaths)
	{
		// Passes the searched directories to the parser. It then loads .exe files through
		// AddFromConfiguration and all other files, .xml included, through AddFromDll.
		var wrapper = new FontTableParser(searchedPaths);

		foreach (var codecFile in codecFiles)
		{
			try
			{
				if (codecFile.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
				{
					wrapper.AddFromConfiguration(codecFile);
				}
				else
				{
					wrapper.AddFromDll(codecFile);
				}
			}
			catch
			{
				// Ignore files that cannot be loaded.
			}
		}

		return wrapper;
	}
}
