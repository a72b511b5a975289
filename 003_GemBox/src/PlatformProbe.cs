/*
 * Picks one font source by checking environment probes in a fixed order, and the first match wins.
 * It falls back to an empty source when nothing matches or a non-fatal exception occurs.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal abstract class PlatformProbe
{
	internal abstract IEnumerable<SlotSource> EnumerateItems();

	protected PlatformProbe()
	{
	}

	internal static PlatformProbe Detect()
	{
		try
		{
			if (EnvironmentProbe.IsEnvFlagDefined())
			{
				// If the environment variable is unset, Path.Combine throws on null and the catch
				// below returns an empty source.
				var fontFolder = Path.Combine(
					Environment.GetEnvironmentVariable(StringTable.GetLabel(-535398805)), StringTable.GetLabel(-535397992))
					+ StringTable.GetLabel(-535623997);

				if (fontFolder != null && !string.IsNullOrEmpty(fontFolder) && Directory.Exists(fontFolder))
				{
					return new FontFolderSource(fontFolder);
				}
			}

			if (EnvironmentProbe.HasMarkerFileHeader())
			{
				return new HeaderFontSource();
			}

			if (EnvironmentProbe.MarkerFileExists())
			{
				return new MarkerFontSource();
			}

			if (EnvironmentProbe.IsEnvValueSet())
			{
				return new EnvironmentFontSource();
			}

			return new EmptyFontSource();
		}
		catch (Exception e)
		{
			if (ExceptionHelper.IsFatal(e))
			{
				throw;
			}
			return new EmptyFontSource();
		}
	}

	internal virtual IEnumerable<string> GetPaths(string pattern)
	{
		return Array.Empty<string>();
	}

	internal virtual ElementBase2 ResolveBest(SlotEnumerable key)
	{
		// Takes the element of the best-scoring descriptor. When none scored above zero, it takes
		// the key's entry under a fixed label instead.
		return FindBestDescriptor(key)?.GetElement() ?? key[StringTable.GetLabel(-535786576)];
	}

	internal virtual ElementBase2 ResolveFallback(SlotEnumerable key)
	{
		return null;
	}

	private static FontDescriptor FindBestDescriptor(SlotEnumerable key)
	{
		var value = 0;
		FontDescriptor result = null;

		foreach (ElementBase2 sources in key)
		{
			if (sources.IsFormula())
			{
				continue;
			}

			foreach (FontDescriptor matcher in sources.GetChildCollection())
			{
				var supports = matcher.GetScore();

				// Strict greater-than keeps the first of equal scores, and a score of zero or less
				// never wins.
				if (supports > value)
				{
					value = supports;
					result = matcher;
				}
			}
		}

		return result;
	}
}
