/*
 * Loads a fixed set of named cell styles from an embedded XML resource once, when the class is
 * first used, and hands out copies of them. Lookups in the style table and in the built-in name
 * maps ignore case. Callers always get a new Style built from a preset, so changing it leaves the
 * shared table as it was; an unknown name gets a new style based on Normal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.OpenXml.Styles;

namespace GemBox.Spreadsheet.Styles
{
	internal static class PresetCellStyles
	{
		private static readonly IDictionary<BuiltInCellStyleName, string> fromBuiltInNames = EnumHelper.ToDescriptionDictionary<BuiltInCellStyleName>();
		/// <summary>
		/// Built from fromBuiltInNames, so it must stay declared after it, because static
		/// initializers run in textual order.
		/// </summary>
		private static readonly IDictionary<string, BuiltInCellStyleName> toBuiltInNames = fromBuiltInNames.ToDictionary(pair => pair.Value, pair => pair.Key, StringComparer.OrdinalIgnoreCase);
		private static readonly IDictionary<string, Style> styles = ReadPresetCellStyles();
		/// <summary>
		/// The same ordering rule applies to styles; if the resource has no Normal entry, this
		/// lookup throws while the type is initialized.
		/// </summary>
		private static readonly Style Normal = styles["Normal"];

		public static FontData NormalFont => PresetCellStyles.Normal.CellFormat.Font;

		public static bool TryCreate(string? name, out Style style)
		{
			style = null;
			if (name != null && styles.TryGetValue(name, out var existingStyle))
				style = new Style(existingStyle);
			return style != null;
		}

		public static Style Create(string name)
			=> styles.TryGetValue(name, out var style)
			? new Style(style)
			: new Style(name, Normal);

		public static Style Create(BuiltInCellStyleName builtInName)
			=> Create(fromBuiltInNames[builtInName]);

		public static string FromBuiltInName(BuiltInCellStyleName builtInName)
			=> fromBuiltInNames[builtInName];

		public static bool TryToBuiltInName(string? name, out BuiltInCellStyleName builtInName)
		{
			// A null name is looked up as an empty string instead of being passed as a key, which
			// the dictionary would reject.
			return toBuiltInNames.TryGetValue(name ?? string.Empty, out builtInName);
		}

		public static bool IsBuiltInName(string? name)
			=> name != null && toBuiltInNames.ContainsKey(name);

		/// <summary>
		/// True only when the style has a preset's name but its contents differ from that preset.
		/// </summary>
		public static bool IsCustomBuiltIn(Style style) =>
			style.Name is not null
			&& styles.TryGetValue(style.Name, out var presetStyle)
			&& !style.StructuralEquals(presetStyle);

		private static IDictionary<string, Style> ReadPresetCellStyles()
		{
			IDictionary<string, Style>? styles = null;

			using (var stream = typeof(PresetCellStyles).Assembly.GetManifestResourceStream("GemBox.Spreadsheet.OpenXml.Resources.presetCellStyles.xml"))
			{
				XElement.Root(stream, presetCellStyles => styles = ReadPresetCellStyles(presetCellStyles));
			}

			return styles!;
		}

		private static IDictionary<string, Style> ReadPresetCellStyles(XElement presetCellStyles)
		{
			var styles = new Dictionary<string, Style>(StringComparer.OrdinalIgnoreCase);
			var cache = new FormatCache();

			foreach (var presetCellStyle in presetCellStyles.Elements)
			{
				var style = ReadPresetCellStyle(presetCellStyle, cache);
				if (style != null)
					styles.Add(style.Name, style);
			}

			return styles;
		}

		private static Style? ReadPresetCellStyle(XElement presetCellStyle, FormatCache cache)
		{
			// A preset without builtinId reads as 0; the first styleSheet child supplies the
			// style, and a preset with none is skipped.
			int builtInStyleId = presetCellStyle.AttributeAsInt(B.builtinId, 0);

			foreach (var element in presetCellStyle.Elements)
			{
				if (element.Name == B.styleSheet)
					return StylesReader.Read(element, cache).GetCellStyleWithBuiltInId(builtInStyleId);
			}

			return null;
		}
	}
}
