/// <summary>
/// Byte-sized hint with two values; None is zero and so the default.
/// </summary>
internal enum LineBreakHint : global::System.Byte {
  None = 0,

  UnsafeToBreak = 1
}
