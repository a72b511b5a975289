using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class FitWidthView : RawPayloadRecord
{
  public FitWidthView(BinaryRecordReader reader)
    : base(reader)
  {
  }

  /// <summary>
  /// 307 is the fixed record id for this record type.
  /// </summary>
  public override int GetRecordId() => 307;
}
