/*
 * Holds a fixed binary header record: a packed value struct whose field order is its byte layout,
 * readable only through getters. ReadFrom reinterprets the leading bytes of a span as this struct
 * and returns a copy. WriteTo stores the struct's bytes at the start of a span. Neither method
 * converts byte order, so multi-byte fields use the machine's native order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Pack = 1 removes padding, so each field starts right after the previous one, such as the short
/// keyBits directly after cipherType. Reordering or resizing fields changes how existing bytes are
/// read. The total size depends on the underlying type of ImageDataKind.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct FileHeader {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte majorVersion;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte minorVersion;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ImageDataKind cipherType;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly short keyBits;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly short hashId;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte providerType;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly short saltSize;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly short verifierSize;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly short blockSize;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly short paddingSize;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte flagsLow;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte flagsHigh;
	
	/// <summary>
	/// Assigns every field as given, with no range or consistency checks.
	/// </summary>
	public FileHeader(byte majorVersion, byte minorVersion, ImageDataKind cipherType, short keyBits,
	           short hashId, byte providerType, short saltSize, short verifierSize,
	           short blockSize, short paddingSize, byte flagsLow, byte flagsHigh) {
		this.majorVersion = majorVersion;
		this.minorVersion = minorVersion;
		this.cipherType = cipherType;
		this.keyBits = keyBits;
		this.hashId = hashId;
		this.providerType = providerType;
		this.saltSize = saltSize;
		this.verifierSize = verifierSize;
		this.blockSize = blockSize;
		this.paddingSize = paddingSize;
		this.flagsLow = flagsLow;
		this.flagsHigh = flagsHigh;
	}

	public byte GetMajorVersion() {
		return majorVersion;
	}

	public byte GetMinorVersion() {
		return minorVersion;
	}

	public ImageDataKind GetCipherType() {
		return cipherType;
	}

	public short GetKeyBits() {
		return keyBits;
	}

	public short GetHashId() {
		return hashId;
	}

	public byte GetProviderType() {
		return providerType;
	}

	public short GetSaltSize() {
		return saltSize;
	}

	public short GetVerifierSize() {
		return verifierSize;
	}

	public short GetBlockSize() {
		return blockSize;
	}

	public short GetPaddingSize() {
		return paddingSize;
	}

	public byte GetFlagsLow() {
		return flagsLow;
	}

	public byte GetFlagsHigh() {
		return flagsHigh;
	}
	
	
	/// <summary>
	/// If the span is shorter than the struct, MemoryMarshal.Cast yields an empty span and indexing
	/// [0] throws IndexOutOfRangeException. The result is a copy, so later changes to the span do
	/// not affect it.
	/// </summary>
	public static FileHeader ReadFrom(System.Span<byte> span) {
		return MemoryMarshal.Cast<byte, FileHeader>(span)[0];
	}

	/// <summary>
	/// The span must be at least as long as the struct, because Unsafe.As stores the whole struct
	/// at the span's first byte without checking the length.
	/// </summary>
	public void WriteTo(System.Span<byte> span) {
		Unsafe.As<byte, FileHeader>(ref MemoryMarshal.GetReference(span)) = this;
	}
}
