/// <summary>
/// Six kinds numbered 0 through 5, where Gray is zero and so default.
/// </summary>
internal enum ColorSpaceKind : global::System.Int32 {
  Gray = 0,

  Indexed = 1,

  Rgb = 2,

  Cmyk = 3,

  Gradient = 4,

  Pattern = 5
}
