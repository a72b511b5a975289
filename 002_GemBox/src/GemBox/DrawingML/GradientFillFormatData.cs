/*
 * Holds the settings of a gradient fill in nullable fields so that an unset value stays distinct
 * from a set one: flip, rotate-with-shape, gradient style, stops, angle, scaling, and fill and
 * tile rectangles. Every property setter goes through PdfObjectExtensions2.Assign. FillDataType is
 * fixed at Gradient. Equals and GetHashCode cover the same eight fields. The stops collection is
 * the only field handed to the freeze and clone overrides.
 */
using System;
using System.Diagnostics;
using GemBox.Drawing;

namespace GemBox.DrawingML
{
	internal sealed partial class GradientFillFormatData : FillStyleBase, IEquatable<GradientFillFormatData?>
	{
		/// <summary>
		/// Getter and setter delegates for six of the properties; Flip and Stops have none. Each
		/// one calls the public property, so Assign still runs on writes.
		/// </summary>
		public static readonly Func<GradientFillFormatData, GradientStyle?> GradientTypeGet = x => x.GradientType;
		public static readonly Action<GradientFillFormatData, GradientStyle?> GradientTypeSet = (x, v) => x.GradientType = v;
		public static readonly Func<GradientFillFormatData, bool?> RotateWithShapeGet = x => x.RotateWithShape;
		public static readonly Action<GradientFillFormatData, bool?> RotateWithShapeSet = (x, v) => x.RotateWithShape = v;
		public static readonly Func<GradientFillFormatData, double?> AngleGet = x => x.Angle;
		public static readonly Action<GradientFillFormatData, double?> AngleSet = (x, v) => x.Angle = v;
		public static readonly Func<GradientFillFormatData, bool?> ScaledGet = x => x.Scaled;
		public static readonly Action<GradientFillFormatData, bool?> ScaledSet = (x, v) => x.Scaled = v;
		public static readonly Func<GradientFillFormatData, DoubleQuad?> FillRectangleGet = x => x.FillRectangle;
		public static readonly Action<GradientFillFormatData, DoubleQuad?> FillRectangleSet = (x, v) => x.FillRectangle = v;
		public static readonly Func<GradientFillFormatData, DoubleQuad?> TileRectangleGet = x => x.TileRectangle;
		public static readonly Action<GradientFillFormatData, DoubleQuad?> TileRectangleSet = (x, v) => x.TileRectangle = v;

		/// <summary>
		/// The backing fields are hidden from the debugger, so its view shows the properties only.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FlipMode? flip;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? rotateWithShape;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private GradientStyle? gradientType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? angle;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? scaled;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DoubleQuad? fillRectangle;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DoubleQuad? tileRectangle;

		/// <summary>
		/// Constant Gradient. GetHashCode mixes it in first.
		/// </summary>
		public override FillKind FillDataType => FillKind.Gradient;

		public FlipMode? Flip
		{
			get => this.flip;
			set => PdfObjectExtensions2.Assign(this, ref this.flip, value);
		}

		public bool? RotateWithShape
		{
			get => this.rotateWithShape;
			set => PdfObjectExtensions2.Assign(this, ref this.rotateWithShape, value);
		}

		public DashCollection<WeightedValue>? Stops
		{
			get => this.stops;
			set => PdfObjectExtensions2.Assign(this, ref this.stops, value);
		}

		public GradientStyle? GradientType
		{
			get => this.gradientType;
			set => PdfObjectExtensions2.Assign(this, ref this.gradientType, value);
		}

		public double? Angle
		{
			get => this.angle;
			set => PdfObjectExtensions2.Assign(this, ref this.angle, value);
		}

		public bool? Scaled
		{
			get => this.scaled;
			set => PdfObjectExtensions2.Assign(this, ref this.scaled, value);
		}

		public DoubleQuad? FillRectangle
		{
			get => this.fillRectangle;
			set => PdfObjectExtensions2.Assign(this, ref this.fillRectangle, value);
		}

		public DoubleQuad? TileRectangle
		{
			get => this.tileRectangle;
			set => PdfObjectExtensions2.Assign(this, ref this.tileRectangle, value);
		}

		/// <summary>
		/// Any FillStyleBase that is not a GradientFillFormatData compares unequal, and so does
		/// null.
		/// </summary>
		public override bool Equals(FillStyleBase? other) => other is GradientFillFormatData other2 && Equals(other2);

		/// <summary>
		/// Reads the backing fields directly. Stops goes through EqualityExtensions.EqualsSafe, and
		/// Angle uses exact double ==, so 45.0 and 45.0000001 differ. An unset value never equals a
		/// set one.
		/// </summary>
		public bool Equals(GradientFillFormatData? other) => ReferenceEquals(this, other)
			|| other is not null
			&& this.flip == other.flip
			&& this.rotateWithShape == other.rotateWithShape
			&& this.gradientType == other.gradientType
			&& EqualityExtensions.EqualsSafe(this.stops, other.stops)
			&& this.angle == other.angle
			&& this.scaled == other.scaled
			&& this.fillRectangle == other.fillRectangle
			&& this.tileRectangle == other.tileRectangle;

		/// <summary>
		/// Hashes the same eight fields that Equals compares. The stops hash comes from
		/// GetSafeHashCode, which pairs with EqualsSafe in Equals.
		/// </summary>
		public override int GetHashCode()
		{
			var hc = new HashCode();
			hc.Add((int) FillDataType);
			hc.Add(this.flip);
			hc.Add(this.rotateWithShape);
			hc.Add(this.gradientType);
			hc.Add(EqualityExtensions.GetSafeHashCode(this.stops));
			hc.Add(this.angle);
			hc.Add(this.scaled);
			hc.Add(this.fillRectangle);
			hc.Add(this.tileRectangle);
			return hc.ToHashCode();
		}

		/// <summary>
		/// Only stops is passed to FreezeReference here.
		/// </summary>
		protected override void FreezeMutableFields(object? context)
		{
			FreezeReference(ref this.stops, context);
		}

		/// <summary>
		/// Mirrors FreezeMutableFields, so the same field is both frozen and cloned. A new
		/// reference field needs a line in both overrides.
		/// </summary>
		protected override void CloneMutableFields()
		{
			CloneReference(ref this.stops);
		}
	}
}
