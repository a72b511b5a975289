/*
 * Describes where an image sits inside a fill area, as a viewport rect, a viewbox rect, a stretch
 * mode, an optional viewport mode and a transform. CreateViewportBrush builds one from an image, a
 * fill description and the area bounds. It first lays the image out in area units, then applies
 * the image's crop, then converts to absolute or area-relative coordinates according to mode. Any
 * case it cannot place returns the shared empty instance, which IsTransparent detects by
 * reference.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class TransformedBrush : Geometry2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly TransformedBrush empty;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontStyle4? viewportMode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PreciseRect viewport;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PreciseRect viewbox;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CoordinateMode2 stretchMode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Matrix3x2 Transform2;

	public TransformedBrush(FontStyle4? viewportMode, in PreciseRect viewport, in PreciseRect viewbox, CoordinateMode2 stretchMode, in Matrix3x2 transform)
	{
		SetViewportMode(viewportMode);
		SetViewport(viewport);
		SetViewbox(viewbox);
		SetStretchMode(stretchMode);
		Transform2 = transform;
	}

	static TransformedBrush()
	{
		// default(Matrix3x2) is the all-zero matrix, not Matrix3x2.Identity.
		empty = new TransformedBrush(null, PreciseRect.bgot, PreciseRect.bgot, default(CoordinateMode2), default(Matrix3x2));
	}

	[SpecialName]
	public override BoundsMode GetDescriptor()
	{
		return BoundsMode.Bounded;
	}

	[SpecialName]
	public override bool IsTransparent()
	{
		// Only the shared empty instance counts; another brush with equal fields does not.
		return ReferenceEquals(this, empty);
	}

	public FontStyle4? GetViewportMode()
	{
		return viewportMode;
	}

	public void SetViewportMode(FontStyle4? value)
	{
		viewportMode = value;
	}

	public PreciseRect GetViewport()
	{
		return viewport;
	}

	public void SetViewport(PreciseRect value)
	{
		viewport = value;
	}

	public PreciseRect GetViewbox()
	{
		return viewbox;
	}

	public void SetViewbox(PreciseRect value)
	{
		viewbox = value;
	}

	public CoordinateMode2 GetStretchMode()
	{
		return stretchMode;
	}

	public void SetStretchMode(CoordinateMode2 value)
	{
		stretchMode = value;
	}

	internal override Geometry2 Transform(in Matrix3x2 matrix)
	{
		PreciseRect currentViewport = GetViewport();
		PreciseRect currentViewbox = GetViewbox();
		// In System.Numerics row-vector order, the stored transform applies first and matrix after
		// it.
		Matrix3x2 combined = Transform2 * matrix;
		return new TransformedBrush(GetViewportMode(), in currentViewport, in currentViewbox, GetStretchMode(), in combined);
	}

	public override bool Equals(Geometry2 other)
	{
		return EqualsBrush(other as TransformedBrush);
	}

	public bool EqualsBrush(TransformedBrush other)
	{
		if (other != null && GetStretchMode() == other.GetStretchMode())
		{
			FontStyle4? mode = GetViewportMode();
			FontStyle4? otherMode = other.GetViewportMode();
			// The nullable modes match when both are null or both hold the same value.
			if (mode.GetValueOrDefault() == otherMode.GetValueOrDefault() & mode.HasValue == otherMode.HasValue && GetViewport() == other.GetViewport() && GetViewbox() == other.GetViewbox())
			{
				return Transform2 == other.Transform2;
			}
		}
		return false;
	}

	public override string Format(string format, IFormatProvider provider)
	{
		return string.Format(provider, ResourceStrings.ResolveString(1898191589), new object[]
		{
			GetViewportMode().ToString(),
			GetViewport().ToString(format, provider),
			GetViewbox().ToString(format, provider),
			GetStretchMode().ToString(),
			MatrixExtensions.FormatMatrix(in Transform2, format, provider)
		});
	}

	public static TransformedBrush CreateViewportBrush(ref ImageBase image, Geometry2 fill, in PreciseRect bounds, CoordinateMode2 mode, in Matrix3x2 transform)
	{
		PreciseRect area = bounds;
		if (area.IsDegenerate())
		{
			return empty;
		}

		EdgeThickness crop = image.Crop;
		PreciseRect cropRect;
		// No crop selects the unit rect. Otherwise negative edges are clamped to 0 here and
		// handled after the switch.
		if (crop == default(EdgeThickness))
		{
			cropRect = PreciseRect.Unit;
		}
		else
		{
			if (crop.ExceedsUnitPadding())
			{
				return empty;
			}
			// Example: crop left 0.1, right 0.2, top and bottom 0 gives cropRect (0.1, 0, 0.7, 1).
			cropRect = new PreciseRect(Math.Max(crop.GetLeft(), 0d), Math.Max(crop.GetTop(), 0d), 1d, 1d);
			cropRect.SetWidth(cropRect.GetWidth() - (cropRect.GetLeft() + Math.Max(crop.GetRight(), 0d)));
			cropRect.SetHeight(cropRect.GetHeight() - (cropRect.GetTop() + Math.Max(crop.GetBottom(), 0d)));
			// image is passed by ref, so the caller receives it with the crop cleared. crop still
			// holds the old value for the negative-edge step below.
			image = image.WithCrop(default(EdgeThickness));
		}

		FontStyle4? resultMode;
		PreciseRect result;
		switch (fill.GetDescriptor())
		{
			case BoundsMode.Stretched:
			{
				EdgeThickness padding = ((StretchedFill)fill).GetBrush();
				if (padding.ExceedsUnitPadding())
				{
					return empty;
				}
				resultMode = null;
				// Padding fractions inset the area: a 200 by 100 area with left and right 0.1, top
				// 0 and bottom 0.2 gives (20, 0, 160, 80).
				result = new PreciseRect(
					padding.GetLeft() * area.GetWidth(),
					padding.GetTop() * area.GetHeight(),
					(1d - (padding.GetLeft() + padding.GetRight())) * area.GetWidth(),
					(1d - (padding.GetTop() + padding.GetBottom())) * area.GetHeight());
				break;
			}
			case BoundsMode.Tiled:
			{
				TiledFill tiled = (TiledFill)fill;
				resultMode = tiled.atgd();
				if (!image.TryGetBounds(tiled.atge(), out result))
				{
					return empty;
				}
				// Leftover space times the atgf() factor positions the bounds, and atgg() is added
				// on top. Area width 200, result width 50 and factor 0.5 put X at 75 before that
				// offset.
				result.SetLocation(GeometryHelpers.CreateVector((area.GetWidth() - result.GetWidth()) * tiled.atgf().X, (area.GetHeight() - result.GetHeight()) * tiled.atgf().Y) + tiled.atgg());
				break;
			}
			case BoundsMode.Stacked:
			{
				StackedValue stacked = (StackedValue)fill;
				resultMode = FontStyle4.None;
				if (stacked.GetIsAbsolute())
				{
					// A NaN amount derives the missing size from the image's aspect ratio;
					// otherwise the amount is used directly.
					double width = stacked.HasNaNAmount() ? area.GetHeight() * image.Size.GetAspectRatio() : stacked.GetAmount();
					result = new PreciseRect(0d, 0d, width, area.GetHeight());
				}
				else
				{
					double height = stacked.HasNaNAmount() ? area.GetWidth() * image.Size.GetInverseAspectRatio() : stacked.GetAmount();
					result = new PreciseRect(0d, 0d, area.GetWidth(), height);
					// Aligns the rect to the bottom of the area: height 30 in a 100-high area
					// gives Y 70.
					result.SetY(area.GetHeight() - result.GetHeight());
				}
				break;
			}
			case BoundsMode.Bounded:
			{
				TransformedBrush source = (TransformedBrush)fill;
				if (source.IsTransparent())
				{
					return empty;
				}
				resultMode = source.GetViewportMode();
				PreciseRect reference = bounds;
				result = source.GetViewbox();
				// With the default stretch mode, the source viewbox is absolute and is shifted by
				// the bounds origin. Otherwise it is in bounds units and is scaled by the bounds
				// size.
				if (source.GetStretchMode() == default(CoordinateMode2))
				{
					result.SetX(result.GetX() - reference.GetX());
					result.SetY(result.GetY() - reference.GetY());
				}
				else
				{
					result.SetX(result.GetX() * reference.GetWidth());
					result.SetWidth(result.GetWidth() * reference.GetWidth());
					result.SetY(result.GetY() * reference.GetHeight());
					result.SetHeight(result.GetHeight() * reference.GetHeight());
				}
				double scaleX = area.GetWidth() / reference.GetWidth();
				double scaleY = area.GetHeight() / reference.GetHeight();
				result = new PreciseRect(result.GetX() * scaleX, result.GetY() * scaleY, result.GetWidth() * scaleX, result.GetHeight() * scaleY);
				break;
			}
			default:
				return empty;
		}

		// Negative crop edges widen the frame around the image. Crop left -0.25 with cropRect
		// width 1 divides width 100 by 1.25 to get 80, shifts X by 0.25 × 80 = 20, and keeps the
		// width at 80.
		if (crop.HasNegative())
		{
			double extraLeft = Math.Max(-crop.GetLeft(), 0d);
			double extraTop = Math.Max(-crop.GetTop(), 0d);
			result.SetWidth(result.GetWidth() * (1d / (extraLeft + cropRect.GetWidth() + Math.Max(-crop.GetRight(), 0d))));
			result.SetHeight(result.GetHeight() * (1d / (extraTop + cropRect.GetHeight() + Math.Max(-crop.GetBottom(), 0d))));
			result.SetX(result.GetX() + extraLeft * result.GetWidth());
			result.SetY(result.GetY() + extraTop * result.GetHeight());
			result.SetWidth(result.GetWidth() * cropRect.GetWidth());
			result.SetHeight(result.GetHeight() * cropRect.GetHeight());
		}

		// The default mode gives absolute coordinates offset by the area origin; any other mode
		// gives fractions of the area. Result (20, 0, 160, 80) in area (10, 20, 200, 100) becomes
		// (30, 20, 160, 80) or (0.1, 0, 0.8, 0.8).
		if (mode == default(CoordinateMode2))
		{
			result.SetX(result.GetX() + area.GetX());
			result.SetY(result.GetY() + area.GetY());
		}
		else
		{
			result.SetX(result.GetX() / area.GetWidth());
			result.SetWidth(result.GetWidth() / area.GetWidth());
			result.SetY(result.GetY() / area.GetHeight());
			result.SetHeight(result.GetHeight() / area.GetHeight());
		}

		// cropRect becomes the new brush's viewport and result its viewbox.
		return new TransformedBrush(resultMode, in cropRect, in result, mode, in transform);
	}
}
