/// <summary>
/// Seven kinds numbered 1 to 6 and 8; no member is zero, so default is unnamed.
/// </summary>
internal enum StreamFilterKind : global::System.Int32 {
  AHx = 1,

  A85 = 2,

  LZW = 3,

  Fl = 4,

  RL = 5,

  CCF = 6,

  DCT = 8
}
