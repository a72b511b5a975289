/*
 * Parses a byte span into an ICatalog, and GetMinimumLength reports a minimum byte length for that
 * input.
 */
using System;

internal interface FormatDetector2
{
	int GetMinimumLength();

	ICatalog ParseSpan(ReadOnlySpan<byte> data);
}
