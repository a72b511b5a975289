/*
 * A binary record with tag 1886352244 that holds a 32-byte header and, for some variants, a
 * reference to an embedded stream. It resolves the variant into a table of byte segments: 65536
 * uses a shared default table parsed once from a string, 131072 mixes default entries with strings
 * from the embedded stream, and 151552 maps entries to the default table by signed offsets. Other
 * variants give an empty table. Read and WriteTo must handle the header fields in the same order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class SegmentTable2 : BinaryRecord2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static volatile ArraySegment<byte>[] cachedSegments;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int variant;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int flags;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short left;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal short top;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal uint signature;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint minMemType42;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint maxMemType42;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint minMemType1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint maxMemType1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private EmbeddedStreamSegment embeddedSegment;

	/// <summary>
	/// The source string of the default table, which also serves as the lock object.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly string encodedSegments = StringTable.GetLabel(-535396805);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static ArraySegment<byte>[] DefaultSegments
	{
		get
		{
			// The check outside the lock skips locking once the table exists. The check inside
			// stops a second thread from parsing again.
			if(cachedSegments == null)
			{
				lock(encodedSegments)
				{
					if(cachedSegments == null)
					{
						cachedSegments = ParseSegments(encodedSegments);
					}
				}
			}

			return cachedSegments;
		}
	}

	public SegmentTable2()
	{
	}

	/// <summary>
	/// Splits s into 258 segments ending in '|' that all share one byte array, keeping only the low
	/// byte of each character. The array is sized as s.Length minus 258, which matches the data
	/// length when there are exactly 258 separators. Each entry must end with '|', because the
	/// inner loop keeps reading until it finds one.
	/// </summary>
	private static ArraySegment<byte>[] ParseSegments(string s)
	{
		ArraySegment<byte>[] array = new ArraySegment<byte>[258];
		byte[] array2 = new byte[s.Length - array.Length];
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		while(num < s.Length)
		{
			int num4 = num2;
			char c = s[num];
			while(c != '|')
			{
				array2[num2++] = (byte)c;
				c = s[++num];
			}

			// The segment covers the bytes written since the entry began, so "||" gives a
			// zero-length segment.
			array[num3] = new ArraySegment<byte>(array2, num4, num2 - num4);
			num++;
			num3++;
		}

		return array;
	}

	internal static BinaryRecord2 Create()
	{
		return new SegmentTable2();
	}

	[SpecialName]
	public override uint Tag()
	{
		return 1886352244u;
	}

	[SpecialName]
	protected override bool IsSupported()
	{
		return true;
	}

	internal int GetVariant()
	{
		return variant;
	}

	internal void SetVariant(int value)
	{
		variant = value;
	}

	internal override void Read(RecordReader reader, uint size)
	{
		// The order must match WriteTo: two ints, two shorts, then five uints.
		variant = reader.ReadInt32();
		flags = reader.ReadInt32();
		left = reader.ReadInt16();
		top = reader.ReadInt16();
		signature = reader.ReadUInt32();
		minMemType42 = reader.ReadUInt32();
		maxMemType42 = reader.ReadUInt32();
		minMemType1 = reader.ReadUInt32();
		maxMemType1 = reader.ReadUInt32();
		// Only these variants keep an embedded segment, built from the owner's source, the tag and
		// the reader position just after the header, instead of from bytes read here.
		switch(variant)
		{
		case 131072:
		case 151552:
		case 262144:
			embeddedSegment = new EmbeddedStreamSegment(GetOwner().GetSource(), 1886352244u, reader.GetPosition());
			break;
		}
	}

	internal override uint WriteTo(ValueWriter writer, out uint? lastRecord)
	{
		// 32 matches the fixed header size: 4+4+2+2 plus 5×4 bytes.
		writer.SetSecondValue(32u);
		writer.Write3(variant);
		writer.Write3(flags);
		writer.Write2(left);
		writer.Write2(top);
		writer.Write(signature);
		writer.Write(minMemType42);
		writer.Write(maxMemType42);
		writer.Write(minMemType1);
		writer.Write(maxMemType1);
		uint? lastRecord2;
		// Embedded data is written only when a segment exists. lastRecord is always reported as
		// null.
		embeddedSegment?.ResolveValue(writer, out lastRecord2);
		lastRecord = null;
		return writer.GetSecondValue();
	}

	internal override BinaryRecord2 CreateSubset(ICollection<ushort> buf)
	{
		// buf is ignored; a subset is just a clone, and Merge adds nothing.
		return Clone();
	}

	internal override void Merge(BinaryRecord2 source, ICollection<ushort> buf)
	{
	}

	internal bool TryGetSegments(out ArraySegment<byte>[] ids)
	{
		switch(variant)
		{
		case 65536:
			ids = DefaultSegments;
			break;
		case 131072:
			ids = ReadIndexedSegments();
			break;
		case 151552:
			ids = ReadOffsetSegments();
			break;
		case 196608:
		// Variant 262144 keeps an embedded segment but still gives an empty table here.
		case 262144:
			ids = Array.Empty<ArraySegment<byte>>();
			break;
		default:
			ids = Array.Empty<ArraySegment<byte>>();
			break;
		}

		return ids.Length != 0;
	}

	/// <summary>
	/// The embedded data is laid out as a ushort count, then count ushort indices, then
	/// length-prefixed byte strings to the end. An index up to 257 picks from the default table; a
	/// higher one picks extra string index−258, so 260 selects the third extra string. Any
	/// non-critical exception gives an empty array.
	/// </summary>
	private ArraySegment<byte>[] ReadIndexedSegments()
	{
		try
		{
			using(ByteBuffer memoryStream = ByteBuffer.Create())
			{
				memoryStream.Clear();
				embeddedSegment.ResolveValue(new ValueWriter(memoryStream), out var _);
				memoryStream.SetPosition(0);
				RecordReader byteStream = new RecordReader(memoryStream);
				ushort num = byteStream.ReadUInt16();
				uint num2 = byteStream.GetPosition();
				// Skips the 2-byte indices to reach the strings, then returns to num2 to read the
				// indices once all strings are collected.
				byteStream.SetPosition(byteStream.GetPosition() + 2u * num);
				// All extra strings share one array, and each segment is a slice of it.
				byte[] array = new byte[(int)(byteStream.GetLength() - byteStream.GetPosition())];
				List<ArraySegment<byte>> list = new List<ArraySegment<byte>>();
				int num3 = 0;
				while(byteStream.GetPosition() < byteStream.GetLength())
				{
					int num4 = byteStream.ReadByte();
					byteStream.ReadBytes(array, num3, num4);
					list.Add(new ArraySegment<byte>(array, num3, num4));
					num3 += num4;
				}

				byteStream.SetPosition(num2);
				ArraySegment<byte>[] array2 = new ArraySegment<byte>[num];
				for(int i = 0; i < num; i++)
				{
					ushort num5 = byteStream.ReadUInt16();
					if(num5 <= 257)
					{
						array2[i] = DefaultSegments[num5];
						continue;
					}

					array2[i] = list[num5 - 258];
				}
				return array2;
			}
		}
		catch(Exception e) when(!ExceptionHelper.IsCritical(e))
		{
		}

		return Array.Empty<ArraySegment<byte>>();
	}

	/// <summary>
	/// The data is a ushort count followed by one signed byte per entry, and entry i maps to
	/// default entry i plus that byte. For example, i=5 with -2 gives entry 3. An index out of
	/// range is caught and gives an empty array.
	/// </summary>
	private ArraySegment<byte>[] ReadOffsetSegments()
	{
		try
		{
			using(ByteBuffer memoryStream = ByteBuffer.Create())
			{
				memoryStream.Clear();
				embeddedSegment.ResolveValue(new ValueWriter(memoryStream), out var _);
				memoryStream.SetPosition(0);
				RecordReader byteStream = new RecordReader(memoryStream);
				ushort num = byteStream.ReadUInt16();
				ArraySegment<byte>[] array = DefaultSegments;
				ArraySegment<byte>[] array2 = new ArraySegment<byte>[num];
				for(int i = 0; i < num; i++)
				{
					array2[i] = array[i + byteStream.ReadSByte()];
				}
				return array2;
			}
		}
		catch(Exception e) when(!ExceptionHelper.IsCritical(e))
		{
		}

		return Array.Empty<ArraySegment<byte>>();
	}
}
