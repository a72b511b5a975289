/*
 * Writes list definitions as markup. WriteListDefinition picks a name for the list style and
 * writes character formatting for some of its levels. It then calls NumberingList, which records
 * the style in the ExportContext's ListStyleToId map and writes one abstract-list element. That
 * element has one child per level, chosen by the level's number style. The ListStyleToId map is
 * the shared state that keeps a ListStyle from being written twice. Start and End calls on the
 * MarkupWriter nest, so the order of calls in each helper fixes the shape of the element tree.
 */
using GemBox.Document;

internal static partial class ListWriter
{
	/// <summary>
	/// Writes one element holding the trailing character and two indents taken from the level's
	/// paragraph format; both indents are passed to FormatInches with LengthUnit.Point.
	/// </summary>
	private static void NumberingLevel(MarkupWriter fragment, ListLevelFormat level)
	{
		var levelPPr = level.ParagraphFormat;

		fragment
			.Start(ResourceStrings.GetString(-1864986847))
				.Attribute(ResourceStrings.GetString(-1864988525), DocumentConverters.FormatListTrailingCharacter(level.TrailingCharacter))
				.Attribute(ResourceStrings.GetString(-1864976057), DocumentConverters.FormatInches(-levelPPr.GetFirstLineIndent(), LengthUnit.Point)) // The value is a negated first-line indentation.
				.Attribute(ResourceStrings.GetString(-1864976015), DocumentConverters.FormatInches(levelPPr.GetLeftIndent(), LengthUnit.Point))
			.End();
	}

	private static void NumberingLevelBullet(MarkupWriter fragment, ExportContext writer, ListLevelFormat level)
	{
		// The id is not created here; it is looked up by BulletPicture in the context's bullet
		// table.
		string id = writer.ListLevelBullet()[level.BulletPicture];

		fragment
			.Start(ResourceStrings.GetString(-1864987133))
				.Attribute(ResourceStrings.GetString(-1864986870), level.Level + 1)
				.Attribute(ResourceStrings.GetString(-1864978665), id)
				.Attribute(ResourceStrings.GetString(-1864983396), ResourceStrings.GetString(-1864983413))
				.Attribute(ResourceStrings.GetString(-1864983462), ResourceStrings.GetString(-1864983479))
				.Attribute(ResourceStrings.GetString(-1864983363), ResourceStrings.GetString(-1864986994));

		// Indentation goes inside the level element, which is still open until the End below.
		NumberingLevelIndentation(fragment, level);

		fragment.End();
	}

	private static void NumberingSimpleLevel(MarkupWriter fragment, ListLevelFormat level)
	{
		// Opens three nested elements and gives the level an empty text attribute; the three End
		// calls at the bottom close them innermost first.
		fragment
			.Start(ResourceStrings.GetString(-1864986663))
				.Attribute(ResourceStrings.GetString(-1864986870), level.Level + 1)
				.Attribute(ResourceStrings.GetString(-1864977224), string.Empty);

		fragment
			.Start(ResourceStrings.GetString(-1864986719))
				.Attribute(ResourceStrings.GetString(-1864987039), ResourceStrings.GetString(-1864986957));

		fragment
			.Start(ResourceStrings.GetString(-1864986847))
				.Attribute(ResourceStrings.GetString(-1864988525), DocumentConverters.FormatListTrailingCharacter(level.TrailingCharacter));

		fragment
			.End()
			.End()
			.End();
	}

	/// <summary>
	/// Uses the same four-argument overload as the outline path in NumberingAbstractList; only the
	/// element name passed differs.
	/// </summary>
	private static void NumberingFormattedLevel(MarkupWriter fragment, ExportContext writer, ListLevelFormat level)
	{
		NumberingFormattedLevel(fragment, writer, level, ResourceStrings.GetString(-1864986663));
	}

	private static void NumberingAbstractList(MarkupWriter fragment, ExportContext writer, string name, ListStyle listStyle)
	{
		// When HasAllOutlineLevels is true, both the outer element name and the per-level element
		// name change, and every level goes through NumberingFormattedLevel whatever its number
		// style.
		bool hasOutlineLevels = DocumentExtensions6.HasAllOutlineLevels(listStyle.ListLevelFormats);
		string abstractNumLocalName = hasOutlineLevels ? ResourceStrings.GetString(-1864979968) : ResourceStrings.GetString(-1864979518);

		fragment
			.Start(abstractNumLocalName)
				.Attribute(ResourceStrings.GetString(-1864974593), writer.RegisterListId(name))
				.Attribute(ResourceStrings.GetString(-1864979553), writer.ListName(listStyle.UniqueName() ?? name));

		for (int i = 0; i < listStyle.ListLevelFormats.Count; i++)
		{
			var level = listStyle.ListLevelFormats[i];

			if (hasOutlineLevels)
			{
				NumberingFormattedLevel(fragment, writer, level, ResourceStrings.GetString(-1864986632));
			}
			else
			{
				// Number styles not listed in this switch write no element for that level.
				switch (level.NumberStyle)
				{
					case NumberStyle.Decimal:
					case NumberStyle.UpperRoman:
					case NumberStyle.LowerRoman:
					case NumberStyle.UpperLetter:
					case NumberStyle.LowerLetter:
					case NumberStyle.DecimalZero:
					case NumberStyle.Chicago:
					case NumberStyle.JapaneseCounting:
						NumberingFormattedLevel(fragment, writer, level);
						break;
					case NumberStyle.Bullet:
						// A bullet level without a picture goes to NumberingNoBulletLevel; one
						// with a picture needs its id from the bullet table.
						if (level.BulletPicture == null)
							NumberingNoBulletLevel(fragment, writer, level);
						else
							NumberingLevelBullet(fragment, writer, level);
						break;
					case NumberStyle.None:
						NumberingSimpleLevel(fragment, level);
						break;
				}
			}
		}

		fragment.End();
	}

	private static bool NumberingList(MarkupWriter fragment, ExportContext writer, string name, ListStyle listStyle)
	{
		// Returns false without writing when the style already has an id, so a style reached twice
		// is emitted once.
		if (writer.ListStyleToId().ContainsKey(listStyle))
			return false;

		// The id is stored before the body is written, so the style counts as written from here
		// on.
		writer.ListStyleToId()[listStyle] = writer.RegisterListId(name);

		NumberingAbstractList(fragment, writer, name, listStyle);

		return true;
	}

	public static void WriteListDefinition(MarkupWriter fragment, ExportContext writer, ListStyle listStyle, string fallbackName)
	{
		if (writer.ListStyleToId().ContainsKey(listStyle))
			return;

		var levels = listStyle.ListLevelFormats;
		string name;
		if (!string.IsNullOrEmpty(listStyle.Name))
		{
			name = listStyle.Name;
		}
		else
		{
			// An unnamed style gets fallbackName, a resource separator and the context's counter.
			// The counter is advanced first, so counter 3 yields suffix 3 and leaves 4 for the
			// next unnamed style.
			int counter = writer.GetListNameCounter();
			writer.SetListNameCounter(counter + 1);
			name = $"{fallbackName}{ResourceStrings.GetString(-1864986923)}{counter}";
		}

		for (int i = 0; i < levels.Count; i++)
		{
			var level = levels[i];

			// Levels whose NumberStyle is None, and levels with a BulletPicture, get no character
			// format. The format name joins the list name with the 1-based level index, so index 0
			// uses 1.
			if (level.NumberStyle != NumberStyle.None && level.BulletPicture == null)
				StyleWriter.ApplyCharacterFormat(fragment, writer, $"{ResourceStrings.GetString(-1864986917)}{name}{ResourceStrings.GetString(-1864986929)}{i + 1}", level.CharacterFormat, level.ParagraphFormat, true);
		}

		// The bool result is not needed here, since the check at the top already returned for a
		// style that has an id.
		NumberingList(fragment, writer, name, listStyle);
	}
}
