using System.Numerics;

namespace External.Svg 
{

	/// <summary>
	/// Bounds combines Location and Size, so all three must describe the same rectangle for one
	/// element.
	/// </summary>
	internal interface ISvgBoundable
	{
        /// <summary>
		/// Gets the location (X and Y aka left and top) of this SVG element.
		/// </summary>
		Vector2 Location { get; }

		/// <summary>
		/// Gets the size (width and height) of this SVG element.
		/// </summary>
		PageSize Size { get; }

        /// <summary>
		/// Gets the bounds (Location and Size) of this SVG element.
		/// </summary>
		Bounds3 Bounds { get; }
    }
}
