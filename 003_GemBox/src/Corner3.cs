/// <summary>Quadrant of anchor cell.</summary>
internal enum Corner3 : byte
{
	/// <summary>One cell attached object. Bottom right corner attached.</summary>
	LowerRight,
	/// <summary>One cell attached object. Top right corner attached.</summary>
	UpperRight,
	/// <summary>One cell attached object. Bottom left corner attached.</summary>
	LowerLeft,
	/// <summary>One cell attached object. Top left corner attached.</summary>
	UpperLeft
}
