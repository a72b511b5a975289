/*
 * Writes paragraph borders, padding, border spacing, tab stops and paragraph style definitions as
 * attributes and elements through a MarkupWriter. Both public border methods read one optional
 * border per side into an array, in the order of the borderAttributeNames keys. The private
 * WriteBorders then emits either one combined attribute, when all four sides match, or one
 * attribute per present side. WritePadding resolves each side from the main padding first and the
 * fallback second. Style definitions go through a shared element writer that takes two callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;

internal static partial class ParagraphWriter
{
	/// <summary>
	/// These names come from the same resource ids as the names in WritePadding. As a result,
	/// padding and border spacing write to the same attribute names.
	/// </summary>
	private static readonly Dictionary<SingleBorderType, string> paddingAttributeNames = new Dictionary<SingleBorderType, string>()
	{
		[SingleBorderType.Bottom] = ResourceStrings.GetString(-1864976378),
		[SingleBorderType.Left] = ResourceStrings.GetString(-1864975888),
		[SingleBorderType.Right] = ResourceStrings.GetString(-1864976078),
		[SingleBorderType.Top] = ResourceStrings.GetString(-1864976020),
	};

	private static readonly Dictionary<SingleBorderType, string> borderAttributeNames = new Dictionary<SingleBorderType, string>()
	{
		[SingleBorderType.Bottom] = ResourceStrings.GetString(-1864975625),
		[SingleBorderType.Left] = ResourceStrings.GetString(-1864976085),
		[SingleBorderType.Right] = ResourceStrings.GetString(-1864975950),
		[SingleBorderType.Top] = ResourceStrings.GetString(-1864975894),
	};

	private static readonly Dictionary<SingleBorderType, BorderSides> borderSides = new Dictionary<SingleBorderType, BorderSides>()
	{
		[SingleBorderType.Bottom] = BorderSides.Bottom,
		[SingleBorderType.Left] = BorderSides.Left,
		[SingleBorderType.Right] = BorderSides.Right,
		[SingleBorderType.Top] = BorderSides.Top,
	};

	private static bool WriteBorders(MarkupWriter writer, SingleBorder?[] borders)
	{
		// When no side has a border, nothing is written and false is returned.
		if (!borders.Any(border => border.HasValue))
			return false;

		SingleBorder? singleBorderFirst = borders[0];

		// The check above makes sure at least one side is set. So when every entry equals the
		// first, the first has a value and .Value below is safe.
		if (borders.All(x => x == singleBorderFirst))
		{
			// When cmod has a value, three times it replaces Width; for example, 0.5 gives 1.5.
			// When cmod is null, Width is used as is.
			var w = DocumentConverters.FormatInches((singleBorderFirst.Value.cmod * 3) ?? singleBorderFirst.Value.Width, LengthUnit.Point);
			var st = DocumentConverters.FormatBorderStyle(singleBorderFirst.Value.Style);
			var co = DocumentConverters.FormatColor(singleBorderFirst.Value.Color);

			// Width, style and colour are joined by one separator into a single attribute that
			// covers all sides.
			writer.afyc(ResourceStrings.GetString(-1864975737), $"{w}{ResourceStrings.GetString(-1865220374)}{st}{ResourceStrings.GetString(-1865220374)}{co}");
			return true;
		}

		var i = 0;

		foreach (var kvp in borderAttributeNames)
		{
			// The index advances for every side, null or not. The array was filled by walking this
			// same dictionary, so each entry keeps lining up with its attribute name.
			var singleBorder = borders[i++];

			// Sides with no border write no attribute at all.
			if (singleBorder is { } v)
			{
				var w = DocumentConverters.FormatInches((v.cmod * 3) ?? v.Width, LengthUnit.Point);
				var st = DocumentConverters.FormatBorderStyle(v.Style);
				var co = DocumentConverters.FormatColor(v.Color);

				writer.afyc(kvp.Value, $"{w}{ResourceStrings.GetString(-1865220374)}{st}{ResourceStrings.GetString(-1865220374)}{co}");
			}
		}

		return true;
	}

	private static void WriteTabStop(MarkupWriter writer, TabStop tabStop, double offset)
	{
		// The position is written relative to offset; for example, a stop at 72 with an offset of
		// 18 is written as 54.
		writer.afyb(ResourceStrings.GetString(-1864975847))
			.afyc(ResourceStrings.GetString(-1864975587), DocumentConverters.FormatTabStopAlignment(tabStop.Alignment))
			.afyc(ResourceStrings.GetString(-1864975777), DocumentConverters.FormatInches(tabStop.Position - offset, LengthUnit.Point))
			.afyc(ResourceStrings.GetString(-1864975798), DocumentConverters.FormatTabStopLeader(tabStop.Leader))
			.afxz();
	}

	private static void WriteTabStops(MarkupWriter writer, TabStopCollection tabStops, double offset)
	{
		// The wrapper element is written even when the collection is empty.
		writer.afyb(ResourceStrings.GetString(-1864974342));
		foreach (var tabStop in tabStops)
			WriteTabStop(writer, tabStop, offset);

		writer.afxz();
	}

	public static bool WriteBordersInherited(MarkupWriter writer, ExportContext context, MultipleBorders borders, MultipleBorders fallbackBorders, BorderSides borderBase)
	{
		var singleBorders = new SingleBorder?[borderAttributeNames.Count];
		var i = 0;

		foreach (var sbt in borderAttributeNames.Keys)
		{
			// The border set for this side comes first; the fallback is only looked at when it is
			// null.
			var singleBorder = borders.clsm(sbt);

			// The fallback is used only when its side flag is in borderBase. For example, with
			// borderBase set to Left|Right, a missing bottom border stays null.
			if (singleBorder == null && fallbackBorders != null &&
				borderSides.TryGetValue(sbt, out var side) && borderBase.HasFlag(side))
			{
				singleBorder = fallbackBorders.clsm(sbt);
			}

			singleBorders[i++] = singleBorder;
		}

		// Returns false when no side ended up with a border, either directly or from the fallback.
		return WriteBorders(writer, singleBorders);
	}

	public static bool WriteBorders(MarkupWriter writer, ExportContext context, MultipleBorders borders)
	{
		var singleBorders = new SingleBorder?[borderAttributeNames.Count];
		var i = 0;

		// No fallback here; each side is written exactly as the borders give it.
		foreach (var sbt in borderAttributeNames.Keys)
			singleBorders[i++] = borders.clsm(sbt);

		return WriteBorders(writer, singleBorders);
	}

	public static void WritePadding(MarkupWriter writer, ExportContext context, Padding? padding, Padding? fallbackPadding)
	{
		// When neither padding is given, nothing is written.
		if (padding == null && fallbackPadding == null)
			return;

		// When the main padding is missing, fails clxf, or equals None, a usable fallback is
		// needed to go on. When the main padding is usable, all four sides are written even
		// without a fallback.
		if (padding == null || padding.Value.clxf() || padding.Value == Padding.None)
		{
			if (fallbackPadding == null || fallbackPadding.Value.clxf() || fallbackPadding.Value == Padding.None)
				return;
		}

		WriteSide(ResourceStrings.GetString(-1864976378), padding?.Bottom, fallbackPadding?.Bottom);
		WriteSide(ResourceStrings.GetString(-1864975888), padding?.Left, fallbackPadding?.Left);
		WriteSide(ResourceStrings.GetString(-1864976078), padding?.Right, fallbackPadding?.Right);
		WriteSide(ResourceStrings.GetString(-1864976020), padding?.Top, fallbackPadding?.Top);

		void WriteSide(string attributeName, double? value, double? fallbackValue)
		{
			// A null or zero side takes the fallback value, and 0 if that is null too. For
			// example, a left value of 0 with a fallback of 5 writes 5.
			double e = value != null && value != 0 ? value.Value : fallbackValue ?? default;
			writer.afyc(attributeName, DocumentConverters.FormatInches(e, LengthUnit.Point));
		}
	}

	public static void WriteBorderSpaces(MarkupWriter writer, ExportContext context, MultipleBorders borders)
	{
		foreach (var kvp in paddingAttributeNames)
		{
			var singleBorder = borders.clsm(kvp.Key);
			// A side with no border writes 0, so all four attributes always appear.
			writer.afyc(kvp.Value, DocumentConverters.FormatInches(singleBorder?.Space ?? 0, LengthUnit.Point)); // Space attribute
		}
	}

	public static void WriteStyleDefinition(MarkupWriter writer, ExportContext context, string name, string parentName, IFormatSource<ParagraphProperties> paragraphFormats, IFormatSource<ParagraphProperties> baseParagraphFormats, IFormatSource<TextStyle> characterFormats, IFormatSource<TextStyle> baseCharacterFormats, bool includeBase, string text, Action afterWrite, Action writeAttributes, int? listLevel)
	{
		// The first callback writes the paragraph properties and then the default character
		// formatting. The second runs afterWrite and then writes the outline level, passing null
		// when the formats give no level.
		dje_zDCPR9TZZFC9B9REF979TVJJ63GFD6RQW3CZV77Q9_ejd.WriteElementWithActions(writer, context, name, parentName, ResourceStrings.GetString(-1865266258), () =>
		{
			anma(writer, context, paragraphFormats, baseParagraphFormats, includeBase, text, listLevel, writeAttributes);
			StyleWriter.ApplyDefaultStyle(writer, context, characterFormats, baseCharacterFormats, paragraphFormats);
		}, () =>
		{
			afterWrite?.Invoke();
			writer.afyc(ResourceStrings.GetString(-1864974825), paragraphFormats.__na66ab98c497f131c39aa3b0e().GetOutlineLevel() is { } v ? DocumentConverters.FormatOutlineLevel(v) : null);
		});
	}

	public static void WriteParagraphStyle(MarkupWriter writer, ExportContext context, ParagraphStyle style)
	{
		// A style with no base passes null for the parent name and for both base format sources.
		var baseStyle = style.BaseStyle;

		// Base formats are left out (includeBase is false), and no text, callbacks or list level
		// are given.
		WriteStyleDefinition(writer, context,
			style.Name, baseStyle?.Name,
			style.ParagraphFormat.cmbs, baseStyle?.ParagraphFormat.cmbs,
			style.CharacterFormat.cjjs, baseStyle?.CharacterFormat.cjjs,
			false, null, null, null, default
		);
	}
}
