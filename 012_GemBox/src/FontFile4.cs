/*
 * Represents a gradient paint as color stops tagged with offsets, a BrushBase geometry source and
 * a spread method, all fixed at construction. The main constructor sorts the stops and pads them
 * to span 0 to 1, unless told to keep them as given. Scale, ResolveWith and AdjustLightness
 * rebuild the stop array and pass the result through Simplify, which merges adjacent equal colors
 * and returns a plain color when only one is left. Transform, TryApplyBounds and Canonicalize
 * replace only the source and reuse the stop array, while ClipToBounds unrolls non-Pad spreads
 * into extra stops under Pad.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class FontFile4 : BoundsCalculator
{
	/// <summary>
	/// Compares by stops alone and ignores source and spread mode, so two gradients with different
	/// geometry can be equal here while IsEqualTo tells them apart; the hash walks the same stops,
	/// which keeps it consistent with Equals.
	/// </summary>
	public sealed class GradientComparer : IEqualityComparer<FontFile4>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly GradientComparer Default = new GradientComparer();

		public bool Equals(FontFile4 x, FontFile4 y)
		{
			if (x.colorStops.Length != y.colorStops.Length)
			{
				return false;
			}
			for (int i = 0; i < x.colorStops.Length; i++)
			{
				if (x.colorStops[i] != y.colorStops[i])
				{
					return false;
				}
			}
			return true;
		}

		public int GetHashCode(FontFile4 gradient)
		{
			HashCode hashCode = default(HashCode);
			for (int i = 0; i < gradient.colorStops.Length; i++)
			{
				gradient.colorStops[i].AddToHash(ref hashCode);
			}
			return hashCode.ToHashCode();
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GlyphCell[] colorStops;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BrushBase brush;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly SpreadMethod spreadMode;

	/// <summary>
	/// Converts the angle from degrees to radians. The mirrored form goes start, end at 0.5, back
	/// to start, for example red to blue to red; normalization is skipped because both layouts
	/// already begin at 0 and end at 1.
	/// </summary>
	public FontFile4(PaletteEntry startColor, PaletteEntry endColor, double angle, bool mirrored = false)
		: this(mirrored ? new GlyphCell[3]
		{
			new GlyphCell(startColor, 0.0),
			new GlyphCell(endColor, 0.5),
			new GlyphCell(startColor, 1.0)
		} : new GlyphCell[2]
		{
			new GlyphCell(startColor, 0.0),
			new GlyphCell(endColor, 1.0)
		}, new AngledGradientBrush(angle * (Math.PI / 180.0), true, true), SpreadMethod.Pad, normalize: false)
	{
	}

	/// <summary>
	/// The angle is given in turns, so 0.25 becomes π/2 radians; the stops are normalized.
	/// </summary>
	public FontFile4(GlyphCell[] stops, double turns, bool optionA, bool optionB)
		: this(stops, new AngledGradientBrush(turns * 2.0 * Math.PI, optionA, optionB), SpreadMethod.Pad)
	{
	}

	/// <summary>
	/// The stops were already normalized when the first gradient was built, so they are reused as
	/// they are.
	/// </summary>
	public FontFile4(FontFile4 gradient, BrushBase source)
		: this(gradient.colorStops, source, gradient.GetSpreadMode(), normalize: false)
	{
	}

	public FontFile4(GlyphCell[] stops, BrushBase source, SpreadMethod spreadMethod, bool normalize = true)
	{
		colorStops = (normalize ? NormalizeStops(stops) : KeepStops(stops));
		brush = source;
		spreadMode = spreadMethod;
	}

	public BrushBase GetSource()
	{
		return brush;
	}

	public SpreadMethod GetSpreadMode()
	{
		return spreadMode;
	}

	[SpecialName]
	public override ColorSpace GetBrushKind()
	{
		return ColorSpace.Gradient;
	}

	[SpecialName]
	public override bool IsSolid()
	{
		return false;
	}

	[SpecialName]
	public override int GetParameterCount()
	{
		return 0;
	}

	[SpecialName]
	public override double[] GetParameters()
	{
		return Array.Empty<double>();
	}

	/// <summary>
	/// Reports opaque when the source does; otherwise only when every stop color is opaque.
	/// </summary>
	[SpecialName]
	public override bool IsOpaque()
	{
		if (!GetSource().IsOpaque())
		{
			return colorStops.All((GlyphCell stop) => stop.GetColor().IsOpaque());
		}
		return true;
	}

	/// <summary>
	/// Returns the brush kind shared by every stop color, or Rgb as soon as two differ; at least
	/// one stop is required, because colorStops[0] is always read.
	/// </summary>
	public ColorSpace GetColorKind()
	{
		ColorSpace colorKind = colorStops[0].GetColor().GetBrush().GetBrushKind();
		for (int i = 1; i < colorStops.Length; i++)
		{
			if (colorStops[i].GetColor().GetBrush().GetBrushKind() != colorKind)
			{
				return ColorSpace.Rgb;
			}
		}
		return colorKind;
	}

	internal GlyphCell[] GetStops()
	{
		return colorStops;
	}

	public int GetStopCount()
	{
		return colorStops.Length;
	}

	[IndexerName("Colors")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public GlyphCell this[int index] => colorStops[index];

	[SpecialName]
	public override bool IsDynamic()
	{
		return colorStops.Any((GlyphCell stop) => stop.GetColor().IsDynamic());
	}

	/// <summary>
	/// An argument that is not a FontFile4 becomes null and compares unequal.
	/// </summary>
	public override bool Equals(BoundsCalculator other)
	{
		return IsEqualTo(other as FontFile4);
	}

	public bool IsEqualTo(FontFile4 other)
	{
		if (other == null)
		{
			return false;
		}
		if (GetSpreadMode() != other.GetSpreadMode())
		{
			return false;
		}
		if (colorStops.Length != other.colorStops.Length)
		{
			return false;
		}
		for (int i = 0; i < colorStops.Length; i++)
		{
			if (colorStops[i] != other.colorStops[i])
			{
				return false;
			}
		}
		return GetSource().Equals(other.GetSource());
	}

	/// <summary>
	/// Scales each stop color by factor and keeps its offset, then Simplify applies the opacity of
	/// the given entry.
	/// </summary>
	public override PaletteEntry Scale(PaletteEntry opacity, double factor)
	{
		GlyphCell[] array = new GlyphCell[colorStops.Length];
		for (int i = 0; i < colorStops.Length; i++)
		{
			GlyphCell stop = colorStops[i];
			array[i] = new GlyphCell(stop.GetColor().Scale(factor), stop.GetOffset());
		}
		return new FontFile4(array, GetSource(), GetSpreadMode(), normalize: true).Simplify(opacity.GetOpacity());
	}

	/// <summary>
	/// Only dynamic stop colors are resolved; static stops are copied unchanged.
	/// </summary>
	public override PaletteEntry ResolveWith(PixelColor? color, double factor)
	{
		GlyphCell[] array = new GlyphCell[colorStops.Length];
		for (int i = 0; i < colorStops.Length; i++)
		{
			GlyphCell stop = colorStops[i];
			PaletteEntry stopColor = stop.GetColor();
			array[i] = (stopColor.IsDynamic() ? new GlyphCell(stopColor.ResolveWith(color, factor), stop.GetOffset()) : stop);
		}
		return new FontFile4(array, GetSource(), GetSpreadMode(), normalize: true).Simplify(1.0);
	}

	public PaletteEntry AdjustLightness(double amount)
	{
		GlyphCell[] array = new GlyphCell[colorStops.Length];
		for (int i = 0; i < colorStops.Length; i++)
		{
			GlyphCell stop = colorStops[i];
			array[i] = new GlyphCell(stop.GetColor().AdjustLightness(amount), stop.GetOffset());
		}
		return new FontFile4(array, GetSource(), GetSpreadMode(), normalize: true).Simplify(1.0);
	}

	internal PaletteEntry Simplify(double opacity)
	{
		PaletteEntry current;
		PaletteEntry previous = (current = colorStops[0].GetColor());
		GlyphCell[] merged = null;
		int count = 0;
		for (int i = 1; i < colorStops.Length; i++)
		{
			GlyphCell stop = colorStops[i];
			current = stop.GetColor();
			// On the first duplicate, the i - 1 earlier stops are copied and count becomes i, so
			// the current stop goes into slot i - 1; later duplicates overwrite the last filled
			// slot instead of appending.
			if (current == previous)
			{
				if (merged == null)
				{
					merged = new GlyphCell[colorStops.Length - 1];
					count = i;
					Array.Copy(colorStops, merged, count - 1);
				}
				merged[count - 1] = stop;
				continue;
			}
			if (merged != null)
			{
				merged[count++] = stop;
			}
			previous = current;
		}
		if (merged == null)
		{
			current = new PaletteEntry(this);
		}
		else if (count == 1)
		{
			// Every stop shares one color, so that color is returned as a plain entry, with its
			// own opacity multiplied into the requested one.
			opacity *= current.GetOpacity();
		}
		else
		{
			if (count < merged.Length)
			{
				// Merging left unused slots at the end, so the array is trimmed to the stops
				// written.
				Array.Resize(ref merged, count);
			}
			current = new PaletteEntry(new FontFile4(merged, GetSource(), GetSpreadMode(), normalize: true));
		}
		// An opacity of 1.0 skips WithOpacity and leaves the entry as it was built.
		if (opacity != 1.0)
		{
			current = current.WithOpacity(opacity);
		}
		return current;
	}

	internal override bool TryApplyBounds<TBoundsProvider>(ref TBoundsProvider provider, ArcMode mode, ref BoundsCalculator result)
	{
		BrushBase source = GetSource();
		// The source may replace itself through the ref argument; a new gradient sharing these
		// stops is built only on success.
		if (source.TryApplyBounds(ref provider, mode, ref source))
		{
			result = new FontFile4(this, source);
			return true;
		}
		return false;
	}

	internal override BoundsCalculator Transform(in Matrix3x2 matrix)
	{
		return new FontFile4(this, GetSource().Transform(in matrix));
	}

	internal FontFile4 Canonicalize()
	{
		BrushBase canonical = GetSource().Canonicalize();
		// The same object coming back means nothing changed, so this instance is returned without
		// allocating.
		if (ReferenceEquals(canonical, GetSource()))
		{
			return this;
		}
		return new FontFile4(this, canonical);
	}

	internal FontFile4 ClipToBounds(in Bounds bounds)
	{
		// Pad needs no unrolling. For other spreads, the source reports how many extra periods lie
		// before and after its range, and the stops are spread over them so the result can use
		// Pad.
		if (GetSpreadMode() == SpreadMethod.Pad)
		{
			return this;
		}
		BrushBase source = GetSource().CreateTransformed(in bounds, out var before, out var after);
		if (ReferenceEquals(source, GetSource()) && before == 0 && after == 0)
		{
			return this;
		}
		return new FontFile4(ExpandStops(colorStops, GetSpreadMode(), before, after), source, SpreadMethod.Pad);
	}

	internal FontFile4 Reverse()
	{
		return new FontFile4(ReverseStops(colorStops), GetSource(), GetSpreadMode(), normalize: false);
	}

	/// <summary>
	/// Hashes the fields that IsEqualTo compares: the stops in order, the source and the spread
	/// mode.
	/// </summary>
	internal override void AppendHashCode(ref HashCode hash)
	{
		base.AppendHashCode(ref hash);
		for (int i = 0; i < colorStops.Length; i++)
		{
			colorStops[i].AddToHash(ref hash);
		}
		GetSource().AddToHash(ref hash);
		hash.Add((int)GetSpreadMode());
	}

	public override string ToString(string format, IFormatProvider formatProvider)
	{
		// Prints only the first and last stops, with different joining text when intermediate
		// stops exist; at least one stop is required.
		return StringResources.GetString(1104310667) + this[0].ToString(format, formatProvider) + ((GetStopCount() > 2) ? StringResources.GetString(1104350515) : StringResources.GetString(1104334798)) + this[GetStopCount() - 1].ToString(format, formatProvider) + StringResources.GetString(1104350497) + GetSpreadMode() + StringResources.GetString(1104408309) + GetSource().Format(format, formatProvider) + StringResources.GetString(1104295728);
	}

	private static GlyphCell[] NormalizeStops(GlyphCell[] stops)
	{
		bool unsorted = false;
		for (int i = 1; i < stops.Length; i++)
		{
			if (stops[i].GetOffset() < stops[i - 1].GetOffset())
			{
				unsorted = true;
				break;
			}
		}
		if (unsorted)
		{
			stops = stops.OrderBy((GlyphCell stop) => stop).ToArray();
		}
		if (stops.Length != 0)
		{
			bool missingStart = stops[0].GetOffset() != 0.0;
			bool missingEnd = stops[stops.Length - 1].GetOffset() != 1.0;
			if (missingStart || missingEnd)
			{
				int startIndex = (missingStart ? 1 : 0);
				GlyphCell[] array = new GlyphCell[startIndex + (missingEnd ? 1 : 0) + stops.Length];
				if (missingStart)
				{
					array[0] = new GlyphCell(stops[0].GetColor(), 0.0);
				}
				if (missingEnd)
				{
					array[array.Length - 1] = new GlyphCell(stops[stops.Length - 1].GetColor(), 1.0);
				}
				Array.Copy(stops, 0, array, startIndex, stops.Length);
				stops = array;
			}
		}
		return stops;
	}

	private static GlyphCell[] KeepStops(GlyphCell[] stops)
	{
		return stops;
	}

	private static GlyphCell[] ExpandStops(GlyphCell[] stops, SpreadMethod spreadMethod, int before, int after)
	{
		if (before == 0 && after == 0)
		{
			return stops;
		}
		GlyphCell[] result;
		int periods = before + 1 + after;
		double step = 1.0 / periods;
		if (spreadMethod == SpreadMethod.Repeat)
		{
			result = new GlyphCell[periods * stops.Length];
			for (int i = 0; i < stops.Length; i++)
			{
				GlyphCell stop = stops[i];
				result[i] = new GlyphCell(stop.GetColor(), stop.GetOffset() * step);
			}
			double shift = step;
			int index = stops.Length;
			for (int period = 1; period < periods; period++)
			{
				for (int i = 0; i < stops.Length; i++)
				{
					GlyphCell stop = result[i];
					result[index] = new GlyphCell(stop.GetColor(), stop.GetOffset() + shift);
					index++;
				}
				shift += step;
			}
		}
		else
		{
			// Reflect shares each boundary stop between neighbouring periods, giving periods * (n
			// - 1) + 1 entries. The first two periods run forward then backward when before is
			// even, and backward then forward when it is odd, so the period at index before always
			// runs forward.
			result = new GlyphCell[periods * (stops.Length - 1) + 1];
			double shift = step;
			if ((before & 1) == 0)
			{
				for (int i = 0; i < stops.Length; i++)
				{
					GlyphCell stop = stops[i];
					result[i] = new GlyphCell(stop.GetColor(), stop.GetOffset() * step);
				}
				int index = stops.Length;
				for (int i = stops.Length - 2; i >= 0; i--)
				{
					GlyphCell stop = stops[i];
					result[index] = new GlyphCell(stop.GetColor(), (1.0 - stop.GetOffset()) * step + shift);
					index++;
				}
			}
			else
			{
				int index = 0;
				for (int i = stops.Length - 1; i >= 0; i--)
				{
					GlyphCell stop = stops[i];
					result[index] = new GlyphCell(stop.GetColor(), (1.0 - stop.GetOffset()) * step);
					index++;
				}
				index = stops.Length;
				for (int i = 1; i < stops.Length; i++)
				{
					GlyphCell stop = stops[i];
					result[index] = new GlyphCell(stop.GetColor(), stop.GetOffset() * step + shift);
					index++;
				}
			}
			step += step;
			shift = step;
			int pairs = periods >> 1;
			int pairLength = (stops.Length << 1) - 1;
			int target = pairLength;
			for (int pair = 1; pair < pairs; pair++)
			{
				for (int i = 1; i < pairLength; i++)
				{
					GlyphCell stop = result[i];
					result[target] = new GlyphCell(stop.GetColor(), stop.GetOffset() + shift);
					target++;
				}
				shift += step;
			}
			// An odd period count leaves one half pair, filled from the first period's stops
			// shifted past the last full pair.
			if (pairs << 1 != periods)
			{
				int tailIndex = result.Length - stops.Length + 1;
				for (int i = 1; i < stops.Length; i++)
				{
					GlyphCell stop = result[i];
					result[tailIndex] = new GlyphCell(stop.GetColor(), stop.GetOffset() + shift);
					tailIndex++;
				}
			}
		}
		return result;
	}

	private static GlyphCell[] ReverseStops(GlyphCell[] stops)
	{
		GlyphCell[] array = new GlyphCell[stops.Length];
		for (int i = 0; i < array.Length; i++)
		{
			GlyphCell stop = stops[array.Length - 1 - i];
			array[i] = new GlyphCell(stop.GetColor(), 1.0 - stop.GetOffset());
		}
		return array;
	}
}
