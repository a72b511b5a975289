using System;

internal sealed class TiffFormatDetector : FormatDetector2 {
  public TiffFormatDetector() {}
  public int HeaderSize() => 8;

  /// <summary>
  /// Returns the shared DefaultFactory catalog on a match and null otherwise, so callers must check
  /// for null.
  /// </summary>
  public ICatalog ParseSpan(ReadOnlySpan<byte> data) => this.IsTiff(data) ? DefaultFactory.GetInstance() : null;

  /// <summary>
  /// Inputs shorter than eight bytes never match. Accepted headers are 'II' (73, 73) followed by
  /// 42, 0, or by 43, 0, 8, 0, 0, 0; and 'MM' (77, 77) followed by 0, 42, or by 0, 43, 0, 8, 0, 0.
  /// </summary>
  private bool IsTiff(ReadOnlySpan<byte> data)
  {
    if (data.Length >= this.HeaderSize())
    {
      switch (data[0])
      {
        case 73:
          if (data[1] == 73)
          {
            if (data[2] == 42 && data[3] == 0)
              return true;
            if (data[2] == 43 && data[3] == 0 && data[4] == 8 && data[5] == 0 && data[6] == 0 && data[7] == 0)
              return true;
            break;
          }
          break;
        case 77:
          if (data[1] == 77)
          {
            if (data[2] == 0 && data[3] == 42)
              return true;
            if (data[2] == 0 && data[3] == 43 && data[4] == 0 && data[5] == 8 && data[6] == 0 && data[7] == 0)
              return true;
            break;
          }
          break;
      }
    }
    return false;
  }
}
