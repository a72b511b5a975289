/*
 * A stream filter of unrecognized type that still exposes its name and parameters but cannot
 * decode.
 */
using System.IO;

#pragma warning disable 0618, 0809, 1591, 8632, 8669
internal sealed class UnknownFilter : StreamFilter
{
	internal UnknownFilter(FilterCollection collection, int index) : base(collection, index) {
	}

	public override FilterName FilterType => FilterName.Unknown;

	public string GetLabel() => GetName().ToString();

	public PdfDictionary GetContent() => GetParameters();

	internal override Stream Decode(StreamAccess access, Stream stream, PdfStream pdfStream) => throw CreateNotSupported(access);

	/// <summary>
	/// Always false, so callers that check first can avoid the exception Decode throws.
	/// </summary>
	internal override bool CanDecode(StreamAccess access) => false;
}
