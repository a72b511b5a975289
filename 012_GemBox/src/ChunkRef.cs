using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable enable

internal struct ChunkRef {
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 int offset;
 [DebuggerBrowsable(DebuggerBrowsableState.Never)]
 uint size;
 public readonly int GetOffset() {
  return offset;
 }

 public void SetOffset(int value) {
  offset = value;
 }

 public readonly uint GetSize() {
  return size;
 }

 public void SetSize(uint value) {
  size = value;
 }
}
