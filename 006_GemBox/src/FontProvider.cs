/*
 * Picks a platform font source and chooses a font collection from a FontSet by cmap score. Create
 * tries Windows first, and only if the font directory it builds exists. Otherwise it tests Linux,
 * macOS and mobile in that order and ends with DefaultFontProvider.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal abstract class FontProvider
{
	internal abstract IEnumerable<ResolvedTypeInfo> GetFontFamilies();

	protected FontProvider()
	{
	}

	internal static FontProvider Create()
	{
		try
		{
			if (PlatformInfo.IsWindows())
			{
				// On Windows with no such directory, control falls through to the Linux, macOS and
				// mobile checks.
				string text = Path.Combine(Environment.GetEnvironmentVariable(ResourceStrings.GetString(-1865147082)), ResourceStrings.GetString(-1865147079)) + ResourceStrings.GetString(-1865222459);
				if (text != null && !string.IsNullOrEmpty(text) && Directory.Exists(text))
				{
					return new SystemFontProvider(text);
				}
			}
			if (PlatformInfo.IsLinux())
			{
				return new LinuxFontProvider();
			}
			if (PlatformInfo.IsMacOS())
			{
				return new MacFontProvider();
			}
			if (PlatformInfo.IsMobile())
			{
				return new MobileFontProvider();
			}
			return new DefaultFontProvider();
		}
		catch (Exception exception)
		{
			// Critical exceptions propagate, while any other failure during detection yields
			// DefaultFontProvider.
			if (ExceptionFilter.IsCritical(exception))
			{
				throw;
			}
			return new DefaultFontProvider();
		}
	}

	internal virtual IEnumerable<string> GetFallbackFonts(string fontName)
	{
		return Array.Empty<string>();
	}

	internal virtual FontCollection MatchFont(FontSet fonts)
	{
		// When no table scores above zero, the set's entry under a fixed resource name is used
		// instead.
		return FindBestCmapTable(fonts)?.GetFontCollection() ?? fonts[ResourceStrings.GetString(-1865300480)];
	}

	internal virtual FontCollection TryMatchFallback(FontSet fonts)
	{
		return null;
	}

	private static CmapTable FindBestCmapTable(FontSet fonts)
	{
		int bestScore = 0;
		CmapTable result = null;
		foreach (FontCollection item in fonts)
		{
			if (item.IsExcluded())
			{
				continue;
			}
			foreach (CmapTable table in item.GetCmapTables())
			{
				int score = table.GetScore();
				// The strict comparison keeps the first table found on ties, and a score of zero
				// or less never wins.
				if (score > bestScore)
				{
					bestScore = score;
					result = table;
				}
			}
		}
		return result;
	}
}
