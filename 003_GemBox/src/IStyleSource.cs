/// <summary>
/// Builds on IHolder of StyleOverrides and IAnnotationHolder, adding two lock queries, accessors
/// returning holders of IntOrStringValue, CellAlignment, CharacterFormat, ProtectionFormat and
/// NullableBoolPair, a border provider, and ApplyStyle taking overrides with CellPartFlags.
/// </summary>
internal interface IStyleSource : IHolder<StyleOverrides>, IAnnotationHolder {
  bool IsWindowsLocked();

  bool IsStructureLocked();

  IHolder<IntOrStringValue> Names();

  IHolder<CellAlignment> ExternalLinks();

  IHolder<CharacterFormat> DefinedNames();

  IBorderProvider Borders();

  IHolder<ProtectionFormat> Tables();

  IHolder<NullableBoolPair> BoolPairs();

  void ApplyStyle(StyleOverrides p1, CellPartFlags p2);
}
