using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable enable

/// <summary>
/// Pack = 1 makes the record 9 bytes in machine byte order.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct BlockHeader2 {
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly ushort width;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly ushort height;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly ushort offsetX;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly ushort offsetY;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly byte flags;
 public BlockHeader2(ushort width, ushort height, ushort offsetX, ushort offsetY, byte flags) {
  this.width = width;
  this.height = height;
  this.offsetX = offsetX;
  this.offsetY = offsetY;
  this.flags = flags;
 }

 public ushort GetWidth() {
  return width;
 }

 public ushort GetHeight() {
  return height;
 }

 public ushort GetOffsetX() {
  return offsetX;
 }

 public ushort GetOffsetY() {
  return offsetY;
 }

 public byte GetFlags() {
  return flags;
 }

 public bool IsCompressed() {
  return (GetFlags() & 128) >> 7 == 1;
 }

 public int GetBlockSize() {
  // The low three flag bits give the size: code 0 gives 2 and code 7 gives 256.
  return 2 << (GetFlags() & 7);
 }

 public bool HasAlpha() {
  return (GetFlags() & 64) >> 6 == 1;
 }

 /// <summary>
 /// Destination needs at least 10 bytes: the marker byte 44 followed by the 9 packed bytes.
 /// </summary>
 public void WriteTo(Span<byte> destination) {
  destination[0] = 44;
  Unsafe.As<byte, BlockHeader2>(ref MemoryMarshal.GetReference(destination.Slice(1))) = this;
 }

 /// <summary>
 /// Source must start after the marker byte and hold at least 9 bytes, otherwise indexing the cast
 /// span throws.
 /// </summary>
 public static BlockHeader2 ReadFrom(ReadOnlySpan<byte> source) {
  return MemoryMarshal.Cast<byte, BlockHeader2>(source)[0];
 }

 public static byte BuildFlags(bool isCompressed, bool hasAlpha, bool hasExtra, int sizeCode) {
  byte result = 0;
  if (isCompressed) {
   result |= 128;
  }
  if (hasAlpha) {
   result |= 64;
  }
  if (hasExtra) {
   result |= 32;
  }
  // SizeCode is ORed in unmasked, so only 0..7 stays out of the flag bits.
  result |= (byte)sizeCode;
  return result;
 }
}
