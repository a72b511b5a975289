/*
 * Reads typed values from a seekable stream that is laid out as sections of fixed-size entries.
 * Every multi-byte number is decoded in the byte order set through SetBigEndian, so that flag must
 * be set before the first count is read. ReadSection reads a 16-bit entry count and
 * ReadCompressedSection a 64-bit one, and each hands its entries to ReadSectionEntry or
 * ReadCompressedEntry. ResolveEntry seeks to an entry's data, converts it with ReadValue and
 * passes it to AddObject. AddObject either records the entry in the caller's visited list or
 * queues its value as an offset for ReadPendingSections.
 */
using System;

internal abstract partial class BinaryStreamReaderBase {
	private readonly MemoryPoolBase memoryPool;
	private readonly System.IO.Stream dataStream;
	private System.Collections.Generic.List<EnumType> objects;
	private System.Collections.Generic.List<ulong> pendingOffsets;
	private uint primaryValue;
	private uint secondaryValue;
	private bool isBigEndian;

	/// <summary>
	/// Tuples in the shape ResolveEntry takes: Item1 is the offset it seeks to, Item2 the field
	/// type given to ReadValue, Item3 a number compared with 1, and Item4 the object given to
	/// AddObject.
	/// </summary>
	private readonly System.Collections.Generic.List<(ulong, TiffFieldType2, ulong, BaseValue)> entries = new System.Collections.Generic.List<(ulong, TiffFieldType2, ulong, BaseValue)>();
	/// <summary>
	/// Scratch buffers, one per width, reused by the ReadUInt methods; each read overwrites the
	/// previous contents of that width.
	/// </summary>
	private readonly byte[] buffer8 = new byte[8];
	private readonly byte[] buffer4 = new byte[4];
	private readonly byte[] buffer2 = new byte[2];

	protected BinaryStreamReaderBase(System.IO.Stream dataStream, MemoryPoolBase memoryPool) {
		// A null stream fails at once, while memoryPool is stored without a check.
		this.dataStream = dataStream ?? throw new System.ArgumentNullException(ResourceStrings.ResolveString(1898411660));
		this.memoryPool = memoryPool;
	}

	/// <summary>
	/// Returns an empty array until AddObjectType has created the list, so callers get no null.
	/// </summary>
	public System.Collections.Generic.IReadOnlyList<EnumType> Objects => objects ?? System.Array.Empty<EnumType>();

	public uint GetPrimaryValue() {
		return primaryValue;
	}

	protected void SetPrimaryValue(uint value) {
		primaryValue = value;
	}

	public uint GetSecondaryValue() {
		return secondaryValue;
	}

	protected void SetSecondaryValue(uint value) {
		secondaryValue = value;
	}

	public bool IsBigEndian() {
		return isBigEndian;
	}

	protected void SetBigEndian(bool value) {
		isBigEndian = value;
	}

	public System.Collections.Generic.List<(ulong, TiffFieldType2, ulong, BaseValue)> Entries => entries;

// Methods.
	protected void ReadSection(System.Collections.Generic.List<Cloneable> visitedObjectsSet, uint offset) {
		// An offset past the end ends reading silently. An offset equal to Length passes, but
		// ReadUInt16 then returns 0, so no entries are read.
		if (offset > dataStream.Length) {
			return;
		}

		Seek(offset);

		var count = ReadUInt16();

		// One stack buffer is shared by every entry of this section instead of being allocated per
		// entry.
		System.Span<byte> numberBytes = stackalloc byte[4];

		for (int i = 0; i < count; ++i) {
			ReadSectionEntry(visitedObjectsSet, numberBytes);
		}
	}

	protected void ReadPendingSections(System.Collections.Generic.List<Cloneable> visitedObjectsSet) {
		if (pendingOffsets != null) {
			// Each queued offset is read with the same visited list, so entries already recorded
			// there are skipped by AddObject.
			foreach (var item in pendingOffsets) {
				ReadSection(visitedObjectsSet, (uint)item);
			}
		}
	}

	protected void ReadCompressedSection(System.Collections.Generic.List<Cloneable> visitedObjectsSet, ulong offset) {
		Seek(offset);

		var objectCount = ReadUInt64();

		System.Span<byte> numberBytes = stackalloc byte[8];

		for (ulong i = 0; i < objectCount; ++i) {
			// The count comes from the data, so the loop also stops once the position reaches the
			// end instead of calling ReadCompressedEntry on exhausted input.
			if (dataStream.Position >= dataStream.Length) {
				break;
			}

			ReadCompressedEntry(visitedObjectsSet, numberBytes);
		}
	}

	protected void ResolveEntry(System.Collections.Generic.IList<Cloneable> visitedObjectsSet, (ulong, TiffFieldType2, ulong, BaseValue) item, System.Span<byte> bytes) {
		// The length of bytes decides how many bytes are read; if fewer remain, TryRead fails and
		// nothing is added.
		Seek(item.Item1);

		if (TryRead(bytes)) {
			var value = ReadValue(item.Item2, bytes, item.Item3 > 1 || item.Item4.__nc6b44d7570e39bf8d7aa8e89());
			AddObject(visitedObjectsSet, item.Item4, value);
		}
	}

	private static TDataType[] ReadArray<TDataType>(TiffFieldType2 dataType, System.ReadOnlySpan<byte> bytes, SpanConverter<TDataType> bytesToTDataType) {
		// Leftover bytes are dropped: 10 bytes of a 4-byte type give 2 elements and ignore the
		// last 2.
		int numberSize = (int)TiffTypeInfo.GetElementSize(dataType);

		int count = bytes.Length / numberSize;
		var numbers = new TDataType[count];

		for (int i = 0; i < count; ++i) {
			var numberBytes = bytes.Slice(i * numberSize, numberSize);
			numbers.SetValue(bytesToTDataType(numberBytes), i);
		}

		return numbers;
	}

	private static string ReadText(System.Text.Encoding encoding, System.ReadOnlySpan<byte> bytes) {
		// Text ends at the first zero byte, so bytes 41 42 00 43 decode only the first two; with
		// no zero byte the whole span is used.
		int count = bytes.IndexOf((byte)0);
		if (count > -1) {
			bytes = bytes.Slice(0, count);
		}

		return encoding.GetString(bytes);
	}

	private byte ReadByteValue(System.ReadOnlySpan<byte> bytes) {
		return bytes[0];
	}

	// Methods (helpers).
	private void AddObject(System.Collections.Generic.IList<Cloneable> visitedObjectsSet, Cloneable index, object offset) {
		if (!index.__nd91df3609ff2dd862b7ffe2c(offset)) {
			return;
		}

		// Do not add objects that are already in set.
		foreach (var indexWasAdded in visitedObjectsSet) {
			if (ReferenceEquals(indexWasAdded, index)) {
				return;
			}
		}

		// These two kinds are not recorded as visited; their value is queued as a section offset
		// instead.
		if (index.__n61057d721ddac5909dc123e9() == EnumType.kme()) {
			AddPendingOffset(offset);
			return;
		}

		if (index.__n61057d721ddac5909dc123e9() == EnumType.kmf()) {
			AddPendingOffset(offset);
			return;
		}

		visitedObjectsSet.Add(index);
	}

	private void AddObjectType(EnumType type) {
		(objects ?? (objects = new System.Collections.Generic.List<EnumType>())).Add(type);
	}

	/// <summary>
	/// Convert.ToUInt64 needs a numeric value, and a negative one throws OverflowException. The
	/// list is created on first use.
	/// </summary>
	private void AddPendingOffset(object offset) {
		(pendingOffsets ?? (pendingOffsets = new System.Collections.Generic.List<ulong>())).Add(System.Convert.ToUInt64(offset));
	}

	private void Seek(ulong offset) {
		dataStream.Seek((long)offset, System.IO.SeekOrigin.Begin);
	}

	/// <summary>
	/// The remaining length is checked before reading, so a request past the end returns false
	/// without moving the position. It also returns false if Read delivers fewer bytes than asked.
	/// </summary>
	private bool TryRead(System.Span<byte> bytes) {
		var bytesCount = bytes.Length;
		if (dataStream.Length - dataStream.Position < bytesCount) {
			return false;
		}

		return dataStream.Read(bytes) == bytesCount;
	}

	// Return values.
	protected ulong ReadUInt64() {
		// A short stream gives 0, which callers cannot tell apart from a stored zero.
		if (!TryRead(buffer8)) {
			return 0;
		}

		return ToUInt64(buffer8);
	}

	protected uint ReadUInt32() {
		if (!TryRead(buffer4)) {
			return 0;
		}

		return ToUInt32(buffer4);
	}

	protected ushort ReadUInt16() {
		if (!TryRead(buffer2)) {
			return 0;
		}

		return ToUInt16(buffer2);
	}

	// Return values (helpers).
	private long ToInt64(System.ReadOnlySpan<byte> bytes) {
		// Each To helper returns 0 or default for a span that is too short, and it reads in the
		// order from IsBigEndian.
		if (bytes.Length < 8) {
			return 0;
		}

		return IsBigEndian() ? System.Buffers.Binary.BinaryPrimitives.ReadInt64BigEndian(bytes) : System.Buffers.Binary.BinaryPrimitives.ReadInt64LittleEndian(bytes);
	}

	private ulong ToUInt64(System.ReadOnlySpan<byte> bytes) {
		if (bytes.Length < 8) {
			return 0;
		}

		return IsBigEndian() ? System.Buffers.Binary.BinaryPrimitives.ReadUInt64BigEndian(bytes) : System.Buffers.Binary.BinaryPrimitives.ReadUInt64LittleEndian(bytes);
	}

	private double ToDouble(System.ReadOnlySpan<byte> bytes) {
		if (bytes.Length < 8) {
			return 0;
		}
		var doubleLong = IsBigEndian() ? System.Buffers.Binary.BinaryPrimitives.ReadInt64BigEndian(bytes) : System.Buffers.Binary.BinaryPrimitives.ReadInt64LittleEndian(bytes);

		// The bits are reinterpreted, not converted: big-endian 3F F0 00 00 00 00 00 00 gives 1.0.
		return System.Runtime.CompilerServices.Unsafe.As<long, double>(ref doubleLong);
	}

	private uint ToUInt32(System.ReadOnlySpan<byte> bytes) {
		if (bytes.Length < 4) {
			return 0;
		}

		return IsBigEndian() ? System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(bytes) : System.Buffers.Binary.BinaryPrimitives.ReadUInt32LittleEndian(bytes);
	}

	private ushort ToUInt16(System.ReadOnlySpan<byte> bytes) {
		if (bytes.Length < 2) {
			return 0;
		}

		return IsBigEndian() ? System.Buffers.Binary.BinaryPrimitives.ReadUInt16BigEndian(bytes) : System.Buffers.Binary.BinaryPrimitives.ReadUInt16LittleEndian(bytes);
	}

	private float ToSingle(System.ReadOnlySpan<byte> bytes) {
		if (bytes.Length < 4) {
			return 0;
		}
		var doubleInteger = IsBigEndian() ? System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(bytes) : System.Buffers.Binary.BinaryPrimitives.ReadInt32LittleEndian(bytes);

		return System.Runtime.CompilerServices.Unsafe.As<int, float>(ref doubleInteger);
	}

	private ObjectId ToObjectId(System.ReadOnlySpan<byte> bytes) {
		if (bytes.Length < 8) {
			return default;
		}

		// Little-endian 01 00 00 00 02 00 00 00 gives 1 as the first argument and 2 as the second.
		uint numerator = ToUInt32(bytes.Slice(0, 4));
		uint denominator = ToUInt32(bytes.Slice(4, 4));

		return new ObjectId(numerator, denominator, false);
	}

	private sbyte ToSByte(System.ReadOnlySpan<byte> bytes) {
		// This helper has no length check, unlike the others, so an empty span throws.
		return (sbyte)bytes[0];
	}

	private int ToInt32(System.ReadOnlySpan<byte> bytes) {
		if (bytes.Length < 4) {
			return 0;
		}

		return IsBigEndian() ? System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(bytes) : System.Buffers.Binary.BinaryPrimitives.ReadInt32LittleEndian(bytes);
	}

	private Fraction ToFraction(System.ReadOnlySpan<byte> bytes) {
		if (bytes.Length < 8) {
			return default;
		}

		// Both halves are signed here, so big-endian FF FF FF FF gives -1.
		int numerator = ToInt32(bytes.Slice(0, 4));
		int denominator = ToInt32(bytes.Slice(4, 4));

		return new Fraction(numerator, denominator, false);
	}

	private short ToInt16(System.ReadOnlySpan<byte> bytes) {
		if (bytes.Length < 2) {
			return 0;
		}

		return IsBigEndian() ? System.Buffers.Binary.BinaryPrimitives.ReadInt16BigEndian(bytes) : System.Buffers.Binary.BinaryPrimitives.ReadInt16LittleEndian(bytes);
	}

	/// <summary>
	/// A custom delegate is needed because ReadOnlySpan is a ref struct and cannot be a type
	/// argument of Func.
	/// </summary>
	private delegate TResult SpanConverter<TResult>(System.ReadOnlySpan<byte> bytes);
}
