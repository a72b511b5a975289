/*
 * Base for content-transfer encoders. Subclasses supply the type, Encode and EncodeCount, while
 * the overloads here first wrap the source reader in a LimitedReader or a CommentReader and always
 * dispose that wrapper. Static helpers map between encoding names and TransferEncodingType and
 * pick an encoder; parsing and creation accept unknown names, formatting does not.
 */
using System;
using System.IO;
using GemBox.Email.Mime;

internal abstract class TransferEncoder
{
	public abstract TransferEncodingType GetEncodingType();

	public abstract void Encode(DisposableBase reader, Stream output);

	public abstract int EncodeCount(DisposableBase reader, Stream output);

	protected TransferEncoder()
	{
	}

	public void Encode(DisposableBase reader, Stream output, int limit)
	{
		// The wrapper is created with true as its second argument and is disposed in finally, even
		// if encoding throws.
		LimitedReader limitedReader = new LimitedReader(reader, true, limit);
		try
		{
			// Encodes from limitedReader, so the limit is applied here.
			this.Encode(limitedReader, output);
		}
		finally
		{
			((IDisposable)limitedReader).Dispose();
		}
	}

	public void Encode(DisposableBase reader, Stream output, string text)
	{
		// Same pattern as the limited overload, wrapping with the given text and false as the last
		// argument.
		CommentReader commentReader = new CommentReader(reader, true, text, false);
		try
		{
			this.Encode(commentReader, output);
		}
		finally
		{
			((IDisposable)commentReader).Dispose();
		}
	}

	public int EncodeCount(DisposableBase reader, Stream output, int limit)
	{
		LimitedReader limitedReader = new LimitedReader(reader, true, limit);
		int result;
		try
		{
			// Also reads limitedReader, as in the limited Encode above.
			result = this.EncodeCount(limitedReader, output);
		}
		finally
		{
			((IDisposable)limitedReader).Dispose();
		}
		return result;
	}

	public static TransferEncodingType ParseTransferEncoding(string value)
	{
		// Upper-casing invariantly makes the match ignore case; a null value throws
		// NullReferenceException here, and any name not matched gives Unknown.
		string text = value.ToUpperInvariant();
		if (text == StringPool.GetString(-1530346367))
		{
			return TransferEncodingType.Base64;
		}
		if (text == StringPool.GetString(-1530346346))
		{
			return TransferEncodingType.QuotedPrintable;
		}
		if (text == StringPool.GetString(-1530346307))
		{
			return TransferEncodingType.SevenBit;
		}
		if (text == StringPool.GetString(-1530346320))
		{
			return TransferEncodingType.EightBit;
		}
		if (text == StringPool.GetString(-1530346293))
		{
			return TransferEncodingType.Binary;
		}
		return TransferEncodingType.Unknown;
	}

	public static string FormatTransferEncoding(TransferEncodingType encodingType)
	{
		// Unknown or any other unlisted value has no name and throws NotSupportedException.
		switch (encodingType)
		{
		case TransferEncodingType.Base64:
			return StringPool.GetString(-1530265924);
		case TransferEncodingType.QuotedPrintable:
			return StringPool.GetString(-1530346280);
		case TransferEncodingType.SevenBit:
			return StringPool.GetString(-1530346265);
		case TransferEncodingType.EightBit:
			return StringPool.GetString(-1530346246);
		case TransferEncodingType.Binary:
			return StringPool.GetString(-1530345695);
		default:
			throw new NotSupportedException();
		}
	}

	public static TransferEncoder CreateEncoder(string value)
	{
		return TransferEncoder.CreateEncoder(TransferEncoder.ParseTransferEncoding(value));
	}

	public static TransferEncoder CreateEncoder(TransferEncodingType encodingType)
	{
		// Binary, Unknown and any unlisted value all fall through to ContentEncoder, so an
		// unrecognized name still yields an encoder.
		switch (encodingType)
		{
		case TransferEncodingType.Base64:
			return new Base64Encoder();
		case TransferEncodingType.QuotedPrintable:
			return new QuotedPrintableCodec();
		case TransferEncodingType.SevenBit:
			return new SevenBitEncoder(false);
		case TransferEncodingType.EightBit:
			return new EightBitEncoder();
		default:
			return new ContentEncoder();
		}
	}
}
