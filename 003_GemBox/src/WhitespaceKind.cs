/*
 * Whitespace kinds as separate bits, so Space, NewLine and Blank can be combined.
 */
using System;

[Flags]
internal enum WhitespaceKind
{
  None = 0,
  Space = 1,
  NewLine = 2,
  Blank = 4,
}
