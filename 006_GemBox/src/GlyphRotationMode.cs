internal enum GlyphRotationMode : uint
{
	/// <summary>
	/// The base type is uint; Unknown is 0, so an unset value reads as Unknown.
	/// </summary>
	Unknown,
	Degree0To45Or45To0,
	Degree0ToDOrDTo0
}
