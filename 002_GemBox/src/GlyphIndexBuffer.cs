using System.Diagnostics;

/// <summary>
/// Represents a buffer of 16-bit values.
/// </summary>
internal struct GlyphIndexBuffer {

	/// <summary>
	/// Null in default(GlyphIndexBuffer); copies of the struct share one array.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ushort[] Values;
}
