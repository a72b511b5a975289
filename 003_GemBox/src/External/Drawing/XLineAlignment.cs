#pragma warning disable

namespace External.Drawing
{
	/// <summary>
	/// Specifies the alignment of a Pen object in relation to the theoretical, zero-width line.
	/// </summary>
	internal enum XLineAlignment
	{
		/// <summary>
		/// Specifies that the pen is aligned in the center of the theoretical, zero-width line.
		/// </summary>
		Near,

		/// <summary>
		/// Specifies that the pen is aligned on the left side of the theoretical, zero-width line.
		/// </summary>
		Center,

		/// <summary>
		/// Specifies that the pen is aligned on the right side of the theoretical, zero-width line.
		/// </summary>
		Far,

		/// <summary>
		/// Specifies that the pen is aligned on the base line of an 1D object.
		/// </summary>
		BaseLine,
	}
}
