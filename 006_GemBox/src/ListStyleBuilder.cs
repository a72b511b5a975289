/*
 * Builds list styles from XML elements into a StyleResolver2 context. ApplyListStyle and
 * ApplyListTemplate both start with ReadListStyle, which creates a ListStyle from the element's
 * attributes, makes it the context's list style and records it by name. They then dispatch child
 * elements to the Read helpers and finally add the style to the styles held by bycj(). The level
 * helpers change whichever list level format the context returns at the moment they run.
 */
using System;
using System.Linq;
using GemBox.Document;

internal static partial class ListStyleBuilder
{
	private static void ReadListStyle(XmlElementReader styleElement, StyleResolver2 styleContext)
	{
		var listName = (string)null;
		var styleId = (string)null;

		// Unrecognised attributes go to DocumentExtensions6.Touch. When a recognised key repeats,
		// its last occurrence wins.
		foreach (var property in styleElement.GetAttributes())
		{
			if (property.Key == ResourceStrings.GetString(-1864974593))
				listName = property.Value;
			else if (property.Key == ResourceStrings.GetString(-1864979553))
				styleId = property.Value;
			else
				DocumentExtensions6.Touch(property.Key);
		}

		// Every level of the new style gets cmca(0) and cmcc(0), so levels read later start from
		// zero in both values.
		var aListStyle = new ListStyle(listName, ListTemplateType.None) {Name = listName};
		aListStyle.cllw(styleId);

		foreach (var aListLevelFormat in aListStyle.ListLevelFormats)
		{
			aListLevelFormat.ParagraphFormat.cmca(0);
			aListLevelFormat.ParagraphFormat.cmcc(0);
		}

		styleContext.SetListStyle(aListStyle);
		// Indexer assignment replaces any earlier style stored under the same name.
		styleContext.GetListStyles()[listName] = aListStyle;
	}

	private static void ReadIndentation(XmlElementReader styleElement, StyleResolver2 styleContext)
	{
		var aListLevelFormat = styleContext.GetListLevelFormat();
		var aParagraphFormat = aListLevelFormat.ParagraphFormat;
		// Collected separately and applied after the loop, so the subtraction uses the final
		// values whatever the attribute order.
		var lineIndentation = 0.0;

		// Unlike the other readers, this one drops unrecognised attributes without calling Touch.
		foreach (var property in styleElement.GetAttributes())
		{
			if (property.Key == ResourceStrings.GetString(-1864976015))
				aParagraphFormat.cmca(DocumentConverters.ParseMeasure(property.Value));
			else if (property.Key == ResourceStrings.GetString(-1864976057))
				aParagraphFormat.cmcc(-DocumentConverters.ParseMeasure(property.Value));
			else if (property.Key == ResourceStrings.GetString(-1864988525))
				aListLevelFormat.TrailingCharacter = DocumentConverters.ParseListTrailingCharacter(property.Value);
			else if (property.Key == ResourceStrings.GetString(-1864988426))
				lineIndentation = DocumentConverters.ParseMeasure(property.Value);
		}

		if (lineIndentation != 0)
		{
			// Example: lineIndentation 10, with cmbz() returning 30 and cmcb() returning -5,
			// writes 20 through cmca and -15 through cmcc.
			aParagraphFormat.cmca(aParagraphFormat.cmbz() - lineIndentation);
			aParagraphFormat.cmcc(aParagraphFormat.cmcb() - lineIndentation);
		}
	}

	private static void ReadLevelFormat(XmlElementReader styleElement, StyleResolver2 styleContext)
	{
		var aListLevelFormat = styleContext.GetListLevelFormat();
		// Nullable, so only attributes actually present overwrite the level format.
		var indent = (double?) null;
		var firstLineIndent = (double?) null;

		foreach (var property in styleElement.GetAttributes())
		{
			if (property.Key == ResourceStrings.GetString(-1864976334))
				aListLevelFormat.Alignment = DocumentConverters.ParseHorizontalAlignment(property.Value);
			else if (property.Key == ResourceStrings.GetString(-1864988460))
				indent = DocumentConverters.ParseMeasure(property.Value);
			else if (property.Key == ResourceStrings.GetString(-1864988468))
				firstLineIndent = DocumentConverters.ParseMeasure(property.Value);
			else
				DocumentExtensions6.Touch(property.Key);
		}

		if (indent.HasValue)
			aListLevelFormat.ParagraphFormat.cmca(indent.Value);

		if (firstLineIndent.HasValue)
			aListLevelFormat.ParagraphFormat.SpecialIndentation = firstLineIndent.Value;

		// Each child content equal to one resource string triggers ReadIndentation on the same
		// styleElement and context.
		foreach (var element in styleElement.GetChildContents())
		{
			if (element == ResourceStrings.GetString(-1864986847))
				ReadIndentation(styleElement, styleContext);
		}
	}

	public static void ApplyListStyle(XmlElementReader styleElement, StyleResolver2 styleContext)
	{
		ReadListStyle(styleElement, styleContext);

		// Set only when the context has no current list style, so an earlier one is kept.
		if (styleContext.CurrentListStyle == null)
			styleContext.CurrentListStyle = styleContext.GetListStyle();

		foreach (var element in styleElement.GetChildContents())
		{
			if (element == ResourceStrings.GetString(-1864986632))
				ReadParagraphElement(styleElement, styleContext);
		}

		// Add style after list was defined.
		styleContext.bycj().Styles.Add(styleContext.GetListStyle());
	}

	/// <summary>
	/// Unlike ApplyListStyle, this skips the final add when bycj().Styles already holds a style
	/// whose name matches ignoring case. It also leaves CurrentListStyle untouched.
	/// </summary>
	public static void ApplyListTemplate(XmlElementReader styleElement, StyleResolver2 styleContext)
	{
		ReadListStyle(styleElement, styleContext);

		foreach (var element in styleElement.GetChildContents())
		{
			if (element == ResourceStrings.GetString(-1864986663))
				ReadLevelElement(styleElement, styleContext);
			else if (element == ResourceStrings.GetString(-1864987098))
				ReadBulletElement(styleElement, styleContext);
			else if (element == ResourceStrings.GetString(-1864987133))
				ReadOverrideElement(styleElement, styleContext);
		}

		// Add style if there is no predefined ones.
		if (!styleContext.bycj().Styles.Any(o => string.Equals(o.Name, styleContext.GetListStyle().Name, StringComparison.OrdinalIgnoreCase)))
			styleContext.bycj().Styles.Add(styleContext.GetListStyle());
	}
}
