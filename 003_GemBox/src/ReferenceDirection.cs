/*
 * Flag set where Both (3) is Backward (1) combined with Forward (2).
 */
using System;

[Flags]
internal enum ReferenceDirection
{
  None = 0,
  Backward = 1,
  Forward = 2,
  Both = Backward | Forward, // 0x00000003
}
