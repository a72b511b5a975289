/*
 * Value type holding a pattern name and optional foreground and background colors, and resolving
 * them to one color or a brush. ResolvePattern parses the name into a PatternBrushType and
 * normalises missing, empty or auto colors to Empty. Percentage patterns become a blend of the two
 * colors and Nil becomes Empty; every other type gives no single color. ResolveColor and
 * CreateBrush build on that result, while WithColor and equality work on the stored fields.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal struct PatternBrush2 : IEquatable<PatternBrush2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly string pattern;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly System.Nullable<GemBox.Document.Color> foreground;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly System.Nullable<GemBox.Document.Color> background;

	public PatternBrush2(string? pattern, System.Nullable<GemBox.Document.Color> foreground, System.Nullable<GemBox.Document.Color> background)
	{
		// A null pattern is stored as empty, so equality and hashing never meet null.
		this.pattern = pattern ?? string.Empty;
		this.foreground = foreground;
		this.background = background;
	}

	public System.Nullable<GemBox.Document.Color> ResolveColor()
	{
		// For this one pattern name the raw foreground is returned without normalisation.
		if (pattern == ResourceStrings.GetString(-1865404965))
			return foreground;

		var color = ResolvePattern(out _, out _, out var resolvedBackground);

		if (color.HasValue)
			return new(color.Value);

		// Patterns without a single color fall back to the normalised background, which may be
		// Empty.
		return new(resolvedBackground);
	}

	public string GetPatternName() => pattern;
	public System.Nullable<GemBox.Document.Color> GetForegroundColor() => foreground;
	public System.Nullable<GemBox.Document.Color> GetBackgroundColor() => background;

	/// <summary>
	/// Single-color patterns become a solid ColorValue2. Other patterns become a tiled grid
	/// drawable in foreground and background, or plain background when EnumParser has no grid for
	/// the type.
	/// </summary>
	public ColorValue2 CreateBrush()
	{
		BoolGridDrawable? drawable;
		var color = ResolvePattern(out var patternType, out var resolvedForeground, out var resolvedBackground);

		if (color.HasValue)
		{
			var solid = color.Value;
			return new(solid.GetAlpha(), solid.R, solid.G, solid.B);
		}

		var backgroundValue = new ColorValue2(resolvedBackground.GetAlpha(), resolvedBackground.R, resolvedBackground.G, resolvedBackground.B);

		var grid = EnumParser.GetPatternGrid((PatternKind)patternType);
		if (grid is null)
			return backgroundValue;

		var foregroundValue = new ColorValue2(resolvedForeground.GetAlpha(), resolvedForeground.R, resolvedForeground.G, resolvedForeground.B);

		int patternIndex = (int)patternType;
		drawable = new(patternIndex, patternIndex, grid, foregroundValue, backgroundValue);
		// The tile mapping covers the drawable's own width and height in absolute units with an
		// identity transform.
		return new(new CompositeFill(drawable, new BrushMapping(Alignment.None, Bounds.Empty, new Bounds(0, 0, drawable.Width(), drawable.Height()), BrushUnits.Absolute, Matrix3x2.Identity)));
	}

	internal System.Nullable<GemBox.Document.Color> ResolvePattern(
		out GemBox.Document.Drawing.PatternBrushType patternType,
		out GemBox.Document.Color resolvedForeground,
		out GemBox.Document.Color resolvedBackground
	)
	{
		patternType = (GemBox.Document.Drawing.PatternBrushType)EnumParser.ParsePattern(pattern);

		// Missing, empty and auto colors all become Empty, so later checks need only IsEmpty.
		resolvedForeground = ValidOrDefault(foreground, GemBox.Document.Color.Empty);
		resolvedBackground = ValidOrDefault(background, GemBox.Document.Color.Empty);

		// Fractional steps keep their exact share, so Percent12 is 12.5 and Percent87 is 87.5.
		double? percent = patternType switch
		{
			GemBox.Document.Drawing.PatternBrushType.Clear => 0,
			GemBox.Document.Drawing.PatternBrushType.Percent5 => 5,
			GemBox.Document.Drawing.PatternBrushType.Percent10 => 10,
			GemBox.Document.Drawing.PatternBrushType.Percent12 => 12.5,
			GemBox.Document.Drawing.PatternBrushType.Percent15 => 15,
			GemBox.Document.Drawing.PatternBrushType.Percent20 => 20,
			GemBox.Document.Drawing.PatternBrushType.Percent25 => 25,
			GemBox.Document.Drawing.PatternBrushType.Percent30 => 30,
			GemBox.Document.Drawing.PatternBrushType.Percent35 => 35,
			GemBox.Document.Drawing.PatternBrushType.Percent37 => 37.5,
			GemBox.Document.Drawing.PatternBrushType.Percent40 => 40,
			GemBox.Document.Drawing.PatternBrushType.Percent45 => 45,
			GemBox.Document.Drawing.PatternBrushType.Percent50 => 50,
			GemBox.Document.Drawing.PatternBrushType.Percent55 => 55,
			GemBox.Document.Drawing.PatternBrushType.Percent60 => 60,
			GemBox.Document.Drawing.PatternBrushType.Percent62 => 62.5,
			GemBox.Document.Drawing.PatternBrushType.Percent65 => 65,
			GemBox.Document.Drawing.PatternBrushType.Percent70 => 70,
			GemBox.Document.Drawing.PatternBrushType.Percent75 => 75,
			GemBox.Document.Drawing.PatternBrushType.Percent80 => 80,
			GemBox.Document.Drawing.PatternBrushType.Percent85 => 85,
			GemBox.Document.Drawing.PatternBrushType.Percent87 => 87.5,
			GemBox.Document.Drawing.PatternBrushType.Percent90 => 90,
			GemBox.Document.Drawing.PatternBrushType.Percent95 => 95,
			GemBox.Document.Drawing.PatternBrushType.Solid => 100,
			_ => null,
		};

		if (percent.HasValue)
		{
			var value = percent.GetValueOrDefault();
			// 0 and 100 return one color unmixed, possibly Empty. Other shares substitute white
			// and black for empty colors; Percent25 with no colors gives Mix(White, Black, 0.25).
			return value switch
			{
				_ when value == 0 => resolvedBackground,
				_ when value == 100 => resolvedForeground,
				_ => GemBox.Document.Color.Mix(resolvedBackground.IsEmpty ? GemBox.Document.Color.White : resolvedBackground, resolvedForeground.IsEmpty ? GemBox.Document.Color.Black : resolvedForeground, percent.Value / 100),

			};
		}

		// Empty if the pattern is nil, null otherwise.
		return patternType == GemBox.Document.Drawing.PatternBrushType.Nil ? GemBox.Document.Color.Empty : null;
	}

	static GemBox.Document.Color ValidOrDefault(System.Nullable<GemBox.Document.Color> color, GemBox.Document.Color defaultColor)
	{
		if (!color.HasValue || color.Value.IsEmpty || color.Value.IsAuto())
			return defaultColor;

		return color.Value;
	}


	/// <summary>
	/// The special pattern name keeps its color in the foreground, which ResolveColor reads, so the
	/// new color goes there; every other pattern gets it as background.
	/// </summary>
	public PatternBrush2 WithColor(GemBox.Document.Color color) => new(
		pattern,
		pattern == ResourceStrings.GetString(-1865404965) ? new(color) : foreground,
		pattern != ResourceStrings.GetString(-1865404965) ? new(color) : background
	);

	public bool Equals(PatternBrush2 other)
	{
		// Strings compare by value; nullable colors use the lifted == operator, so two nulls are
		// equal.
		if (pattern == other.pattern &&
			foreground == other.foreground &&
			background == other.background)
			return true;

		return false;
	}

	/// <inheritdoc/>
	public override bool Equals(object? obj) => obj is PatternBrush2 other && Equals(other);

	/// <inheritdoc/>
	public override int GetHashCode() => HashCombiner.Combine(
		pattern.GetHashCode(),
		foreground.GetHashCode(),
		background.GetHashCode()
	);

	public static bool operator ==(PatternBrush2 left, PatternBrush2 right) => left.Equals(right);

	public static bool operator !=(PatternBrush2 left, PatternBrush2 right) => !(left == right);
}
