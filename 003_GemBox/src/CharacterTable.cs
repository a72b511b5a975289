/// <summary>
/// Five named values stored as 16-bit unsigned numbers, numbered 0 through 4, with Unicode as
/// default.
/// </summary>
internal enum CharacterTable : global::System.UInt16 {
  Unicode = 0,

  Macintosh = 1,

  ISO = 2,

  Windows = 3,

  Custom = 4
}
