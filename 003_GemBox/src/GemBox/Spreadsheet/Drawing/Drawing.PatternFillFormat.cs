namespace GemBox.Spreadsheet.Drawing
{
using System.Diagnostics;

///<summary>
///Contains information about the pattern fill.
///</summary>
public sealed class PatternFillFormat : FillFormat
{
	internal PatternFillFormat(IFillFormats a) : base(a) {}

	/// <summary>
	/// Hidden from the debugger, so inspecting the object does not trigger a data lookup.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool[,] PatternBits => this.GetPatternData().GetData<bool[,]>(GemBox.DrawingML.PatternFillFormatData.PatternDataGet);

	///<summary>
	///Gets the fill type.
	///</summary>
	public override FillFormatType FillType => FillFormatType.Pattern;

	/// <summary>
	/// Every access fetches the pattern data from the owner again, so no state is cached in this
	/// wrapper.
	/// </summary>
	private IDataSeries<GemBox.DrawingML.PatternFillFormatData> GetPatternData() => this.Owner.GetPatternFill();

	///<summary>
	///Gets or sets the type of the pattern fill.
	///</summary>
	public PatternFillType PatternType
	{
		// When no pattern type is stored, this reads as Percent5, so an unset pattern and an
		// explicit Percent5 look the same to callers.
		get => (PatternFillType) GetPatternData()
			.GetData<PatternKind?>(GemBox.DrawingML.PatternFillFormatData.PatternTypeGet)
			.GetValueOrDefault(PatternKind.Percent5);
		set => GetPatternData().SetData<PatternKind?>(GemBox.DrawingML.PatternFillFormatData.PatternTypeSet, (PatternKind) value);
	}

	///<summary>
	///Gets or sets the foreground color of the pattern.
	///</summary>
	public DrawingColor ForegroundColor
	{
		// An unset foreground falls back to the theme Text1 colour. The wrapper is built on each
		// read, so changes to the returned object are kept only by assigning it back.
		get => new GemBox.Spreadsheet.Drawing.DrawingColor(this.GetPatternData().GetData<ColorChoice>(
				GemBox.DrawingML.PatternFillFormatData.ForegroundColorGet) ??
			DefaultColorProvider.FromKey(BindingKey.ThemeText1), this.Owner);
		set => GetPatternData().SetData<ColorChoice>(GemBox.DrawingML.PatternFillFormatData.ForegroundColorSet, value.Choice);
	}
	
	///<summary>
	///Gets or sets the background color of the pattern.
	///</summary>
	public DrawingColor BackgroundColor
	{
		// An unset background falls back to the theme Background1 colour, in the same way as the
		// foreground.
		get => new GemBox.Spreadsheet.Drawing.DrawingColor(this.GetPatternData().GetData<ColorChoice>(
				GemBox.DrawingML.PatternFillFormatData.BackgroundColorGet) ??
			DefaultColorProvider.FromKey(BindingKey.ThemeBackground1), this.Owner);
		set => GetPatternData().SetData<ColorChoice>(GemBox.DrawingML.PatternFillFormatData.BackgroundColorSet, value.Choice);
	}

	/// <summary>
	/// The snapshot stores the resolved ARGB of each colour as a fixed hex RGB value. A theme-based
	/// colour therefore loses its theme link in the copy and will not follow later theme changes.
	/// </summary>
	internal override FillDescriptor CreateFormatData() => new GemBox.DrawingML.PatternFillFormatData
	{
		PatternType = (PatternKind) this.PatternType,
		ForegroundColor = new HexRgbColor(this.ForegroundColor.Argb, null),
		BackgroundColor = new HexRgbColor(this.BackgroundColor.Argb, null),
	};
}
}
