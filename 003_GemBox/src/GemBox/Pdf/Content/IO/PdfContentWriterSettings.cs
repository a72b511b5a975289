/*
 * Settings for the content writer, on top of the base writer settings: LF line ends, seven decimal
 * places and no exponential form. It adds the separator written before each operation and the
 * minimum size passed along when buffered content is copied into a stream.
 */
using System.Diagnostics;

using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Content.IO
{
	internal sealed class PdfContentWriterSettings : PdfWriterSettings
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal const int MinCompressionSizeConstant = 256;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal char CharBeforeOperation { get; set; } = '\n';
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int MinCompressionSize { get; set; } = MinCompressionSizeConstant;

		internal PdfContentWriterSettings() : base(PdfCharInfo.Lf, defaultDecimalPlaceCount: 7,
			equalSizeLimit: true, includeTrailingZero: true, useExponentialFormat: false, useMinusZero: true, useShortBooleans: false, trimWhiteSpaces: false)
		{
		}
	}
}
