/*
 * Models the RFC 1950 zlib header: the CMF and FLG bytes, plus a big-endian 4-byte dictionary id
 * when the preset-dictionary bit is set. The properties pack and unpack the bit fields within the
 * two bytes. The public constructor builds a header for writing and completes the check bits last.
 * TryRead parses a header from a stream and can copy each consumed byte into a buffer so that
 * callers can replay it. IsValid accepts only deflate (method 8) with a window of at most 32 KB
 * and a correct checksum.
 */
using JetBrains.Annotations;
using System.Diagnostics;
using System.IO;

namespace GemBox.Compression {

internal struct ZLibHeader {
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte cmf; /* Compression method and flags */
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte flg; /* Additional flags */

	public byte CMF => this.cmf;
	public byte FLG => this.flg;
	public uint DICTID { get; set; } // Only valid if PresetDictionary is true.

	/// <summary>
	/// Keeps the two bytes exactly as read, so IsValid can verify the check bits as they arrived.
	/// </summary>
	private ZLibHeader(byte cmf, byte flg) {
		this.cmf = cmf;
		this.flg = flg;
		this.DICTID = 0;
	}

	/// <summary>
	/// The defaults are method 8 (deflate), a 32 KB window and level 2.
	/// </summary>
	public ZLibHeader(int compressionMethod = 8,
		// CINFO == 7 means 32 KB window size
		int compressionInfo = 7,
		bool presetDictionary = false,
		int compressionLevel = 2,
		uint dictid = 0) {

		this.cmf = 0;
		this.flg = 0;
		this.DICTID = dictid;
		this.CompressionMethod = compressionMethod;
		this.CompressionInfo = compressionInfo;
		this.PresetDictionary = presetDictionary;
		// Worked example for the defaults: CMF is 120 and FLG is 128 before the check bits. 120 ×
		// 256 + 128 = 30848 leaves remainder 3 mod 31, so the check bits are 28 and FLG becomes
		// 156. A remainder of 0 gives 31, which fits the 5 bits and still yields a multiple of 31.
		this.CompressionLevel = compressionLevel;

		// Check bits are calculated at the end, because it depends on other properties.
		this.CheckBits = 31 - (cmf * 256 + flg) % 31;
	}

	public int CompressionMethod {
		get => this.cmf & 15;
		// CM occupies the low 4 bits of CMF; the high nibble (CINFO) is preserved.
		private set => this.cmf = (byte)((this.cmf & 240) | value & 15);
	}

	public int CompressionInfo {
		get => (this.cmf & 240) >> 4;
		// CINFO occupies the high 4 bits of CMF; values above 15 are masked off.
		private set => this.cmf = (byte)(((value << 4) & 240) | (this.cmf & 15));
	}

	/// <summary>
	/// CINFO 7 gives 1 &lt;&lt; 15 = 32768 bytes.
	/// </summary>
	public int WindowSize => 1 << (this.CompressionInfo + 8);

	public int CheckBits {
		get => this.flg & 31;
		// FCHECK occupies the low 5 bits of FLG.
		private set => this.flg = (byte)((this.flg & 224) | value & 31);
	}

	public bool PresetDictionary {
		get => (this.flg & 32) != 0;
		// FDICT is bit 5 of FLG.
		private set => this.flg = unchecked((byte)((this.flg & 223) | (value ? 32 : 0)));
	}

	public int CompressionLevel {
		get => (this.flg & 192) >> 6;
		// FLEVEL occupies the top two bits of FLG.
		private set => this.flg = (byte)(((value << 6) & 192) | (this.flg & 63));
	}

	public bool IsValid
		=> this.CompressionMethod == 8 && this.CompressionInfo <= 7
		&& (this.cmf * 256 + this.flg) % 31 == 0; // CMF*256 + FLG is a multiple of 31

	/// <summary>
	/// bytesRead counts every byte consumed, even on failure, and buffer (if given) must hold up to
	/// 6 bytes. When the DICTID is cut short, false is returned but value still holds the parsed
	/// CMF and FLG.
	/// </summary>
	public static bool TryRead(Stream stream, byte[]? buffer, out ZLibHeader value, out int bytesRead) {
		bytesRead = 0;

		if (TryReadByte(stream, buffer, ref bytesRead, out byte cmf) && TryReadByte(stream, buffer, ref bytesRead, out byte flg)) {
			value = new ZLibHeader(cmf, flg);

			if (value.PresetDictionary) {
				// Read the 4-byte DICTID declared within the ZLIB header.
				if (TryReadByte(stream, buffer, ref bytesRead, out byte dictid0)
					&& TryReadByte(stream, buffer, ref bytesRead, out byte dictid1)
					&& TryReadByte(stream, buffer, ref bytesRead, out byte dictid2)
					&& TryReadByte(stream, buffer, ref bytesRead, out byte dictid3))

					value.DICTID = ((uint)dictid0 << 24) | ((uint)dictid1 << 16) | ((uint)dictid2 << 8) | dictid3;
				else
					return false;
			}

			return true;
		}

		value = default;
		return false;
	}

	/// <summary>
	/// A negative ReadByte result means end of stream; otherwise the byte is stored at the current
	/// bytesRead index before the count advances.
	/// </summary>
	private static bool TryReadByte(Stream stream, byte[]? buffer, ref int bytesRead, out byte value) {
		int byteValue = stream.ReadByte();

		if (byteValue < 0) {
			value = 0;
			return false;
		}

		value = (byte)byteValue;

		if (buffer != null)
			buffer[bytesRead] = value;

		bytesRead++;
		return true;
	}

	/// <summary>
	/// DICTID is written most significant byte first, and only when the preset-dictionary bit is
	/// set, mirroring TryRead.
	/// </summary>
	public void Write(Stream stream) {
		stream.WriteByte(this.cmf);
		stream.WriteByte(this.flg);

		if (this.PresetDictionary) {
			stream.WriteByte(unchecked((byte)(this.DICTID >> 24)));
			stream.WriteByte(unchecked((byte)(this.DICTID >> 16)));
			stream.WriteByte(unchecked((byte)(this.DICTID >> 8)));
			stream.WriteByte(unchecked((byte)this.DICTID));
		}
	}
}
} // GemBox.Compression
