using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class DoubleBits
{
  public DoubleBits()
  {
  }

  /// <summary>
  /// The mask keeps bits 52 to 62. This is the biased exponent, 0 to 2047, with no sign or bias
  /// removed. Example: the bits of 1.0 give 1023.
  /// </summary>
  public static int GetExponent(long bits) => (int) ((bits & 9218868437227405312L) >> 52);
}
