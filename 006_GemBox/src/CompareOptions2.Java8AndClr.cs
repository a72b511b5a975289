/// <summary>
/// Holds two comparison settings: a FillMode2 source-content value and a BooleanOperation
/// comparison mode that starts as Difference. Each has a get/set pair, and Clone copies both into a
/// new instance.
/// </summary>
internal sealed class CompareOptions2 : CopyableValue<CompareOptions2> {
  private FillMode2 sourceContent;
  
  private BooleanOperation comparisonMode = BooleanOperation.Difference;
  
  public CompareOptions2()
      : base() {}

  /// <summary>
  /// Copy constructor reached only through Clone; it overwrites both fields with the other
  /// instance's values.
  /// </summary>
  private CompareOptions2(CompareOptions2 other)
      : this() {
    this.sourceContent = other.sourceContent;
    this.comparisonMode = other.comparisonMode;
  }
  
  public BooleanOperation GetComparisonMode() {
    return comparisonMode;
  }
  
  public void SetComparisonMode(BooleanOperation value) {
    comparisonMode = value;
  }
  
  public FillMode2 GetSourceContent() {
    return sourceContent;
  }
  
  public void SetSourceContent(FillMode2 value) {
    sourceContent = value;
  }
  
  public CompareOptions2 Clone() {
    return new CompareOptions2(this);
  }
}
