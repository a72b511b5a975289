/*
 * A PdfObjectWriter over a PdfOutputStream that writes a single indirect object and reports where
 * it began. Decoding is not supported.
 */
using System;
using System.IO;

internal sealed class EncodedStreamWriter : PdfObjectWriter
{
	internal EncodedStreamWriter(Stream stream, PdfWriterOptions options)
		: base(new PdfOutputStream(stream, true), options)
	{ }

	protected override void Decode(DecodeContext2 context) => throw new NotSupportedException();

	internal long WriteAndMeasure(IndirectObject indirectObject)
	{
		EnsureNewLine();
		// The position is taken after EnsureNewLine, so the returned offset points at the object
		// header itself.
		long position = GetPosition();
		WriteObjectHeader(indirectObject);
		WriteObjectContent(indirectObject);
		return position;
	}
}
