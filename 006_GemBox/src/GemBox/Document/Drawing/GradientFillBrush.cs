using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document.Drawing
{
	/// <summary>
	/// Brush that fills with a colour gradient. The gradient is described by a type, an angle, fill
	/// and tile rectangles, and an ordered collection of stops.
	/// </summary>
	public sealed class GradientFillBrush : Brush
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PartData? part;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private GradientFillType gradientType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double angle;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool scaled;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RelativeRectangle fillRectangle;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private RelativeRectangle tileRectangle;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool rotateWithShape = true;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private GradientStopCollection stops = new GradientStopCollection();

		internal GradientFillBrush()
			: base(BrushKind.GradientFill)
		{
		}

		internal PartData? GetPart() => part;

		internal void SetPart(PartData? value) => part = value;

		/// <summary>
		/// Gets or sets the type of gradient fill.
		/// </summary>
		public GradientFillType GradientType
		{
			get => gradientType;
			set => gradientType = value;
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the gradient fill rotates with the filled shape.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the gradient fill rotates with the filled shape; otherwise, <see langword="false"/>.
		/// The default value is <see langword="true"/>.
		/// </value>
		public bool RotateWithShape
		{
			get => rotateWithShape;
			set => rotateWithShape = value;
		}

		/// <summary>
		/// Gets or sets the angle of linear gradient measured in degrees clockwise from the positive x-axis to the gradient line's vector.
		/// </summary>
		/// <value>
		/// The angle of linear gradient. The default value is <c>0</c>.
		/// </value>
		public double Angle
		{
			get => angle;
			set => angle = value;
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the gradient will proportionally scale the gradient stops in terms of the angle.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the gradient will proportionally scale the gradient stops in terms of the angle; otherwise, <see langword="false"/>.
		/// The default value is <see langword="false"/>.
		/// </value>
		public bool Scaled
		{
			get => scaled;
			set => scaled = value;
		}

		/// <summary>
		/// Gets the brush gradient stop collection.
		/// </summary>
		public GradientStopCollection Stops => stops;
		/// <summary>
		/// Private, so Stops returns the same collection for the brush's whole lifetime. Only
		/// CloneBrush replaces it, and only on the clone.
		/// </summary>
		private void SetStops(GradientStopCollection value) => stops = value;

		/// <summary>
		/// Gets or sets a <see cref="RelativeRectangle"/> structure that defines the
		/// fill boundary of a bitmap or gradient fill.
		/// </summary>
		/// <remarks>
		/// A fill boundary is a region bounded by a rectangle on which, with both the
		/// <see cref="TileRectangle"/> property set to its default value and the
		/// <see cref="GradientType"/> property set to <see cref="GradientFillType.Rectangular"/>,
		/// a <see cref="Border"/>, <see cref="Shape"/>, or <see cref="TableCell"/>
		/// object with this <see langword="GradientFillBrush"/> object applied appears centered.
		/// </remarks>
		public RelativeRectangle FillRectangle
		{
			get => fillRectangle;
			set => fillRectangle = value;
		}

		/// <summary>
		/// Gets or sets a <see cref="RelativeRectangle"/> structure that defines a rendered tile
		/// of a bitmap or gradient fill.
		/// </summary>
		/// <remarks>
		/// A tile rectangle is a divider of the portion of a document position behind
		/// a <see cref="Border"/>, <see cref="Shape"/>, or <see cref="TableCell"/> object that
		/// is covered by a bitmap or gradient fill.
		/// </remarks>
		public RelativeRectangle TileRectangle
		{
			get => tileRectangle;
			set => tileRectangle = value;
		}

		internal override Brush CloneBrush()
		{
			// MemberwiseClone copies the stops reference, so the clone is given its own
			// collection. Without this, adding a stop to either brush would change both. The same
			// stops are then added in their original order.
			var clone = (GradientFillBrush) MemberwiseClone();
			clone.SetStops(new GradientStopCollection());
			foreach (var stop in Stops)
				clone.Stops.Add(stop);
			// Cleared so the clone does not carry the source brush's cached value.
			clone.SetCache(null);
			return clone;
		}
	}
}
