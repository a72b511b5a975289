/// <summary>
/// Contract returning an ExportTarget, an IPackagePart, and an optional double that may be null.
/// </summary>
internal interface PictureContentData {
  ExportTarget MeasureText();

  IPackagePart GetBounds();

  global::System.Nullable<global::System.Double> GetScale();
}
