/// <summary>
/// Four sides numbered 0 to 3, matching RectangleEdge number for number.
/// </summary>
internal enum RectangleSide : global::System.Int32 {
  Left = 0,

  Top = 1,

  Right = 2,

  Bottom = 3
}
