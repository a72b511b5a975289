/*
 * Reads offset-addressed records from a seekable stream and decodes integers, floating-point
 * values, rationals, tile descriptors, text and arrays in the byte order held in isBigEndian.
 * Derived code sets the table count, offset and byte order through the protected setters, then
 * calls the index readers, which seek to a table, read its entry count and pass each entry on with
 * a scratch span. An element that matches its decoded value is added once to the caller's list,
 * except sub-table codes, whose values are queued as offsets for ReadPendingEntries.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal abstract partial class BinaryRecordReader {
		/// <summary>
		/// descriptors and pendingOffsets stay null until AddDescriptor or AddPendingOffset creates
		/// them on the first add.
		/// </summary>
		delegate T ValueDecoder<T>(ReadOnlySpan<byte> data); private readonly MemoryPool memoryPool; private readonly Stream stream; private List<CodeBase> descriptors; private List<ulong> pendingOffsets;
		public IReadOnlyList<CodeBase> Descriptors { get { IReadOnlyList<CodeBase> list = descriptors; return list ?? Array.Empty<CodeBase>(); } }
		/// <summary>
		/// Entries hands out the live list, so items callers add or remove change what this reader
		/// holds.
		/// </summary>
		public uint GetTableCount() => tableCount; public uint GetTableOffset() => tableOffset; public bool GetIsBigEndian() => isBigEndian; public List<(ulong, DataTypeCode, ulong, ValueObjectBase)> Entries => entries;
		private readonly byte[] buffer8 = new byte[8]; private readonly byte[] buffer4 = new byte[4];
		private readonly byte[] buffer2 = new byte[2]; private uint tableCount, tableOffset; private bool isBigEndian;
		private readonly List<(ulong, DataTypeCode, ulong, ValueObjectBase)> entries = new List<(ulong, DataTypeCode, ulong, ValueObjectBase)>();

		protected BinaryRecordReader(Stream stream, MemoryPool memoryPool) { this.stream = stream ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865156373)); this.memoryPool = memoryPool; }
		/// <summary>
		/// Every To* decoder reads the byte-order flag at call time, so SetIsBigEndian must run
		/// before values are decoded.
		/// </summary>
		protected void SetTableCount(uint value) => tableCount = value; protected void SetTableOffset(uint value) => tableOffset = value; protected void SetIsBigEndian(bool value) => isBigEndian = value;

		/// <summary>
		/// Returns at once when the offset lies past the end; the 16-bit count becomes 0 when fewer
		/// than two bytes remain, and one 4-byte span is reused for every entry.
		/// </summary>
		protected void ReadIndexedEntries(List<ElementRef> target, uint offset) { if (offset > stream.Length) return; Seek(offset);
			int count = ReadUInt16(); Span<byte> buffer = stackalloc byte[4]; for (var i = 0; i < count; i++) ReadIndexedEntry(target, buffer); }

		/// <summary>
		/// Reads each table whose offset RegisterEntry queued, narrowing each 64-bit offset to uint
		/// first.
		/// </summary>
		protected void ReadPendingEntries(List<ElementRef> target) { if (pendingOffsets != null) foreach (var offset in pendingOffsets) ReadIndexedEntries(target, (uint)offset); }

		protected void ReadLongIndexedEntries(List<ElementRef> target, ulong offset) { Seek(offset);
			// The loop also stops at end of stream, so a count larger than the remaining data ends
			// the read early.
			var count = ReadUInt64(); Span<byte> buffer = stackalloc byte[8]; for (var i = 0ul; i < count; i++) { if (stream.Position >= stream.Length) break; ReadLongIndexedEntry(target, buffer); } }

		protected void ReadEntry(IList<ElementRef> target, (ulong, DataTypeCode, ulong, ValueObjectBase) entry, Span<byte> buffer) { Seek(entry.Item1);
			// If fewer bytes remain than the span holds, the entry is dropped silently; otherwise
			// it decodes as an array when the third tuple item exceeds 1 or the element reports an
			// array value.
			if (!TryRead(buffer)) return; var value = DecodeValue(entry.Item2, buffer, entry.Item3 > 1ul || entry.Item4.IsArrayValue());
			RegisterEntry(target, entry.Item4, value); }

		/// <summary>
		/// Item count is the data length divided by the type's size, so trailing bytes are dropped:
		/// 10 bytes of 4-byte items give 2 items.
		/// </summary>
		private static TDataType[] ReadArray<TDataType>(DataTypeCode type, ReadOnlySpan<byte> data, ValueDecoder<TDataType> decoder) { var itemSize = (int)TypeSizer.GetSize(type); var count = data.Length / itemSize;
			var result = new TDataType[count];
			for (var i = 0; i < count; i++) { var item = data.Slice(i * itemSize, itemSize); result.SetValue(decoder(item), i); }
			return result; }

		/// <summary>
		/// Stops at the first zero byte, so bytes 41 42 00 43 decode only 41 42.
		/// </summary>
		private static string ReadText(Encoding encoding, ReadOnlySpan<byte> data) { var end = data.IndexOf((byte)0); if (end > -1) data = data.Slice(0, end);
			return TextDecoder.Decode(encoding, data); }

		private byte ToByte(ReadOnlySpan<byte> data) => data[0];
		/// <summary>
		/// Keeps an element only when its value matches and that same instance is not already
		/// listed; both sub-table codes queue the value as an offset instead of adding the element.
		/// </summary>
		private void RegisterEntry(IList<ElementRef> target, ElementRef element, object value) { if (!element.ValueEquals(value)) return;
			foreach (var existing in target) if (ReferenceEquals(existing, element)) return;
			if (element.GetCode() == CodeBase.GetSubTableCode()) AddPendingOffset(value);
			else if (element.GetCode() == CodeBase.GetAlternateSubTableCode()) AddPendingOffset(value); else target.Add(element); }

		private void AddDescriptor(CodeBase descriptor) => (descriptors ?? (descriptors = new List<CodeBase>())).Add(descriptor);
		private void AddPendingOffset(object offset) => (pendingOffsets ?? (pendingOffsets = new List<ulong>())).Add(Convert.ToUInt64(offset));

		private void Seek(ulong offset) => stream.Seek((long)offset, SeekOrigin.Begin);

		/// <summary>
		/// Checks the remaining length before reading, so a short stream consumes nothing, and
		/// succeeds only when the whole buffer was read.
		/// </summary>
		private bool TryRead(Span<byte> buffer) { var length = buffer.Length; if (stream.Length - stream.Position < length) return false; return StreamExtensions2.Read(stream, buffer) == length; }

		protected ulong ReadUInt64() { if (!TryRead(buffer8)) return 0; return ToUInt64(buffer8); }
		protected uint ReadUInt32() { if (!TryRead(buffer4)) return 0; return ToUInt32(buffer4); }
		protected ushort ReadUInt16() { if (!TryRead(buffer2)) return 0; return ToUInt16(buffer2); }

		/// <summary>
		/// Each decoder returns 0 when the span is shorter than its width and otherwise reads only
		/// the leading bytes.
		/// </summary>
		private long ToInt64(ReadOnlySpan<byte> data) { if (data.Length < 8) return 0; if (!GetIsBigEndian()) return BinaryPrimitives.ReadInt64LittleEndian(data); return BinaryPrimitives.ReadInt64BigEndian(data); }
		private ulong ToUInt64(ReadOnlySpan<byte> data) { if (data.Length < 8) return 0; if (!GetIsBigEndian()) return BinaryPrimitives.ReadUInt64LittleEndian(data); return BinaryPrimitives.ReadUInt64BigEndian(data); }
		private double ToDouble(ReadOnlySpan<byte> data) { if (data.Length < 8) return 0; long bits = GetIsBigEndian() ? BinaryPrimitives.ReadInt64BigEndian(data) : BinaryPrimitives.ReadInt64LittleEndian(data); return Unsafe.As<long, double>(ref bits); }
		private uint ToUInt32(ReadOnlySpan<byte> data) { if (data.Length < 4) return 0; if (!GetIsBigEndian()) return BinaryPrimitives.ReadUInt32LittleEndian(data); return BinaryPrimitives.ReadUInt32BigEndian(data); }
		private ushort ToUInt16(ReadOnlySpan<byte> data) { if (data.Length < 2) return 0; if (!GetIsBigEndian()) return BinaryPrimitives.ReadUInt16LittleEndian(data); return BinaryPrimitives.ReadUInt16BigEndian(data); }
		private float ToSingle(ReadOnlySpan<byte> data) { if (data.Length < 4) return 0; int bits = GetIsBigEndian() ? BinaryPrimitives.ReadInt32BigEndian(data) : BinaryPrimitives.ReadInt32LittleEndian(data); return Unsafe.As<int, float>(ref bits); }
		private TileDescriptor ToTileDescriptor(ReadOnlySpan<byte> data) { if (data.Length < 8) return default; var first = ToUInt32(data.Slice(0, 4)); var second = ToUInt32(data.Slice(4, 4)); return new TileDescriptor(first, second, false); }
		private sbyte ToSByte(ReadOnlySpan<byte> data) => (sbyte)data[0];
		private int ToInt32(ReadOnlySpan<byte> data) { if (data.Length < 4) return 0; if (!GetIsBigEndian()) return BinaryPrimitives.ReadInt32LittleEndian(data); return BinaryPrimitives.ReadInt32BigEndian(data); }
		/// <summary>
		/// In little-endian order, bytes 01 00 00 00 02 00 00 00 give numerator 1 and denominator
		/// 2.
		/// </summary>
		private SignedRational ToSignedRational(ReadOnlySpan<byte> data) { if (data.Length < 8) return default; var numerator = ToInt32(data.Slice(0, 4)); var denominator = ToInt32(data.Slice(4, 4)); return new SignedRational(numerator, denominator, false); }
		private short ToInt16(ReadOnlySpan<byte> data) { if (data.Length < 2) return 0; if (!GetIsBigEndian()) return BinaryPrimitives.ReadInt16LittleEndian(data); return BinaryPrimitives.ReadInt16BigEndian(data); }
	}
