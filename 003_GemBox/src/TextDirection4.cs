/// <summary>Paragraph's direction.</summary>
internal enum TextDirection4
{
	/// <summary>Direction from left to right.</summary>
	LeftToRight,
	/// <summary>Direction from right to left, for languages such as Arabic or Hebrew.</summary>
	RightToLeft
}
