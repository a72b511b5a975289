/*
 * Creates the IStreamCopyable object that holds an embedded file. A recognized imageType gets a
 * StreamBackedResource named after the file; otherwise the upper-cased extension picks a reader
 * kind from OleTypeRegistry.bba, with a fallback kind. Stream input is copied first. When its
 * extension matches one resource string and its first eight bytes match docFileSignature, it is
 * opened as a Container and read by a reader chosen from that content. Anything else goes through
 * CreateContainer and is saved from the copy.
 */
using System;
using System.IO;

internal static class EmbeddedFileFactory
{
	public static IStreamCopyable CreateContainer(string fileName, string imageType)
	{
		string extUpperCase = Path.GetExtension(fileName).ToUpperInvariant();

		if (OleTypeRegistry.aaih(imageType))
			return new StreamBackedResource(Path.GetFileName(fileName));
		else if (extUpperCase == ResourceStrings.GetString(-1865349407))
			return ReaderFactory.CreateReader(OleTypeRegistry.bba.aaik);
		else if (extUpperCase == ResourceStrings.GetString(-1864909206))
			return ReaderFactory.CreateReader(OleTypeRegistry.bba.aail);
		else if (extUpperCase == ResourceStrings.GetString(-1865050622))
			return ReaderFactory.CreateReader(OleTypeRegistry.bba.aaim);
		else if (extUpperCase == ResourceStrings.GetString(-1865050212))
			return ReaderFactory.CreateReader(OleTypeRegistry.bba.aain);
		else if (extUpperCase == ResourceStrings.GetString(-1865349385))
			return ReaderFactory.CreateReader(OleTypeRegistry.bba.aaio);
		else if (extUpperCase == ResourceStrings.GetString(-1865349380))
			return ReaderFactory.CreateReader(OleTypeRegistry.bba.aaip);
		else
			return ReaderFactory.CreateReader(OleTypeRegistry.bba.aaij);
	}

	public static IStreamCopyable CreateContainerFromStream(string fileName, Stream inputStream, string imageType)
	{
		string ext = Path.GetExtension(fileName).ToUpperInvariant();

		// Works on a MemoryStream copy, so the signature check can rewind it.
		var memoryStream = DocumentPartCopier.apll(inputStream);

		if (ext == ResourceStrings.GetString(-1865058642) && IsCompoundFile(memoryStream))
		{
			var container = new Container((Stream)memoryStream);
			ICommandSink reader = ReaderFactory.CreateReader(container.bzwx().cdid());
			reader.Accept(container);

			return reader;
		}
		else
		{
			IStreamCopyable image = CreateContainer(fileName, imageType);
			image.SaveTo(memoryStream, fileName);
			return image;
		}
	}

	private static bool IsCompoundFile(MemoryStream emfStream)
	{
		// Fewer than the eight signature bytes can never match.
		if (emfStream.Length < 8)
			return false;

		Span<byte> buffer = stackalloc byte[8];

		BigEndianReader2.axkg(emfStream, buffer);
		// Rewinds so later reads start again from the first byte.
		emfStream.Position = 0;

		ReadOnlySpan<byte> docFileSignature = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
		return buffer.SequenceEqual(docFileSignature);
	}
}
