/*
 * Abstract text measuring engine with a factory and a shared run-matching helper. Create returns a
 * TextFormatter2 when one is forced or when the runtime and feature flags rule out the GDI
 * measurer. MatchRun takes the run at an index and merges the character runs that follow it with
 * compatible formats. Given a resolver, it also shortens the run before a supplementary character
 * its font cannot map, or returns a run in a fallback font.
 */
using System;
using System.Linq;
using GemBox.Drawing.Text.Formatting;

internal abstract class TextEngine : IDisposable
{
	public abstract DoubleSize Measure(TextRunList runs, int start, double emSize, FontResolver2 resolver);

	protected TextEngine()
	{
	}

	public static TextEngine Create(TextContent2 content, bool flag, double emSize, bool forceFormatter, bool reserved)
	{
		// Forcing skips the flag checks; the final branch builds the same formatter.
		if (forceFormatter)
		{
			return TextFormatter2.aylr(content, flag, emSize, TextFormattingMode.Default);
		}
		else if (RuntimeSettings.ahas && FeatureFlags.anaf && TryCreateMeasurer(emSize, out var engine))
		{
			return engine;
		}
		else
		{
			return TextFormatter2.aylr(content, flag, emSize, TextFormattingMode.Default);
		}
	}

	private static bool TryCreateMeasurer(double emSize, out TextEngine engine)
	{
		// This flag alone decides whether the GDI measurer is made; otherwise Create falls back to
		// the formatter.
		if (FeatureFlags.anag)
		{
			engine = new GdiTextMeasurer(emSize);
			return true;
		}

		engine = null;
		return false;
	}

	public virtual void Dispose()
	{
	}

	private protected static TextRun3 MatchRun(TextRunList runs, int index, bool strict, FontResolver2 resolver)
	{
		TextRun3 run = runs.SliceRunAt(index);

		// Non-character runs are returned as they are, with no merging or font checks.
		if (run.nbj() != RunKind.Characters)
		{
			return run;
		}

		var length = run.nbi();

		while (true)
		{
			//Max number of characters in a run.
			const int maxLength = 100;

			// The limit is checked before adding, so the total can pass 100: runs of 90 and 30
			// characters merge to 120.
			if (length >= maxLength)
			{
				break;
			}

			var next = runs.SliceRunAt(index + length);
			// Stops at the first run that is not characters or whose format fails the rmv check
			// against the first run's format.
			if (next.nbj() != RunKind.Characters || !next.nbk().rmv(run.nbk(), strict))
			{
				break;
			}

			length += next.nbi();
		}

		if (resolver != null)
		{
			var trimmedLength = 0;

			var font = FontExtensions.ResolveFont(run.nbk().rlz());

			// For a fallback font, the character map comes from the matching face among the custom
			// family's fallback faces; otherwise it comes from the font itself.
			var characterMap = ((font.IsFallback()
				? (object)((CustomFontFamily)font.bdwv()).ResolveFallback().GetFaces().aucl(font.__nb5c60a544b8de739c899de4d())
				: font) as CacheEntry).unw();

			var codePoints = new CodePointClasses.CodePointEnumerator(runs.GetText(), index, length);
			while (codePoints.MoveNext())
			{
				int codePoint = codePoints.Current;
				// Only surrogate pairs outside the variation selectors are checked, so characters
				// without surrogates never shorten the run.
				if (codePoints.IsSurrogatePair() && !CodePointClasses.IsVariationSelector(codePoint))
				{
					// The code point is first tried as a pair with the pending code point, then on
					// its own.
					if (!(codePoints.HasPendingCodePoint()
						  && characterMap.__n581d927b07a1896560341670(codePoint, codePoints.GetPendingCodePoint(), out _)))
					{
						if (!characterMap.__n581d927b07a1896560341670(codePoint, out _))
						{
							trimmedLength = codePoints.GetNextIndex() - index;
							// A nonzero value means mapped text comes before the unmapped
							// character, so the run is cut to that length.
							if (trimmedLength != 0)
							{
								length = trimmedLength;
								break;
							}

							// The unmapped character is at the run start: the resolver's source
							// set splits the remaining text, and the first segment becomes a run
							// in the fallback face with the other format values copied.
							var typeface = font.bdwv().GetTypeface().FirstOrDefault().Value;

							foreach (var (characters, property) in resolver.GetSourceSet().riz(runs.GetText().Substring(index), typeface, font.__nbfad2e2cd19aea710ee59f16(), font.__n9183cb5d553adf3ab4ce8f2f()))
							{
								resolver.TryGetFont(property, characters[0], out var fallbackFont);
								var format = run.nbk();

								var fallbackFormat = new RunFormat();
								fallbackFormat.rmn(fallbackFont.GetFace(), format.rmb(), format.rmd(), format.rmf(), format.rmh(), format.rmj(), format.rml());
								return new TextRun3(run.nbh(), characters.Length, RunKind.Characters, fallbackFormat, run.nbl());
							}

							// With no segment, the merged length is kept.
							break;
						}
					}
				}
			}
		}

		// A new run is built only when merging or trimming changed the length.
		if (length != run.nbi())
		{
			return new TextRun3(run.nbh(), length, RunKind.Characters, run.nbk(), run.nbl());
		}

		return run;
	}
}
