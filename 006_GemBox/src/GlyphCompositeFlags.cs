/// <summary>
/// TrueType composite glyph component flags as single-bit values; MoreComponents set means another
/// component record follows.
/// </summary>
internal enum GlyphCompositeFlags : ushort
{
	Args1And2AreWords = 1,
	ArgsAreXYValues = 2,
	RoundXYToGrid = 4,
	WeHaveAScale = 8,
	Reserved = 16,
	MoreComponents = 32,
	WeHaveXAndYScale = 64,
	WeHaveATwoByTwo = 128,
	WeHaveInstructions = 256,
	UseMyMetrics = 512,
	OverlapCompound = 1024,
	ScaledComponentOffset = 2048,
	UnscaledComponentOffset = 4096
}
