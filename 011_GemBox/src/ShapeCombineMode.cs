/// <summary>
/// Specifies the combine modes.
/// </summary>
internal enum ShapeCombineMode
{
	/// <summary>
	/// Specifies the combine mode "Replace".
	/// </summary>
	None = 0,
	
	/// <summary>
	/// Specifies the combine mode "Intersect".
	/// </summary>
	Intersection = 1,
	
	/// <summary>
	/// Specifies the combine mode "Union".
	/// </summary>
	Union = 2,
	
	/// <summary>
	/// Specifies the combine mode "Exclude".
	/// </summary>
	Difference = 3,
	
	/// <summary>
	/// Specifies the combine mode "XOR".
	/// </summary>
	Xor = 4
}
