/*
 * Feeds each parsed GlyphContext from GlyphContextSource to the target's IValueFormatter and then
 * copies the source's stamp onto the target. Both overloads return the same target so that calls
 * can chain.
 */
using System;
using System.Collections.Generic;

internal static class CollectionExtensions
{
	public static FormatTarget AddContexts(this FormatTarget target)
	{
		using (IEnumerator<GlyphContext> enumerator = ((IFormatParser)GlyphContextSource.GetContexts()).GetParsedEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GlyphContext context = enumerator.Current;
				((IValueFormatter)target).Format(context);
			}
		}

		target.SetStamp(GlyphContextSource.GetContexts().GetStamp());

		return target;
	}

	public static FormatTarget AddContexts(this FormatTarget target, Predicate<GlyphContext> filter)
	{
		bool anyAdded = false;

		using (IEnumerator<GlyphContext> enumerator = ((IFormatParser)GlyphContextSource.GetContexts()).GetParsedEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GlyphContext context = enumerator.Current;
				bool matches = filter(context);

				// Once a context has matched, the flag stays true.
				anyAdded |= matches;

				if (matches)
				{
					((IValueFormatter)target).Format(context);
				}
			}
		}

		// When no context matches, or the source has none, the target's stamp is left untouched.
		if (anyAdded)
		{
			target.SetStamp(GlyphContextSource.GetContexts().GetStamp());
		}

		return target;
	}
}
