/*
 * Wraps a character reader and stops after a fixed number of advances. The wrapper's secondary
 * code mirrors the inner reader's current code, and its primary code counts advances; the
 * secondary code turns -1 once the count reaches the limit.
 */
using System;

using GemBox.Email;

internal sealed class LimitedReader : DisposableBase
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private bool leaveOpen;

  /// <summary>
  /// Reference to the original filtered stream.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private DisposableBase? reader;

  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly int limit;

  public LimitedReader(DisposableBase? reader, bool leaveOpen, int limit)
  {
    if (reader == null)
      throw new ArgumentNullException("stream");
    if (limit <= 0)
      throw new ArgumentOutOfRangeException("count", "Count must be greater than 0.");
    // An inner reader already at its end, with a negative code, is rejected.
    if (reader.GetSecondaryCode() < 0)
      throw new ArgumentException("Original start rule must not match empty string.", "stream");

    SetSecondaryCode(reader.GetSecondaryCode());

    this.reader = reader;
    this.leaveOpen = leaveOpen;
    this.limit = limit;
  }

  protected override void ReleaseResources()
  {
    if (reader is not null)
    {
      if (!leaveOpen)
        reader.Dispose();
      reader = null;
    }
  }

  public override bool Advance()
  {
    if (GetSecondaryCode() >= 0)
    {
      // The inner reader ending before the count would reach the limit is treated as a truncated
      // stream; ending on the final counted advance is not.
      if (!reader!.Advance() && GetPrimaryCode() + 1 < limit)
        MimeTokens.ThrowEndOfStream();

      var count = GetPrimaryCode();
      SetPrimaryCode(count + 1);

      if (GetPrimaryCode() < limit)
      {
        SetSecondaryCode(reader.GetSecondaryCode());
        return true;
      }

      SetSecondaryCode(-1);
    }
    return false;
  }
}
