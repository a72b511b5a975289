/// <summary>
/// Chooses a font source by platform and offers default face selection. Create returns the first
/// provider whose platform check passes, or CurrentDirectoryProvider when none passes or a
/// non-fatal exception occurs. SelectEntry takes the highest-scoring non-fallback face, or else a
/// fixed named entry from the collection.
/// </summary>
internal abstract class SystemFontLocator
{
	internal static SystemFontLocator Create()
	{
		try
		{
			if (PdfPlatform.abmp())
			{
				// A path built from an environment variable is used only if that directory exists;
				// otherwise the later platform checks run.
				string text = System.IO.Path.Combine(System.Environment.GetEnvironmentVariable(ResourceStrings.ResolveString(1898187852)), ResourceStrings.ResolveString(1898187841)) + ResourceStrings.ResolveString(1898187893);
				if (text != null && !string.IsNullOrEmpty(text) && System.IO.Directory.Exists(text))
				{
					return new DirectoryFontSource(text);
				}
			}
			if (PdfPlatform.abmq())
			{
				return new FontDirectoryProvider();
			}
			if (PdfPlatform.abmr())
			{
				return new FolderProvider();
			}
			return new CurrentDirectoryProvider();
		}
		catch (System.Exception exception)
		{
			if (ExceptionExtensions.IsFatal(exception))
			{
				throw;
			}
			return new CurrentDirectoryProvider();
		}
	}

	internal abstract System.Collections.Generic.IEnumerable<ResourceSequence> GetCandidates();

	internal virtual System.Collections.Generic.IEnumerable<string> GetNames(string familyName)
	{
		return System.Array.Empty<string>();
	}

	internal virtual FontSelectionBase SelectEntry(FontFaceCollection fontNames)
	{
		// FindBestFace returns null when no face scored above zero, which is when the fixed named
		// entry is used.
		return FindBestFace(fontNames)?.unf() ?? fontNames[ResourceStrings.ResolveString(1898330733)];
	}

	internal virtual FontSelectionBase SelectFallback(FontFaceCollection fontNames)
	{
		return null;
	}

	private static CacheEntry FindBestFace(FontFaceCollection fontNames)
	{
		int bestScore = 0;
		CacheEntry result = null;
		FontFaceCollection.FaceEnumerator enumerator = fontNames.GetFaceEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				FontSelectionBase fontName = enumerator.Current;
				if (fontName.IsFallback())
				{
					continue;
				}
				foreach (CacheEntry item in fontName.GetFaces())
				{
					int score = item.unt();
					// Strictly greater keeps the first of several equal scores and ignores scores
					// of zero or below.
					if (score > bestScore)
					{
						bestScore = score;
						result = item;
					}
				}
			}
		}
		finally
		{
			enumerator.Dispose();
		}
		return result;
	}
}
