/*
 * Runs the signature validator first and only then passes the fixed value 47 to the setter.
 */
using System;

namespace GemBox.Licensing;

internal static class HashFactorCSetter
{
  public static void SetHashFactor(Action<int> setter, Action signatureValidator)
  {
    signatureValidator();

    var hashFactorC = 47;

    setter(hashFactorC);
  }
}
