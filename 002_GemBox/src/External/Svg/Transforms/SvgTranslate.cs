namespace External.Svg.Transforms
{
	using System.Globalization;
	using System.Numerics;
	using External.Svg;

	/// <summary>
	/// Represents a Translate transform.
	/// </summary>
	internal sealed class SvgTranslate : SvgTransform
	{
		/// <summary>
		/// Creates a new translate transform.
		/// </summary>
		/// <param name="x">The horizontal distance.</param>
		/// <param name="y">The vertical distance.</param>
		public SvgTranslate(float x, float y)
		{
			X = x;
			Y = y;
		}

		/// <summary>
		/// Creates a new translate transform.
		/// </summary>
		/// <param name="x">The horizontal distance.</param>
		public SvgTranslate(float x)
			: this(x, 0)
		{
		}

		/// <summary>
		/// Gets or sets the horizontal distance.
		/// </summary>
		public float X { get; set; }
		/// <summary>
		/// Gets or sets the vertical distance.
		/// </summary>
		public float Y { get; set; }

		/// <summary>
		/// Gets the translation matrix.
		/// </summary>
		public override Matrix3x2 Matrix => Matrix3x2.CreateTranslation(X, Y);

		/// <summary>
		/// Generates the SVG string for this transform.
		/// </summary>
		/// <returns>A string containing the SVG representation of the object.</returns>
		public override string WriteToString()
		{
			// Both values are always written, so "translate(5)" comes back as "translate(5,0)".
			// Invariant culture keeps commas out of the numbers.
			return string.Format(CultureInfo.InvariantCulture, "translate({0},{1})", X, Y);
		}

		public override object Clone()
		{
			// The copy shares no state with this transform; later changes to X or Y on either one
			// don't affect the other.
			return new SvgTranslate(X, Y);
		}
	}
}
