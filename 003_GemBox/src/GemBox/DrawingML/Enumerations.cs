namespace GemBox.DrawingML
{
	using System;
	using System.ComponentModel;
	using System.Reflection;
	using GemBox.Xml;

	/// <summary>
	/// Type of value of color transformation.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum ColorTransformDataType
	{
		/// <summary>
		/// Specifies a color transform for color tinting.
		/// </summary>
		[XEnum("tint")]
		Tint,

		/// <summary>
		/// Specifies a color transform for applying a shade.
		/// </summary>
		[XEnum("shade")]
		Shade,

		/// <summary>
		/// Specifies a color transform for color complement.
		/// </summary>
		[XEnum("comp")]
		Comp,

		/// <summary>
		/// Specifies a color transform for inverse color.
		/// </summary>
		[XEnum("inv")]
		Inv,

		/// <summary>
		/// Specifies a color transform for gray luminance.
		/// </summary>
		[XEnum("gray")]
		Gray,

		/// <summary>
		/// Specifies a color transform for applying a given alpha.
		/// </summary>
		[XEnum("alpha")]
		Alpha,

		/// <summary>
		/// Specifies a color transform for applying an alpha offset to an existing color.
		/// </summary>
		[XEnum("alphaOff")]
		AlphaOff,

		/// <summary>
		/// Specifies a color transform for applying an alpha modulation alue to an existing color.
		/// </summary>
		[XEnum("alphaMod")]
		AlphaMod,

		/// <summary>
		/// Specifies a color transform for hue coordinates in a HSL color model.
		/// </summary>
		[XEnum("hue")]
		Hue,

		/// <summary>
		/// Specifies a color transform for an offset to the hue coordinate in a HSL color model.
		/// </summary>
		[XEnum("hueOff")]
		HueOff,

		/// <summary>
		/// Specifies a color transform that multiplies the hue coordinate of a color by a percentage.
		/// </summary>
		[XEnum("hueMod")]
		HueMod,

		/// <summary>
		/// Specifies a color transform that replaces the saturation coordinate of a color with a percentage.
		/// </summary>
		[XEnum("sat")]
		Sat,

		/// <summary>
		/// Specifies a color transform that offsets the saturation coordinate of a color by a percentage.
		/// </summary>
		[XEnum("satOff")]
		SatOff,

		/// <summary>
		/// Specifies a color transform that multiplies the saturation coordinate of a color by a percentage.
		/// </summary>
		[XEnum("satMod")]
		SatMod,

		/// <summary>
		/// Specifies a color transform that replaces the luminosity coordinate of a color with a percentage.
		/// </summary>
		[XEnum("lum")]
		Lum,

		/// <summary>
		/// Specifies a color transform that offsets the luminosity coordinate of a color by a percentage.
		/// </summary>
		[XEnum("lumOff")]
		LumOff,

		/// <summary>
		/// Specifies a color transform that multiplies the luminosity coordinate of a color by a percentage.
		/// </summary>
		[XEnum("lumMod")]
		LumMod,

		/// <summary>
		/// Specifies a color transform for red coordinates in a RGB color model.
		/// </summary>
		[XEnum("red")]
		Red,

		/// <summary>
		/// Specifies a color transform for offsetting the red coordinate in RGB color model.
		/// </summary>
		[XEnum("redOff")]
		RedOff,

		/// <summary>
		/// Specifies a color transform for multiplying the red coordinate in a RGB color model.
		/// </summary>
		[XEnum("redMod")]
		RedMod,

		/// <summary>
		/// Specifies a color transform for green coordinates in a RGB color model.
		/// </summary>
		[XEnum("green")]
		Green,

		/// <summary>
		/// Specifies a color transform for offsetting the green coordinate in RGB color model.
		/// </summary>
		[XEnum("greenOff")]
		GreenOff,

		/// <summary>
		/// Specifies a color transform for multiplying the green coordinate in a RGB color model.
		/// </summary>
		[XEnum("greenMod")]
		GreenMod,

		/// <summary>
		/// Specifies a color transform for blue coordinates in a RGB color model.
		/// </summary>
		[XEnum("blue")]
		Blue,

		/// <summary>
		/// Specifies a color transform for offsetting the blue coordinate in RGB color model.
		/// </summary>
		[XEnum("blueOff")]
		BlueOff,

		/// <summary>
		/// Specifies a color transform for multiplying the blue coordinate in a RGB color model.
		/// </summary>
		[XEnum("blueMod")]
		BlueMod,

		/// <summary>
		/// Specifies a color transform to convert the input color value from linear encoded sRGB color space to nonlinear sRGB color space.
		/// </summary>
		[XEnum("gamma")]
		Gamma,

		/// <summary>
		/// Specifies a color transform to convert the input color value from nonlinear encoded sRGB color space to linear sRGB color space.
		/// </summary>
		[XEnum("invGamma")]
		InvGamma
	}

	/// <summary>
	/// Unit in which a length is given. The ratios in the member comments all reduce to inches, so
	/// any two units convert through a common factor. One inch is 914400 EMU, 1440 twips, 72
	/// points, 96 pixels, 25.4 mm, 6 picas or 2.54 cm. That makes one point 12700 EMU, one twip 635
	/// EMU, one pixel 9525 EMU, one millimeter 36000 EMU and one centimeter 360000 EMU, all whole
	/// numbers. For example, a 2 cm width is 720000 EMU, which is 56.69 points or 75.59 pixels.
	/// DevicePixel carries no fixed ratio, so its size has to come from the output device rather
	/// than from these figures. The three character-width members depend on the width of the zero
	/// digit in a font, so they cannot be converted with a constant either. The members are
	/// obsolete but stay last in the list, so the numeric values of the earlier members are
	/// unaffected by them.
	/// </summary>
	internal enum DimensionUnit
	{
		/// <summary>
		/// English Metric Unit (<m>1/914400</m><U>&#8239;inch</U>).
		/// </summary>
		Emu,

		/// <summary>
		/// Twip (<m>1/20</m><U>&#8239;point</U>).
		/// </summary>
		Twip,

		/// <summary>
		/// Point (<m>1/72</m><U>&#8239;inch</U>).
		/// </summary>
		Point,

		/// <summary>
		/// Pixel (<m>1/96</m><U>&#8239;inch</U>).
		/// </summary>
		Pixel,

		/// <summary>
		/// Millimeter (<m>1/25.4</m><U>&#8239;inch</U>).
		/// </summary>
		Millimeter,

		/// <summary>
		/// Pica (<m>1/6</m><U>&#8239;inch</U>).
		/// </summary>
		Pica,

		/// <summary>
		/// Centimeter (<m>1/2.54</m><U>&#8239;inch</U>).
		/// </summary>
		Centimeter,

		/// <summary>
		/// Inch.
		/// </summary>
		Inch,

		/// <summary>
		/// Device pixel.
		/// </summary>
		DevicePixel,

		/// <summary>
		/// A character width of <m>1/256</m>th part of zero (0) digit character, which equals 1st excel column width unit.
		/// </summary>
		[Obsolete("Use GemBox.Spreadsheet column width methods instead.")]
		ZeroCharacterWidth256thPart,

		/// <summary>
		/// A character width of zero (0) digit character, which equals second excel column width unit.
		/// </summary>
		[Obsolete("Use GemBox.Spreadsheet column width methods instead.")]
		ZeroCharacterWidth,

		/// <summary>
		/// A character width of autofit character, which fits the character height and equals third excel column width unit.
		/// </summary>
		[Obsolete("Use GemBox.Spreadsheet column width methods instead.")]
		CharacterWidth
	}

	/// <summary>
	/// Type of fill format data.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum FillFormatDataType
	{
		/// <summary>
		/// Specifies that fill format data with those properties has no fill.
		/// </summary>
		[XEnum("noFill")]
		None,

		/// <summary>
		/// Specifies that fill format data with those properties is solid fill.
		/// </summary>
		[XEnum("solidFill")]
		Solid,

		/// <summary>
		/// Specifies that fill format data with those properties is gradient fill.
		/// </summary>
		[XEnum("gradFill")]
		Gradient,

		/// <summary>
		/// Specifies that fill format data with those properties is picture fill.
		/// </summary>
		[XEnum("blipFill")]
		Picture,

		/// <summary>
		/// Specifies that fill format data with those properties are pattern fill.
		/// </summary>
		[XEnum("pattFill")]
		Pattern,

		/// <summary>
		/// Specifies that fill format data with those properties is group fill.
		/// </summary>
		[XEnum("grpFill")]
		Group
	}

	/// <summary>
	/// Type of gradient fill format.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum GradientFillFormatDataType
	{
		/// <summary>
		/// Linear gradient.
		/// </summary>
		[XEnum("")]
		Linear,

		/// <summary>
		/// Radial gradient.
		/// </summary>
		[XEnum("circle")]
		Radial,

		/// <summary>
		/// Rectangular gradient.
		/// </summary>
		[XEnum("rect")]
		Rectangular,

		/// <summary>
		/// Shape gradient.
		/// </summary>
		[XEnum("shape")]
		Path,
	}

	/// <summary>
	/// Specifies image compression level.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum ImageCompressionLevel
	{
		/// <summary>
		/// Not specified.
		/// </summary>
		[XEnum("none")]
		None,

		/// <summary>
		/// Email level.
		/// </summary>
		[XEnum("email")]
		Email,

		/// <summary>
		/// High-quality print level.
		/// </summary>
		[XEnum("hqprint")]
		HighQualityPrint,

		/// <summary>
		/// Print level.
		/// </summary>
		[XEnum("print")]
		Print,

		/// <summary>
		/// Screen level.
		/// </summary>
		[XEnum("screen")]
		Screen
	}

	/// <summary>
	/// Specifies arrow type.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum LineFormatDataArrowType
	{
		/// <summary>
		/// No arrow.
		/// </summary>
		[XEnum("none")]
		NoArrow,

		/// <summary>
		/// Triangle arrow.
		/// </summary>
		[XEnum("triangle")]
		Arrow,

		/// <summary>
		/// Open arrow.
		/// </summary>
		[XEnum("arrow")]
		OpenArrow,

		/// <summary>
		/// Stealth arrow.
		/// </summary>
		[XEnum("stealth")]
		StealthArrow,

		/// <summary>
		/// Diamond arrow.
		/// </summary>
		[XEnum("diamond")]
		DiamondArrow,

		/// <summary>
		/// Oval arrow.
		/// </summary>
		[XEnum("oval")]
		OvalArrow
	}

	/// <summary>
	/// Specifies line cap type.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum LineFormatDataCapType
	{
		/// <summary>
		/// Line ends at the end point.
		/// </summary>
		[XEnum("sq")]
		Square,

		/// <summary>
		/// Rounded ends.
		/// </summary>
		[XEnum("rnd")]
		Round,

		/// <summary>
		/// Line ends at end point.
		/// </summary>
		[XEnum("flat")]
		Flat
	}

	/// <summary>
	/// Specifies line compound type.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum LineFormatDataCompoundType
	{
		/// <summary>
		/// Single line.
		/// </summary>
		[XEnum("sng")]
		Single,

		/// <summary>
		/// Double lines of equal width.
		/// </summary>
		[XEnum("dbl")]
		Double,

		/// <summary>
		/// Double lines, with the first one thick and the second one thin.
		/// </summary>
		[XEnum("thickThin")]
		ThickThin,

		/// <summary>
		/// Double lines, with the first one thin and the second one thick.
		/// </summary>
		[XEnum("thinThick")]
		ThinThick,

		/// <summary>
		/// Three lines, thick-thin-thick with equal line widths.
		/// </summary>
		[XEnum("tri")]
		Triple
	}

	/// <summary>
	/// Specifies dash type.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum LineFormatDataDashType
	{
		/// <summary>
		/// Solid line.
		/// </summary>
		[XEnum("solid")]
		Solid,

		/// <summary>
		/// Round dot.
		/// </summary>
		[XEnum("dot")]
		Dot,

		/// <summary>
		/// Dash.
		/// </summary>
		[XEnum("dash")]
		Dash,

		/// <summary>
		/// Alternating dash and round dot.
		/// </summary>
		[XEnum("dashDot")]
		DashDot,

		/// <summary>
		/// Long dash.
		/// </summary>
		[XEnum("lgDash")]
		LongDash,

		/// <summary>
		/// Long dash followed by round dot.
		/// </summary>
		[XEnum("lgDashDot")]
		LongDashDot,

		/// <summary>
		/// Long dash followed by two round dots.
		/// </summary>
		[XEnum("lgDashDotDot")]
		LongDashDotDot,

		/// <summary>
		/// Round dot.
		/// </summary>
		[XEnum("sysDot")]
		RoundDot,

		/// <summary>
		/// Square dot.
		/// </summary>
		[XEnum("sysDash")]
		SquareDot,

		/// <summary>
		/// Alternating square dot and round dot.
		/// </summary>
		[XEnum("sysDashDot")]
		SystemDashDot,

		/// <summary>
		/// Square dot followed by two round dots.
		/// </summary>
		[XEnum("sysDashDotDot")]
		SystemDashDotDot,

		/// <summary>
		/// Custom dash.
		/// </summary>
		[XEnum("")]
		Custom
	}

	/// <summary>
	/// Specifies line join type.
	/// </summary>
	internal enum LineFormatDataJoinType
	{
		/// <summary>
		/// Round join.
		/// </summary>
		Round,

		/// <summary>
		/// Bevel join.
		/// </summary>
		Bevel,

		/// <summary>
		/// Miter join.
		/// </summary>
		Miter
	}

	/// <summary>
	/// Specifies pen alignment.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum LineFormatDataPenAlignment
	{
		/// <summary>
		/// Aligns the line on the center of the path.
		/// </summary>
		[XEnum("ctr")]
		Center,

		/// <summary>
		/// Aligns the lines inside the path in a way that the path forms the outline of the line.
		/// </summary>
		[XEnum("in")]
		Inset
	}

	/// <summary>
	/// Specifies the pattern style.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum PatternFillFormatDataType
	{
		/// <summary>
		/// Cross.
		/// </summary>
		[XEnum("cross")]
		[Description("Cross")]
		Cross,

		/// <summary>
		/// Dashed downward diagonal.
		/// </summary>
		[XEnum("dashDnDiag")]
		[Description("Dashed downward diagonal")]
		DashedDownwardDiagonal,

		/// <summary>
		/// Dashed horizontal.
		/// </summary>
		[XEnum("dashHorz")]
		[Description("Dashed horizontal")]
		DashedHorizontal,

		/// <summary>
		/// Dashed upward diagonal.
		/// </summary>
		[XEnum("dashUpDiag")]
		[Description("Dashed upward diagonal")]
		DashedUpwardDiagonal,

		/// <summary>
		/// Dashed vertical.
		/// </summary>
		[XEnum("dashVert")]
		[Description("Dashed vertical")]
		DashedVertical,

		/// <summary>
		/// Diagonal brick.
		/// </summary>
		[XEnum("diagBrick")]
		[Description("Diagonal brick")]
		DiagonalBrick,

		/// <summary>
		/// Diagonal cross.
		/// </summary>
		[XEnum("diagCross")]
		[Description("Diagonal cross")]
		DiagonalCross,

		/// <summary>
		/// Divot.
		/// </summary>
		[XEnum("divot")]
		[Description("Divot")]
		Divot,

		/// <summary>
		/// Dark downward diagonal.
		/// </summary>
		[XEnum("dkDnDiag")]
		[Description("Dark downward diagonal")]
		DarkDownwardDiagonal,

		/// <summary>
		/// Dark horizontal.
		/// </summary>
		[XEnum("dkHorz")]
		[Description("Dark horizontal")]
		DarkHorizontal,

		/// <summary>
		/// Dark upward diagonal.
		/// </summary>
		[XEnum("dkUpDiag")]
		[Description("Dark upward diagonal")]
		DarkUpwardDiagonal,

		/// <summary>
		/// Dark vertical.
		/// </summary>
		[XEnum("dkVert")]
		[Description("Dark vertical")]
		DarkVertical,

		/// <summary>
		/// Downward diagonal.
		/// </summary>
		[XEnum("dnDiag")]
		[Description("Downward diagonal")]
		DownwardDiagonal,

		/// <summary>
		/// Dotted diamond.
		/// </summary>
		[XEnum("dotDmnd")]
		[Description("Dotted diamond")]
		DottedDiamond,

		/// <summary>
		/// Dotted grid.
		/// </summary>
		[XEnum("dotGrid")]
		[Description("Dotted grid")]
		DottedGrid,

		/// <summary>
		/// Horizontal.
		/// </summary>
		[XEnum("horz")]
		[Description("Horizontal")]
		Horizontal,

		/// <summary>
		/// Horizontal brick.
		/// </summary>
		[XEnum("horzBrick")]
		[Description("Horizontal brick")]
		HorizontalBrick,

		/// <summary>
		/// Large checker board.
		/// </summary>
		[XEnum("lgCheck")]
		[Description("Large checker board")]
		LargeCheckerBoard,

		/// <summary>
		/// Large confetti.
		/// </summary>
		[XEnum("lgConfetti")]
		[Description("Large confetti")]
		LargeConfetti,

		/// <summary>
		/// Large grid.
		/// </summary>
		[XEnum("lgGrid")]
		[Description("Large grid")]
		LargeGrid,

		/// <summary>
		/// Light downward diagonal.
		/// </summary>
		[XEnum("ltDnDiag")]
		[Description("Light downward diagonal")]
		LightDownwardDiagonal,

		/// <summary>
		/// Light horizontal.
		/// </summary>
		[XEnum("ltHorz")]
		[Description("Light horizontal")]
		LightHorizontal,

		/// <summary>
		/// Light upward diagonal.
		/// </summary>
		[XEnum("ltUpDiag")]
		[Description("Light upward diagonal")]
		LightUpwardDiagonal,

		/// <summary>
		/// Light vertical.
		/// </summary>
		[XEnum("ltVert")]
		[Description("Light vertical")]
		LightVertical,

		/// <summary>
		/// Narrow horizontal.
		/// </summary>
		[XEnum("narHorz")]
		[Description("Narrow horizontal")]
		NarrowHorizontal,

		/// <summary>
		/// Narrow vertical.
		/// </summary>
		[XEnum("narVert")]
		[Description("Narrow vertical")]
		NarrowVertical,

		/// <summary>
		/// Outlined diamond.
		/// </summary>
		[XEnum("openDmnd")]
		[Description("Outlined diamond")]
		OutlinedDiamond,

		/// <summary>
		/// 10%
		/// </summary>
		[XEnum("pct10")]
		[Description("10%")]
		Percent10,

		/// <summary>
		/// 20%
		/// </summary>
		[XEnum("pct20")]
		[Description("20%")]
		Percent20,

		/// <summary>
		/// 25%
		/// </summary>
		[XEnum("pct25")]
		[Description("25%")]
		Percent25,

		/// <summary>
		/// 30%
		/// </summary>
		[XEnum("pct30")]
		[Description("30%")]
		Percent30,

		/// <summary>
		/// 40%
		/// </summary>
		[XEnum("pct40")]
		[Description("40%")]
		Percent40,

		/// <summary>
		/// 5%
		/// </summary>
		[XEnum("pct5")]
		[Description("5%")]
		Percent5,

		/// <summary>
		/// 50%
		/// </summary>
		[XEnum("pct50")]
		[Description("50%")]
		Percent50,

		/// <summary>
		/// 60%
		/// </summary>
		[XEnum("pct60")]
		[Description("60%")]
		Percent60,

		/// <summary>
		/// 70%
		/// </summary>
		[XEnum("pct70")]
		[Description("70%")]
		Percent70,

		/// <summary>
		/// 75%
		/// </summary>
		[XEnum("pct75")]
		[Description("75%")]
		Percent75,

		/// <summary>
		/// 80%
		/// </summary>
		[XEnum("pct80")]
		[Description("80%")]
		Percent80,

		/// <summary>
		/// 90%
		/// </summary>
		[XEnum("pct90")]
		[Description("90%")]
		Percent90,

		/// <summary>
		/// Plaid.
		/// </summary>
		[XEnum("plaid")]
		[Description("Plaid")]
		Plaid,

		/// <summary>
		/// Shingle.
		/// </summary>
		[XEnum("shingle")]
		[Description("Shingle")]
		Shingle,

		/// <summary>
		/// Small checker board.
		/// </summary>
		[XEnum("smCheck")]
		[Description("Small checker board")]
		SmallCheckerBoard,

		/// <summary>
		/// Small confetti.
		/// </summary>
		[XEnum("smConfetti")]
		[Description("Small confetti")]
		SmallConfetti,

		/// <summary>
		/// Small grid.
		/// </summary>
		[XEnum("smGrid")]
		[Description("Small grid")]
		SmallGrid,

		/// <summary>
		/// Solid diamond.
		/// </summary>
		[XEnum("solidDmnd")]
		[Description("Solid diamond")]
		SolidDiamond,

		/// <summary>
		/// Sphere.
		/// </summary>
		[XEnum("sphere")]
		[Description("Sphere")]
		Sphere,

		/// <summary>
		/// Trellis.
		/// </summary>
		[XEnum("trellis")]
		[Description("Trellis")]
		Trellis,

		/// <summary>
		/// Upward diagonal.
		/// </summary>
		[XEnum("upDiag")]
		[Description("Upward diagonal")]
		UpwardDiagonal,

		/// <summary>
		/// Vertical.
		/// </summary>
		[XEnum("vert")]
		[Description("Vertical")]
		Vertical,

		/// <summary>
		/// Wave.
		/// </summary>
		[XEnum("wave")]
		[Description("Wave")]
		Wave,

		/// <summary>
		/// Wide downward diagonal.
		/// </summary>
		[XEnum("wdDnDiag")]
		[Description("Wide downward diagonal")]
		WideDownwardDiagonal,

		/// <summary>
		/// Wide upward diagonal.
		/// </summary>
		[XEnum("wdUpDiag")]
		[Description("Wide upward diagonal")]
		WideUpwardDiagonal,

		/// <summary>
		/// Weave.
		/// </summary>
		[XEnum("weave")]
		[Description("Weave")]
		Weave,

		/// <summary>
		/// Zig zag.
		/// </summary>
		[XEnum("zigZag")]
		[Description("Zig zag")]
		ZigZag
	}

	/// <summary>
	/// Specifies position options.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[Flags]
	internal enum PositionOptions
	{
		/// <summary>
		/// No shifting occurs.
		/// </summary>
		[XEnum("none")]
		None = 0,

		/// <summary>
		/// The glyph position is shifted horizontally (x-axis) from the baseline
		/// by the specified amount (left/right shift).
		/// </summary>
		[XEnum("x")]
		Horizontal = 1,

		/// <summary>
		/// The glyph position is shifted vertically (y-axis) from the baseline
		/// by the specified amount (up/down shift).
		/// </summary>
		[XEnum("y")]
		Vertical = 2,

		/// <summary>
		/// The glyph position is shifted horizontally (x-axis) and vertically (y-axis)
		/// from the baseline by the specified amounts.
		/// </summary>
		[XEnum("xy")]
		Both = 3
	}

	/// <summary>
	/// Specifies text caps.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum TextFormatCapsType
	{
		/// <summary>
		/// Small caps not applied.
		/// </summary>
		[XEnum("none")]
		None,

		/// <summary>
		/// Small caps.
		/// </summary>
		[XEnum("small")]
		Small,

		/// <summary>
		/// All caps.
		/// </summary>
		[XEnum("all")]
		All
	}

	/// <summary>
	/// Specifies strikethrough style.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum TextFormatStrikethroughType
	{
		/// <summary>
		/// No Strikethrough.
		/// </summary>
		[XEnum("noStrike")]
		None,

		/// <summary>
		/// Single Strikethrough.
		/// </summary>
		[XEnum("sngStrike")]
		Single,

		/// <summary>
		/// Double Strikethrough.
		/// </summary>
		[XEnum("dblStrike")]
		Double
	}

	/// <summary>
	/// Specifies underline style.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum TextFormatUnderlineStyle
	{
		/// <summary>
		/// None.
		/// </summary>
		[XEnum("none")]
		None,

		/// <summary>
		/// Single.
		/// </summary>
		[XEnum("sng")]
		Single,

		/// <summary>
		/// Double.
		/// </summary>
		[XEnum("dbl")]
		Double,

		/// <summary>
		/// Heavy.
		/// </summary>
		[XEnum("heavy")]
		Heavy,

		/// <summary>
		/// Dotted.
		/// </summary>
		[XEnum("dotted")]
		Dotted,

		/// <summary>
		/// Dotted heavy.
		/// </summary>
		[XEnum("dottedHeavy")]
		DottedHeavy,

		/// <summary>
		/// Dashed.
		/// </summary>
		[XEnum("dash")]
		Dash,

		/// <summary>
		/// Dashed heavy.
		/// </summary>
		[XEnum("dashHeavy")]
		DashHeavy,

		/// <summary>
		/// Long dashed.
		/// </summary>
		[XEnum("dashLong")]
		DashLong,

		/// <summary>
		/// Long dashed heavy.
		/// </summary>
		[XEnum("dashLongHeavy")]
		DashLongHeavy,

		/// <summary>
		/// Dot and dash.
		/// </summary>
		[XEnum("dotDash")]
		DotDash,

		/// <summary>
		/// Dot and dash heavy.
		/// </summary>
		[XEnum("dotDashHeavy")]
		DotDashHeavy,

		/// <summary>
		/// Dot dot and dash.
		/// </summary>
		[XEnum("dotDotDash")]
		DotDotDash,

		/// <summary>
		/// Dot dot and dash heavy.
		/// </summary>
		[XEnum("dotDotDashHeavy")]
		DotDotDashHeavy,

		/// <summary>
		/// Wavy.
		/// </summary>
		[XEnum("wavy")]
		Wavy,

		/// <summary>
		/// Wavy heavy.
		/// </summary>
		[XEnum("wavyHeavy")]
		WavyHeavy,

		/// <summary>
		/// Wavy double.
		/// </summary>
		[XEnum("wavyDbl")]
		WavyDouble,

		/// <summary>
		/// Word only.
		/// </summary>
		[XEnum("words")]
		Words
	}
}
