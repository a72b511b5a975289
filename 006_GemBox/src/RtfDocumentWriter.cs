/*
 * Writes a DocumentModel out as RTF through the object returned by cnyt(). WriteDocument first
 * runs CheckFreeLimit, which may build a trial header into cqyi. It then wraps everything else in
 * one bdsx/bdsy pair. Inside that pair, CollectResources walks the model and cqyi with a
 * ResourceCollector and numbers lists, overrides, pictures and styles into dictionaries, and it
 * hands two further collections to cnyj and cnyl. WriteHeader emits the tables that later content
 * refers to by those numbers, and WriteBody writes document settings and every section. Shared
 * fields carry state between steps: cqyh is the baseline page setup, cqyg the previous section and
 * cqyi the trial header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class RtfDocumentWriter : RtfWriterBase
{
	public RtfDocumentWriter(ExportContext document, DocumentModel documentModel, RtfSaveOptions options)
		: base(document, documentModel, options)
	{
	}

	/// <summary>
	/// The order matters. CheckFreeLimit must come before CollectResources so that a trial header
	/// created in cqyi gets its resources collected. Collection must finish before WriteHeader,
	/// because the header tables and the body look entries up by the indexes it assigns.
	/// </summary>
	public void WriteDocument()
	{
		CheckFreeLimit();
		cnyt().bdsx();
		CollectResources();
		WriteHeader();
		WriteBody();
		cnyt().bdsy();
	}

	private void CollectResources()
	{
		// One collector visits both the main document and the trial header, so their resources go
		// into the same numbering.
		ResourceCollector modelContentWriter = new ResourceCollector();
		cnys().__n664e00833efb9f5a36e999c1(modelContentWriter);
		if (cqyi != null)
		{
			cqyi.__n664e00833efb9f5a36e999c1(modelContentWriter);
		}
		// The cnyj and cnyl calls pass on two of the collector's results; the lookups in cnyi()
		// and cnyk() used by the font and color tables are read later.
		cnyj(modelContentWriter.bczy());
		cnyl(modelContentWriter.bczz());
		// Each entry's index is the dictionary's Count before it is added. Entries are therefore
		// numbered 0, 1, 2… in the order the collector returns them. The picture and override
		// loops below follow the same rule.
		foreach (ListStyle item in modelContentWriter.bdaa())
		{
			cnyp().Add(item, cnyp().Count);
		}
		foreach (ListOverride item2 in modelContentWriter.bdab())
		{
			cnyq().Add(item2, cnyq().Count);
		}
		foreach (Picture item3 in modelContentWriter.bdac())
		{
			cnyr().Add(item3, cnyr().Count);
		}
		// A single counter is shared by all three style kinds, so style numbers are unique across
		// them. For example, styles Character, Paragraph, Table, Character get 0, 1, 2, 3, and the
		// paragraph style takes 1. Styles of any other StyleType get no number and do not advance
		// the counter.
		int num = 0;
		foreach (Style style in cnys().Styles)
		{
			switch (style.StyleType)
			{
			case StyleType.Character:
				cnym().Add((CharacterStyle)style, num++);
				break;
			case StyleType.Paragraph:
				cnyn().Add((ParagraphStyle)style, num++);
				break;
			case StyleType.Table:
				cnyo().Add((TableStyle)style, num++);
				break;
			}
		}
	}

	private void WriteHeader()
	{
		// These five control words open the header. Their order and values are fixed and do not
		// depend on the document.
		cnyt().bdth(StringTable.ajnl(926675450), 1);
		cnyt().bdth(StringTable.ajnl(926677277));
		cnyt().bdth(StringTable.ajnl(926675218), 0);
		cnyt().bdth(StringTable.ajnl(926675229), 0);
		cnyt().bdth(StringTable.ajnl(926677288), 0);
		WriteFontTable();
		WriteColorTable();
		// The style sheet is written only when at least one character, paragraph or table style
		// was numbered.
		if (cnyn().Count > 0 || cnym().Count > 0 || cnyo().Count > 0)
		{
			WriteStyleSheet();
		}
		// The list table and the override table are written together, and only when both lists and
		// overrides exist. If one of them is empty, neither table appears.
		if (cnyp().Count > 0 && cnyq().Count > 0)
		{
			WriteListTable();
			WriteListOverrideTable();
		}
		// These two trailing words close the header. They come after every table, just before
		// WriteBody starts.
		cnyt().bdth(StringTable.ajnl(926677304), 4);
		cnyt().bdth(StringTable.ajnl(926677319), 1);
	}

	private void WriteFontTable()
	{
		cnyt().bdsx();
		cnyt().bdth(StringTable.ajnl(926675243));
		// Each font gets its own bdsx/bdsy group holding its index from cnyi() and its name
		// written through bdsz.
		foreach (KeyValuePair<string, int> item in cnyi())
		{
			cnyt().bdsx();
			cnyt().bdth(StringTable.ajnl(926862040), item.Value);
			cnyt().bdth(StringTable.ajnl(926675100), 0);
			cnyt().bdsz(item.Key, false);
			cnyt().bdtf();
			cnyt().bdsy();
		}
		cnyt().bdsy();
		cnyt().bdtg();
	}

	private void WriteColorTable()
	{
		// When no colors were collected, the table is left out entirely.
		if (cnyk().Count <= 0)
		{
			return;
		}
		cnyt().bdsx();
		cnyt().bdth(StringTable.ajnl(926675257));
		foreach (KeyValuePair<Color, int> item in cnyk())
		{
			// An entry equal to Color.cupa gets no R/G/B words, but bdtf is still called for it.
			// It therefore still takes up its slot, and later colors keep their indexes.
			if (item.Key != Color.cupa)
			{
				Color key = item.Key;
				cnyt().bdth(StringTable.ajnl(926801511), key.R);
				cnyt().bdth(StringTable.ajnl(926801633), key.G);
				cnyt().bdth(StringTable.ajnl(926801233), key.B);
			}
			cnyt().bdtf();
		}
		cnyt().bdsy();
		cnyt().bdtg();
	}

	private void WriteStyleSheet()
	{
		// These maps go from name to number and are built before any style is written. Each
		// paragraph style is handed the character-style map, and each character style the
		// paragraph-style map, so the two kinds can refer to each other by number. Two styles of
		// the same kind with equal Name values make Dictionary.Add throw here.
		Dictionary<string, int> styleIdList = new Dictionary<string, int>();
		foreach (KeyValuePair<ParagraphStyle, int> item in cnyn())
		{
			styleIdList.Add(item.Key.Name, item.Value);
		}
		Dictionary<string, int> styleIdList2 = new Dictionary<string, int>();
		foreach (KeyValuePair<CharacterStyle, int> item2 in cnym())
		{
			styleIdList2.Add(item2.Key.Name, item2.Value);
		}
		cnyt().bdsx();
		cnyt().bdth(StringTable.ajnl(926675272));
		// Within the sheet, all paragraph styles come first, then character styles, then table
		// styles, whatever order their numbers were assigned in.
		foreach (KeyValuePair<ParagraphStyle, int> item3 in cnyn())
		{
			cqyp(item3.Value, item3.Key, styleIdList2);
		}
		foreach (KeyValuePair<CharacterStyle, int> item4 in cnym())
		{
			cqyq(item4.Value, item4.Key, styleIdList);
		}
		foreach (KeyValuePair<TableStyle, int> item5 in cnyo())
		{
			cqyr(item5.Value, item5.Key);
		}
		cnyt().bdsy();
		cnyt().bdtg();
	}

	private void WriteListTable()
	{
		cnyt().bdsx();
		cnyt().bdti(StringTable.ajnl(926675289));
		// Picture bullets are written inside the list table, ahead of the lists, and only when
		// some bullet picture was collected.
		if (cnyr().Count > 0)
		{
			WritePictureBullets();
		}
		foreach (KeyValuePair<ListStyle, int> item in cnyp())
		{
			WriteList(item.Value, item.Key);
		}
		cnyt().bdsy();
		cnyt().bdtg();
	}

	private void WritePictureBullets()
	{
		cnyt().bdsx();
		cnyt().bdti(StringTable.ajnl(926675157));
		foreach (KeyValuePair<Picture, int> item in cnyr())
		{
			// Pictures go out in index order, which is the same index that WriteListLevel later
			// writes for a level's BulletPicture.
			cnzz(item.Key, false, true);
		}
		cnyt().bdsy();
		cnyt().bdtg();
	}

	private void WriteList(int listId, ListStyle listStyle)
	{
		cnyt().bdsx();
		cnyt().bdth(StringTable.ajnl(926779200));
		cnyt().bdth(StringTable.ajnl(926677126));
		// Level i of the list is written with id i, so a level's position in ListLevelFormats
		// becomes its level id.
		for (int i = 0; i < listStyle.ListLevelFormats.Count; i++)
		{
			WriteListLevel(listStyle.ListLevelFormats[i], i);
		}
		cnyt().bdsx();
		cnyt().bdth(StringTable.ajnl(926677143));
		// A null or empty name still produces the name group, just with nothing inside it.
		if (!string.IsNullOrEmpty(listStyle.Name))
		{
			cnyt().bdsz(listStyle.Name, false);
		}
		cnyt().bdtf();
		cnyt().bdsy();
		// listId is the index from cnyp(). WriteListOverrideTable writes the same number, which is
		// how an override points back to its list.
		cnyt().bdth(StringTable.ajnl(926675191), listId);
		cnyt().bdsy();
		cnyt().bdtg();
	}

	private void WriteListLevel(ListLevelFormat ListLevelFormat, int listLevelId)
	{
		cnyt().bdsx();
		cnyt().bdth(StringTable.ajnl(926675175));
		// NumberStyle is written under two keywords, and Alignment below likewise, each converted
		// by the RtfKeywords helpers.
		cnyt().bdth(StringTable.ajnl(926674964), RtfKeywords.avrg(ListLevelFormat.NumberStyle));
		cnyt().bdth(StringTable.ajnl(926674979), RtfKeywords.avrg(ListLevelFormat.NumberStyle));
		cnyt().bdth(StringTable.ajnl(926674995), RtfKeywords.avri(ListLevelFormat.Alignment));
		cnyt().bdth(StringTable.ajnl(926675009), RtfKeywords.avri(ListLevelFormat.Alignment));
		cnyt().bdth(StringTable.ajnl(926675064), RtfKeywords.avrk(ListLevelFormat.TrailingCharacter));
		cnyt().bdth(StringTable.ajnl(926675024), ListLevelFormat.StartAt);
		// This flag with value 1 is written only when the level's RestartAfterLevel differs from
		// its own id.
		if (ListLevelFormat.RestartAfterLevel != listLevelId)
		{
			cnyt().bdth(StringTable.ajnl(926675043), 1);
		}
		cnyt().bdth(StringTable.ajnl(926677158), 0);
		cnyt().bdth(StringTable.ajnl(926677175), 0);
		cnyt().bdth(StringTable.ajnl(926675850), ListLevelFormat.IsLegal ? 1 : 0);
		if (ListLevelFormat.NumberFormat != null)
		{
			WriteLevelText(ListLevelFormat.NumberFormat);
		}
		// The character format is written only when cukt() differs from the document default from
		// cvbc().bysz(), so levels that match the default carry no font words.
		if (ListLevelFormat.CharacterFormat.cukt() != cnys().cvbc().bysz())
		{
			cnzv(ListLevelFormat.CharacterFormat, ListLevelFormat.CharacterFormat.cukt());
		}
		// The bullet picture index is written only when the picture was collected into cnyr(). A
		// picture missing from the map is silently left out.
		if (ListLevelFormat.BulletPicture != null && cnyr().TryGetValue(ListLevelFormat.BulletPicture, out var value))
		{
			cnyt().bdth(StringTable.ajnl(926675902), value);
		}
		// TextPosition is negated before converting to twips, and NumberPosition is written under
		// two separate keywords.
		cnyt().bdth(StringTable.ajnl(926837344), UnitConverter.cmvb(ListLevelFormat.TextPosition * -1.0, MeasureUnit.Twips));
		cnyt().bdth(StringTable.ajnl(926764468), UnitConverter.cmvb(ListLevelFormat.NumberPosition, MeasureUnit.Twips));
		cnyt().bdth(StringTable.ajnl(926549331), UnitConverter.cmvb(ListLevelFormat.NumberPosition, MeasureUnit.Twips));
		cnyt().bdsy();
		cnyt().bdtg();
	}

	/// <summary>
	/// Takes a number format in which '%' followed by one digit stands for a level placeholder. It
	/// writes two groups. The first holds the length without the '%' signs, then each character,
	/// with every placeholder replaced by the number digit-1. The second lists the 1-based
	/// positions of the placeholders in that '%'-free text.
	/// </summary>
	private void WriteLevelText(string listText)
	{
		cnyt().bdsx();
		cnyt().bdth(StringTable.ajnl(926675867));
		int num = 0;
		// Counts the '%' signs so the length written first leaves them out. For "%1.%2." the
		// length is 6 and there are two signs, so 4 is written.
		for (int num2 = listText.IndexOf('%'); num2 >= 0; num2 = listText.IndexOf('%', num2 + 1))
		{
			num++;
		}
		cnyt().bdtd(listText.Length - num);
		int num3 = 0;
		List<int> list = new List<int>();
		bool flag = false;
		foreach (char c in listText)
		{
			// Two '%' in a row throw. A '%' only sets the flag, and the character after it is
			// treated as the placeholder.
			if (c == '%')
			{
				if (flag)
				{
					throw new InvalidOperationException(StringTable.ajnl(926677193));
				}
				flag = true;
				continue;
			}
			// num3 counts every non-'%' character, so it gives the 1-based position in the text
			// without '%' signs. Tracing "%1.%2.": '1' is at position 1 and writes 0, '.' writes
			// ".", '2' is at position 3 and writes 1, and the final '.' writes ".". The position
			// list ends up as [1, 3].
			num3++;
			if (flag)
			{
				// Only a single character is parsed, so "%10" reads as placeholder 1 followed by a
				// literal "0". A non-digit after '%' throws.
				if (!int.TryParse(c.ToString(), out var result))
				{
					throw new InvalidOperationException(StringTable.ajnl(926677244));
				}
				cnyt().bdtd(result - 1);
				list.Add(num3);
			}
			else
			{
				cnyt().bdsz(c.ToString(), false);
			}
			flag = false;
		}
		cnyt().bdtf();
		cnyt().bdsy();
		cnyt().bdsx();
		cnyt().bdth(StringTable.ajnl(926675883));
		// Writes the positions collected above, one number per placeholder, in text order.
		foreach (int item in list)
		{
			cnyt().bdtd(item);
		}
		cnyt().bdtf();
		cnyt().bdsy();
	}

	private void WriteListOverrideTable()
	{
		cnyt().bdsx();
		cnyt().bdti(StringTable.ajnl(926675305));
		foreach (KeyValuePair<ListOverride, int> item in cnyq())
		{
			cnyt().bdsx();
			cnyt().bdth(StringTable.ajnl(926675752));
			// The list id comes from looking up the override's afgd in cnyp(), and item.Value, the
			// override's own index, is written last.
			cnyt().bdth(StringTable.ajnl(926675191), cnyp()[item.Key.afgd]);
			cnyt().bdth(StringTable.ajnl(926675771), 0);
			cnyt().bdth(StringTable.ajnl(926668425), item.Value);
			cnyt().bdsy();
		}
		cnyt().bdsy();
		cnyt().bdtg();
	}

	private void WriteBody()
	{
		// cqyh becomes the baseline page setup: the first section's setup, or a fresh PageSetup
		// when there are no sections. WriteDocumentFormatting writes its sizes and margins at
		// document level. WritePageSetup then writes only values that differ from it, so it must
		// be set before either runs.
		cqyh = ((cnys().Sections.Count > 0) ? cnys().Sections[0].PageSetup : new PageSetup());
		WriteDocumentFormatting();
		foreach (Section section in cnys().Sections)
		{
			WriteSection(section);
		}
	}

	private void WriteDocumentFormatting()
	{
		// The info group is written only when at least one built-in property exists, even though
		// some property types write nothing.
		if (cnys().DocumentProperties.BuiltIn.Count > 0)
		{
			WriteInfoGroup();
		}
		// This keyword is written unless cvfs() holds and CompatibilityMode is below 15.
		if (!cnys().Settings.cvfs() || cnys().Settings.CompatibilityMode >= 15)
		{
			cnyt().bdth(StringTable.ajnl(926675703));
		}
		// Page size and margins come from cqyh and are converted to twips (1440 per inch).
		cnyt().bdth(StringTable.ajnl(926675810), UnitConverter.cmvb(cqyh.PageWidth, MeasureUnit.Twips));
		cnyt().bdth(StringTable.ajnl(926675823), UnitConverter.cmvb(cqyh.PageHeight, MeasureUnit.Twips));
		cnyt().bdth(StringTable.ajnl(926675572), UnitConverter.cmvb(cqyh.PageMargins.Left, MeasureUnit.Twips));
		cnyt().bdth(StringTable.ajnl(926678400), UnitConverter.cmvb(cqyh.PageMargins.Right, MeasureUnit.Twips));
		cnyt().bdth(StringTable.ajnl(926678412), UnitConverter.cmvb(cqyh.PageMargins.Top, MeasureUnit.Twips));
		cnyt().bdth(StringTable.ajnl(926678424), UnitConverter.cmvb(cqyh.PageMargins.Bottom, MeasureUnit.Twips));
		cnyt().bdth(StringTable.ajnl(926686374), UnitConverter.cmvb(cqyh.PageMargins.Gutter, MeasureUnit.Twips));
		if (cnys().Settings.cvfa())
		{
			cnyt().bdth(StringTable.ajnl(926675654));
		}
		if (!cnys().Settings.DoNotExpandShiftReturn)
		{
			cnyt().bdth(StringTable.ajnl(926675670));
		}
		if (!cnys().Settings.cvfq())
		{
			cnyt().bdth(StringTable.ajnl(926675685));
		}
		DocumentProtection protection = cnys().Protection;
		// Protection words are written only when cvdl() holds. For NoChanges, the keyword for
		// Comments is written before the NoChanges keyword itself.
		if (protection != null && protection.cvdl())
		{
			if (protection.EditingRestriction != EditingRestrictionType.None)
			{
				if (protection.EditingRestriction == EditingRestrictionType.NoChanges)
				{
					cnyt().bdth(RtfKeywords.avqe(EditingRestrictionType.Comments));
				}
				cnyt().bdth(RtfKeywords.avqe(protection.EditingRestriction));
			}
			if (protection.LimitFormatting)
			{
				cnyt().bdth(StringTable.ajnl(926675614));
				if (protection.EnforceEditingRestriction)
				{
					cnyt().bdth(StringTable.ajnl(926675630));
				}
			}
			// The enforcement words, including the value from avqg, appear only when a restriction
			// other than None is set and enforcement is on.
			if (protection.EditingRestriction != EditingRestrictionType.None && protection.EnforceEditingRestriction)
			{
				cnyt().bdth(StringTable.ajnl(926675836));
				cnyt().bdth(StringTable.ajnl(926675598), RtfKeywords.avqg(protection.EditingRestriction));
			}
		}
		cnyt().bdth(StringTable.ajnl(926677059), 1);
		if (cnys().Sections.Count > 0)
		{
			// The background always comes from the first section's PageColor and only when it is
			// not empty. The int packs blue high and red low. For example, R=0x12, G=0x34, B=0x56
			// gives 0x563412 = 5649426.
			Color pageColor = cnys().Sections[0].PageSetup.PageColor;
			if (!pageColor.IsEmpty)
			{
				WritePageBackground(pageColor.B << 16 | pageColor.G << 8 | pageColor.R);
			}
		}
		// true selects the document-level keyword set in WriteNoteSettings. Sections call it with
		// false.
		WriteNoteSettings(cnys().Settings.Footnote, true);
		WriteNoteSettings(cnys().Settings.Endnote, true);
		WriteHyphenation(cnys().HyphenationOptions);
	}

	/// <summary>
	/// Builds a nested group: three bdsx calls closed by three bdsy calls at the end, with fixed
	/// numeric words and property pairs written through coad. The packed color is the only input,
	/// written in invariant-culture decimal.
	/// </summary>
	private void WritePageBackground(int color)
	{
		cnyt().bdsx();
		cnyt().bdti(StringTable.ajnl(926753402));
		cnyt().bdsx();
		cnyt().bdth(StringTable.ajnl(926669929));
		cnyt().bdsx();
		cnyt().bdti(StringTable.ajnl(926670659));
		cnyt().bdth(StringTable.ajnl(926671160), 0);
		cnyt().bdth(StringTable.ajnl(926671174), 0);
		cnyt().bdth(StringTable.ajnl(926671187), 0);
		cnyt().bdth(StringTable.ajnl(926671202), 0);
		cnyt().bdth(StringTable.ajnl(926670920), 0);
		cnyt().bdth(StringTable.ajnl(926670857));
		cnyt().bdth(StringTable.ajnl(926670980));
		cnyt().bdth(StringTable.ajnl(926670891));
		cnyt().bdth(StringTable.ajnl(926671014));
		cnyt().bdth(StringTable.ajnl(926671032), 0);
		cnyt().bdth(StringTable.ajnl(926671044), 0);
		cnyt().bdth(StringTable.ajnl(926671057), 1);
		cnyt().bdth(StringTable.ajnl(926670909), 0);
		cnyt().bdth(StringTable.ajnl(926670606), 1025);
		coad(StringTable.ajnl(926668932), StringTable.ajnl(926860160));
		coad(StringTable.ajnl(926670954), StringTable.ajnl(926860800));
		coad(StringTable.ajnl(926670967), StringTable.ajnl(926860800));
		coad(StringTable.ajnl(926668964), color.ToString(CultureInfo.InvariantCulture));
		coad(StringTable.ajnl(926669717), StringTable.ajnl(926860160));
		coad(StringTable.ajnl(926668996), StringTable.ajnl(926860800));
		coad(StringTable.ajnl(926669731), StringTable.ajnl(926860800));
		coad(StringTable.ajnl(926677074), StringTable.ajnl(926859992));
		coad(StringTable.ajnl(926677087), StringTable.ajnl(926860160));
		coad(StringTable.ajnl(926670414), StringTable.ajnl(926860160));
		cnyt().bdsy();
		cnyt().bdsy();
		cnyt().bdsy();
	}

	private void WriteHyphenation(HyphenationOptions options)
	{
		// Each option is written only when it departs from the checked value: auto-hyphenation on,
		// caps not hyphenated, or a limit or zone greater than zero. The zone is in twips.
		if (options.AutoHyphenation)
		{
			cnyt().bdth(StringTable.ajnl(926675463), 1);
		}
		if (!options.HyphenateCaps)
		{
			cnyt().bdth(StringTable.ajnl(926675478), 0);
		}
		if (options.ConsecutiveHyphensLimit > 0)
		{
			cnyt().bdth(StringTable.ajnl(926675493), options.ConsecutiveHyphensLimit);
		}
		if (options.HyphenationZone > 0.0)
		{
			cnyt().bdth(StringTable.ajnl(926675510), UnitConverter.cmvb(options.HyphenationZone, MeasureUnit.Twips));
		}
	}

	private void WriteInfoGroup()
	{
		cnyt().bdsx();
		cnyt().bdth(StringTable.ajnl(926801200));
		// Properties go out in the order the BuiltIn collection enumerates them. The extended
		// info, if the cvav() result is an ExtendedDocumentInfo, follows them.
		foreach (KeyValuePair<BuiltInDocumentProperty, string> builtIn in cnys().DocumentProperties.BuiltIn)
		{
			WriteDocumentProperty(builtIn.Key, builtIn.Value);
		}
		if (cnys().cvav() is ExtendedDocumentInfo extendedInfo)
		{
			WriteExtendedInfo(extendedInfo.vei());
		}
		cnyt().bdsy();
	}

	private void WriteDocumentProperty(BuiltInDocumentProperty propertyType, string propertyValue)
	{
		// Only the listed text and date properties are written. Any other BuiltInDocumentProperty
		// is skipped without output.
		switch (propertyType)
		{
		case BuiltInDocumentProperty.Title:
		case BuiltInDocumentProperty.Author:
		case BuiltInDocumentProperty.Subject:
		case BuiltInDocumentProperty.Comments:
		case BuiltInDocumentProperty.Category:
		case BuiltInDocumentProperty.Keywords:
		case BuiltInDocumentProperty.LastSavedBy:
		case BuiltInDocumentProperty.Manager:
		case BuiltInDocumentProperty.Company:
		case BuiltInDocumentProperty.HyperlinkBase:
			WriteTextProperty(propertyType, propertyValue);
			break;
		case BuiltInDocumentProperty.DateContentCreated:
		case BuiltInDocumentProperty.DateLastSaved:
		case BuiltInDocumentProperty.DateLastPrinted:
			WriteDateProperty(propertyType, propertyValue);
			break;
		}
	}

	private void WriteTextProperty(BuiltInDocumentProperty propertyType, string propertyValue)
	{
		// When ExportContext.bdtj accepts the value, it is written twice: first through bdsz with
		// true, then again inside an inner bdti group through bdsz with false. Otherwise only the
		// plain group with false is written.
		if (ExportContext.bdtj(propertyValue))
		{
			cnyt().bdsx();
			cnyt().bdth(StringTable.ajnl(926677105));
			cnyt().bdsx();
			cnyt().bdth(RtfKeywords.avqc(propertyType));
			cnyt().bdsz(propertyValue, true);
			cnyt().bdsy();
			cnyt().bdsx();
			cnyt().bdti(StringTable.ajnl(926677115));
			cnyt().bdsx();
			cnyt().bdth(RtfKeywords.avqc(propertyType));
			cnyt().bdsz(propertyValue, false);
			cnyt().bdsy();
			cnyt().bdsy();
			cnyt().bdsy();
		}
		else
		{
			cnyt().bdsx();
			cnyt().bdth(RtfKeywords.avqc(propertyType));
			cnyt().bdsz(propertyValue, false);
			cnyt().bdsy();
		}
	}

	private void WriteDateProperty(BuiltInDocumentProperty propertyType, string propertyValue)
	{
		// Values that DateTime.TryParse (current culture) cannot read are dropped. A parsed value
		// is converted to local time before being split into year, month, day, hour, minute and
		// second. An Unspecified kind is treated as UTC by ToLocalTime.
		if (DateTime.TryParse(propertyValue, out var result))
		{
			result = result.ToLocalTime();
			cnyt().bdsx();
			cnyt().bdth(RtfKeywords.avqc(propertyType));
			cnyt().bdth(StringTable.ajnl(926675328), result.Year);
			cnyt().bdth(StringTable.ajnl(926675337), result.Month);
			cnyt().bdth(StringTable.ajnl(926799305), result.Day);
			cnyt().bdth(StringTable.ajnl(926794281), result.Hour);
			cnyt().bdth(StringTable.ajnl(926926541), result.Minute);
			cnyt().bdth(StringTable.ajnl(926675346), result.Second);
			cnyt().bdsy();
		}
	}

	private void WriteExtendedInfo(string text)
	{
		// Null or empty text writes nothing, not even an empty group.
		if (!string.IsNullOrEmpty(text))
		{
			cnyt().bdsx();
			cnyt().bdti(StringTable.ajnl(926675553));
			cnyt().bdsz(text, false);
			cnyt().bdsy();
		}
	}

	private void WriteSection(Section section)
	{
		// cqyg holds the previous section, so the separator words are written before every section
		// except the first.
		if (cqyg != null)
		{
			cnyt().bdth(StringTable.ajnl(926667204));
			cnyt().bdtg();
		}
		cnyt().bdth(StringTable.ajnl(926678436));
		WritePageSetup(section.PageSetup);
		// These flags are set when either the header or the footer of the first-page or even-page
		// kind exists.
		if (section.HeadersFooters[HeaderFooterType.HeaderFirst] != null || section.HeadersFooters[HeaderFooterType.FooterFirst] != null)
		{
			cnyt().bdth(StringTable.ajnl(926678303));
		}
		if (section.HeadersFooters[HeaderFooterType.HeaderEven] != null || section.HeadersFooters[HeaderFooterType.FooterEven] != null)
		{
			cnyt().bdth(StringTable.ajnl(926678317));
		}
		foreach (HeaderFooter headersFooter in section.HeadersFooters)
		{
			HeaderFooterType headerFooterType = headersFooter.HeaderFooterType;
			// When a trial header exists in cqyi, the section's own headers of all three kinds are
			// left out and cqyi is written in their place. Footers are always written.
			if (headerFooterType == HeaderFooterType.HeaderDefault || headerFooterType == HeaderFooterType.HeaderFirst || headerFooterType == HeaderFooterType.HeaderEven)
			{
				if (cqyi == null)
				{
					WriteHeaderFooter(headersFooter);
				}
			}
			else
			{
				WriteHeaderFooter(headersFooter);
			}
		}
		if (cqyi != null)
		{
			WriteHeaderFooter(cqyi);
		}
		// Note settings are written per section only when cwww() does not hold. false selects the
		// section-level keywords.
		if (!section.FootnoteSettings.cwww())
		{
			WriteNoteSettings(section.FootnoteSettings, false);
		}
		if (!section.EndnoteSettings.cwww())
		{
			WriteNoteSettings(section.EndnoteSettings, false);
		}
		// cqyg must be updated before the blocks are written, so the next call sees this section
		// as the previous one.
		cqyg = section;
		cnyu(section.Blocks, 0);
	}

	private void WritePageSetup(PageSetup pageSetup)
	{
		int num = 0;
		// Width greater than height adds the orientation keyword. Equal sides do not.
		if (pageSetup.PageWidth > pageSetup.PageHeight)
		{
			cnyt().bdth(StringTable.ajnl(926678490));
		}
		// Size, margins and gutter are written only when qwa does not hold against the cqyh
		// baseline. This means the first section normally repeats none of the values already
		// written at document level.
		if (!NumberComparer.qwa(pageSetup.PageWidth, cqyh.PageWidth))
		{
			cnyt().bdth(StringTable.ajnl(926678464), UnitConverter.cmvb(pageSetup.PageWidth, MeasureUnit.Twips));
		}
		if (!NumberComparer.qwa(pageSetup.PageHeight, cqyh.PageHeight))
		{
			cnyt().bdth(StringTable.ajnl(926678477), UnitConverter.cmvb(pageSetup.PageHeight, MeasureUnit.Twips));
		}
		// The paper code from cwzy is written only for non-Custom paper types that actually have a
		// value.
		if (pageSetup.PaperType != PaperType.Custom && pageSetup.cwzy.HasValue)
		{
			cnyt().bdth(StringTable.ajnl(926678506), pageSetup.cwzy.Value);
		}
		if (!NumberComparer.qwa(pageSetup.PageMargins.Left, cqyh.PageMargins.Left))
		{
			cnyt().bdth(StringTable.ajnl(926678331), UnitConverter.cmvb(pageSetup.PageMargins.Left, MeasureUnit.Twips));
		}
		if (!NumberComparer.qwa(pageSetup.PageMargins.Right, cqyh.PageMargins.Right))
		{
			cnyt().bdth(StringTable.ajnl(926678346), UnitConverter.cmvb(pageSetup.PageMargins.Right, MeasureUnit.Twips));
		}
		if (!NumberComparer.qwa(pageSetup.PageMargins.Top, cqyh.PageMargins.Top))
		{
			cnyt().bdth(StringTable.ajnl(926678361), UnitConverter.cmvb(pageSetup.PageMargins.Top, MeasureUnit.Twips));
		}
		if (!NumberComparer.qwa(pageSetup.PageMargins.Bottom, cqyh.PageMargins.Bottom))
		{
			cnyt().bdth(StringTable.ajnl(926678376), UnitConverter.cmvb(pageSetup.PageMargins.Bottom, MeasureUnit.Twips));
		}
		if (!NumberComparer.qwa(pageSetup.PageMargins.Gutter, cqyh.PageMargins.Gutter))
		{
			cnyt().bdth(StringTable.ajnl(926678391), UnitConverter.cmvb(pageSetup.PageMargins.Gutter, MeasureUnit.Twips));
		}
		// The header and footer distances are compared after conversion to twips, and exactly 720
		// (half an inch) is not written.
		if ((num = UnitConverter.cmvb(pageSetup.PageMargins.Header, MeasureUnit.Twips)) != 720)
		{
			cnyt().bdth(StringTable.ajnl(926678151), num);
		}
		if ((num = UnitConverter.cmvb(pageSetup.PageMargins.Footer, MeasureUnit.Twips)) != 720)
		{
			cnyt().bdth(StringTable.ajnl(926678165), num);
		}
		WritePageBorders(pageSetup.PageBorders);
		// NewPage writes nothing; any other SectionStart gets its keyword from avqi.
		if (pageSetup.SectionStart != SectionStart.NewPage)
		{
			cnyt().bdth(RtfKeywords.avqi(pageSetup.SectionStart));
		}
		// A starting page number is written only when it is set and is not 1.
		if (pageSetup.PageStartingNumber.HasValue && pageSetup.PageStartingNumber.Value != 1)
		{
			cnyt().bdth(StringTable.ajnl(926678448), pageSetup.PageStartingNumber.Value);
		}
		if (pageSetup.PageNumberStyle != NumberStyle.Bullet && pageSetup.PageNumberStyle != NumberStyle.None)
		{
			cnyt().bdth(RtfKeywords.avqk(pageSetup.PageNumberStyle));
		}
		// Line numbering words are written only when restarting is enabled. Within them, a
		// distance of 360 twips and a start of 1 are left out.
		if (pageSetup.LineNumberRestartSetting != LineNumberRestartSetting.None)
		{
			cnyt().bdth(StringTable.ajnl(926678516), pageSetup.LineNumberCountBy);
			if ((num = UnitConverter.cmvb(pageSetup.LineNumberDistanceFromText, MeasureUnit.Twips)) != 360)
			{
				cnyt().bdth(StringTable.ajnl(926678274), num);
			}
			if (pageSetup.LineStartingNumber != 1)
			{
				cnyt().bdth(StringTable.ajnl(926678286), pageSetup.LineStartingNumber);
			}
			cnyt().bdth(RtfKeywords.avqm(pageSetup.LineNumberRestartSetting));
		}
		WriteColumns(pageSetup.TextColumns);
	}

	private void WriteColumns(TextColumnCollection columns)
	{
		int num = 0;
		// The column count is written only for more than one column, and spacing of exactly 720
		// twips is skipped.
		if (columns.Count > 1)
		{
			cnyt().bdth(StringTable.ajnl(926686685), columns.Count);
		}
		if ((num = UnitConverter.cmvb(columns.SpaceAfter, MeasureUnit.Twips)) != 720)
		{
			cnyt().bdth(StringTable.ajnl(926678179), num);
		}
		if (columns.LineBetween)
		{
			cnyt().bdth(StringTable.ajnl(926678191));
		}
		// Per-column spacing and width are written only when columns are not evenly spaced.
		// Columns are numbered from 1, so the first column gets 1.
		if (!columns.EvenlySpaced)
		{
			for (int i = 0; i < columns.Count; i++)
			{
				cnyt().bdth(StringTable.ajnl(926678208), i + 1);
				cnyt().bdth(StringTable.ajnl(926678231), UnitConverter.cmvb(columns[i].SpaceAfter, MeasureUnit.Twips));
				cnyt().bdth(StringTable.ajnl(926678220), UnitConverter.cmvb(columns[i].Width, MeasureUnit.Twips));
			}
		}
	}

	private void WritePageBorders(MultipleBorders pageBorders)
	{
		foreach (SingleBorderType supportedBorderType in pageBorders.SupportedBorderTypes)
		{
			SingleBorder? singleBorder = pageBorders.cwuh(supportedBorderType);
			if (singleBorder.HasValue)
			{
				// Only Right, Bottom, Left and Top get a side keyword. Any other supported type
				// with a border still has its border written by coar, with no side keyword in
				// front.
				switch (supportedBorderType)
				{
				case SingleBorderType.Right:
				case SingleBorderType.Bottom:
				case SingleBorderType.Left:
				case SingleBorderType.Top:
					cnyt().bdth(RtfKeywords.avqo(supportedBorderType));
					break;
				}
				coar(singleBorder.Value);
			}
		}
	}

	private void WriteHeaderFooter(HeaderFooter headerFooter)
	{
		cnyt().bdsx();
		cnyt().bdth(RtfKeywords.avqq(headerFooter.HeaderFooterType));
		// Header and footer blocks are written at level 0, the same as section blocks.
		cnyu(headerFooter.Blocks, 0);
		cnyt().bdsy();
		cnyt().bdtg();
	}

	private void CheckFreeLimit()
	{
		int num = 0;
		// Counts paragraphs among the child elements, including nested ones, and acts once the
		// count goes past cnxy. With cnxy = 20, the 21st paragraph triggers it.
		foreach (Element childElement in cnys().GetChildElements(true, ElementType.Paragraph))
		{
			if (++num <= cnxy)
			{
				continue;
			}
			switch (ComponentInfo.curl(cnys()))
			{
			// Stop exits the switch and then the loop, doing nothing. ContinueAsTrial builds the
			// trial header and returns. Every other value throws FreeLimitReachedException.
			case FreeLimitReachedAction.Stop:
				break;
			case FreeLimitReachedAction.ContinueAsTrial:
				CreateTrialHeader();
				return;
			default:
				throw new FreeLimitReachedException(StringTable.ajnl(926746764));
			}
			break;
		}
	}

	/// <summary>
	/// Builds a centered header paragraph in cqyi made of runs, two hyperlinks and a line break.
	/// The runs use a bold red format and a blue single-underlined format. The first use of each
	/// format takes the instance itself, and later runs get Clone() copies, so the runs do not all
	/// point to one CharacterFormat object.
	/// </summary>
	private void CreateTrialHeader()
	{
		CharacterFormat characterFormat = new CharacterFormat
		{
			Bold = true,
			FontColor = Color.Red,
			Size = 12.0
		};
		CharacterFormat characterFormat2 = new CharacterFormat
		{
			FontColor = new Color(0, 0, 255),
			UnderlineStyle = UnderlineType.Single,
			Size = 12.0
		};
		cqyi = new HeaderFooter(cnys(), HeaderFooterType.HeaderDefault, new Block[1]
		{
			new Paragraph(cnys(), new Inline[7]
			{
				new Run(cnys(), StringArrayJoiner.cfqh(new[]
				{
					StringTable.ajnl(926749686), StringTable.ajnl(926749440), StringTable.ajnl(926749454), StringTable.ajnl(926749471)
				}))
				{
					CharacterFormat = characterFormat
				},
				new Hyperlink(cnys(), StringArrayJoiner.cfqh(new[]
				{
					StringTable.ajnl(926749492), StringTable.ajnl(926749508), StringTable.ajnl(926749521), StringTable.ajnl(926749532), StringTable.ajnl(926749562), StringTable.ajnl(926749319)
				}), new Inline[1]
				{
					new Run(cnys(), StringArrayJoiner.cfqh(new[] { StringTable.ajnl(926774665), StringTable.ajnl(926749329), StringTable.ajnl(926749341) }))
					{
						CharacterFormat = characterFormat2
					}
				}),
				new Run(cnys(), StringArrayJoiner.cfqh(new[] { StringTable.ajnl(926749352), StringTable.ajnl(926749384) }))
				{
					CharacterFormat = characterFormat.Clone()
				},
				new SpecialCharacter(cnys(), SpecialCharacterType.LineBreak),
				new Run(cnys(), StringArrayJoiner.cfqh(new[]
				{
					StringTable.ajnl(926749396), StringTable.ajnl(926749410), StringTable.ajnl(926749428)
				}))
				{
					CharacterFormat = characterFormat.Clone()
				},
				new Hyperlink(cnys(), StringArrayJoiner.cfqh(new[]
				{
					StringTable.ajnl(926749492), StringTable.ajnl(926749508), StringTable.ajnl(926749184), StringTable.ajnl(926749219)
				}), new Inline[1]
				{
					new Run(cnys(), StringArrayJoiner.cfqh(new[]
					{
						StringTable.ajnl(926749231), StringTable.ajnl(926749242), StringTable.ajnl(926749260), StringTable.ajnl(926749341)
					}))
					{
						CharacterFormat = characterFormat2.Clone()
					}
				}),
				new Run(cnys(), StringTable.ajnl(926862736))
				{
					CharacterFormat = characterFormat.Clone()
				}
			})
			{
				ParagraphFormat = new ParagraphFormat
				{
					Alignment = HorizontalAlignment.Center
				}
			}
		});
	}

	private void WriteNoteSettings(NoteSettings noteSettings, bool isSepTag)
	{
		// The location keyword depends on the note type and on isSepTag. Footnotes at BottomOfPage
		// or BelowText get a keyword in both modes, while endnotes get one only when isSepTag is
		// true. EndOfDocument and EndOfSection are written only when isSepTag is true.
		switch (noteSettings.Location)
		{
		case NoteLocation.BottomOfPage:
			if (noteSettings.cwws() == NoteType.Footnote)
			{
				cnyt().bdth(isSepTag ? StringTable.ajnl(926678068) : StringTable.ajnl(926678093));
			}
			else if (isSepTag)
			{
				cnyt().bdth(StringTable.ajnl(926678080));
			}
			break;
		case NoteLocation.BelowText:
			if (noteSettings.cwws() == NoteType.Footnote)
			{
				cnyt().bdth(isSepTag ? StringTable.ajnl(926678030) : StringTable.ajnl(926678055));
			}
			else if (isSepTag)
			{
				cnyt().bdth(StringTable.ajnl(926678042));
			}
			break;
		case NoteLocation.EndOfDocument:
			if (isSepTag)
			{
				cnyt().bdth((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678259) : StringTable.ajnl(926678016));
			}
			break;
		case NoteLocation.EndOfSection:
			if (isSepTag)
			{
				cnyt().bdth((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926704189) : StringTable.ajnl(926678243));
			}
			break;
		}
		// StartAt 1 is not written. Any other value picks one of four keywords by isSepTag and
		// note type.
		if (noteSettings.StartAt != 1)
		{
			cnyt().bdth(isSepTag ? ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678106) : StringTable.ajnl(926678121)) : ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678137) : StringTable.ajnl(926678921)), noteSettings.StartAt);
		}
		// The default NoteNumbering writes nothing, and RestartEachPage produces a keyword only
		// for footnotes.
		if (noteSettings.Numbering != default(NoteNumbering))
		{
			switch (noteSettings.Numbering)
			{
			case NoteNumbering.Continuous:
				cnyt().bdth(isSepTag ? ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678785) : StringTable.ajnl(926678802)) : ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678820) : StringTable.ajnl(926678838)));
				break;
			case NoteNumbering.RestartEachSection:
				cnyt().bdth(isSepTag ? ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678969) : StringTable.ajnl(926678986)) : ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926679004) : StringTable.ajnl(926679022)));
				break;
			case NoteNumbering.RestartEachPage:
				if (noteSettings.cwws() == NoteType.Footnote)
				{
					cnyt().bdth(isSepTag ? StringTable.ajnl(926678938) : StringTable.ajnl(926678953));
				}
				break;
			}
		}
		// A style equal to the type's base style writes nothing and ends the method: Decimal for
		// footnotes, LowerRoman for endnotes. This check makes the Decimal branch below reachable
		// only for endnotes and the LowerRoman branch only for footnotes.
		if (noteSettings.NumberStyle == ((noteSettings.cwws() == NoteType.Footnote) ? NumberStyle.Decimal : NumberStyle.LowerRoman))
		{
			return;
		}
		switch (noteSettings.NumberStyle)
		{
		case NumberStyle.Decimal:
			cnyt().bdth(isSepTag ? ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678857) : StringTable.ajnl(926678870)) : ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678884) : StringTable.ajnl(926678898)));
			break;
		case NumberStyle.LowerLetter:
			cnyt().bdth(isSepTag ? ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678657) : StringTable.ajnl(926678671)) : ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678686) : StringTable.ajnl(926678701)));
			break;
		case NumberStyle.UpperLetter:
			cnyt().bdth(isSepTag ? ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678717) : StringTable.ajnl(926678731)) : ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678746) : StringTable.ajnl(926678761)));
			break;
		case NumberStyle.LowerRoman:
			cnyt().bdth(isSepTag ? ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678777) : StringTable.ajnl(926678535)) : ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678550) : StringTable.ajnl(926678565)));
			break;
		case NumberStyle.UpperRoman:
			cnyt().bdth(isSepTag ? ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678581) : StringTable.ajnl(926678595)) : ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678610) : StringTable.ajnl(926678625)));
			break;
		case NumberStyle.Chicago:
			cnyt().bdth(isSepTag ? ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926678641) : StringTable.ajnl(926678655)) : ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926677390) : StringTable.ajnl(926677405)));
			break;
		case NumberStyle.Bullet:
			cnyt().bdth(isSepTag ? ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926677421) : StringTable.ajnl(926677436)) : ((noteSettings.cwws() == NoteType.Footnote) ? StringTable.ajnl(926677452) : StringTable.ajnl(926677468)));
			break;
		}
	}
}
