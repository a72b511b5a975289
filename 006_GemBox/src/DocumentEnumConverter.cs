/*
 * Converts between the string tokens of a document's markup and GemBox.Document values: enums,
 * colors, outline levels, percentages and lengths. Most enums have a Parse/Format pair: Parse maps
 * a token to a value and either falls back to a default or throws a NotSupportedException built by
 * CreateNotSupported, and Format writes the value back. The field-type and highlight-color tables
 * are built once during static initialization, and each reverse table is derived from its forward
 * table. The field initializers run in textual order, so each reverse map must stay below the map
 * it copies. Length strings pass through TryParseLength, which reads an optional two-letter unit
 * suffix and then calls LengthUnitConverter.
 */
using GemBox.Document;
using GemBox.Document.Tables;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal static class DocumentEnumConverter
{
	/// <summary>
	/// Keys come from nameof, so they are exactly the enum member names, and OrdinalIgnoreCase lets
	/// any casing match. For example, "mergefield" and "MERGEFIELD" both give FieldType.MergeField.
	/// FieldType.Unknown is not a key, which is how ParseFieldType detects a miss.
	/// </summary>
	private static readonly Dictionary<string, FieldType> nameToFieldTypeMap = new Dictionary<string, FieldType>(StringComparer.OrdinalIgnoreCase)
	{
		{nameof(FieldType.CreateDate), FieldType.CreateDate},
		{nameof(FieldType.Date), FieldType.Date},
		{nameof(FieldType.EditTime), FieldType.EditTime},
		{nameof(FieldType.PrintDate), FieldType.PrintDate},
		{nameof(FieldType.SaveDate), FieldType.SaveDate},
		{nameof(FieldType.Time), FieldType.Time},
		{nameof(FieldType.Compare), FieldType.Compare},
		{nameof(FieldType.DocVariable), FieldType.DocVariable},
		{nameof(FieldType.GoToButton), FieldType.GoToButton},
		{nameof(FieldType.If), FieldType.If},
		{nameof(FieldType.MacroButton), FieldType.MacroButton},
		{nameof(FieldType.Print), FieldType.Print},
		{nameof(FieldType.Author), FieldType.Author},
		{nameof(FieldType.Comments), FieldType.Comments},
		{nameof(FieldType.DocProperty), FieldType.DocProperty},
		{nameof(FieldType.FileName), FieldType.FileName},
		{nameof(FieldType.FileSize), FieldType.FileSize},
		{nameof(FieldType.Info), FieldType.Info},
		{nameof(FieldType.Keywords), FieldType.Keywords},
		{nameof(FieldType.LastSavedBy), FieldType.LastSavedBy},
		{nameof(FieldType.NumChars), FieldType.NumChars},
		{nameof(FieldType.NumPages), FieldType.NumPages},
		{nameof(FieldType.NumWords), FieldType.NumWords},
		{nameof(FieldType.Subject), FieldType.Subject},
		{nameof(FieldType.Template), FieldType.Template},
		{nameof(FieldType.Title), FieldType.Title},
		{nameof(FieldType.Formula), FieldType.Formula},
		{nameof(FieldType.FormCheckBox), FieldType.FormCheckBox},
		{nameof(FieldType.FormDropDown), FieldType.FormDropDown},
		{nameof(FieldType.FormText), FieldType.FormText},
		{nameof(FieldType.XE), FieldType.XE},
		{nameof(FieldType.Advance), FieldType.Advance},
		{nameof(FieldType.Eq), FieldType.Eq},
		{nameof(FieldType.Symbol), FieldType.Symbol},
		{nameof(FieldType.Index), FieldType.Index},
		{nameof(FieldType.RD), FieldType.RD},
		{nameof(FieldType.TA), FieldType.TA},
		{nameof(FieldType.TC), FieldType.TC},
		{nameof(FieldType.TOA), FieldType.TOA},
		{nameof(FieldType.TOC), FieldType.TOC},
		{nameof(FieldType.AutoText), FieldType.AutoText},
		{nameof(FieldType.AutoTextList), FieldType.AutoTextList},
		{nameof(FieldType.Bibliography), FieldType.Bibliography},
		{nameof(FieldType.Citation), FieldType.Citation},
		{nameof(FieldType.Hyperlink), FieldType.Hyperlink},
		{nameof(FieldType.IncludePicture), FieldType.IncludePicture},
		{nameof(FieldType.IncludeText), FieldType.IncludeText},
		{nameof(FieldType.Link), FieldType.Link},
		{nameof(FieldType.NoteRef), FieldType.NoteRef},
		{nameof(FieldType.PageRef), FieldType.PageRef},
		{nameof(FieldType.Quote), FieldType.Quote},
		{nameof(FieldType.Ref), FieldType.Ref},
		{nameof(FieldType.StyleRef), FieldType.StyleRef},
		{nameof(FieldType.AddressBlock), FieldType.AddressBlock},
		{nameof(FieldType.Ask), FieldType.Ask},
		{nameof(FieldType.Database), FieldType.Database},
		{nameof(FieldType.FillIn), FieldType.FillIn},
		{nameof(FieldType.GreetingLine), FieldType.GreetingLine},
		{nameof(FieldType.MergeField), FieldType.MergeField},
		{nameof(FieldType.MergeRec), FieldType.MergeRec},
		{nameof(FieldType.MergeSeq), FieldType.MergeSeq},
		{nameof(FieldType.Next), FieldType.Next},
		{nameof(FieldType.NextIf), FieldType.NextIf},
		{nameof(FieldType.Set), FieldType.Set},
		{nameof(FieldType.SkipIf), FieldType.SkipIf},
		{nameof(FieldType.AutoNum), FieldType.AutoNum},
		{nameof(FieldType.AutoNumLgl), FieldType.AutoNumLgl},
		{nameof(FieldType.AutoNumOut), FieldType.AutoNumOut},
		{nameof(FieldType.BarCode), FieldType.BarCode},
		{nameof(FieldType.ListNum), FieldType.ListNum},
		{nameof(FieldType.Page), FieldType.Page},
		{nameof(FieldType.RevNum), FieldType.RevNum},
		{nameof(FieldType.Section), FieldType.Section},
		{nameof(FieldType.SectionPages), FieldType.SectionPages},
		{nameof(FieldType.Seq), FieldType.Seq},
		{nameof(FieldType.UserAddress), FieldType.UserAddress},
		{nameof(FieldType.UserInitials), FieldType.UserInitials},
		{nameof(FieldType.UserName), FieldType.UserName},
		{nameof(FieldType.DisplayBarcode), FieldType.DisplayBarcode},
		{nameof(FieldType.MergeBarcode), FieldType.MergeBarcode},
	};

	/// <summary>
	/// ToDictionary throws on a duplicate key, so every FieldType may appear only once in the
	/// forward table. Otherwise the type initializer fails. The reverse values keep their nameof
	/// spelling, so FormatFieldType(FieldType.MergeField) returns "MergeField".
	/// </summary>
	private static readonly Dictionary<FieldType, string> fieldTypeToNameMap =
		nameToFieldTypeMap.ToDictionary(x => x.Value, x => x.Key);

	/// <summary>
	/// The values are written as bracketed character-class patterns, but in this class they are
	/// only stored and compared as plain text, never evaluated as regular expressions. Auto maps to
	/// "auto" and Empty maps to "none". LightGray's pattern differs from its member name.
	/// </summary>
	private static readonly Dictionary<Color, string> colorToColorRegexMap =
		new Dictionary<Color, string>
		{
			{Color.Auto, "auto"},
			{Color.Black, "[Bb][Ll][Aa][Cc][Kk]"},
			{Color.Blue, "[Bb][Ll][Uu][Ee]"},
			{Color.Cyan, "[Cc][Yy][Aa][Nn]"},
			{Color.DarkBlue, "[Dd][Aa][Rr][Kk][Bb][Ll][Uu][Ee]"},
			{Color.DarkCyan, "[Dd][Aa][Rr][Kk][Cc][Yy][Aa][Nn]"},
			{Color.DarkGray, "[Dd][Aa][Rr][Kk][Gg][Rr][Aa][Yy]"},
			{Color.DarkGreen, "[Dd][Aa][Rr][Kk][Gg][Rr][Ee][Ee][Nn]"},
			{Color.DarkMagenta, "[Dd][Aa][Rr][Kk][Mm][Aa][Gg][Ee][Nn][Tt][Aa]"},
			{Color.DarkRed, "[Dd][Aa][Rr][Kk][Rr][Ee][Dd]"},
			{Color.DarkYellow, "[Dd][Aa][Rr][Kk][Yy][Ee][Ll][Ll][Oo][Ww]"},
			{Color.Green, "[Gg][Rr][Ee][Ee][Nn]"},
			{Color.LightGray, "[Gg][Rr][Aa][Yy]\\s?25%"},
			{Color.Magenta, "[Mm][Aa][Gg][Ee][Nn][Tt][Aa]"},
			{Color.Empty, "none"},
			{Color.Red, "[Rr][Ee][Dd]"},
			{Color.White, "[Ww][Hh][Ii][Tt][Ee]"},
			{Color.Yellow, "[Yy][Ee][Ll][Ll][Oo][Ww]"},
		};

	/// <summary>
	/// This reverse table is keyed by the pattern text itself, so each pattern string must be
	/// unique or the type initializer throws.
	/// </summary>
	private static readonly Dictionary<string, Color> colorRegexToColorMap =
		colorToColorRegexMap.ToDictionary(x => x.Value, x => x.Key);

	/// <summary>
	/// Only the exact lowercase token "landscape" gives Landscape. Null, "Landscape" and any other
	/// text all give Portrait.
	/// </summary>
	public static Orientation ParseOrientation(string pageOrientation) =>
		pageOrientation == "landscape" ? Orientation.Landscape : Orientation.Portrait;

	public static string FormatOrientation(Orientation pageOrientation) =>
		pageOrientation == Orientation.Landscape ? "landscape" : "portrait";

	/// <summary>
	/// An unknown or null token gives NewPage, the same result as "newPage". The formatter below
	/// instead throws NotImplementedException for any value outside its three cases.
	/// </summary>
	public static LineNumberRestartSetting ParseLineNumberRestart(string lineNumberRestart) => lineNumberRestart switch
	{
		"continuous" => LineNumberRestartSetting.Continuous,
		"newSection" => LineNumberRestartSetting.NewSection,
		"newPage" => LineNumberRestartSetting.NewPage,
		_ => LineNumberRestartSetting.NewPage,
	};
	public static string FormatLineNumberRestart(LineNumberRestartSetting lineNumberRestart) => lineNumberRestart switch
	{
		LineNumberRestartSetting.NewSection => "newSection",
		LineNumberRestartSetting.NewPage => "newPage",
		LineNumberRestartSetting.Continuous => "continuous",
		_ => throw new NotImplementedException(),
	};

	/// <summary>
	/// Any unknown or null token gives NewPage. The formatter returns null for NewPage, so a
	/// missing token and NewPage map onto each other.
	/// </summary>
	public static SectionStart ParseSectionStart(string sectionStart) => sectionStart switch
	{
		"continuous" => SectionStart.Continuous,
		"evenPage" => SectionStart.EvenPage,
		"oddPage" => SectionStart.OddPage,
		_ => SectionStart.NewPage,
	};
	public static string? FormatSectionStart(SectionStart sectionStart) => sectionStart switch
	{
		SectionStart.Continuous => "continuous",
		SectionStart.EvenPage => "evenPage",
		SectionStart.OddPage => "oddPage",
		_ => null,
	};

	/// <summary>
	/// Several justification variants collapse to Justify, and FormatHorizontalAlignment writes all
	/// of them back as "both", so the original variant is lost. "end" maps to Right. Null and
	/// unknown tokens reach the final return and give Left.
	/// </summary>
	public static HorizontalAlignment ParseHorizontalAlignment(string? alignment)
	{
		switch (alignment)
		{
			case "both":
			case "distributed":
			case "mediumKashida":
			case "thaiDistributed":
			case "highKashidaJustification":
			// This case compares against a string fetched at run time from ResourceStrings and is
			// tested only after the literal cases above it fail.
			case string _ when alignment == ResourceStrings.GetString(-1865016390):
				return HorizontalAlignment.Justify;

			case "center":
				return HorizontalAlignment.Center;

			case "right":
			case "end":
				return HorizontalAlignment.Right;
		}

		return HorizontalAlignment.Left;
	}

	public static string FormatHorizontalAlignment(HorizontalAlignment alignment) => alignment switch
	{
		HorizontalAlignment.Justify => "both",
		HorizontalAlignment.Center => "center",
		HorizontalAlignment.Right => "right",
		_ => "left",
	};

	/// <summary>
	/// The stored level is zero-based, with 9 reserved for body text. This assumes each heading
	/// member's numeric value is one more than the stored number: for example, 2 becomes
	/// (OutlineLevel)3. No range check is done, so inputs other than 0 to 9 produce unnamed enum
	/// values.
	/// </summary>
	public static OutlineLevel ToOutlineLevel(int outlineLevel) =>
		outlineLevel == 9 ? OutlineLevel.BodyText : (OutlineLevel) (outlineLevel + 1);

	/// <summary>
	/// This reverses ToOutlineLevel: (OutlineLevel)3 gives 2, and BodyText gives 9, so the two
	/// methods round-trip.
	/// </summary>
	public static int FromOutlineLevel(OutlineLevel outlineLevel) =>
		outlineLevel == OutlineLevel.BodyText ? 9 : (int) outlineLevel - 1;

	/// <summary>
	/// Null means no rule was given and yields null instead of a default. An unknown token throws a
	/// NotSupportedException. "auto" maps to Multiple.
	/// </summary>
	public static LineSpacingRule? ParseLineSpacingRule(string? lineSpacingRule) => lineSpacingRule switch
	{
		null => null,
		"atLeast" => LineSpacingRule.AtLeast,
		"exact" => LineSpacingRule.Exactly,
		"auto" => LineSpacingRule.Multiple,
		_ => throw CreateNotSupported("ParagraphSpacing.LineSpacingRule", lineSpacingRule),
	};

	/// <summary>
	/// Multiple, and any other value besides AtLeast and Exactly, is written as "auto", which
	/// matches ParseLineSpacingRule.
	/// </summary>
	public static string FormatLineSpacingRule(LineSpacingRule lineSpacingRule) => lineSpacingRule switch
	{
		LineSpacingRule.AtLeast => "atLeast",
		LineSpacingRule.Exactly => "exact",
		_ => "auto",
	};

	/// <summary>
	/// "clear" pairs with None and "num" pairs with List. A null or unknown token throws, and the
	/// exception message carries the raw token.
	/// </summary>
	public static TabStopAlignment ParseTabStopAlignment(string? alignment) => alignment switch
	{
		"bar" => TabStopAlignment.Bar,
		"center" => TabStopAlignment.Center,
		"clear" => TabStopAlignment.None,
		"decimal" => TabStopAlignment.Decimal,
		"left" => TabStopAlignment.Left,
		"num" => TabStopAlignment.List,
		"right" => TabStopAlignment.Right,
		_ => throw CreateNotSupported("TabStop.Alignment", alignment),
	};

	/// <summary>
	/// This is the exact inverse of ParseTabStopAlignment, so all seven tokens round-trip.
	/// </summary>
	public static string FormatTabStopAlignment(TabStopAlignment alignment) => alignment switch
	{
		TabStopAlignment.Bar => "bar",
		TabStopAlignment.Center => "center",
		TabStopAlignment.None => "clear",
		TabStopAlignment.Decimal => "decimal",
		TabStopAlignment.Left => "left",
		TabStopAlignment.List => "num",
		TabStopAlignment.Right => "right",
		_ => throw CreateNotSupported("TabStop.Alignment", alignment.ToString()),
	};

	/// <summary>
	/// This mapping loses information. "middleDot" becomes Dot and "heavy" becomes Underscore, and
	/// FormatTabStopLeader writes them back as "dot" and "underscore".
	/// </summary>
	public static TabStopLeader ParseTabStopLeader(string? leader) => leader switch
	{
		"dot" => TabStopLeader.Dot,
		"middleDot" => TabStopLeader.Dot,
		"hyphen" => TabStopLeader.Hyphen,
		"heavy" => TabStopLeader.Underscore,
		"underscore" => TabStopLeader.Underscore,
		"none" => TabStopLeader.None,
		_ => throw CreateNotSupported("TabStop.LeaderType", leader),
	};

	public static string FormatTabStopLeader(TabStopLeader leader) => leader switch
	{
		TabStopLeader.Dot => "dot",
		TabStopLeader.Hyphen => "hyphen",
		TabStopLeader.Underscore => "underscore",
		TabStopLeader.None => "none",
		_ => throw CreateNotSupported("TabStop.LeaderType", leader.ToString()),
	};

	/// <summary>
	/// The uppercased, '#'-trimmed form is used only to pick out "auto" and null. For example,
	/// "#auto" matches the AUTO case. The length test and hex parsing below work on the original
	/// string.
	/// </summary>
	public static Color ParseColor(string? color, bool autoIfRgbNotDefined)
	{
		switch (color?.ToUpperInvariant().TrimStart('#'))
		{
			case "AUTO":
				// Whether "auto" becomes Color.Auto or Color.Empty depends on the caller's flag.
				return autoIfRgbNotDefined ? Color.Auto : Color.Empty;

			case null:
				return Color.Empty;
		}

		// Exactly six characters are read as RRGGBB, two hex digits per channel. For example,
		// "FF8000" gives R 255, G 128, B 0. A non-hex digit makes byte.Parse throw a
		// FormatException.
		return color.Length == 6 ? new Color(ParseRgbColor(color, 0), ParseRgbColor(color, 2), ParseRgbColor(color, 4)) : ToNamedColor(color);
	}

	/// <summary>
	/// Handles the forms of a color token other than a bare six-character string. Anything it does
	/// not recognize, including an empty string, gives Color.Empty.
	/// </summary>
	private static Color ToNamedColor(string color)
	{
		// This branch takes six hex digits followed by whitespace, such as "00FF00 x". It keeps
		// only the first six characters and parses them like the plain six-digit form.
		if (color.Length > 6 && char.IsWhiteSpace(color[6]))
		{
			color = color.Substring(0, 6);
			return new Color(ParseRgbColor(color, 0), ParseRgbColor(color, 2), ParseRgbColor(color, 4));
		}

		// Short three-digit form, either alone or followed by whitespace, where each digit is
		// doubled. For example, "F80" gives FF, 88, 00, which is 255, 136, 0. The six-digit check
		// above runs first, so "abc def" still reaches this branch because its whitespace is at
		// index 3.
		if (color.Length == 3
			|| color.Length > 3 && char.IsWhiteSpace(color[3]))
		{
			return new Color(
				byte.Parse(new string(new[] {color[0], color[0]}), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo),
				byte.Parse(new string(new[] {color[1], color[1]}), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo),
				byte.Parse(new string(new[] {color[2], color[2]}), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo));
		}

		return Color.Empty;
	}

	/// <summary>
	/// Auto and Empty both come out as "auto". Use the two-argument overload to write their raw RGB
	/// instead.
	/// </summary>
	public static string FormatColor(Color color) => FormatColor(color, autoIfRgbNotDefined: true);

	/// <summary>
	/// "text" pairs with Margin. Null, unknown tokens and "margin" all fall to Column, which
	/// FormatHorizontalPositionAnchor writes as "margin", so the tokens round-trip.
	/// </summary>
	public static HorizontalPositionAnchor ParseHorizontalPositionAnchor(string? anchor) => anchor switch
	{
		"text" => HorizontalPositionAnchor.Margin,
		"page" => HorizontalPositionAnchor.Page,
		_ => HorizontalPositionAnchor.Column,
	};

	public static string FormatHorizontalPositionAnchor(HorizontalPositionAnchor anchor) => anchor switch
	{
		HorizontalPositionAnchor.Margin => "text",
		HorizontalPositionAnchor.Column => "margin",
		HorizontalPositionAnchor.Page => "page",
		_ => throw new NotImplementedException(),
	};

	/// <summary>
	/// Null and unknown tokens default to AtLeast, the same as "atLeast".
	/// </summary>
	public static TableRowHeightRule ParseTableRowHeightRule(string? heightType) => heightType switch
	{
		"atLeast" => TableRowHeightRule.AtLeast,
		"exact" => TableRowHeightRule.Exact,
		"auto" => TableRowHeightRule.Auto,
		_ => TableRowHeightRule.AtLeast,
	};

	public static string FormatTableRowHeightRule(TableRowHeightRule heightType) => heightType switch
	{
		TableRowHeightRule.AtLeast => "atLeast",
		TableRowHeightRule.Exact => "exact",
		TableRowHeightRule.Auto => "auto",
		_ => throw CreateNotSupported("TableRow.HeightType", heightType.ToString()),
	};

	/// <summary>
	/// The tokens are offset from the enum names. "margin" gives Paragraph, while "text", null and
	/// other tokens give Margin. The formatter uses the same pairs in reverse, so values
	/// round-trip.
	/// </summary>
	public static VerticalPositionAnchor ParseVerticalPositionAnchor(string? anchor) => anchor switch
	{
		"margin" => VerticalPositionAnchor.Paragraph,
		"page" => VerticalPositionAnchor.Page,
		_ => VerticalPositionAnchor.Margin,
	};

	public static string FormatVerticalPositionAnchor(VerticalPositionAnchor anchor) => anchor switch
	{
		VerticalPositionAnchor.Margin => "text",
		VerticalPositionAnchor.Paragraph => "margin",
		VerticalPositionAnchor.Page => "page",
		_ => throw new NotImplementedException(),
	};

	/// <summary>
	/// Null and unknown tokens give Absolute. FormatHorizontalPositionType has no case for Absolute
	/// and throws NotImplementedException for it.
	/// </summary>
	public static HorizontalPositionType ParseHorizontalPositionType(string? alignment) => alignment switch
	{
		"center" => HorizontalPositionType.Center,
		"inside" => HorizontalPositionType.Inside,
		"left" => HorizontalPositionType.Left,
		"outside" => HorizontalPositionType.Outside,
		"right" => HorizontalPositionType.Right,
		_ => HorizontalPositionType.Absolute,
	};

	public static string FormatHorizontalPositionType(HorizontalPositionType alignment) => alignment switch
	{
		HorizontalPositionType.Center => "center",
		HorizontalPositionType.Inside => "inside",
		HorizontalPositionType.Left => "left",
		HorizontalPositionType.Outside => "outside",
		HorizontalPositionType.Right => "right",
		_ => throw new NotImplementedException(),
	};

	public static VerticalPositionType ParseVerticalPositionType(string? alignment) => alignment switch
	{
		"bottom" => VerticalPositionType.Bottom,
		"center" => VerticalPositionType.Center,
		"inside" => VerticalPositionType.Inside,
		"outside" => VerticalPositionType.Outside,
		"top" => VerticalPositionType.Top,
		_ => VerticalPositionType.Absolute,
	};

	/// <summary>
	/// Absolute is written as "inline", and ParseVerticalPositionType maps "inline" back to
	/// Absolute through its default arm.
	/// </summary>
	public static string FormatVerticalPositionType(VerticalPositionType alignment) => alignment switch
	{
		VerticalPositionType.Bottom => "bottom",
		VerticalPositionType.Center => "center",
		VerticalPositionType.Inside => "inside",
		VerticalPositionType.Outside => "outside",
		VerticalPositionType.Top => "top",
		VerticalPositionType.Absolute => "inline",
		_ => throw new NotImplementedException(),
	};

	/// <summary>
	/// An unrecognized side name yields null instead of throwing, so callers can skip the element.
	/// </summary>
	public static SingleBorderType? ParseSingleBorderType(string border) => border switch
	{
		"top" => SingleBorderType.Top,
		"left" => SingleBorderType.Left,
		"bottom" => SingleBorderType.Bottom,
		"right" => SingleBorderType.Right,
		"insideH" => SingleBorderType.InsideHorizontal,
		"insideV" => SingleBorderType.InsideVertical,
		_ => null,
	};

	/// <summary>
	/// The output carries a "w:" prefix, such as "w:insideH", while ParseSingleBorderType accepts
	/// the unprefixed names such as "insideH".
	/// </summary>
	public static string FormatSingleBorderType(SingleBorderType border) => border switch
	{
		SingleBorderType.Top => "w:top",
		SingleBorderType.Left => "w:left",
		SingleBorderType.Bottom => "w:bottom",
		SingleBorderType.Right => "w:right",
		SingleBorderType.InsideHorizontal => "w:insideH",
		SingleBorderType.InsideVertical => "w:insideV",
		_ => throw CreateNotSupported("Border.SingleBorderType", border.ToString()),
	};

	/// <summary>
	/// Unknown tokens give MultipleBorderTypes.None, the same value as "none".
	/// </summary>
	public static MultipleBorderTypes ParseMultipleBorderTypes(string border) => border switch
	{
		"top" => MultipleBorderTypes.Top,
		"left" => MultipleBorderTypes.Left,
		"bottom" => MultipleBorderTypes.Bottom,
		"right" => MultipleBorderTypes.Right,
		"insideH" => MultipleBorderTypes.InsideHorizontal,
		"insideV" => MultipleBorderTypes.InsideVertical,
		_ => MultipleBorderTypes.None,
	};

	/// <summary>
	/// isValidValue starts as true and is set to false only when no case matches. A null or unknown
	/// style then comes back as Single, and the flag tells the caller that Single was a fallback.
	/// The "thin"/"thick" order in the token names is the reverse of the enum member names, and
	/// FormatBorderStyle mirrors this swap, so the tokens round-trip.
	/// </summary>
	public static BorderStyle ParseBorderStyle(string? style, bool hasColor, out bool isValidValue)
	{
		isValidValue = true;

		switch (style)
		{
			case "nil":
				return BorderStyle.None;

			case "none":
				// A "none" border with a color becomes the cast value -1 instead of None.
				// FormatBorderStyle writes -1 back as "none" and writes None as "nil", which keeps
				// the two spellings apart.
				return hasColor ? (BorderStyle) (-1) : BorderStyle.None;

			case "wave":
				return BorderStyle.Wave;

			case "double":
				return BorderStyle.Double;

			case "single":
				return BorderStyle.Single;

			case "dashed":
				return BorderStyle.Dashed;

			case "triple":
				return BorderStyle.Triple;

			case "outset":
				return BorderStyle.Outset;

			case "dotted":
				return BorderStyle.Dotted;

			case "thinThickLargeGap":
				return BorderStyle.ThickThinLargeGap;

			case "thinThickSmallGap":
				return BorderStyle.ThickThinSmallGap;

			case "thickThinLargeGap":
				return BorderStyle.ThinThickLargeGap;

			case "thickThinSmallGap":
				return BorderStyle.ThinThickSmallGap;

			case "thinThickMediumGap":
				return BorderStyle.ThickThinMediumGap;

			case "thickThinMediumGap":
				return BorderStyle.ThinThickMediumGap;

			case "thinThickThinLargeGap":
				return BorderStyle.ThinThickThinLargeGap;

			case "thinThickThinMediumGap":
				return BorderStyle.ThinThickThinMediumGap;

			case "thinThickThinSmallGap":
				return BorderStyle.ThinThickThinSmallGap;

			case "dashSmallGap":
				return BorderStyle.DashSmallGap;

			case "dashDotStroked":
				return BorderStyle.DashDotStroked;

			case "threeDEmboss":
				return BorderStyle.Emboss3D;

			case "threeDEngrave":
				return BorderStyle.Engrave3D;

			case "dotDash":
				return BorderStyle.DotDash;

			case "dotDotDash":
				return BorderStyle.DotDotDash;

			case "doubleWave":
				return BorderStyle.DoubleWave;

			case "inset":
				return BorderStyle.Inset;

			// Tokens fetched from ResourceStrings act as extra aliases. These map to Dotted, the
			// next group maps to Dashed, and both are written back as "dotted" and "dashed".
			case string _ when style == ResourceStrings.GetString(-1864918743)
				|| style == ResourceStrings.GetString(-1864918782)
				|| style == ResourceStrings.GetString(-1864918661)
				|| style == ResourceStrings.GetString(-1864918703)
				|| style == ResourceStrings.GetString(-1864918601):
				return BorderStyle.Dotted;

			case string _ when style == ResourceStrings.GetString(-1864918435)
				|| style == ResourceStrings.GetString(-1864918610)
				|| style == ResourceStrings.GetString(-1864918650):
				return BorderStyle.Dashed;
		}

		isValidValue = false;
		return BorderStyle.Single;
	}

	/// <summary>
	/// Single, and any value not listed here, is written as "single".
	/// </summary>
	public static string FormatBorderStyle(BorderStyle style) => style switch
	{
		BorderStyle.Dashed => "dashed",
		BorderStyle.DashSmallGap => "dashSmallGap",
		BorderStyle.DashDotStroked => "dashDotStroked",
		BorderStyle.DotDash => "dotDash",
		BorderStyle.DotDotDash => "dotDotDash",
		BorderStyle.Dotted => "dotted",
		BorderStyle.Double => "double",
		BorderStyle.DoubleWave => "doubleWave",
		BorderStyle.None => "nil",
		(BorderStyle) (-1) => "none",
		BorderStyle.Triple => "triple",
		BorderStyle.Wave => "wave",
		BorderStyle.Outset => "outset",
		BorderStyle.Inset => "inset",
		BorderStyle.ThickThinLargeGap => "thinThickLargeGap",
		BorderStyle.ThickThinMediumGap => "thinThickMediumGap",
		BorderStyle.ThickThinSmallGap => "thinThickSmallGap",
		BorderStyle.ThinThickLargeGap => "thickThinLargeGap",
		BorderStyle.ThinThickMediumGap => "thickThinMediumGap",
		BorderStyle.ThinThickSmallGap => "thickThinSmallGap",
		BorderStyle.ThinThickThinLargeGap => "thinThickThinLargeGap",
		BorderStyle.ThinThickThinMediumGap => "thinThickThinMediumGap",
		BorderStyle.ThinThickThinSmallGap => "thinThickThinSmallGap",
		BorderStyle.Emboss3D => "threeDEmboss",
		BorderStyle.Engrave3D => "threeDEngrave",
		_ => "single",
	};

	/// <summary>
	/// "default" gives default(FontScript), the enum's zero value. Null and unknown tokens yield
	/// null. FormatScriptType writes any value other than EastAsia and ComplexScript as "default".
	/// </summary>
	public static FontScript? ParseScriptType(string? script) => script switch
	{
		"eastAsia" => FontScript.EastAsia,
		"cs" => FontScript.ComplexScript,
		"default" => default(FontScript),
		_ => null,
	};

	public static string FormatScriptType(FontScript script) => script switch
	{
		FontScript.EastAsia => "eastAsia",
		FontScript.ComplexScript => "cs",
		_ => "default",
	};

	/// <summary>
	/// Looks up the stored pattern text with the dictionary's default, case-sensitive comparer.
	/// Only the exact stored string matches, and a miss throws a NotSupportedException labeled
	/// HighlightColor.
	/// </summary>
	public static Color GetColorByName(string color) =>
		colorRegexToColorMap.TryGetValue(color, out var value) ? value : throw CreateNotSupported("HighlightColor", color);

	/// <summary>
	/// Returns the stored pattern text, or "auto" for Auto and "none" for Empty. Colors outside the
	/// table, such as arbitrary RGB values, throw.
	/// </summary>
	public static string GetColorName(Color color) =>
		colorToColorRegexMap.TryGetValue(color, out var value) ? value : throw CreateNotSupported("HighlightColor", color.ToString());

	/// <summary>
	/// "dottedHeavy" collapses to Dotted. The ResourceStrings comparisons add further aliases for
	/// Single, Dashed, DotDash, DotDotDash and Wave, and any token still unmatched yields null.
	/// FormatUnderlineType writes only the canonical token for each value.
	/// </summary>
	public static UnderlineType? ParseUnderlineType(string? underline) => underline switch
	{
		"single" => UnderlineType.Single,
		"words" => UnderlineType.UnderlineNonSpaceCharactersOnly,
		"double" => UnderlineType.Double,
		"dotted" => UnderlineType.Dotted,
		"dottedHeavy" => UnderlineType.Dotted,
		"dash" => UnderlineType.Dashed,
		"dotDash" => UnderlineType.DotDash,
		"dotDotDash" => UnderlineType.DotDotDash,
		"wave" => UnderlineType.Wave,
		"double-wave" => UnderlineType.DoubleWave,
		"none" => UnderlineType.None,
		_ when underline == ResourceStrings.GetString(-1865404452) => UnderlineType.Single,
		_ when underline == ResourceStrings.GetString(-1864918940)
			|| underline == ResourceStrings.GetString(-1864918959)
			|| underline == ResourceStrings.GetString(-1864918975) => UnderlineType.Dashed,
		_ when underline == ResourceStrings.GetString(-1864918853) => UnderlineType.DotDash,
		_ when underline == ResourceStrings.GetString(-1864918890) => UnderlineType.DotDotDash,
		_ when underline == ResourceStrings.GetString(-1864918899) => UnderlineType.Wave,
		_ => null,
	};

	public static string FormatUnderlineType(UnderlineType underline) => underline switch
	{
		UnderlineType.Single => "single",
		UnderlineType.UnderlineNonSpaceCharactersOnly => "words",
		UnderlineType.Double => "double",
		UnderlineType.Dotted => "dotted",
		UnderlineType.Dashed => "dash",
		UnderlineType.DotDash => "dotDash",
		UnderlineType.DotDotDash => "dotDotDash",
		UnderlineType.Wave => "wave",
		UnderlineType.DoubleWave => "double-wave",
		UnderlineType.None => "none",
		_ => throw CreateNotSupported("CharacterFormat.UnderlineType", underline.ToString()),
	};

	/// <summary>
	/// "dxa" maps to Point and "pct" maps to Percentage. Null and unknown tokens give Auto.
	/// </summary>
	public static TableWidthUnit ParseTableWidthUnit(string? widthType) => widthType switch
	{
		"dxa" => TableWidthUnit.Point,
		"pct" => TableWidthUnit.Percentage,
		_ => TableWidthUnit.Auto,
	};

	public static string FormatTableWidthUnit(TableWidthUnit widthType) => widthType switch
	{
		TableWidthUnit.Auto => "auto",
		TableWidthUnit.Percentage => "pct",
		TableWidthUnit.Point => "dxa",
		_ => throw CreateNotSupported("TableCell.PreferredWidthUnit", widthType.ToString()),
	};

	/// <summary>
	/// The formatter below uses the same five token-to-value pairs in reverse, so those tokens
	/// round-trip. The ResourceStrings alias maps to BottomToTop, and anything else gives
	/// LeftToRight.
	/// </summary>
	public static TableCellTextDirection ParseTableCellTextDirection(string? direction) => direction switch
	{
		"btLr" => TableCellTextDirection.TopToBottom,
		"tbRl" => TableCellTextDirection.BottomToTop,
		"lrTb" => TableCellTextDirection.LeftToRight,
		"tbRlV" => TableCellTextDirection.TopToBottomEastAsian,
		"tbLrV" => TableCellTextDirection.TopToBottomEastAsianLeft,
		_ when direction == ResourceStrings.GetString(-1864960857) => TableCellTextDirection.BottomToTop,
		_ => TableCellTextDirection.LeftToRight,
	};

	public static string FormatTableCellTextDirection(TableCellTextDirection direction) => direction switch
	{
		TableCellTextDirection.TopToBottom => "btLr",
		TableCellTextDirection.BottomToTop => "tbRl",
		TableCellTextDirection.LeftToRight => "lrTb",
		TableCellTextDirection.TopToBottomEastAsian => "tbRlV",
		TableCellTextDirection.TopToBottomEastAsianLeft => "tbLrV",
		_ => throw CreateNotSupported("TableCell.PreferredWidthUnit", direction.ToString()),
	};

	/// <summary>
	/// Null and unknown tokens give Top.
	/// </summary>
	public static VerticalAlignment ParseVerticalAlignment(string? alignment) => alignment switch
	{
		"bottom" => VerticalAlignment.Bottom,
		"center" => VerticalAlignment.Center,
		_ => VerticalAlignment.Top,
	};

	public static string FormatVerticalAlignment(VerticalAlignment alignment) => alignment switch
	{
		VerticalAlignment.Bottom => "bottom",
		VerticalAlignment.Center => "center",
		VerticalAlignment.Top => "top",
		_ => throw new NotImplementedException(),
	};

	/// <summary>
	/// A null token counts as "paragraph". "numbering" maps to List. The generic CreateNotSupported
	/// call gets a string argument with an explicit type argument, so it resolves to the string
	/// overload and names StyleType by its full name.
	/// </summary>
	public static StyleType ParseStyleType(string? styleType) => styleType switch
	{
		"character" => StyleType.Character,
		"numbering" => StyleType.List,
		"paragraph" or null => StyleType.Paragraph,
		"table" => StyleType.Table,
		_ => throw CreateNotSupported<StyleType>(styleType),
	};

	/// <summary>
	/// The text is uppercased first, so any casing of the three names matches. Calling
	/// ToUpperInvariant on a null text throws NullReferenceException.
	/// </summary>
	public static ListLevelKind ParseListLevelKind(string text) =>
		text.ToUpperInvariant() switch
		{
			"STANDARD" => ListLevelKind.SingleLevel,
			"NUMBERINGDEF1" => ListLevelKind.MultiLevel,
			"NUMBERINGDEF2" => ListLevelKind.HybridMultiLevel,
			_ => throw CreateNotSupported<ListLevelKind>(text),
		};

	/// <summary>
	/// Both numeric codes ("0" to "4" and "9") and named formats are accepted. Null and unknown
	/// tokens give Decimal, as do "0" and "decimal".
	/// </summary>
	public static NumberStyle ParseNumberStyle(string? numberFormat) => numberFormat switch
	{
		null => NumberStyle.Decimal,
		"0" => NumberStyle.Decimal,
		"1" => NumberStyle.UpperRoman,
		"2" => NumberStyle.LowerRoman,
		"3" => NumberStyle.UpperLetter,
		"4" => NumberStyle.LowerLetter,
		"9" => NumberStyle.Chicago,
		"bullet" => NumberStyle.Bullet,
		"chicago" => NumberStyle.Chicago,
		"lowerLetter" => NumberStyle.LowerLetter,
		"lowerRoman" => NumberStyle.LowerRoman,
		"upperRoman" => NumberStyle.UpperRoman,
		"upperLetter" => NumberStyle.UpperLetter,
		"japaneseCounting" => NumberStyle.JapaneseCounting,
		"decimal" => NumberStyle.Decimal,
		"decimalZero" => NumberStyle.DecimalZero,
		"none" => NumberStyle.None,
		_ when numberFormat == ResourceStrings.GetString(-1865220975) => NumberStyle.JapaneseCounting,
		_ when numberFormat == ResourceStrings.GetString(-1865223208) => NumberStyle.DecimalZero,
		_ when numberFormat == ResourceStrings.GetString(-1865223619) => NumberStyle.Bullet,
		_ => NumberStyle.Decimal,
	};

	/// <summary>
	/// Matching uses the lowercased text, so "Space" and "SPACE" both give Space. The
	/// ResourceStrings value for Tab is compared against that lowercased form. A miss throws and
	/// reports the original, un-lowered text.
	/// </summary>
	public static ListTrailingCharacter ParseListTrailingCharacter(string text) => text.ToLowerInvariant() switch
	{
		"space" => ListTrailingCharacter.Space,
		"nothing" => ListTrailingCharacter.Nothing,
		var lower when lower == ResourceStrings.GetString(-1865398515) => ListTrailingCharacter.Tab,
		_ => throw CreateNotSupported<ListTrailingCharacter>(text),
	};

	/// <summary>
	/// Null, unknown tokens and "textWrapping" all give LineBreak.
	/// </summary>
	public static SpecialCharacterType ParseSpecialCharacterType(string type) => type switch
	{
		"page" => SpecialCharacterType.PageBreak,
		"column" => SpecialCharacterType.ColumnBreak,
		_ => SpecialCharacterType.LineBreak,
	};

	/// <summary>
	/// LineBreak and ClearedLineBreak are both written as "textWrapping", so parsing the result
	/// back always yields LineBreak.
	/// </summary>
	public static string FormatSpecialCharacterType(SpecialCharacterType type) => type switch
	{
		SpecialCharacterType.PageBreak => "page",
		SpecialCharacterType.ColumnBreak => "column",
		SpecialCharacterType.LineBreak or SpecialCharacterType.ClearedLineBreak => "textWrapping",
		_ => throw CreateNotSupported("SpecialCharacter.SpecialCharacterType", type.ToString()),
	};

	/// <summary>
	/// Reads value as a hex character code and returns a one-character string. For example, "004A"
	/// gives "J". Null, empty and non-hex input all give an empty string.
	/// </summary>
	public static string DecodeCharacterCode(string value, string? font)
	{
		if (string.IsNullOrEmpty(value))
			return string.Empty;

		// AllowHexSpecifier accepts bare hex digits only, with no "0x" prefix and no surrounding
		// whitespace.
		if (int.TryParse(value, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out int characterCode))
		{
			// The offset is skipped only when the code is exactly four characters long and
			// contains an F in either case, such as "F04A". All other codes get the offset, but
			// only for the Wingdings font.
			if (value.Length != 4 || !value.Contains('F') && !value.Contains('f'))
			{
				// The font name match ignores case. For example, "4A" with font "Wingdings"
				// becomes 0x4A + 0xF000 = 0xF04A, while the same code with any other font stays
				// 0x004A.
				if ((font?.ToUpperInvariant()) == "WINGDINGS")
					characterCode += 0xF000;
			}

			return new string((char) characterCode, 1);
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Only the exact uppercase names match. Lowercase or unknown names yield null.
	/// </summary>
	public static BuiltInDocumentProperty? ParseBuiltInDocumentProperty(string? name) => name switch
	{
		"TITLE" => BuiltInDocumentProperty.Title,
		"SUBJECT" => BuiltInDocumentProperty.Subject,
		"AUTHOR" => BuiltInDocumentProperty.Author,
		"KEYWORDS" => BuiltInDocumentProperty.Keywords,
		"COMMENTS" => BuiltInDocumentProperty.Comments,
		"LASTAUTHOR" => BuiltInDocumentProperty.LastSavedBy,
		"CATEGORY" => BuiltInDocumentProperty.Category,
		"CREATED" => BuiltInDocumentProperty.DateContentCreated,
		"LASTSAVED" => BuiltInDocumentProperty.DateLastSaved,
		"LASTPRINTED" => BuiltInDocumentProperty.DateLastPrinted,
		"MANAGER" => BuiltInDocumentProperty.Manager,
		"COMPANY" => BuiltInDocumentProperty.Company,
		"HYPERLINKBASE" => BuiltInDocumentProperty.HyperlinkBase,
		"APPNAME" => BuiltInDocumentProperty.Application,
		_ => null,
	};
	/// <summary>
	/// Unknown tokens give ViewType.None. FormatViewType returns null for None, so None maps onto a
	/// missing token.
	/// </summary>
	public static ViewType ParseViewType(string viewType) => viewType switch
	{
		"print" => ViewType.Print,
		"outline" => ViewType.Outline,
		"masterPages" => ViewType.MasterPages,
		"web" => ViewType.Web,
		"normal" => ViewType.Normal,
		_ => ViewType.None,
	};

	public static string? FormatViewType(ViewType viewType) => viewType switch
	{
		ViewType.Print => "print",
		ViewType.Outline => "outline",
		ViewType.MasterPages => "masterPages",
		ViewType.Web => "web",
		ViewType.Normal => "normal",
		_ => null,
	};

	/// <summary>
	/// Unknown tokens give None, so the "none" token written by FormatEditingRestrictionType parses
	/// back to None through the default arm.
	/// </summary>
	public static EditingRestrictionType ParseEditingRestrictionType(string editType) => editType switch
	{
		"comments" => EditingRestrictionType.Comments,
		"forms" => EditingRestrictionType.FillingForms,
		"readOnly" => EditingRestrictionType.NoChanges,
		"trackedChanges" => EditingRestrictionType.TrackedChanges,
		_ => EditingRestrictionType.None,
	};

	public static string FormatEditingRestrictionType(EditingRestrictionType restrictionType) => restrictionType switch
	{
		EditingRestrictionType.Comments => "comments",
		EditingRestrictionType.FillingForms => "forms",
		EditingRestrictionType.NoChanges => "readOnly",
		EditingRestrictionType.TrackedChanges => "trackedChanges",
		EditingRestrictionType.None => "none",
		_ => throw CreateNotSupported("ProtectionType.EditingRestrictionType", restrictionType.ToString()),
	};

	/// <summary>
	/// "both" pairs with Justify. Unknown tokens give Top, and FormatPageVerticalAlignment writes
	/// Top and any other value as "top".
	/// </summary>
	public static PageVerticalAlignment ParsePageVerticalAlignment(string alignment) => alignment switch
	{
		"center" => PageVerticalAlignment.Center,
		"both" => PageVerticalAlignment.Justify,
		"bottom" => PageVerticalAlignment.Bottom,
		_ => PageVerticalAlignment.Top,
	};
	public static string FormatPageVerticalAlignment(PageVerticalAlignment alignment) => alignment switch
	{
		PageVerticalAlignment.Center => "center",
		PageVerticalAlignment.Justify => "both",
		PageVerticalAlignment.Bottom => "bottom",
		_ => "top",
	};

	/// <summary>
	/// Unknown tokens give Hyphen. Period is recognized only through the ResourceStrings
	/// comparison.
	/// </summary>
	public static NumberingSeparator ParseSeparatorType(string type) => type switch
	{
		"colon" => NumberingSeparator.Colon,
		"emdash" => NumberingSeparator.EmDash,
		"endash" => NumberingSeparator.EnDash,
		_ when type == ResourceStrings.GetString(-1865263421) => NumberingSeparator.Period,
		_ => NumberingSeparator.Hyphen,
	};

	/// <summary>
	/// The token picks the page kind and isHeader picks the header or footer member. For example,
	/// ("even", false) gives FooterEven, and any token other than "first" or "even" gives the
	/// default member.
	/// </summary>
	public static HeaderFooterType ParseHeaderFooterType(bool isHeader, string type) => type switch
	{
		"first" => isHeader ? HeaderFooterType.HeaderFirst : HeaderFooterType.FooterFirst,
		"even" => isHeader ? HeaderFooterType.HeaderEven : HeaderFooterType.FooterEven,
		_ => isHeader ? HeaderFooterType.HeaderDefault : HeaderFooterType.FooterDefault,
	};

	/// <summary>
	/// Both the header and footer member of each pair give the same token. The header-or-footer
	/// side comes from the caller, not from the token.
	/// </summary>
	public static string FormatHeaderFooterType(HeaderFooterType type) => type switch
	{
		HeaderFooterType.HeaderFirst or HeaderFooterType.FooterFirst => "first",
		HeaderFooterType.HeaderEven or HeaderFooterType.FooterEven => "even",
		_ => "default",
	};

	/// <summary>
	/// With the flag false, Auto and Empty are not special-cased and are written from their R, G
	/// and B components like any other color.
	/// </summary>
	public static string FormatColor(Color color, bool autoIfRgbNotDefined)
	{
		if (autoIfRgbNotDefined && (color.IsAuto() || color.IsEmpty))
			return "auto";

		// Each channel is written as two uppercase hex digits in the invariant culture. For
		// example, (255, 128, 0) gives "FF8000", which ParseColor reads back through its
		// six-character branch.
		return FormattableString.Invariant(
			$"{color.R:X2}{color.G:X2}{color.B:X2}");
	}

	/// <summary>
	/// The lookup ignores case. A miss returns FieldType.Unknown instead of throwing.
	/// </summary>
	public static FieldType ParseFieldType(string text) =>
		nameToFieldTypeMap.TryGetValue(text, out var value) ? value : FieldType.Unknown;

	/// <summary>
	/// Throws for any type not in the table, which includes FieldType.Unknown.
	/// </summary>
	public static string FormatFieldType(FieldType type) =>
		fieldTypeToNameMap.TryGetValue(type, out var value) ? value : throw CreateNotSupported("Field.FieldType", type.ToString());

	/// <summary>
	/// All four flag combinations have an arm, so this switch never falls through.
	/// </summary>
	public static string FormatFlagPair(bool isVertical, bool isThai) => (isVertical, isThai) switch
	{
		(true, true) => "vert270",
		(true, false) => "vert",
		(false, true) => "horzThousand",
		(false, false) => "horzAnsi",
	};

	/// <summary>
	/// A single trailing '%' is removed and the number is divided by 100. For example, both "50%"
	/// and "50" give 0.5. Null or empty input gives 0, and any other text that is not a number
	/// makes double.Parse throw a FormatException.
	/// </summary>
	public static double ParsePercentage(string? percent) => string.IsNullOrEmpty(percent)
		? 0
		: double.Parse(
				percent.EndsWith("%", StringComparison.Ordinal) ? percent.Substring(0, percent.Length - 1) : percent,
				CultureInfo.InvariantCulture
			)
			/ 100;

	/// <summary>
	/// Builds but does not throw the exception, so callers use it inside throw expressions in
	/// switch arms. The message text comes from MessageFormatter.FormatMessage20.
	/// </summary>
	public static NotSupportedException CreateNotSupported(string? type, string? value) =>
		new NotSupportedException(MessageFormatter.FormatMessage20(type, value));

	/// <summary>
	/// The full name of T, such as the namespace-qualified enum name, is used as the type label.
	/// </summary>
	public static NotSupportedException CreateNotSupported<T>(string? value) =>
		CreateNotSupported(typeof(T).FullName, value);

	/// <summary>
	/// value must not be null. The null-forgiving operators only silence warnings, so a null value
	/// would throw NullReferenceException here instead of producing the intended exception.
	/// </summary>
	public static NotSupportedException CreateNotSupported<T>(T value) =>
		CreateNotSupported<T>(value!.ToString()!);

	/// <summary>
	/// The result is in twips. A string with no unit suffix is read in defaultLengthUnit.
	/// </summary>
	public static double ParseTwips(string length, LengthUnit defaultLengthUnit) =>
		ParseLengthOrThrow(length, defaultLengthUnit, LengthUnit.Twip);

	public static double ParsePoints(string length, LengthUnit defaultLengthUnit) =>
		ParseLengthOrThrow(length, defaultLengthUnit, LengthUnit.Point);

	/// <summary>
	/// Unlike TryParseLength, this throws an ArgumentException that includes the rejected text.
	/// </summary>
	public static double ParseLengthOrThrow(string length, LengthUnit defaultLengthUnit, LengthUnit resultLengthUnit) =>
		TryParseLength(length, defaultLengthUnit, resultLengthUnit, out double result)
			? result
			: throw new ArgumentException($"{nameof(length)} is not a valid LengthUnit: " + length);

	public static bool TryParsePoints(string length, LengthUnit defaultLengthUnit, out double result) =>
		TryParseLength(length, defaultLengthUnit, LengthUnit.Point, out result);

	/// <summary>
	/// A recognized two-letter suffix overrides defaultLengthUnit. For example, "2.5cm" is read as
	/// 2.5 centimeters and "12pt" as 12 points, and each is converted to resultLengthUnit.
	/// </summary>
	public static bool TryParseLength(string length, LengthUnit defaultLengthUnit, LengthUnit resultLengthUnit, out double result)
	{
		if (length == null)
		{
			result = double.NaN;
			return false;
		}

		// Strings of two characters or fewer, such as "12", skip the suffix check and go straight
		// to the unitless parse below.
		if (length.Length > 2)
		{
			var lengthUnit = TryGetLengthUnit(length.Substring(length.Length - 2));

			// If the suffix is not recognized, or the text before it is not a number, control
			// falls through, and the whole string is tried as a plain number.
			if (lengthUnit != null && double.TryParse(length.Substring(0, length.Length - 2), NumberStyles.Float, CultureInfo.InvariantCulture, out double resultNumber))
			{
				result = LengthUnitConverter.Convert(resultNumber, lengthUnit.Value, resultLengthUnit);
				return true;
			}
		}

		// NumberStyles.Float accepts a sign, a decimal point, an exponent and surrounding
		// whitespace, but not thousands separators. For example, "720" is read as 720 in
		// defaultLengthUnit.
		if (double.TryParse(length, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
		{
			result = LengthUnitConverter.Convert(number, defaultLengthUnit, resultLengthUnit);
			return true;
		}

		// NaN together with false marks a failed parse. ParseLengthOrThrow turns this into an
		// exception, and the three-argument ParsePoints returns its default instead.
		result = double.NaN;
		return false;
	}

	/// <summary>
	/// Returns defaultValue for null, empty or unparseable input instead of throwing, unlike the
	/// two-argument ParsePoints.
	/// </summary>
	public static double ParsePoints(string? length, LengthUnit defaultLengthUnit, double defaultValue) =>
		string.IsNullOrEmpty(length)
			? defaultValue
			: TryParsePoints(length!, defaultLengthUnit, out double result) ? result : defaultValue;

	/// <summary>
	/// Suffix matching ignores case, so "Pt" and "PT" both give Point. There is no suffix for
	/// twips. Null tells TryParseLength to try the whole string as a unitless number.
	/// </summary>
	private static LengthUnit? TryGetLengthUnit(string lengthUnit) => lengthUnit.ToUpperInvariant() switch
	{
		"CM" => LengthUnit.Centimeter,
		"MM" => LengthUnit.Millimeter,
		"IN" => LengthUnit.Inch,
		"PT" => LengthUnit.Point,
		"PC" => LengthUnit.Pica,
		"PX" => LengthUnit.Pixel,
		_ => (LengthUnit?) null,
	};

	/// <summary>
	/// Reads the two hex characters starting at startIndex. A string that is too short throws
	/// ArgumentOutOfRangeException from Substring, and non-hex characters throw FormatException
	/// from byte.Parse.
	/// </summary>
	private static byte ParseRgbColor(string rgb, int startIndex) =>
		byte.Parse(rgb.Substring(startIndex, 2), NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
}
