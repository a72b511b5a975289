/// <summary>
/// Specifies how pixels outside the boundary of a texture map are filled in when
/// a brush is used.
/// </summary>
internal enum EdgeMode {

	/// <summary>
	/// Pixels outside the boundary of a texture map are set to (0, 0, 0, 0).
	/// </summary>
	Pad,

	/// <summary>
	/// Pixels outside the boundary of a texture map are set to a mirror image of the
	/// texture map.
	/// </summary>
	Reflect,

	/// <summary>
	/// Pixels outside the boundary of a texture map are set to wrap images of the texture
	/// map.
	/// </summary>
	Repeat
}
