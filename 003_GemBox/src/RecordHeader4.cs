/*
 * Defines a five-byte packed header holding a version, a flag byte, a 16-bit payload length and a
 * checksum. It is copied to and from raw byte spans by reinterpreting memory in declaration order.
 * In the flag byte, bits 2 to 4 carry the chunk kind and bits 0 and 1 carry two single flags. Pack
 * builds this byte, and GetKind and IsLastChunk read it back.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct RecordHeader4 : IStreamReader {
	public RecordHeader4(byte flags, ushort payloadLength, byte checksum) {
		// Every header built through this constructor has version 4.
		version = 4;
		this.flags = flags;
		this.payloadLength = payloadLength;
		this.checksum = checksum;
	}

	public byte GetVersion() {
		return version;
	}

	public byte GetFlags() {
		return flags;
	}

	public ushort GetPayloadLength() {
		return payloadLength;
	}

	public byte GetChecksum() {
		return checksum;
	}
	
	public ChunkKind GetKind() {
		// Masks bits 2 to 4 and shifts them down. For example, flags 0b00001101 give kind 3, and
		// IsLastChunk returns true.
		return (ChunkKind) ((GetFlags() & 0b00011100) >> 2);
	}

	public bool IsLastChunk() {
		return (GetFlags() & 0x1) == 0x1;
	}

	byte IStreamReader.ReadByte() {
		return 0xF9;
	}

	int IStreamReader.ReadInt32() {
		return 0x0005;
	}

	public int ReadInto(Span<byte> destination) {
		// Writes the header's bytes over the start of destination without a bounds check, so
		// destination needs at least five bytes. The call then returns 5, the value ReadInt32
		// produces.
		Unsafe.As<byte, RecordHeader4>(ref MemoryMarshal.GetReference(destination)) = this;
		return ((IStreamReader) this).ReadInt32();
	}
	
	public static RecordHeader4 Read(ReadOnlySpan<byte> source) {
		// Cast yields source.Length / 5 headers, so a source shorter than five bytes leaves the
		// span empty and [0] throws.
		return MemoryMarshal.Cast<byte, RecordHeader4>(source)[0];
	}

	public static byte Pack(
			ChunkKind kind, bool secondFlag, bool firstFlag) {
		byte result = 0;

		// Places the kind in bits 2 and up, where GetKind reads it. For example, kind 3 with only
		// firstFlag set packs to 0b00001101.
		result |= (byte) ((byte) kind << 2);

		if (secondFlag)
			result |= 2;

		if (firstFlag)
			result |= 1;

		return result;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte version;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte flags;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort payloadLength;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte checksum;
}
