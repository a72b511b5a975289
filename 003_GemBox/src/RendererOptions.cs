/// <summary>
/// Sequential values 0 to 3, not bits: Repeat or Reflect combined bitwise equals 3, which reads as
/// DontFill.
/// </summary>
internal enum RendererOptions : global::System.Int32 {
  None = 0,

  Repeat = 1,

  Reflect = 2,

  DontFill = 3
}
