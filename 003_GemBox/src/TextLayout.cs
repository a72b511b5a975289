/*
 * Splits text into elements. Ordinary characters collect in a pooled builder, and each tab, line
 * feed, vertical tab or carriage return first flushes that text as runs from EnumerateBidiRuns and
 * then yields a BreakElement of its kind. EnumerateBidiRuns cuts text wherever the direction
 * changes.
 */
using System.Collections.Generic;
using System.Text;

internal abstract partial class TextLayout
{
	internal static IEnumerable<DocumentElement> EnumerateElements(string text)
	{
		StringBuilder builder = StringBuilderPool.Acquire(16);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			ControlCharKind kind;
			switch (c)
			{
				case '\t':
					kind = ControlCharKind.Tab;
					break;
				case '\n':
				case '\v':
					kind = ControlCharKind.LineBreak;
					break;
				case '\r':
					kind = ControlCharKind.CarriageReturn;
					break;
				default:
					kind = ControlCharKind.Blank;
					break;
			}

			if (kind == ControlCharKind.Blank)
			{
				builder.Append(c);
				continue;
			}

			if (builder.Length > 0)
			{
				foreach (CharsetDetector run in EnumerateBidiRuns(builder.ToString()))
				{
					yield return run;
				}
				// Clearing the builder keeps the next flush from repeating text that was already
				// yielded.
				builder.Length = 0;
			}

			yield return new BreakElement(kind, null);
		}

		if (builder.Length > 0)
		{
			foreach (CharsetDetector run in EnumerateBidiRuns(builder.ToString()))
			{
				yield return run;
			}
		}

		// The builder is released only after the final runs are yielded.
		StringBuilderPool.Release(builder);
	}

	internal static IEnumerable<CharsetDetector> EnumerateBidiRuns(string text)
	{
		int start = 0;
		BidiClass? current = null;
		for (int i = 0; i < text.Length; i++)
		{
			BidiClass? direction = GetStrongDirection(BidiDetector.GetBidiClass(text, i));
			// For example, "ab" followed at index 2 by a character of another direction yields
			// "ab" and restarts at 2. Characters with no direction never cut a run.
			if (direction.HasValue && current.HasValue && direction.Value != current.Value)
			{
				string runText = text.Substring(start, i - start);
				bool isBreakChar = current.Value == BidiClass.ParagraphSeparator || current.Value == BidiClass.SegmentSeparator || current.Value == BidiClass.WhiteSpace;
				CharsetDetector run = new CharsetDetector(runText, isBreakChar, null);
				run.SetBidiClass(current.Value);
				yield return run;
				start = i;
			}

			if (direction.HasValue)
			{
				current = direction.Value;
			}
		}

		// If no character had a direction, the last run is not a break and gets no bidi class.
		// Empty text yields nothing.
		if (start != text.Length)
		{
			string runText = text.Substring(start, text.Length - start);
			bool isBreakChar = current.HasValue && (current.Value == BidiClass.ParagraphSeparator || current.Value == BidiClass.SegmentSeparator || current.Value == BidiClass.WhiteSpace);
			CharsetDetector run = new CharsetDetector(runText, isBreakChar, null);
			if (current.HasValue)
			{
				run.SetBidiClass(current.Value);
			}
			yield return run;
		}
	}
}
