using System;
using System.Diagnostics;

namespace GemBox.Pdf.Content.Patterns
{
	/// <summary>
	/// Represents a color for the color ramp of a shading pattern.
	/// </summary>
	public readonly struct PdfShadingColor : IEquatable<PdfShadingColor>
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfShadingColor"/> struct.
		/// </summary>
		/// <param name="color">The color.</param>
		/// <param name="offset">The color ramp offset.</param>
		public PdfShadingColor(PdfColor color, double offset)
		{
			// The offset is stored as given, with no range or order check, so whoever builds the
			// ramp must keep each offset between 0 and 1 and increasing from stop to stop.
			this.color = color;
			this.offset = offset;
		}

		#endregion

        #region Properties

        /// <summary>
        /// Gets the color for the color ramp of a shading pattern.
        /// </summary>
        public PdfColor Color
			=> this.color;

		/// <summary>
		/// Gets the color ramp offset. It must be in an increasing order and within range from 0 (<c>0%</c>) to 1 (<c>100%</c>).
		/// </summary>
		public double Offset
			=> this.offset;

		#endregion

		#region Methods

		/// <summary>
		/// See <see cref="PdfObject.ToString"/> documentation for more details about <see cref="PdfShadingColor"/> formatting.
		/// </summary>
		public override string ToString()
			=> string.Format(null, "{{ Color = {0}, Offset = {1} }}", this.color, this.offset);

		/// <inheritdoc/>
        public bool Equals (PdfShadingColor other)
			=> this.offset == other.offset && this.color == other.color;

		/// <inheritdoc/>
		public override bool Equals(object obj)
			=> obj is PdfShadingColor color && this.Equals(color);

        /// <inheritdoc/>
        public override int GetHashCode()
            => HashCode.Combine(this.color.GetHashCode(), this.offset.GetHashCode());

		/// <inheritdoc/>
		public static bool operator == (PdfShadingColor first, PdfShadingColor second)
			=> first.Equals(second);

		/// <inheritdoc/>
		public static bool operator != (PdfShadingColor first, PdfShadingColor second)
			=> !(first == second);

		#endregion

		#region Instance fields

		/// <summary>
		/// Hidden from the debugger because the Color and Offset properties already show the same
		/// values, so each would otherwise appear twice.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
#pragma warning disable IDE0044, IDE0051
		private readonly PdfColor color;
		/// <summary>
		/// Equality compares this field with double ==, so 0.0 and -0.0 count as equal, and a NaN
		/// offset makes a stop unequal even to itself.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double offset;
#pragma warning restore IDE0044, IDE0051

		#endregion
	}
}
