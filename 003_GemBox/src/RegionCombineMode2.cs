/// <summary>
/// Five modes numbered 0 through 4; None is zero and the default.
/// </summary>
internal enum RegionCombineMode2 : global::System.Int32 {
  None = 0,

  Intersection = 1,

  Union = 2,

  Difference = 3,

  Xor = 4
}
