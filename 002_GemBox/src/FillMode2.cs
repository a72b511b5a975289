/// <summary>
/// Fill style that carries no data of its own and is identified solely by a FillKind, with shared
/// instances for the None and Group kinds. Equality holds only between FillMode2 instances of the
/// same kind. The hash is the kind's integer value, so equal instances hash alike.
/// </summary>
internal sealed class FillMode2 : FillStyleBase
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly FillKind kind;
  private FillMode2(FillKind kind)
  {
    this.kind = kind;
    this.Initialize(null);
  }
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  public static readonly FillStyleBase NoneInstance = new FillMode2(FillKind.None);
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  public static readonly FillStyleBase GroupInstance = new FillMode2(FillKind.Group);
  public override FillKind FillDataType
  {
    get
    {
      return this.kind;
    }
  }
  public override bool Equals(FillStyleBase other)
  {
    FillMode2 mode = other as FillMode2;
    return mode != null && this.kind == mode.kind;
  }
  public override int GetHashCode()
  {
    return (int) this.kind;
  }
}
