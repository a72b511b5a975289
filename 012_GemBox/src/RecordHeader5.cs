using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable enable

/// <summary>
/// Pack = 1 makes the record 14 bytes; ReadFrom needs at least that many.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct RecordHeader5 {
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly short id;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly int position;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly int size;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly short rank;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 private readonly short version;
 public RecordHeader5(short id, int position, int size, short rank, short version) {
  this.id = id;
  this.position = position;
  this.size = size;
  this.rank = rank;
  this.version = version;
 }

 public short GetId() {
  return id;
 }

 public int GetPosition() {
  return position;
 }

 public int GetSize() {
  return size;
 }

 public short GetRank() {
  return rank;
 }

 public short GetVersion() {
  return version;
 }

 public static RecordHeader5 ReadFrom(Span<byte> source) {
  return MemoryMarshal.Cast<byte, RecordHeader5>(source)[0];
 }
}
