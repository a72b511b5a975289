/*
 * Implements ContentWriter by checking each written value against a fixed expected string instead
 * of producing output. __index acts as a cursor that advances past matched text. Any mismatch
 * throws InvalidOperationException carrying up to the 20 preceding characters, both values and the
 * cursor position, after breaking into an attached debugger.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

internal sealed class TextMatcher : ContentWriter
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string __text;


	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool __disableWrite;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int __index;

	public TextMatcher(IResourceCache resourceCache, string text, bool disableWrite) :
		base(resourceCache)
	{
		__text = text;
		this.__disableWrite = disableWrite;
	}

	[System.Diagnostics.CodeAnalysis.DoesNotReturn]
	private void __ThrowValidationException<T>(T actual, T expected)
	{
		// The context window starts at most 20 characters back; at index 5 it shows characters
		// 0–4.
		var start = Math.Max(0, __index - 20);
		var count = __index - start;
		var context = __text.Substring(start, count);

		// Break into a debugger immediately if it is attached.
		if (Debugger.IsAttached)
		{
			Debugger.Break();
		}
		throw new InvalidOperationException($"...{context}*{actual}*(Actual)|*{expected}*(Expected) @ {__index}*");
	}

	public override ContentWriter WriteRaw(string text)
	{
		// Every raw write must be preceded in the expected text by this marker string. With
		// writing disabled, the raw text itself is skipped by its length without comparison.
		this.Expect("\n[====RAW: unknown value?====]\n");
		if (__disableWrite)
		{
			__index += text.Length;
		}
		else
		{
			this.Expect(text);
		}

		return this;
	}

	public override ContentWriter Expect(char value)
	{
		// At the end of the expected text, the string indexer throws IndexOutOfRangeException
		// instead of a validation error.
		var expected = __text[__index];
		if (expected != value)
		{
			this.__ThrowValidationException(expected, value);
		}
		__index++;

		return this;
	}

	public override ContentWriter Expect(char value, int repeatCount)
	{
		for (var _ = 0; _ < repeatCount; _++)
		{
			this.Expect(value);
		}

		return this;
	}

	public override ContentWriter Expect(string? value)
	{
		if (value == null)
		{
			return this;
		}

		// The span is clipped at the end of the text, so a value running past the end reports a
		// mismatch rather than throwing.
		var actual = __text.AsSpan(__index, Math.Min(__index + value.Length, __text.Length) - __index);
		if (actual.SequenceEqual(value.AsSpan()) == false)
		{
			this.__ThrowValidationException(actual.ToString(), value);
		}
		__index += value.Length;

		return this;
	}

	public override ContentWriter Expect(Stream stream)
	{
		using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8, false, 4096, leaveOpen: true))
		{
			while (true)
			{
				var line = reader.ReadLine();

				if (line == null)
				{
					break;
				}

				// ReadLine strips line terminators, so each line reaches WriteLine without the
				// terminator it had in the stream.
				this.WriteLine(line);
			}
		}
		return this;
	}

	public override ContentWriter Expect(in double value, string format)
	{
		var expected = FormatDouble(in value, format, out var isSame);


		// When FormatDouble reports isSame as false, the formatted text must match exactly;
		// otherwise a numeric tolerance applies below.
		if (isSame == false)
		{
			this.Expect(expected);

			return this;
		}

		var actualLength = 0;

		// Scans a run of digits and dots in the expected text, accepting '-' only as the first
		// character.
		while (__index + actualLength < __text.Length)
		{
			var currChar = __text[__index + actualLength];

			if (char.IsDigit(currChar) == false && currChar != '.' && (actualLength != 0 || currChar != '-'))
			{
				break;
			}

			actualLength++;
		}

		var actual = __text.AsSpan(__index, actualLength);

		if (expected.AsSpan().SequenceEqual(actual) == false)
		{
			var actualText = actual.ToString();

			if (double.TryParse(actualText, NumberStyles.Float, CultureInfo.InvariantCulture, out var value2) == false)
			{
				this.__ThrowValidationException(actualText, expected);
			}

			var min = Math.Min(Math.Abs(value), Math.Abs(value2));

			// The tolerance is 10 raised to log10(min) − 1.95, about 1.1% of the smaller
			// magnitude. For 100 and 100.5, minDelta is about 1.12, so the difference of 0.5
			// passes. If either value is zero, minDelta is 0 and any difference throws.
			var minDelta = Math.Pow(10, Math.Log10(min) - 1.95);

			if (Math.Abs(value - value2) >= minDelta)
			{
				this.__ThrowValidationException(actualText, expected);
			}
		}

		// Advances by the length of the run found in the text, which can differ from the length of
		// the formatted expected string.
		__index += actual.Length;

		return this;
	}
}
