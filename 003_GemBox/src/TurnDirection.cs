/// <summary>
/// Three outcomes numbered 0 to 2; Collinear is zero and so the default.
/// </summary>
internal enum TurnDirection : global::System.Int32 {
  Collinear = 0,

  Clockwise = 1,

  Counterclockwise = 2
}
