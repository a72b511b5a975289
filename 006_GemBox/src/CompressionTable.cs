/*
 * Holds a record made of a header with nine numeric fields, read and written in one fixed order,
 * and, for some version values, a raw tail of glyph-name data that is kept unparsed.
 * TryGetSegments turns that tail into one name per glyph on demand. It picks one of three layouts
 * by version: a shared list of 258 standard names, an index list that mixes standard and custom
 * names, or signed offsets into the standard list. The standard list is parsed once from a
 * resource string and shared by every instance. Subsetting keeps the record whole.
 */
using System;
using System.Collections.Generic;

/// <exclude/>
sealed class CompressionTable : BinaryRecord3
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static volatile ArraySegment<byte>[] standardNames;

	/// <summary>
	/// Selects how the glyph-name tail is laid out; GetMode and SetMode read and write it.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	int version;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal int italicAngle;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal short underlinePosition;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal short underlineThickness;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal uint isFixedPitch;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	uint minMemType42;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	uint maxMemType42;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	uint minMemType1;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	uint maxMemType1;
	/// <summary>
	/// Unparsed bytes after the header; null unless version was 131072, 151552 or 262144 when the
	/// record was read.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	RawTable glyphNameData;

	public CompressionTable()
	{
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static readonly string standardNamesData = ResourceStrings.GetString(-1865148766);

	/// <summary>
	/// Double-checked lock: the outer test skips locking once the list is built, and the inner test
	/// keeps two threads that both saw null from parsing twice.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	static ArraySegment<byte>[] StandardNames
	{
		get
		{
			if (standardNames == null)
			{
				lock (standardNamesData)
				{
					if (standardNames == null)
					{
						standardNames = ParseStandardNames(standardNamesData);
					}
				}
			}

			return standardNames;
		}
	}

	/// <summary>
	/// Splits text on '|' into 258 byte segments over one shared buffer, storing each char as its
	/// low byte. The buffer is text.Length - 258 long because each name is followed by one '|' that
	/// is not copied, so text must hold exactly 258 terminated names. For example, "ab|c|" would
	/// give "ab" and "c" in 3 bytes.
	/// </summary>
	static ArraySegment<byte>[] ParseStandardNames(string text)
	{
		int index;
		var segments = new ArraySegment<byte>[258];
		var buffer = new byte[text.Length - 258];
		index = 0;
		int position = 0;
		int count = 0;
		while (index < text.Length)
		{
			int begin = position;
			var ch = text[index];
			while (ch != '|')
			{
				buffer[position++] = (byte)ch;
				ch = text[index = index + 1];
			}

			segments[count] = new ArraySegment<byte>(buffer, begin, position - begin);
			++index;
			++count;
		}

		return segments;
	}

	/// <summary>
	/// Returns an empty record that WriteContents then fills.
	/// </summary>
	internal static BinaryRecord3 Create()
	{
		return new CompressionTable();
	}

	/// <summary>
	/// Tag that identifies this record; the raw name table built in WriteContents is given the same
	/// value.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public override uint TagValue()
	{
		return 1886352244;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	protected override bool RequiresPadding()
	{
		return true;
	}

	internal int GetMode()
	{
		return version;
	}

	internal void SetMode(int value)
	{
		version = value;
	}

	/// <summary>
	/// Reads the header fields in stored order. For the three versions that carry name data, keeps
	/// the rest as a raw table that starts at the reader's current position, just past the header.
	/// </summary>
	internal override void WriteContents(RecordReader reader, uint length)
	{
		version = reader.ReadInt32();
		italicAngle = reader.ReadInt32();
		underlinePosition = reader.ReadInt16();
		underlineThickness = reader.ReadInt16();
		isFixedPitch = reader.ReadUInt32();
		minMemType42 = reader.ReadUInt32();
		maxMemType42 = reader.ReadUInt32();
		minMemType1 = reader.ReadUInt32();
		maxMemType1 = reader.ReadUInt32();
		switch (version)
		{
			case 131072:
			case 151552:
			case 262144:
				glyphNameData = new RawTable(GetRecord().GetSource(), 1886352244U, reader.GetPosition());
				break;
		}
	}

	internal override uint ReadContents(OffsetWriter2 writer, out uint? length)
	{
		// 32 is the size of the nine header fields written below: 4+4+2+2+5×4.
		writer.SetLength(32u);

		writer.WriteSignedCount(version);
		writer.WriteSignedCount(italicAngle);
		writer.WriteInt16Alt(underlinePosition);
		writer.WriteInt16Alt(underlineThickness);
		writer.WriteUInt32(isFixedPitch);
		writer.WriteUInt32(minMemType42);
		writer.WriteUInt32(maxMemType42);
		writer.WriteUInt32(minMemType1);
		writer.WriteUInt32(maxMemType1);

		uint? dataLength;
		// Appends the raw name data unchanged when present; the length it reports is not used.
		glyphNameData?.ReadContents(writer, out dataLength);

		length = null;
		return writer.GetLength();
	}

	/// <summary>
	/// Name data is not filtered per glyph, so the subset is a shallow copy of the whole record.
	/// </summary>
	internal override BinaryRecord3 Subset(ICollection<ushort> glyphs)
	{
		return CloneShallow();
	}

	internal override void CollectGlyphs(BinaryRecord3 table, ICollection<ushort> glyphs)
	{
	}

	/// <summary>
	/// Returns true only when at least one name was produced; 196608, 262144, unknown versions and
	/// any parse failure give an empty array and false.
	/// </summary>
	internal bool TryGetSegments(out ArraySegment<byte>[] names)
	{
		switch (version)
		{
			case 65536:
				names = StandardNames;
				break;
			case 131072:
				names = ReadIndexedNames();
				break;
			case 151552:
				names = ReadOffsetNames();
				break;
			case 196608:
			case 262144:
				names = Array.Empty<ArraySegment<byte>>();
				break;
			default:
				names = Array.Empty<ArraySegment<byte>>();
				break;
		}

		return names.Length != 0;
	}

	/// <summary>
	/// Expects a ushort count, then count ushort indices, then length-prefixed custom names up to
	/// the end. An index up to 257 picks a standard name; a larger one picks custom name index -
	/// 258, so 260 gives the third custom name. Any non-critical exception yields an empty array.
	/// </summary>
	ArraySegment<byte>[] ReadIndexedNames()
	{
		int glyph;
		try
		{
			using (var stream = ByteWriter2.Rent())
			{
				stream.Clear();
				uint indexStart;
				RecordReader reader;
				uint? length;
				glyphNameData.ReadContents(new OffsetWriter2(stream), out length);

				stream.Seek(0);
				reader = new RecordReader(stream);
				var count = reader.ReadUInt16();
				indexStart = reader.GetPosition();
				// Skips the index list (2 bytes per glyph) to reach the custom names; indexStart
				// lets the second loop come back to it.
				reader.SetPosition(reader.GetPosition() + 2u * count);
				var names = new byte[(int)(reader.GetLength() - reader.GetPosition())];
				var customNames = new List<ArraySegment<byte>>();
				int nameLength;
				for (int offset = 0; reader.GetPosition() < reader.GetLength(); offset += nameLength)
				{
					nameLength = reader.ReadByte();
					reader.Read(names, offset, nameLength);
					customNames.Add(new ArraySegment<byte>(names, offset, nameLength));
				}

				reader.SetPosition(indexStart);
				var result = new ArraySegment<byte>[(int)count];
				for (glyph = 0; glyph < count; glyph++)
				{
					var nameIndex = reader.ReadUInt16();
					result[glyph] = nameIndex <= 257 ? StandardNames[nameIndex] : customNames[nameIndex - 258];
				}

				return result;
			}
		}
		catch (Exception exception)when(!ExceptionFilter.IsCritical(exception))
		{
			return Array.Empty<ArraySegment<byte>>();
		}
	}

	/// <summary>
	/// Expects a ushort count and one signed byte per glyph; glyph g gets standard name g + offset,
	/// so glyph 5 with offset 3 gets name 8.
	/// </summary>
	ArraySegment<byte>[] ReadOffsetNames()
	{
		int glyph;
		try
		{
			using (var stream = ByteWriter2.Rent())
			{
				stream.Clear();
				ArraySegment<byte>[] standard;
				RecordReader reader;
				uint? length;
				glyphNameData.ReadContents(new OffsetWriter2(stream), out length);

				stream.Seek(0);
				reader = new RecordReader(stream);
				var count = reader.ReadUInt16();
				standard = StandardNames;
				ArraySegment<byte>[] result = new ArraySegment<byte>[(int)count];
				for (glyph = 0; glyph < count; glyph++)
					result[glyph] = standard[glyph + reader.ReadSByte()];
				
				return result;
			}
		}
		catch (Exception exception)when(!ExceptionFilter.IsCritical(exception))
		{
			return Array.Empty<ArraySegment<byte>>();
		}
	}
}
