/*
 * Describes a gradient cell fill as a gradient type, an angle, four edge positions and a read-only
 * list of color stops. ShadingStyle matches these values against preset combinations, and Set
 * writes a preset back from a style and two colors. Color1 and Color2 read the first two stops and
 * rebuild the stop list in the shape of the current preset. Equality and hashing cover all seven
 * fields, which lets equal fills be matched as one value.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace GemBox.Spreadsheet.Styles;

internal sealed class GradientFillData : ItemFillData
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private GradientType gradientType;

	/// <summary>
	/// Angle of a linear gradient, compared exactly against 0, 45, 90, 135, 180, 225, 270 and 315
	/// when a preset is recognised.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double degree;

	/// <summary>
	/// Left, right, top and bottom are path gradient positions; the presets use only 0, 0.5 and 1.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double left;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double right;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double top;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double bottom;

	/// <summary>
	/// Null means no stops at all, which ShadingStyle reports as Complex.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<GradientStopData>? stops;

	public GradientFillData()
    {
    }

	/// <summary>
	/// The copy shares the source's stop collection, which is read-only; the scalar fields are
	/// copied.
	/// </summary>
	private GradientFillData(GradientFillData source)
	{
		this.gradientType = source.gradientType;
		this.degree = source.degree;
		this.left = source.left;
		this.right = source.right;
		this.top = source.top;
		this.bottom = source.bottom;
		this.stops = source.stops;
	}

	public override ItemFillType FillType => ItemFillType.Gradient;

	public GradientType GradientType
	{
		get => this.gradientType;
		set => this.SetValue(ref this.gradientType, value);
	}

	public double Degree
	{
		get => this.degree;
		set => this.SetValue(ref this.degree, value);
	}

	public double Left
	{
		get => this.left;
		set => this.SetValue(ref this.left, value);
	}

	public double Right
	{
		get => this.right;
		set => this.SetValue(ref this.right, value);
	}

	public double Top
	{
		get => this.top;
		set => this.SetValue(ref this.top, value);
	}

	public double Bottom
	{
		get => this.bottom;
		set => this.SetValue(ref this.bottom, value);
	}

	public ReadOnlyCollection<GradientStopData>? Stops
	{
		get => this.stops;
		set => this.SetValue(ref this.stops, value!);
	}

	public GradientShadingStyle ShadingStyle
	{
		// A preset is recognised only from exact values. Two stops at 0 and 1 map by angle
		// (linear) or by edges (path); three stops at 0, 0.5 and 1 whose outer colors are equal
		// map only for linear. Every other shape, including 0 or 1 stop, gives Complex.
		get
		{
			if (this.stops == null)
				return GradientShadingStyle.Complex;

			// 2 stops.
			if (this.stops.Count == 2)
			{
				// 2 stops at 0.0 and 1.0.
				if (this.stops[0].Position == 0 && this.stops[1].Position == 1)
				{
					// For example, two stops at 0 and 1 with degree 45 give DiagonalUpHigh, while
					// degree 30 gives Complex.
					if (this.gradientType == GradientType.Linear)
					{
						if (this.degree == 90)
							return GradientShadingStyle.HorizontalHigh;
						else if (this.degree == 270)
							return GradientShadingStyle.HorizontalLow;
						else if (this.degree == 0)
							return GradientShadingStyle.VerticalLow;
						else if (this.degree == 180)
							return GradientShadingStyle.VerticalHigh;
						else if (this.degree == 45)
							return GradientShadingStyle.DiagonalUpHigh;
						else if (this.degree == 225)
							return GradientShadingStyle.DiagonalUpLow;
						else if (this.degree == 135)
							return GradientShadingStyle.DiagonalDownHigh;
						else if (this.degree == 315)
							return GradientShadingStyle.DiagonalDownLow;
						else
							return GradientShadingStyle.Complex;
					}
					else
					{
						// All four edges at 0 give FromTopLeftCorner; left and right at 1 with top
						// and bottom at 0 give FromTopRightCorner; mixed values such as left 0.5
						// and right 1 give Complex.
						if (this.left == 0 && this.right == 0 && this.top == 0 && this.bottom == 0)
							return GradientShadingStyle.FromTopLeftCorner;
						else if (this.left == 1 && this.right == 1 && this.top == 0 && this.bottom == 0)
							return GradientShadingStyle.FromTopRightCorner;
						else if (this.left == 0 && this.right == 0 && this.top == 1 && this.bottom == 1)
							return GradientShadingStyle.FromBottomLeftCorner;
						else if (this.left == 1 && this.right == 1 && this.top == 1 && this.bottom == 1)
							return GradientShadingStyle.FromBottomRightCorner;
						else if (this.left == 0.5 && this.right == 0.5 && this.top == 0.5 && this.bottom == 0.5)
							return GradientShadingStyle.FromCenter;
						else
							return GradientShadingStyle.Complex;
					}
				}
			}
			// 3 stops.
			else if (this.stops.Count == 3)
			{
				// 3 stops at 0.0, 0.5 and 1.0.
				if (this.stops[0].Position == 0 && this.stops[1].Position == 0.5 && this.stops[2].Position == 1)
				{
					// Color at 0.0 must be equal to color at 1.0.
					if (this.stops[0].Color == this.stops[2].Color)
					{
						// The three-stop presets exist only for linear gradients; a path gradient
						// with this stop layout is Complex.
						if (this.gradientType == GradientType.Linear)
						{
							if (this.degree == 90)
								return GradientShadingStyle.Horizontal;
							else if (this.degree == 0)
								return GradientShadingStyle.Vertical;
							else if (this.degree == 45)
								return GradientShadingStyle.DiagonalUp;
							else if (this.degree == 135)
								return GradientShadingStyle.DiagonalDown;
							else
								return GradientShadingStyle.Complex;
						}
						else
							return GradientShadingStyle.Complex;
					}
				}
			}

			return GradientShadingStyle.Complex;
		}
		// The new style is rebuilt from the current colors. Switching a HorizontalHigh fill with
		// colors A and B to Horizontal gives the stops A, B, A.
		set => this.Set(value, this.Color1, this.Color2);
	}

	public ColorData? Color1
	{
		// Reads the first stop, or ColorData.Empty when there is no stop.
		get => this.stops is { Count: > 0 } ? this.stops[0].Color : ColorData.Empty;
		set
		{
			// The three-stop presets put this color at both ends. Any other shape, including
			// Complex, is rebuilt as two stops at 0 and 1, so a Complex fill with stops at 0, 0.3
			// and 1 loses its middle stop and keeps only this color and the second stop's color.
			switch (this.ShadingStyle)
			{
				case GradientShadingStyle.Horizontal:
				case GradientShadingStyle.Vertical:
				case GradientShadingStyle.DiagonalUp:
				case GradientShadingStyle.DiagonalDown:
					this.Stops = Array.AsReadOnly(new GradientStopData[]
						{
							new GradientStopData(0, value!),
							new GradientStopData(0.5, this.Color2!),
							new GradientStopData(1, value!),
						});
					break;

				default:
					this.Stops = Array.AsReadOnly(new GradientStopData[]
						{
							new GradientStopData(0, value!),
							new GradientStopData(1, this.Color2!),
						});
					break;
			}
		}
	}

	public ColorData? Color2
	{
		// With three stops this is the middle stop, which is where the setter below writes it for
		// the three-stop presets.
		get => this.stops is { Count: > 1 } ? this.stops[1].Color : ColorData.Empty;
		set
		{
			switch (this.ShadingStyle)
			{
				case GradientShadingStyle.Horizontal:
				case GradientShadingStyle.Vertical:
				case GradientShadingStyle.DiagonalUp:
				case GradientShadingStyle.DiagonalDown:
					this.Stops = Array.AsReadOnly(new GradientStopData[]
						{
							new GradientStopData(0, this.Color1!),
							new GradientStopData(0.5, value!),
							new GradientStopData(1, this.Color1!),
						});
					break;

				default:
					this.Stops = Array.AsReadOnly(new GradientStopData[]
						{
							new GradientStopData(0, this.Color1!),
							new GradientStopData(1, value!),
						});
					break;
			}
		}
	}

	/// <summary>
	/// Each case sets the type, the degree and all four edges, so no earlier value is left over.
	/// Linear presets reset the edges to 0 and path presets reset the degree to 0, which is what
	/// ShadingStyle needs to recognise them again. For example, Set(FromCenter, A, B) gives a path
	/// gradient with every edge at 0.5 and stops A at 0 and B at 1, and ShadingStyle then returns
	/// FromCenter. VerticalLow and Vertical both use degree 0 and differ only in the number of
	/// stops.
	/// </summary>
	public void Set(GradientShadingStyle shadingStyle, ColorData? color1, ColorData? color2)
	{
		GradientStopData[]? stops = null;

		switch (shadingStyle)
		{
			case GradientShadingStyle.HorizontalHigh:
				this.GradientType = GradientType.Linear;
				this.degree = 90;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
			case GradientShadingStyle.HorizontalLow:
				this.GradientType = GradientType.Linear;
				this.degree = 270;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
			case GradientShadingStyle.Horizontal:
				this.GradientType = GradientType.Linear;
				this.degree = 90;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(0.5, color2),
					new GradientStopData(1, color1)
				};
				break;
			case GradientShadingStyle.VerticalLow:
				this.GradientType = GradientType.Linear;
				this.degree = 0;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
			case GradientShadingStyle.VerticalHigh:
				this.GradientType = GradientType.Linear;
				this.degree = 180;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
			case GradientShadingStyle.Vertical:
				this.GradientType = GradientType.Linear;
				this.degree = 0;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(0.5, color2),
					new GradientStopData(1, color1)
				};
				break;
			case GradientShadingStyle.DiagonalUpHigh:
				this.GradientType = GradientType.Linear;
				this.degree = 45;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
			case GradientShadingStyle.DiagonalUpLow:
				this.GradientType = GradientType.Linear;
				this.degree = 225;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
			case GradientShadingStyle.DiagonalUp:
				this.GradientType = GradientType.Linear;
				this.degree = 45;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(0.5, color2),
					new GradientStopData(1, color1)
				};
				break;
			case GradientShadingStyle.DiagonalDownHigh:
				this.GradientType = GradientType.Linear;
				this.degree = 135;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
			case GradientShadingStyle.DiagonalDownLow:
				this.GradientType = GradientType.Linear;
				this.degree = 315;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
			case GradientShadingStyle.DiagonalDown:
				this.GradientType = GradientType.Linear;
				this.degree = 135;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(0.5, color2),
					new GradientStopData(1, color1)
				};
				break;
			case GradientShadingStyle.FromTopLeftCorner:
				this.GradientType = GradientType.Path;
				this.degree = 0;
				this.left = 0;
				this.right = 0;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
			case GradientShadingStyle.FromTopRightCorner:
				this.GradientType = GradientType.Path;
				this.degree = 0;
				this.left = 1;
				this.right = 1;
				this.top = 0;
				this.bottom = 0;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
			case GradientShadingStyle.FromBottomLeftCorner:
				this.GradientType = GradientType.Path;
				this.degree = 0;
				this.left = 0;
				this.right = 0;
				this.top = 1;
				this.bottom = 1;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
			case GradientShadingStyle.FromBottomRightCorner:
				this.GradientType = GradientType.Path;
				this.degree = 0;
				this.left = 1;
				this.right = 1;
				this.top = 1;
				this.bottom = 1;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
			case GradientShadingStyle.FromCenter:
				this.GradientType = GradientType.Path;
				this.degree = 0;
				this.left = 0.5;
				this.right = 0.5;
				this.top = 0.5;
				this.bottom = 0.5;
				stops = new[]
				{
					new GradientStopData(0, color1),
					new GradientStopData(1, color2)
				};
				break;
		}

		// A style with no case, such as Complex, leaves the stops and every other field unchanged.
		if (stops != null)
			this.stops = Array.AsReadOnly(stops);
	}

	public override ItemFillData Clone() => new GradientFillData(this);

	/// <summary>
	/// A fill of any other subclass becomes null through the cast and is never equal.
	/// </summary>
	protected override bool StructuralEquals(ItemFillData? other)
	{
		return this.StructuralEquals(other as GradientFillData);
	}

	private bool StructuralEquals(GradientFillData? other)
	{
		if (other is null)
			return false;

		// The doubles are compared exactly, so 0.5 and 0.50000001 count as different edges.
		return this.gradientType == other.gradientType &&
			this.degree == other.degree &&
			this.left == other.left &&
			this.right == other.right &&
			this.top == other.top &&
			this.bottom == other.bottom &&
			RuntimeHelper.SequenceEqual(this.stops, other.stops);
	}

	/// <summary>
	/// Each stop is added in order, so the same stops in a different order usually hash
	/// differently, just as they compare unequal; null stops add nothing.
	/// </summary>
	protected override void AddHashCodes(ref HashCode hashCode)
	{
		hashCode.Add(this.gradientType.GetHashCode());
		hashCode.Add(this.degree.GetHashCode());
		hashCode.Add(this.left.GetHashCode());
		hashCode.Add(this.right.GetHashCode());
		hashCode.Add(this.top.GetHashCode());
		hashCode.Add(this.bottom.GetHashCode());

		if (this.stops is not null)
			foreach (var gradientStop in this.stops)
				hashCode.Add(gradientStop.GetHashCode());
	}

	/// <summary>
	/// Adds the derived ShadingStyle and colors alongside the raw fields.
	/// </summary>
	public override string ToString()
	{
		return RuntimeHelper.ToString(new object?[]
		{
			"ShadingStyle", this.ShadingStyle,
			"Color1", this.Color1,
			"Color2", this.Color2,
			"GradientType", this.gradientType,
			"Degree", this.degree,
			"Left", this.left,
			"Right", this.right,
			"Top", this.top,
			"Bottom", this.bottom,
			"Stops", this.stops
		});
	}
}
