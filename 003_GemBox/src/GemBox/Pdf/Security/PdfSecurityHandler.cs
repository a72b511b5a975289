/*
 * Base for handlers that encrypt or decrypt strings and stream data. What gets transformed is
 * decided by flags copied from the encryption settings at construction. Transform picks the case
 * and calls the matching Decrypt method in Decoding mode, otherwise the Encrypt one. IsEncrypted
 * applies the same rules to a stream without transforming it. Subclasses supply the six cipher
 * methods.
 */
namespace GemBox.Pdf.Security;

using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;

internal abstract class PdfSecurityHandler : IPdfSecurityHandler
{
	/// <summary>
	/// Copied once in the constructor, so every decision below reads these fields rather than the
	/// encryption object.
	/// </summary>
	private readonly bool transformStrings, supportsCryptFilters, transformStreams, transformEmbeddedFiles, transformMetadata;

	protected PdfEncryption Encryption { get; }

	protected PdfSecurityHandler(PdfEncryption encryption)
	{
		transformStrings = encryption.EncryptStrings;
		// Crypt filters are recognised only from V 4 onward; below that, an Identity filter name
		// does not exempt a stream.
		supportsCryptFilters = encryption.V >= 4d;
		transformStreams = encryption.EncryptStreams;
		transformEmbeddedFiles = encryption.EncryptEmbeddedFiles;
		transformMetadata = encryption.EncryptMetadataStreams;
		Encryption = encryption;
	}

	public bool Transform(PdfStreamDataMode mode, PdfIndirectObjectIdentifier id, byte[] bytes, int index, int count, PdfStream? stream, out byte[]? outBytes, out int outIndex, out int outCount)
	{
		// A null stream means the bytes belong to a string, governed only by the strings flag.
		if (stream is null)
		{
			if (transformStrings)
			{
				outBytes = mode == PdfStreamDataMode.Decoding ? DecryptString(id, bytes, index, count, out outIndex, out outCount) : EncryptString(id, bytes, index, count, out outIndex, out outCount);
				return true;
			}
			else
			{
				// Every path that does not transform returns false with outBytes null and both out
				// values 0.
				outBytes = null;
				outIndex = 0;
				outCount = 0;
				return false;
			}
		}
		else
		{
			// Ignore Identity encryption.
			var cryptFilter = stream.Filters.CryptFilter;
			if (cryptFilter?.CryptFilterName == PdfCryptFilterName.Identity && supportsCryptFilters)
			{
				outBytes = null;
				outIndex = 0;
				outCount = 0;
				return false;
			}

			var typeName = stream.Dictionary.TypeValue;

			// No type in a stream implies content stream.
			if (typeName is null && transformStreams)
			{
				outBytes = mode == PdfStreamDataMode.Decoding ? DecryptStream(id, cryptFilter, bytes, index, count, out outIndex, out outCount) : EncryptStream(id, cryptFilter, bytes, index, count, out outIndex, out outCount);
				return true;
			}

			switch (PdfEnum.GetEnum<PdfObjectType>(typeName))
			{
				// Can't have a stream as an XRef type.
				case PdfObjectType.XRef:
					outBytes = null;
					outIndex = 0;
					outCount = 0;
					return false;

				// Embedded files have their own flag and their own cipher methods, so they can be
				// handled independently of other streams.
				case PdfObjectType.EmbeddedFile:
					if (transformEmbeddedFiles)
					{
						outBytes = mode == PdfStreamDataMode.Decoding ? DecryptEmbeddedFile(id, cryptFilter, bytes, index, count, out outIndex, out outCount) : EncryptEmbeddedFile(id, cryptFilter, bytes, index, count, out outIndex, out outCount);
						return true;
					}
					else
					{
						outBytes = null;
						outIndex = 0;
						outCount = 0;
						return false;
					}

				// Metadata has its own flag but uses the ordinary stream cipher methods. Example:
				// with EncryptStreams true and EncryptMetadataStreams false, a /Metadata stream is
				// returned untouched, while a stream with no /Type is transformed.
				case PdfObjectType.Metadata:
					if (transformMetadata)
					{
						outBytes = mode == PdfStreamDataMode.Decoding ? DecryptStream(id, cryptFilter, bytes, index, count, out outIndex, out outCount) : EncryptStream(id, cryptFilter, bytes, index, count, out outIndex, out outCount);
						return true;
					}
					else
					{
						outBytes = null;
						outIndex = 0;
						outCount = 0;
						return false;
					}
			}

			// Not EmbeddedFile or Metadata, so encrypt as is a content stream.
			if (transformStreams)
			{
				outBytes = mode == PdfStreamDataMode.Decoding ? DecryptStream(id, cryptFilter, bytes, index, count, out outIndex, out outCount) : EncryptStream(id, cryptFilter, bytes, index, count, out outIndex, out outCount);
				return true;
			}
			else
			{
				outBytes = null;
				outIndex = 0;
				outCount = 0;
				return false;
			}
		}
	}

	/// <summary>
	/// The rules mirror the stream branch of Transform, case for case, so the two must change
	/// together.
	/// </summary>
	public bool IsEncrypted(PdfStream stream)
	{
		// Ignore Identity encryption.
		var cryptFilter = stream.Filters.CryptFilter;
		if (cryptFilter?.CryptFilterName == PdfCryptFilterName.Identity && supportsCryptFilters)
			return false;

		var typeName = stream.Dictionary.TypeValue;

		// No type in a stream means that is a content stream.
		if (typeName is null && transformStreams)
			return true;

		switch (PdfEnum.GetEnum<PdfObjectType>(typeName))
		{
			// Can't have a stream as an XRef type.
			case PdfObjectType.XRef:
				return false;

			case PdfObjectType.EmbeddedFile:
				return transformEmbeddedFiles;

			case PdfObjectType.Metadata:
				return transformMetadata;
		}

		// Not EmbeddedFile or Metadata, so encrypt as is a content stream.
		return transformStreams;
	}

	protected internal abstract byte[] DecryptString(PdfIndirectObjectIdentifier id, byte[] bytes, int index, int count, out int outIndex, out int outCount);

	protected internal abstract byte[] EncryptString(PdfIndirectObjectIdentifier id, byte[] bytes, int index, int count, out int outIndex, out int outCount);

	protected internal abstract byte[] DecryptStream(PdfIndirectObjectIdentifier id, PdfCryptFilter? cryptFilter, byte[] bytes, int index, int count, out int outIndex, out int outCount);

	protected internal abstract byte[] EncryptStream(PdfIndirectObjectIdentifier id, PdfCryptFilter? cryptFilter, byte[] bytes, int index, int count, out int outIndex, out int outCount);

	protected internal abstract byte[] DecryptEmbeddedFile(PdfIndirectObjectIdentifier id, PdfCryptFilter? cryptFilter, byte[] bytes, int index, int count, out int outIndex, out int outCount);

	protected internal abstract byte[] EncryptEmbeddedFile(PdfIndirectObjectIdentifier id, PdfCryptFilter? cryptFilter, byte[] bytes, int index, int count, out int outIndex, out int outCount);

	/// <summary>
	/// Does nothing here; the AES handler overrides it to clear its cipher.
	/// </summary>
	public virtual void Dispose()
	{
	}
}
