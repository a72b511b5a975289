/*
 * Flag bits 1, 2, 4, 8 and 16, each a single bit, so values can be OR-combined; stored as a byte.
 */
using System;

[Flags]
internal enum AlignmentMode : byte
{
  Bit1 = 1,
  Bit2 = 2,
  Bit4 = 4,
  Bit8 = 8,
  Bit16 = 16, // 0x10
}
