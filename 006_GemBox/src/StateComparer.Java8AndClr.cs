/// <summary>
/// Reads, writes and compares an on/off state held by the host's styles, passing it around as
/// BoolFlag operands.
/// </summary>
internal sealed class StateComparer : ComparerBase {
  public StateComparer()
      : base() {}

  [System.Runtime.CompilerServices.SpecialName]
  public PdfKeyDescriptor DefaultKey() {
    return DefaultValueSource.KeyDescriptor;
  }
  
  /// <summary>
  /// When the source has no flag value, the default of its type is set on the item instead.
  /// </summary>
  public void ApplyFlag(CacheItem item, DefaultValueSource source) {
    ColorFactory.SetFlag(item, source.GetFlag().GetValueOrDefault(), true);
  }
  
  public Operand ReadState(ServiceHost host) {
    if (!host.GetStyles().IsEnabled()) {
      return BoolFlag.GetFalse();
    } else {
      return BoolFlag.GetTrue();
    }
  }
  
  /// <summary>
  /// Casting through object throws InvalidCastException when the operand is not a BoolFlag; the
  /// same holds for AreEqual and ComputeHashCode.
  /// </summary>
  public void WriteState(ServiceHost host, Operand value) {
    host.GetStyles().SetEnabled(((BoolFlag) (object) value).GetFlagValue());
  }
  
  public bool AreEqual(Operand left, Operand right) {
    return ((BoolFlag) (object) left).GetFlagValue() == ((BoolFlag) (object) right).GetFlagValue();
  }
  
  public int ComputeHashCode(Operand value) {
    return ((BoolFlag) (object) value).GetHashCode();
  }
}
