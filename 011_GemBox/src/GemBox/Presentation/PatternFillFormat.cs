/*
 * Presents a pattern fill as a live view over pattern fill data reached through the fill context.
 * Each property reads or writes through a fresh accessor, and CreateFillData copies the current
 * values into a new data object.
 */
namespace GemBox.Presentation;

using gd = GemBox.DrawingML;

/// <summary>
/// Represents a pattern fill format for a presentation object.
/// </summary>
public sealed class PatternFillFormat : FillFormat
{
	internal PatternFillFormat(FillFormatContext context) : base(context)
	{
	}

	/// <inheritdoc/>
	public override FillFormatType FillType => FillFormatType.Pattern;

	/// <summary>
	/// The accessor is fetched from the context on every call rather than cached in a field.
	/// </summary>
	private PropertyAccessor<gd.PatternFillFormatData> GetAccessor() => this.Context.GetPatternFillAccessor();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal bool[,] PatternData => GetAccessor().Get<bool[,]>(gd.PatternFillFormatData.PatternDataGet);

	/// <summary>
	/// Gets or sets the pattern type.
	/// </summary>
	public PatternFillType PatternType
	{
		// When no pattern type is stored, the getter reports Percent5; the enum casts convert by
		// underlying numeric value.
		get => (PatternFillType)GetAccessor().
			Get<FillPattern?>(gd.PatternFillFormatData.PatternTypeGet).GetValueOrDefault(FillPattern.Percent5);
		set => GetAccessor().
			Set<FillPattern?>(gd.PatternFillFormatData.PatternTypeSet, (FillPattern)value);
	}

	/// <summary>
	/// Gets or sets foreground color.
	/// </summary>
	public Color ForegroundColor
	{
		// With no stored foreground color, the theme's ThemeText1 scheme color is used.
		get => new(GetAccessor().Get<BulletFormat>(gd.PatternFillFormatData.ForegroundColorGet) ?? ThemeColors.FromScheme(INumberFormatSource.ThemeText1), this.Context);
		set => GetAccessor().Set<BulletFormat>(gd.PatternFillFormatData.ForegroundColorSet, value.InternalColor);
	}

	/// <summary>
	/// Gets or sets background color.
	/// </summary>
	public Color BackgroundColor
	{
		// With no stored background color, the theme's ThemeBackground1 scheme color is used.
		get => new(GetAccessor().Get<BulletFormat>(gd.PatternFillFormatData.BackgroundColorGet) ?? ThemeColors.FromScheme(INumberFormatSource.ThemeBackground1), this.Context);
		set => GetAccessor().Set<BulletFormat>(gd.PatternFillFormatData.BackgroundColorSet, value.InternalColor);
	}

	/// <summary>
	/// Values come through the public getters, so unset properties are written with their defaults
	/// and colors as resolved ARGB.
	/// </summary>
	internal override FillFormat2 CreateFillData() => new gd.PatternFillFormatData()
	{
		PatternType = (FillPattern)this.PatternType,
		ForegroundColor = new ColorData(this.ForegroundColor.Argb, null),
		BackgroundColor = new ColorData(this.BackgroundColor.Argb, null),
	};
}
