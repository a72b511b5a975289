#pragma warning disable

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GemBox.Collections;

internal readonly struct TextSegment
{
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly Int32 start;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly Int32 end;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly Boolean isInclusive;

  /// <summary>
  /// isInclusive defaults to false. Start and end are stored exactly as given, with no ordering
  /// check.
  /// </summary>
  public TextSegment(Int32 start, Int32 end, Boolean isInclusive = false)
  {
    this.start = start;
    this.end = end;
    this.isInclusive = isInclusive;
  }

  public Int32 GetStart()
  {
    return this.start;
  }

  public Int32 GetEnd()
  {
    return this.end;
  }

  public Boolean IsInclusive()
  {
    return this.isInclusive;
  }


}
