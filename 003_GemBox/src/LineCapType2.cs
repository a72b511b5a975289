/// <summary>
/// Three line caps, each tied through the XEnum attribute to a short text token.
/// </summary>
internal enum LineCapType2 : global::System.Int32 {
  [global::GemBox.Xml.XEnum("sq")]
  Square = 0,

  [global::GemBox.Xml.XEnum("rnd")]
  Round = 1,

  [global::GemBox.Xml.XEnum("flat")]
  Flat = 2
}
