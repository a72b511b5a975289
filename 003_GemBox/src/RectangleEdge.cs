/// <summary>
/// Four edges numbered 0 to 3, matching RectangleSide number for number.
/// </summary>
internal enum RectangleEdge : global::System.Int32 {
  Left = 0,

  Top = 1,

  Right = 2,

  Bottom = 3
}
