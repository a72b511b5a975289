/*
 * Builds a little-endian byte block of tagged directories from a list of value nodes. The
 * constructor sorts the entries into main, Exif and GPS lists according to the enabled tag sets.
 * Build adds or removes pointer entries in the main list, sizes all three directories, and then
 * writes a header, a 4-byte offset and each directory followed by its values that are too large
 * for a 4-byte slot. WriteDirectory leaves the positions of those out-of-line slots in the shared
 * offsetPositions field. The WriteDeferredValues call that follows for the same list fills those
 * slots with offsets.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;

internal sealed class ExifWriter
{
	/// <summary>
	/// Enabled tag sets; SelectEntries returns an empty list for any set whose flag is missing
	/// here.
	/// </summary>
	private readonly ExifTagSets tagSets;

	private readonly IList<IValueNode> entries;

	/// <summary>
	/// Array positions of the 4-byte slots, in the directory written last, that still need an
	/// offset. Each WriteDirectory call replaces the list, and WriteDeferredValues reads it in
	/// entry order.
	/// </summary>
	private List<int> offsetPositions;

	private readonly List<IValueNode> ifdEntries;

	private readonly List<IValueNode> exifEntries;

	private readonly List<IValueNode> gpsEntries;

	public ExifWriter(IList<IValueNode> a, ExifTagSets b)
	{
		entries = a;
		tagSets = b;
		// The three lists are copied out of entries here, so entries added to the source list
		// after construction are not written.
		ifdEntries = SelectEntries(ExifTagSets.IfdTags);
		exifEntries = SelectEntries(ExifTagSets.ExifTags);
		gpsEntries = SelectEntries(ExifTagSets.GpsTags);
	}

	public byte[] Build()
	{
		int dest;
		byte[] array;
		uint position;
		uint num;
		uint exifSize;
		uint gpsSize;
		uint num2;
		// Pointer entries are added or removed before any sizing, because each one takes 12 bytes
		// in the main directory.
		IValueNode exifPointer = GetOrUpdatePointer(ifdEntries, exifEntries, CodeBase.nmu());
		IValueNode gpsPointer = GetOrUpdatePointer(ifdEntries, gpsEntries, CodeBase.nmv());
		num = GetDirectorySize(ifdEntries);
		exifSize = GetDirectorySize(exifEntries);
		gpsSize = GetDirectorySize(gpsEntries);
		num2 = num + exifSize + gpsSize;
		if (num2 == 0)
		{
			return Array.Empty<byte>();
		}
		// Total length: header bytes, a 4-byte offset to the first directory, then the three
		// directories with their out-of-line values.
		num2 += (uint)brw.abhf().Length;
		num2 += 4u;
		array = new byte[(int)num2];
		dest = 0;
		brw.abhf().CopyTo(array.AsSpan(dest));
		dest += brw.abhf().Length;
		// position is the start of the main directory, just past the header and the 4-byte offset
		// written next. Every offset written is an index into this array, header included.
		position = (uint)(dest + 4);
		if (exifPointer != null)
		{
			// The Exif directory follows the main one and GPS follows Exif. With a 6-byte header
			// and a 52-byte main directory, position is 10 and the Exif offset is 62.
			exifPointer.Matches(position + num);
		}
		if (gpsPointer != null)
		{
			gpsPointer.Matches(position + num + exifSize);
		}
		dest = WriteUInt32(position, array, dest);
		dest = WriteDirectory(ifdEntries, array, dest);
		// Base 0 makes deferred offsets absolute array indices. This call must come right after
		// the WriteDirectory for the same list, which sets offsetPositions.
		dest = WriteDeferredValues(0u, ifdEntries, array, dest);
		if (exifSize > 0u)
		{
			dest = WriteDirectory(exifEntries, array, dest);
			dest = WriteDeferredValues(0u, exifEntries, array, dest);
		}
		if (gpsSize > 0u)
		{
			dest = WriteDirectory(gpsEntries, array, dest);
			dest = WriteDeferredValues(0u, gpsEntries, array, dest);
		}
		return array;
	}

	/// <summary>
	/// Writes the float's raw bit pattern, reinterpreted as an int, in little-endian order. Every
	/// Write helper writes at index c and returns the index just past its bytes, which callers
	/// chain as the running position.
	/// </summary>
	private static unsafe int WriteSingle(float a, Span<byte> b, int c)
	{
		BinaryPrimitives.WriteInt32LittleEndian(b.Slice(c, 4), *(int*)(&a));
		return c + 4;
	}

	private static unsafe int WriteDouble(double a, Span<byte> b, int c)
	{
		BinaryPrimitives.WriteInt64LittleEndian(b.Slice(c, 8), *(long*)(&a));
		return c + 8;
	}

	private static int WriteBytes(ReadOnlySpan<byte> a, Span<byte> b, int c)
	{
		a.CopyTo(b.Slice(c, a.Length));
		return c + a.Length;
	}

	private static int WriteInt16(short a, Span<byte> b, int c)
	{
		BinaryPrimitives.WriteInt16LittleEndian(b.Slice(c, 2), a);
		return c + 2;
	}

	private static int WriteUInt16(ushort a, Span<byte> b, int c)
	{
		BinaryPrimitives.WriteUInt16LittleEndian(b.Slice(c, 2), a);
		return c + 2;
	}

	private static int WriteUInt32(uint a, Span<byte> b, int c)
	{
		BinaryPrimitives.WriteUInt32LittleEndian(b.Slice(c, 4), a);
		return c + 4;
	}

	private static int WriteInt64(long a, Span<byte> b, int c)
	{
		BinaryPrimitives.WriteInt64LittleEndian(b.Slice(c, 8), a);
		return c + 8;
	}

	private static int WriteUInt64(ulong a, Span<byte> b, int c)
	{
		BinaryPrimitives.WriteUInt64LittleEndian(b.Slice(c, 8), a);
		return c + 8;
	}

	private static int WriteInt32(int a, Span<byte> b, int c)
	{
		BinaryPrimitives.WriteInt32LittleEndian(b.Slice(c, 4), a);
		return c + 4;
	}

	/// <summary>
	/// Keeps the pointer entry with tag c in the main list in step with the target list b. If b has
	/// entries, it returns the existing pointer or appends a new one from bqf.aazx. If b is empty,
	/// it removes the pointer and returns null. When several entries match, only the last one found
	/// is used or removed.
	/// </summary>
	private static IValueNode GetOrUpdatePointer(List<IValueNode> a, List<IValueNode> b, CodeBase c)
	{
		int num = -1;
		for (int i = 0; i < a.Count; i++)
		{
			if (a[i].__n4c577b45445fb408588eafe5() == c)
			{
				num = i;
			}
		}
		if (b.Count > 0)
		{
			if (num != -1)
			{
				return a[num];
			}
			gjs result = bqf.aazx(c);
			a.Add(result);
			return result;
		}
		if (num != -1)
		{
			a.RemoveAt(num);
		}
		return null;
	}

	/// <summary>
	/// Returns entries, in their original order, that have content and whose tag dtl.apdd maps to
	/// set a.
	/// </summary>
	private List<IValueNode> SelectEntries(ExifTagSets a)
	{
		List<IValueNode> list = new List<IValueNode>();
		if (!EnumHelper2.ContainsFlags(tagSets, a))
		{
			return list;
		}
		foreach (IValueNode item in entries)
		{
			if (HasContent(item) && dtl.apdd(item.__n4c577b45445fb408588eafe5()) == a)
			{
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Null values, empty strings for Ascii and empty arrays count as no content; any other
	/// non-null value counts as content.
	/// </summary>
	private static bool HasContent(IValueNode a)
	{
		object obj = a.GetValue14();
		if (obj == null)
		{
			return false;
		}
		if (a.GetParent() == DataType.Ascii)
		{
			return ((string)obj).Length > 0;
		}
		Array array = obj as Array;
		if (array == null || array.Length > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Size is a 2-byte count, 12 bytes per entry, each value larger than 4 bytes and a 4-byte
	/// link. For example, three entries with one 10-byte value give 2 + 36 + 10 + 4 = 52. An empty
	/// list takes no space.
	/// </summary>
	private uint GetDirectorySize(IList<IValueNode> a)
	{
		if (a.Count == 0)
		{
			return 0u;
		}
		uint num = 2u;
		foreach (IValueNode item in a)
		{
			uint num2 = CalculateValueSize(item);
			num += 12u;
			if (num2 > 4)
			{
				num += num2;
			}
		}
		num += 4u;
		return num;
	}

	/// <summary>
	/// Multiplies the element count by the factor chg.aevb returns for the entry's data type.
	/// </summary>
	internal static uint CalculateValueSize(IValueNode a)
	{
		return GetValueByteCount(a) * chg.aevb(a.GetParent());
	}

	/// <summary>
	/// Uses the same branch order as WriteEntryValue: special tag, then fft, then Ascii, then
	/// array, then a single value. A change to one must be matched in the other, or the count field
	/// and the reserved space will not match the bytes written.
	/// </summary>
	internal static uint GetValueByteCount(IValueNode a)
	{
		object obj = a.GetValue14();
		if (bxy.acur((ArrayInput)(ushort)a.__n4c577b45445fb408588eafe5()))
		{
			return (uint)bxy.cffw.GetByteCount((string)obj);
		}
		if (obj is fft)
		{
			fft value = (fft)obj;
			return bku.zwu(value);
		}
		if (a.GetParent() == DataType.Ascii)
		{
			// The extra byte is the zero terminator that WriteValue appends to Ascii strings.
			return (uint)(brw.cffj.GetByteCount((string)obj) + 1);
		}
		Array array = obj as Array;
		if (array != null)
		{
			return (uint)array.Length;
		}
		return 1u;
	}

	private static int WriteArray(IValueNode a, Span<byte> b, int c)
	{
		int num = c;
		foreach (object item in (Array)a.GetValue14())
		{
			num = WriteValue(a.GetParent(), item, b, num);
		}
		return num;
	}

	/// <summary>
	/// Walks the list in the same order as WriteDirectory. For each value larger than 4 bytes, it
	/// writes the current position minus base a into the next recorded slot and then writes the
	/// value there. It returns d unchanged when no slot was recorded.
	/// </summary>
	private int WriteDeferredValues(uint a, List<IValueNode> b, Span<byte> c, int d)
	{
		if (offsetPositions.Count == 0)
		{
			return d;
		}
		int num = d;
		int num2 = 0;
		foreach (IValueNode item in b)
		{
			if (CalculateValueSize(item) > 4)
			{
				WriteUInt32((uint)((long)num - (long)(ulong)a), c, offsetPositions[num2++]);
				num = WriteEntryValue(item, c, num);
			}
		}
		return num;
	}

	/// <summary>
	/// Writes the entry count, then 12 bytes per entry: tag, data type, element count, and either
	/// the value or a slot reserved for an offset.
	/// </summary>
	private int WriteDirectory(List<IValueNode> a, Span<byte> b, int c)
	{
		offsetPositions = new List<int>();
		int num = WriteUInt16((ushort)a.Count, b, c);
		if (a.Count == 0)
		{
			return num;
		}
		foreach (IValueNode item in a)
		{
			num = WriteUInt16((ushort)item.__n4c577b45445fb408588eafe5(), b, num);
			num = WriteUInt16((ushort)item.GetParent(), b, num);
			num = WriteUInt32(GetValueByteCount(item), b, num);
			if (CalculateValueSize(item) > 4)
			{
				offsetPositions.Add(num);
			}
			else
			{
				// A small value goes into the slot itself and the cursor still moves a full 4
				// bytes. Unused slot bytes stay zero from the freshly allocated array.
				WriteEntryValue(item, b, num);
			}
			num += 4;
		}
		// The link after the entries is always 0; Build reaches the Exif and GPS directories
		// through pointer entries instead.
		num = WriteUInt32(0u, b, num);
		return num;
	}

	private static void WriteRational(Span<byte> a, in Plane b)
	{
		BinaryPrimitives.WriteUInt32LittleEndian(a.Slice(0, 4), b.alju());
		BinaryPrimitives.WriteUInt32LittleEndian(a.Slice(4, 4), b.aljv());
	}

	private static void WriteSignedRational(Span<byte> a, in dsm b)
	{
		BinaryPrimitives.WriteInt32LittleEndian(a.Slice(0, 4), b.aoxd());
		BinaryPrimitives.WriteInt32LittleEndian(a.Slice(4, 4), b.aoxe());
	}

	/// <summary>
	/// Writes one element of the given data type in little-endian order and returns the next index.
	/// Ascii adds a zero terminator. Short and Long accept either IntegerValue or the raw unsigned
	/// type. Rationals take 8 bytes, alju or aoxd first. Any other type throws
	/// NotSupportedException.
	/// </summary>
	private static int WriteValue(DataType a, object b, Span<byte> c, int d)
	{
		switch (a)
		{
		case DataType.Ascii:
			d = WriteBytes(brw.cffj.GetBytes((string)b), c, d);
			c[d] = 0;
			return d + 1;
		case DataType.Byte:
		case DataType.Undefined:
			c[d] = (byte)b;
			return d + 1;
		case DataType.DoubleFloat:
			return WriteDouble((double)b, c, d);
		case DataType.Short:
			if (b is IntegerValue)
			{
				IntegerValue shortValue = (IntegerValue)b;
				return WriteUInt16((ushort)shortValue, c, d);
			}
			return WriteUInt16((ushort)b, c, d);
		case DataType.Long:
			if (b is IntegerValue)
			{
				IntegerValue longValue = (IntegerValue)b;
				return WriteUInt32((uint)longValue, c, d);
			}
			return WriteUInt32((uint)b, c, d);
		case DataType.Long8:
			return WriteUInt64((ulong)b, c, d);
		case DataType.SignedLong8:
			return WriteInt64((long)b, c, d);
		case DataType.Rational:
		{
			Span<byte> span4 = c.Slice(d, 8);
			Plane rational = (Plane)b;
			WriteRational(span4, in rational);
			return d + 8;
		}
		case DataType.SignedByte:
			c[d] = (byte)(sbyte)b;
			return d + 1;
		case DataType.SignedLong:
			return WriteInt32((int)b, c, d);
		case DataType.SignedShort:
			return WriteInt16((short)b, c, d);
		case DataType.SignedRational:
		{
			Span<byte> span3 = c.Slice(d, 8);
			dsm signedRational = (dsm)b;
			WriteSignedRational(span3, in signedRational);
			return d + 8;
		}
		case DataType.SingleFloat:
			return WriteSingle((float)b, c, d);
		default:
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Special-tag strings and fft values use their own encoders and return the index after the
	/// bytes they report. Array-flagged entries write each element in turn.
	/// </summary>
	internal static int WriteEntryValue(IValueNode a, Span<byte> b, int c)
	{
		object obj = a.GetValue14();
		if (bxy.acur((ArrayInput)(ushort)a.__n4c577b45445fb408588eafe5()))
		{
			return c + bxy.acus((string)obj, b.Slice(c));
		}
		if (obj is fft)
		{
			fft value = (fft)obj;
			return c + bku.zwv(value, b.Slice(c));
		}
		if (a.__n9e1a3e61a1dadea239fd5389())
		{
			return WriteArray(a, b, c);
		}
		return WriteValue(a.GetParent(), obj, b, c);
	}
}
