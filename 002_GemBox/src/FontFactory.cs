/*
 * Reads the header of a TrueType/OpenType font stream and builds either a single-font resource or
 * a font-collection resource from it. CreateFont loads only the header bytes into a pooled buffer
 * and then disposes the stream. It passes the positioned FieldReader, with the seekable source, to
 * FontFile.Create or FontSource.CreateCollection. Any short read or unrecognised leading tag
 * returns null instead of throwing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Runtime.Versioning;
using System.Buffers;
using System.IO;
using System.Collections;
using System.Collections.Generic;

internal sealed class FontFactory : FontTableReaderBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly string[] fontTags = new string[4]
	{
		ResourceStrings.ResolveString(1898185645),
		ResourceStrings.ResolveString(1898185632),
		ResourceStrings.ResolveString(1898185691),
		ResourceStrings.ResolveString(1898185678)
	};

	public FontFactory()
	{
	}

	public override IEnumerable<string> GetFontTags()
	{
		return fontTags;
	}

	public override FontResource CreateFont(StreamSource source)
	{
		FontTag tag;
		FontResource result;

		using (var buffer = PooledByteBuffer.GetInstance())
		{
			buffer.Reset();

			ushort numberOfTables = 0;
			ushort majorVersion = 0;
			ushort minorVersion = 0;
			uint fontCount = 0;
			bool isSingle;

			var reader = new FieldReader(buffer);
			source = source.EnsureSeekable();
			Stream stream = source.OpenStream();
			try
			{
				// The first 12 bytes cover both the single-font offset table and the fixed part of
				// a ttcf collection header.
				buffer.SetLength(12);
				if (buffer.ReadFromStream(stream, 12) < 12)
				{
					return null;
				}

				buffer.SetPosition(0);
				tag = (FontTag)reader.ReadUInt32Unsigned();

				if (tag is FontTag._0x00010000 or FontTag.OTTO or FontTag.@true)
				{
					isSingle = true;

					numberOfTables = reader.ReadUInt16();
					buffer.SetPosition(buffer.GetLength());
					// Each table record is 16 bytes, so 10 tables append 160 bytes and the buffer
					// grows to 172. Position 6 leaves the reader just after numTables.
					int recordSize = numberOfTables << 4;
					buffer.SetLength(buffer.GetLength() + recordSize);
					if (buffer.ReadFromStream(stream, recordSize) < recordSize)
					{
						return null;
					}
					buffer.SetPosition(6);
				}
				else if (tag == FontTag.ttcf)
				{
					isSingle = false;

					majorVersion = reader.ReadUInt16();
					minorVersion = reader.ReadUInt16();
					fontCount = reader.ReadUInt32Unsigned();
					// Four bytes per font offset, plus 12 for the DSIG fields of a version 2
					// header. For example, 3 fonts in version 2 read 24 more bytes after the first
					// 12.
					int headerSize = ErrorText.CheckedToInt32(fontCount) << 2;
					if (majorVersion == 2)
					{
						headerSize += 12;
					}
					buffer.SetLength(buffer.GetLength() + headerSize);
					if (buffer.ReadFromStream(stream, headerSize) < headerSize)
					{
						return null;
					}
					buffer.SetPosition(12);
				}
				else
				{
					return null;
				}
			}
			finally
			{
				if (stream != null)
				{
					((IDisposable)stream).Dispose();
				}
			}

			if (isSingle)
			{
				result = new FontTableCollection(FontFile.Create(source, (uint)tag, numberOfTables, reader));
			}
			else
			{
				result = new FontCollection(FontSource.CreateCollection(source, (uint)tag, majorVersion, minorVersion, fontCount, reader));
			}
		}

		return result;
	}
}
