/*
 * A signature whose contents size is fixed at construction and whose byte reading is delegated to
 * a caller-supplied function; a null function throws ArgumentNullException.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class PdfSignature : PdfSignatureBase
{
	private readonly Func<Stream, byte[]> _readBytes;

	private readonly int _contentsSize;

	public PdfSignature(Func<Stream, byte[]> readBytes, SignatureSubFilter subFilter, int contentsSize)
	{
		_readBytes = readBytes ?? throw new ArgumentNullException(StringTable.GetLabel(-535437353));
		SetSubFilter(subFilter);
		_contentsSize = contentsSize;
	}

	[SpecialName]
	public override int ContentsSize()
	{
		return _contentsSize;
	}

	public override byte[] ReadBytes(Stream stream)
	{
		return _readBytes(stream);
	}
}
