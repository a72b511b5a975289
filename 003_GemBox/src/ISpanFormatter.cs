using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using GemBox.Spreadsheet.Charts;


internal interface ISpanFormatter : IFormattable
{
	/// <summary>
	/// charsWritten reports how many characters were placed in destination. The bool result says
	/// whether formatting succeeded.
	/// </summary>
	bool TryFormat(Span<char> destination, out int charsWritten, ReadOnlySpan<char> format, IFormatProvider provider);
}
