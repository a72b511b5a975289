/*
 * Rebuilds a table of entries from the paragraphs and TC fields of its document. The public cqcx
 * reads a tab leader and a number-width unit from the current entries, clears them, and adds the
 * paragraphs yielded by a new instance's cqcd. For each element, GetEntryInlines picks an outline
 * level, clones the element's visible inlines, makes sure a bookmark marks the source, and can
 * append a separator plus a PAGEREF field. CreateEntryParagraph then gives the entry a per-level
 * style and tab stops. The instance shares the document (cqbu), the parsed instruction, the
 * bookmark counter with its used-name set, and a per-style tab-stop cache (cqbz).
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class dje_z9CEC7FMGZUJPP6GLHL4DB2FC89PABZPA8Z_ejd
{
	/// <summary>
	/// Content that entries are taken from. When instruction.ptx() returns a name, this is that
	/// bookmark's content, or null if the lookup finds no bookmark; otherwise it is the whole
	/// document content.
	/// </summary>
	private readonly GemBox.Document.ContentRange searchRange;

	private readonly sv instruction;

	/// <summary>
	/// Right-aligned tab at the section's text width, for example 612 - 72 - 72 = 468. It is added
	/// only to entries whose style has no tab stop other than left-aligned ones.
	/// </summary>
	private readonly GemBox.Document.TabStop pageNumberTab;

	/// <summary>
	/// Used to get the label of a list paragraph and to render nested fields in CloneInlines.
	/// </summary>
	private readonly ikg listNumbering;

	/// <summary>
	/// Entry bookmark names already claimed by a paragraph in this run; FindEntryBookmark will not
	/// hand out a name in this set again.
	/// </summary>
	private readonly HashSet<string> usedBookmarkNames;

	/// <summary>
	/// Width of one character unit taken from the old entries, or null, in which case
	/// GetNumberTabPosition uses 10 per unit.
	/// </summary>
	private readonly double? numberWidth;

	/// <summary>
	/// Next numeric suffix tried for a new bookmark name; it starts at 1 and only grows.
	/// </summary>
	private int bookmarkCounter;

	private dje_z9CEC7FMGZUJPP6GLHL4DB2FC89PABZPA8Z_ejd(GemBox.Document.TableOfEntries tableOfEntries, GemBox.Document.TabStopLeader tabStopLeader, double? width)
	{
		bookmarkCounter = 1;
		GemBox.Document.Section section = tableOfEntries.ckcj();
		cqbu = section.Parent;
		instruction = new sv(tableOfEntries.InstructionText, cqbu.Styles);
		// The ?. turns a missing bookmark into a null range rather than an exception.
		searchRange = ((instruction.ptx() != null) ? cqbu.Bookmarks[instruction.ptx()]?.GetContent(true) : cqbu.Content);
		GemBox.Document.PageSetup pageSetup = section.PageSetup;
		pageNumberTab = new GemBox.Document.TabStop(pageSetup.PageWidth - pageSetup.PageMargins.Left - pageSetup.PageMargins.Right, GemBox.Document.TabStopAlignment.Right, tabStopLeader);
		listNumbering = cqbu.cjmb(false);
		cqbz = new Dictionary<GemBox.Document.ParagraphStyle, List<GemBox.Document.TabStop>>();
		usedBookmarkNames = new HashSet<string>();
		numberWidth = width;
	}

	/// <summary>
	/// Returns null when the element gives no entry. Otherwise it returns the entry's inlines and
	/// sets level, whether the text has a tab after a number, and the length of that number.
	/// </summary>
	private List<GemBox.Document.Inline> GetEntryInlines(GemBox.Document.Element element, out GemBox.Document.OutlineLevel level, out bool hasNumberTab, out int numberLength)
	{
		numberLength = 0;
		if (element.ElementType == GemBox.Document.ElementType.Paragraph)
		{
			GemBox.Document.Paragraph paragraph = (GemBox.Document.Paragraph)element;
			GemBox.Document.ListFormat listFormat = paragraph.ListFormat;
			bool isList = listFormat.IsList;
			hasNumberTab = isList && listFormat.ListLevelFormat.TrailingCharacter == GemBox.Document.ListTrailingCharacter.Tab;
			level = GetOutlineLevel(paragraph, out var characterStyle);
			if (level == GemBox.Document.OutlineLevel.BodyText)
			{
				return null;
			}
			return CreateEntryInlines(paragraph, level, characterStyle, isList, out numberLength);
		}
		// Any element that is not a paragraph is cast to Field, so callers may only pass
		// paragraphs or fields. Fields other than TC give BodyText and null.
		GemBox.Document.Field field = (GemBox.Document.Field)element;
		hasNumberTab = false;
		if (field.FieldType == GemBox.Document.FieldType.TC)
		{
			level = GetOutlineLevel(field, out var fieldInstruction);
			if (level == GemBox.Document.OutlineLevel.BodyText)
			{
				return null;
			}
			// For a TC field the number is the text before the first tab; for example,
			// "1.2\tIntro" gives numberLength 3.
			int tabIndex = fieldInstruction.bqbo().IndexOf('\t');
			if (tabIndex >= 0)
			{
				hasNumberTab = true;
				numberLength = tabIndex;
			}
			return CreateEntryInlines(field, fieldInstruction);
		}
		level = GemBox.Document.OutlineLevel.BodyText;
		return null;
	}

	/// <summary>
	/// Rules in order: a style-to-level mapping from instruction.ptz() returns at once, skipping
	/// the range check. Otherwise the paragraph's own outline level applies when ptj() is true and
	/// the style's clsd() is -1 or there is no style, else the style's level when pth() is true. A
	/// remaining BodyText falls back to the first run whose character style is linked to a heading
	/// style.
	/// </summary>
	private GemBox.Document.OutlineLevel GetOutlineLevel(GemBox.Document.Paragraph paragraph, out GemBox.Document.CharacterStyle characterStyle)
	{
		characterStyle = null;
		GemBox.Document.OutlineLevel level = GemBox.Document.OutlineLevel.BodyText;
		GemBox.Document.ParagraphStyle style = paragraph.ParagraphFormat.Style;
		if (instruction.ptl() && !instruction.ptj() && style != null && instruction.ptz().TryGetValue(style, out var value))
		{
			return value;
		}
		if (instruction.ptj() && (style?.clsd() ?? -1) == -1)
		{
			level = paragraph.ParagraphFormat.OutlineLevel;
		}
		else if (instruction.pth() && style != null)
		{
			level = style.ParagraphFormat.OutlineLevel;
		}
		if (instruction.pth() && level == GemBox.Document.OutlineLevel.BodyText)
		{
			GemBox.Document.StyleCollection styles = paragraph.Document.Styles;
			foreach (GemBox.Document.Inline inline in paragraph.Inlines)
			{
				if (inline.ElementType != GemBox.Document.ElementType.Run)
				{
					continue;
				}
				GemBox.Document.CharacterStyle runStyle = ((GemBox.Document.Run)inline).CharacterFormat.Style;
				level = GetLinkedOutlineLevel(runStyle, styles);
				if (level != GemBox.Document.OutlineLevel.BodyText)
				{
					// Remembered so CloneInlines later keeps only runs of this character style.
					characterStyle = runStyle;
					break;
				}
			}
		}
		// Levels outside the instruction.ptr() bounds are dropped; for example, with bounds 1 to 3
		// a level-4 heading becomes BodyText and gets no entry.
		if (level >= instruction.ptr().bqzq() && level <= instruction.ptr().bqzs())
		{
			return level;
		}
		return GemBox.Document.OutlineLevel.BodyText;
	}

	private static GemBox.Document.OutlineLevel GetLinkedOutlineLevel(GemBox.Document.CharacterStyle characterStyle, GemBox.Document.StyleCollection styles)
	{
		// cmax() gives a style name that is looked up with cmby. Only a paragraph style found by
		// that lookup contributes its outline level.
		if (characterStyle != null && characterStyle.cmax() != null)
		{
			if (!(styles.cmby(characterStyle.cmax()) is GemBox.Document.ParagraphStyle paragraphStyle))
			{
				return GemBox.Document.OutlineLevel.BodyText;
			}
			return paragraphStyle.ParagraphFormat.OutlineLevel;
		}
		return GemBox.Document.OutlineLevel.BodyText;
	}

	private GemBox.Document.OutlineLevel GetOutlineLevel(GemBox.Document.Field field, out hpk fieldInstruction)
	{
		fieldInstruction = new hpk(field.GetInstructionText());
		// A TC field counts only when its text is non-empty, its bqbq() equals instruction.ptp(),
		// and its level lies inside the instruction.ptt() bounds.
		if (!string.IsNullOrEmpty(fieldInstruction.bqbo()) && fieldInstruction.bqbq() == instruction.ptp() && fieldInstruction.bqbs() >= instruction.ptt().bqzq() && fieldInstruction.bqbs() <= instruction.ptt().bqzs())
		{
			return fieldInstruction.bqbs();
		}
		return GemBox.Document.OutlineLevel.BodyText;
	}

	private string GetOrAddBookmark(GemBox.Document.Paragraph paragraph)
	{
		GemBox.Document.InlineCollection inlines = paragraph.Inlines;
		string name = FindEntryBookmark(inlines);
		if (string.IsNullOrEmpty(name))
		{
			name = CreateBookmarkName();
			InsertBookmark(inlines, name);
		}
		// Recorded whether the name was found or created, so a later paragraph cannot claim the
		// same bookmark.
		usedBookmarkNames.Add(name);
		return name;
	}

	/// <summary>
	/// Keeps the first prefixed BookmarkStart not yet used and removes the other prefixed starts
	/// and every prefixed end whose name differs from the kept one. Bookmarks without the prefix
	/// are left alone.
	/// </summary>
	private string FindEntryBookmark(GemBox.Document.InlineCollection inlines)
	{
		string result = null;
		for (int i = 0; i < inlines.Count; i++)
		{
			if (inlines[i] is GemBox.Document.BookmarkStart bookmarkStart)
			{
				string name = bookmarkStart.Name;
				if (name.StartsWith(eyp.axyy(-283123914), StringComparison.Ordinal))
				{
					if (string.IsNullOrEmpty(result) && !usedBookmarkNames.Contains(name))
					{
						result = name;
					}
					else
					{
						// Decrementing i after RemoveAt makes the loop look again at the element
						// that slid into position i.
						inlines.RemoveAt(i--);
					}
				}
			}
			else if (inlines[i] is GemBox.Document.BookmarkEnd bookmarkEnd)
			{
				string endName = bookmarkEnd.Name;
				if (endName.StartsWith(eyp.axyy(-283123914), StringComparison.Ordinal) && endName != result)
				{
					inlines.RemoveAt(i--);
				}
			}
		}
		return result;
	}

	private string CreateBookmarkName()
	{
		// Tries prefix + counter and raises the counter until the name is free. For example, if
		// the counter is 1 and prefix1 exists but prefix2 does not, it returns prefix2 and the
		// counter stays at 2. The counter is not moved past the returned name, so the next call
		// depends on the lookup at the loop head.
		string text = eyp.axyy(-283123914) + bookmarkCounter;
		while (cqbu.Bookmarks[text] != null)
		{
			string prefix = eyp.axyy(-283123914);
			int next = bookmarkCounter + 1;
			bookmarkCounter = next;
			text = prefix + next;
		}
		return text;
	}

	private void InsertBookmark(GemBox.Document.InlineCollection inlines, string name)
	{
		// The start goes after leading special characters and the end before trailing ones. For
		// example, [Tab, Run, LineBreak] becomes [Tab, Start, Run, End, LineBreak].
		int start = 0;
		while (start < inlines.Count && inlines[start].ElementType == GemBox.Document.ElementType.SpecialCharacter)
		{
			start++;
		}
		inlines.Insert(start, new GemBox.Document.BookmarkStart(cqbu, name));
		int end = inlines.Count - 1;
		for (; end > start && inlines[end].ElementType == GemBox.Document.ElementType.SpecialCharacter; end--)
		{
		}
		// When nothing trails, the end is appended with civc(true) set; an all-special list such
		// as [Tab] becomes [Tab, Start, End].
		if (end == inlines.Count - 1)
		{
			GemBox.Document.BookmarkEnd bookmarkEnd = new GemBox.Document.BookmarkEnd(cqbu, name);
			bookmarkEnd.civc(true);
			inlines.Add(bookmarkEnd);
		}
		else
		{
			inlines.Insert(end + 1, new GemBox.Document.BookmarkEnd(cqbu, name));
		}
	}

	private string GetOrAddBookmark(GemBox.Document.Field field)
	{
		// An existing bookmark is reused only if instruction element 0 or 1 is a BookmarkStart and
		// an end with the same name follows from index 2 onward.
		if (field.InstructionElements.Count >= 3)
		{
			string existing = ((field.InstructionElements[0].ElementType != GemBox.Document.ElementType.BookmarkStart) ? null : field.InstructionElements.Cast<GemBox.Document.BookmarkStart>(0).Name);
			if (existing == null)
			{
				existing = ((field.InstructionElements[1].ElementType != GemBox.Document.ElementType.BookmarkStart) ? null : field.InstructionElements.Cast<GemBox.Document.BookmarkStart>(1).Name);
			}
			if (existing != null)
			{
				for (int i = 2; i < field.InstructionElements.Count; i++)
				{
					if (field.InstructionElements[i].ElementType == GemBox.Document.ElementType.BookmarkEnd && existing == field.InstructionElements.Cast<GemBox.Document.BookmarkEnd>(i).Name)
					{
						return existing;
					}
				}
			}
		}
		string name = CreateBookmarkName();
		if (field.InstructionElements[0].ElementType == GemBox.Document.ElementType.Run)
		{
			GemBox.Document.Run run = (GemBox.Document.Run)field.InstructionElements[0];
			run.Text = run.Text.Trim();
			// For a quoted entry such as "My Entry" \l 2, the closing quote is at index 9. The run
			// becomes My Entry, a run with the text from eyp.axyy(-283372716) and the start go in
			// front, and the end plus a run holding the remainder from the closing quote are
			// appended after all instruction elements.
			if (run.Text[0] == '"')
			{
				int index = run.Text.IndexOf('"', 1);
				if (index != -1)
				{
					field.InstructionElements.Insert(0, new GemBox.Document.Run(cqbu, eyp.axyy(-283372716)));
					field.InstructionElements.Insert(1, new GemBox.Document.BookmarkStart(cqbu, name));
					field.InstructionElements.Add(new GemBox.Document.BookmarkEnd(cqbu, name));
					field.InstructionElements.Add(new GemBox.Document.Run(cqbu, run.Text.Substring(index, run.Text.Length - index)));
					string entryText = run.Text.Substring(1, index - 1);
					run.Text = entryText;
					return name;
				}
			}
			// For an unquoted entry that does not start with a backslash, the text splits at the
			// first space after index 0. For example, Intro \l 2 keeps Intro inside the bookmark
			// and appends the remainder " \l 2" after the end.
			if (run.Text[0] != '\\')
			{
				int index = run.Text.IndexOf(' ', 1);
				if (index != -1)
				{
					field.InstructionElements.Insert(0, new GemBox.Document.BookmarkStart(cqbu, name));
					field.InstructionElements.Add(new GemBox.Document.BookmarkEnd(cqbu, name));
					field.InstructionElements.Add(new GemBox.Document.Run(cqbu, run.Text.Substring(index, run.Text.Length - index)));
					string entryText = run.Text.Substring(0, index);
					run.Text = entryText;
					return name;
				}
			}
		}
		// In any other case the bookmark wraps all instruction elements unchanged.
		field.InstructionElements.Insert(0, new GemBox.Document.BookmarkStart(cqbu, name));
		field.InstructionElements.Add(new GemBox.Document.BookmarkEnd(cqbu, name));
		return name;
	}

	/// <summary>
	/// Returns null if nothing visible is left after cloning and trimming. The bookmark is added
	/// after cloning, so it never appears inside the entry.
	/// </summary>
	private List<GemBox.Document.Inline> CreateEntryInlines(GemBox.Document.Paragraph paragraph, GemBox.Document.OutlineLevel level, GemBox.Document.CharacterStyle characterStyle, bool isList, out int numberLength)
	{
		List<GemBox.Document.Inline> list = new List<GemBox.Document.Inline>();
		numberLength = 0;
		list.AddRange(CloneInlines(paragraph.Inlines, characterStyle));
		TrimInlines(list);
		if (list.Count == 0)
		{
			return null;
		}
		if (isList)
		{
			// The list label's inlines go in front of the heading text in their original order;
			// runs are copied through CloneRun, other inlines are deep-cloned.
			GemBox.Document.ListItem listItem = listNumbering.bvsf(paragraph);
			int index = 0;
			foreach (GemBox.Document.Inline inline in listItem.Inlines)
			{
				GemBox.Document.Inline copy = ((inline.ElementType == GemBox.Document.ElementType.Run) ? CloneRun((GemBox.Document.Run)inline) : inline.Clone(true));
				list.Insert(index++, copy);
			}
			// Trailing tabs are not counted; a label "2.1\t" gives 3.
			numberLength = listItem.ToString().TrimEnd('\t').Length;
		}
		string bookmarkName = GetOrAddBookmark(paragraph);
		if (ShowsPageNumber(level, instruction.ptv()))
		{
			list.AddRange(CreatePageNumberInlines(bookmarkName));
		}
		// With ptf() the whole entry, page number included, is wrapped in one hyperlink to the
		// source bookmark.
		if (instruction.ptf())
		{
			return new List<GemBox.Document.Inline>
			{
				new GemBox.Document.Hyperlink(cqbu, bookmarkName, list)
				{
					IsBookmarkLink = true
				}
			};
		}
		return list;
	}

	private List<GemBox.Document.Inline> CreateEntryInlines(GemBox.Document.Field field, hpk fieldInstruction)
	{
		List<GemBox.Document.Inline> list = new List<GemBox.Document.Inline>();
		string bookmarkName = GetOrAddBookmark(field);
		// The entry text comes from the TC field's bqbo() value, not from the field's result.
		list.AddRange(GemBox.Document.Run.clxl(cqbu, fieldInstruction.bqbo(), null, null));
		// The page number is left out when the field's bqbu() is true or its level falls in the
		// omitted range.
		if (!fieldInstruction.bqbu() && ShowsPageNumber(fieldInstruction.bqbs(), instruction.ptv()))
		{
			list.AddRange(CreatePageNumberInlines(bookmarkName));
		}
		if (instruction.ptf())
		{
			return new List<GemBox.Document.Inline>
			{
				new GemBox.Document.Hyperlink(cqbu, bookmarkName, list)
				{
					IsBookmarkLink = true
				}
			};
		}
		return list;
	}

	/// <summary>
	/// A lazy iterator, so it runs only when the caller enumerates it. Bookmarks and comments are
	/// dropped, and hidden runs are dropped. When characterStyle is set, only runs with exactly
	/// that style are kept.
	/// </summary>
	private IEnumerable<GemBox.Document.Inline> CloneInlines(IEnumerable<GemBox.Document.Inline> inlines, GemBox.Document.CharacterStyle characterStyle)
	{
		foreach (GemBox.Document.Inline inline in inlines)
		{
			switch (inline.ElementType)
			{
			case GemBox.Document.ElementType.BookmarkStart:
			case GemBox.Document.ElementType.BookmarkEnd:
			case GemBox.Document.ElementType.Comment:
			case GemBox.Document.ElementType.CommentStart:
			case GemBox.Document.ElementType.CommentEnd:
				break;
			case GemBox.Document.ElementType.Run:
			{
				GemBox.Document.Run run = (GemBox.Document.Run)inline;
				if (run.CharacterFormat.Hidden || (characterStyle != null && run.CharacterFormat.Style != characterStyle))
				{
					break;
				}
				yield return CloneRun(run);
				break;
			}
			case GemBox.Document.ElementType.SpecialCharacter:
				switch (((GemBox.Document.SpecialCharacter)inline).CharacterType)
				{
				case GemBox.Document.SpecialCharacterType.Tab:
				case GemBox.Document.SpecialCharacterType.LineBreak:
				case GemBox.Document.SpecialCharacterType.ClearedLineBreak:
				case GemBox.Document.SpecialCharacterType.CarriageReturn:
					// Tabs and line or carriage breaks are replaced by a run with fixed text, so
					// no break or tab is carried into the entry.
					yield return new GemBox.Document.Run(inline.Document, eyp.axyy(-283373382));
					break;
				}
				break;
			case GemBox.Document.ElementType.Field:
			{
				GemBox.Document.Field field = (GemBox.Document.Field)inline;
				if (field.FieldType == GemBox.Document.FieldType.TC)
				{
					// Nested TC fields are skipped, so their text does not show up inside a
					// heading's entry.
					break;
				}
				// Other fields are rendered through crim and ckek, materialised with ToList, then
				// cloned recursively with the same style filter.
				foreach (GemBox.Document.Inline item in CloneInlines(dje_zD52YJKM839DPE69B9V2SA_ejd.crim(field.ckek(listNumbering)).ToList(), characterStyle))
				{
					yield return item;
				}
				break;
			}
			case GemBox.Document.ElementType.Hyperlink:
			{
				GemBox.Document.Hyperlink hyperlink = (GemBox.Document.Hyperlink)inline;
				foreach (GemBox.Document.Inline item in CloneInlines(hyperlink.DisplayInlines, characterStyle))
				{
					yield return item;
				}
				break;
			}
			case GemBox.Document.ElementType.InlineContentControl:
			{
				GemBox.Document.CustomMarkups.InlineContentControl inlineContentControl = (GemBox.Document.CustomMarkups.InlineContentControl)inline;
				foreach (GemBox.Document.Inline item in CloneInlines(inlineContentControl.Inlines, characterStyle))
				{
					yield return item;
				}
				break;
			}
			case GemBox.Document.ElementType.PositionalTab:
				yield return new GemBox.Document.Run(inline.Document, eyp.axyy(-283373382));
				break;
			default:
			{
				GemBox.Document.Drawing.DrawingElement drawingElement = inline as GemBox.Document.Drawing.DrawingElement;
				// Floating drawings are left out; inline drawings and any other inline are
				// deep-cloned.
				if (drawingElement != null && drawingElement.Layout.IsFloating)
				{
					break;
				}
				yield return inline.Clone(true);
				break;
			}
			}
		}
	}

	/// <summary>
	/// Only the first and the last inline are looked at, once each. After an empty first run is
	/// removed, the next run is not trimmed.
	/// </summary>
	private static void TrimInlines(List<GemBox.Document.Inline> inlines)
	{
		GemBox.Document.Inline inline = null;
		if (inlines.Count > 0)
		{
			GemBox.Document.Inline first = inlines[0];
			inline = first;
			if (first.ElementType == GemBox.Document.ElementType.Run && dje_zK82KAGAXG6UVTBJ57FZC7Z364D94SKYARQ_ejd.ctws(inline.Content.ToString(), ' '))
			{
				GemBox.Document.Run run = (GemBox.Document.Run)inline;
				// An empty array passed to TrimStart means all leading white space is removed.
				run.Text = run.Text.TrimStart(Array.Empty<char>());
				if (string.IsNullOrEmpty(run.Text))
				{
					inlines.RemoveAt(0);
				}
			}
		}
		if (inlines.Count <= 0)
		{
			return;
		}
		GemBox.Document.Inline last = inlines[inlines.Count - 1];
		inline = last;
		if (last.ElementType == GemBox.Document.ElementType.Run && dje_zK82KAGAXG6UVTBJ57FZC7Z364D94SKYARQ_ejd.ctwq(inline.Content.ToString(), ' '))
		{
			GemBox.Document.Run lastRun = (GemBox.Document.Run)inline;
			lastRun.Text = lastRun.Text.TrimEnd(Array.Empty<char>());
			if (string.IsNullOrEmpty(lastRun.Text))
			{
				inlines.RemoveAt(inlines.Count - 1);
			}
		}
	}

	/// <summary>
	/// Builds a fresh run with the same text and copies only the properties that HasOwnFormatting
	/// reports as set on the run itself. Properties it only inherits are left for the entry's own
	/// style.
	/// </summary>
	private GemBox.Document.Run CloneRun(GemBox.Document.Run source)
	{
		GemBox.Document.Run run = new GemBox.Document.Run(source.Document, source.Text);
		GemBox.Document.CharacterFormat characterFormat = run.CharacterFormat;
		GemBox.Document.CharacterFormat sourceFormat = source.CharacterFormat;
		// When ptf() makes entries hyperlinks, font color, underline style and underline color are
		// not copied.
		if (!instruction.ptf())
		{
			if (HasOwnFormatting(source, (chx e) => e.aidh()))
			{
				characterFormat.FontColor = sourceFormat.FontColor;
			}
			if (HasOwnFormatting(source, (chx e) => e.aidf()))
			{
				characterFormat.UnderlineStyle = sourceFormat.UnderlineStyle;
			}
			if (HasOwnFormatting(source, (chx e) => e.aidl()))
			{
				characterFormat.UnderlineColor = sourceFormat.UnderlineColor;
			}
		}
		if (HasOwnFormatting(source, (chx e) => e.aief()))
		{
			characterFormat.AllCaps = sourceFormat.AllCaps;
		}
		if (HasOwnFormatting(source, (chx e) => e.aiev()))
		{
			characterFormat.BackgroundColor = sourceFormat.BackgroundColor;
		}
		if (HasOwnFormatting(source, (chx e) => e.aiej()))
		{
			characterFormat.Bold = sourceFormat.Bold;
		}
		if (HasOwnFormatting(source, (chx e) => e.aier()))
		{
			characterFormat.Border = sourceFormat.Border;
		}
		if (HasOwnFormatting(source, (chx e) => e.aidx()))
		{
			characterFormat.DoubleStrikethrough = sourceFormat.DoubleStrikethrough;
		}
		if (HasOwnFormatting(source, (chx e) => e.aidd()?.FontName))
		{
			characterFormat.FontName = sourceFormat.FontName;
		}
		if (HasOwnFormatting(source, (chx e) => e.aidj()))
		{
			characterFormat.HighlightColor = sourceFormat.HighlightColor;
		}
		if (HasOwnFormatting(source, (chx e) => e.aiel()))
		{
			characterFormat.Italic = sourceFormat.Italic;
		}
		if (HasOwnFormatting(source, (chx e) => e.aidn()))
		{
			characterFormat.Kerning = sourceFormat.Kerning;
		}
		if (HasOwnFormatting(source, (chx e) => e.aiet()))
		{
			characterFormat.Language = sourceFormat.Language;
		}
		if (HasOwnFormatting(source, (chx e) => e.aidr()))
		{
			characterFormat.Position = sourceFormat.Position;
		}
		if (HasOwnFormatting(source, (chx e) => e.aien()))
		{
			characterFormat.RightToLeft = sourceFormat.RightToLeft;
		}
		if (HasOwnFormatting(source, (chx e) => e.aidt()))
		{
			characterFormat.Scaling = sourceFormat.Scaling;
		}
		if (HasOwnFormatting(source, (chx e) => e.aied()))
		{
			characterFormat.SmallCaps = sourceFormat.SmallCaps;
		}
		if (HasOwnFormatting(source, (chx e) => e.aidp()))
		{
			characterFormat.Spacing = sourceFormat.Spacing;
		}
		if (HasOwnFormatting(source, (chx e) => e.aidv()))
		{
			characterFormat.Strikethrough = sourceFormat.Strikethrough;
		}
		if (HasOwnFormatting(source, (chx e) => e.aieb()))
		{
			characterFormat.Subscript = sourceFormat.Subscript;
		}
		if (HasOwnFormatting(source, (chx e) => e.aidz()))
		{
			characterFormat.Superscript = sourceFormat.Superscript;
		}
		if (HasOwnFormatting(source, (chx e) => e.aifb()))
		{
			characterFormat.NumberSpacing = sourceFormat.NumberSpacing;
		}
		return run;
	}

	/// <summary>
	/// Returns whether a property counts as the run's own. A value set on the run counts only if
	/// the first paragraph style in the base chain (stopping at cmar()) that also sets it has a
	/// different value; strings are compared ignoring case. For example, Bold on both the run and
	/// the heading style gives false.
	/// </summary>
	private static bool HasOwnFormatting(GemBox.Document.Run run, Func<chx, object> getValue)
	{
		chx runFormat = run.clxj();
		object value = getValue(runFormat);
		bool flag = value != null;
		GemBox.Document.Paragraph paragraph = ((run.Parent.ElementType == GemBox.Document.ElementType.Paragraph) ? ((GemBox.Document.Paragraph)run.Parent) : null);
		if (flag && paragraph != null)
		{
			GemBox.Document.ParagraphStyle paragraphStyle = paragraph.ParagraphFormat.Style;
			while (flag && paragraphStyle != null && !paragraphStyle.cmar())
			{
				object styleValue = getValue(paragraphStyle.clse());
				paragraphStyle = paragraphStyle.BaseStyle;
				if (styleValue != null)
				{
					flag = ((value is string) ? (!value.ToString().Equals(styleValue.ToString(), StringComparison.OrdinalIgnoreCase)) : (!value.Equals(styleValue)));
					break;
				}
			}
		}
		// A value from the run's character style chain also counts. The walk stops at a style
		// linked to a heading paragraph style, whose formatting does not count.
		for (GemBox.Document.CharacterStyle characterStyle = runFormat.aicx(); !flag && characterStyle != null && !characterStyle.cmar() && GetLinkedOutlineLevel(characterStyle, run.Document.Styles) == GemBox.Document.OutlineLevel.BodyText; characterStyle = characterStyle.BaseStyle)
		{
			flag = getValue(characterStyle.cizp()) != null;
		}
		// As a last check, a value on the paragraph mark's format counts when
		// run.ckcp(paragraph.Inlines) is false.
		if (!flag && paragraph != null && !run.ckcp(paragraph.Inlines))
		{
			chx paragraphMarkFormat = ((dbg<chx>)paragraph).__n2f198d5a933709f48ca05ee4();
			flag = getValue(paragraphMarkFormat) != null;
		}
		return flag;
	}

	/// <summary>
	/// The omitted range is inclusive. With levels 1 to 2 omitted, level 1 gives false and level 3
	/// gives true; a null range always gives true.
	/// </summary>
	private static bool ShowsPageNumber(GemBox.Document.OutlineLevel level, htg omittedLevels)
	{
		if (omittedLevels != null && level >= omittedLevels.bqzq())
		{
			return level > omittedLevels.bqzs();
		}
		return true;
	}

	private IEnumerable<GemBox.Document.Inline> CreatePageNumberInlines(string bookmarkName)
	{
		// The custom separator from ptn() replaces the tab; the PAGEREF field that follows points
		// at the entry's bookmark.
		string separator = instruction.ptn();
		if (!string.IsNullOrEmpty(separator))
		{
			yield return new GemBox.Document.Run(cqbu, separator);
		}
		else
		{
			yield return new GemBox.Document.SpecialCharacter(cqbu, GemBox.Document.SpecialCharacterType.Tab);
		}
		yield return new GemBox.Document.Field(cqbu, GemBox.Document.FieldType.PageRef, bookmarkName + eyp.axyy(-283123936), new GemBox.Document.Element[] { new GemBox.Document.Run(cqbu, eyp.axyy(-283372697)) });
	}

	/// <summary>
	/// The number tab is added only when it lies past clnt() and no style tab other than a
	/// right-aligned one sits between that position and pageNumberTab.Position minus that position.
	/// pageNumberTab is used only when the style supplies no tab other than left-aligned ones.
	/// </summary>
	private GemBox.Document.Paragraph CreateEntryParagraph(IEnumerable<GemBox.Document.Inline> inlines, GemBox.Document.OutlineLevel level, bool hasNumberTab, int numberLength)
	{
		GemBox.Document.Paragraph paragraph = new GemBox.Document.Paragraph(cqbu, inlines);
		GemBox.Document.ParagraphFormat paragraphFormat = paragraph.ParagraphFormat;
		GemBox.Document.ParagraphStyle style = GetTocStyle(level);
		paragraphFormat.Style = style;
		List<GemBox.Document.TabStop> tabStops = GetTabStops(style);
		if (hasNumberTab)
		{
			double numberTabPosition = GetNumberTabPosition(paragraph, numberLength, numberWidth);
			if (paragraphFormat.clnt() < numberTabPosition && !tabStops.Any((GemBox.Document.TabStop tab) => tab.Alignment != GemBox.Document.TabStopAlignment.Right && tab.Position > numberTabPosition && tab.Position < pageNumberTab.Position - numberTabPosition))
			{
				paragraphFormat.Tabs.Add(new GemBox.Document.TabStop(numberTabPosition, GemBox.Document.TabStopAlignment.Left));
			}
		}
		if (tabStops.Count == 0)
		{
			paragraphFormat.Tabs.Add(pageNumberTab);
		}
		return paragraph;
	}

	private GemBox.Document.ParagraphStyle GetTocStyle(GemBox.Document.OutlineLevel level)
	{
		// Lookup ignores case. If a non-paragraph style has this name, the as cast returns null.
		string text = eyp.axyy(-283123909) + (int)level;
		foreach (GemBox.Document.Style item in cqbu.Styles)
		{
			if (item.Name.Equals(text, StringComparison.OrdinalIgnoreCase))
			{
				return item as GemBox.Document.ParagraphStyle;
			}
		}
		GemBox.Document.ParagraphStyle paragraphStyle = new GemBox.Document.ParagraphStyle(text);
		GemBox.Document.ParagraphFormat paragraphFormat = paragraphStyle.ParagraphFormat;
		paragraphFormat.SpaceAfter = 5.0;
		// A new style gets 5 points of space after, clnu(11 × (level - 1)), for example 22 for
		// level 3, and is based on Normal.
		paragraphFormat.clnu(11 * ((int)level - 1));
		paragraphStyle.BaseStyle = (GemBox.Document.ParagraphStyle)cqbu.Styles.GetOrAdd(GemBox.Document.StyleTemplateType.Normal);
		cqbu.Styles.Add(paragraphStyle);
		return paragraphStyle;
	}

	/// <summary>
	/// Collects the style's tabs plus base-style tabs at positions not yet present, then keeps only
	/// those that are not left-aligned. The result is cached per style for the rest of the run.
	/// </summary>
	private List<GemBox.Document.TabStop> GetTabStops(GemBox.Document.ParagraphStyle style)
	{
		if (!cqbz.TryGetValue(style, out var tabStops))
		{
			tabStops = new List<GemBox.Document.TabStop>();
			foreach (GemBox.Document.TabStop tab in style.ParagraphFormat.Tabs)
			{
				tabStops.Add(tab);
			}
			GemBox.Document.ParagraphStyle baseStyle = style;
			while ((baseStyle = baseStyle.BaseStyle) != null)
			{
				foreach (GemBox.Document.TabStop inheritedTab in baseStyle.ParagraphFormat.Tabs)
				{
					if (tabStops.All((GemBox.Document.TabStop tab) => tab.Position != inheritedTab.Position))
					{
						tabStops.Add(inheritedTab);
					}
				}
			}
			tabStops = new List<GemBox.Document.TabStop>(tabStops.Where((GemBox.Document.TabStop tab) => tab.Alignment != GemBox.Document.TabStopAlignment.Left));
			cqbz.Add(style, tabStops);
		}
		return tabStops;
	}

	private static double GetNumberTabPosition(GemBox.Document.Paragraph paragraph, int numberLength, double? width)
	{
		// Integer division: numberLength 3 gives 2 characters. At 11 pt there is no extra, so
		// units = 2, and the position is LeftIndentation + 20 without a width, or LeftIndentation
		// + 3 × 8 with width 8.
		int characters = 1 + numberLength / 2;
		double units = (double)characters + GetExtraCharacters(characters, paragraph.ParagraphFormat.Style.CharacterFormat.Size);
		return paragraph.ParagraphFormat.LeftIndentation + (width.HasValue ? ((units + 1.0) * width.Value) : (units * 10.0));
	}

	private static double GetExtraCharacters(int characters, double fontSize)
	{
		if (fontSize <= 14.0)
		{
			return 0.0;
		}
		// Above 14 pt, each point over 14 adds characters faster when the number is short. For
		// example, 20 pt with 2 characters gives Ceiling(6 / 6) = 1.
		double divisor = characters switch
		{
			1 => 13.0, 
			2 => 6.0, 
			3 => 4.0, 
			4 => 3.0, 
			5 => 2.0, 
			_ => 1.0, 
		};
		return Math.Ceiling((fontSize - 14.0) / divisor);
	}

	public static void cqcx(GemBox.Document.TableOfEntries A_0)
	{
		// Both values are read from the old entries, so they must be taken before Clear empties
		// them.
		GemBox.Document.TabStopLeader tabStopLeader = DetectTabStopLeader(A_0);
		double? width = DetectNumberWidth(A_0);
		A_0.Entries.Clear();
		foreach (GemBox.Document.Paragraph item in new dje_z9CEC7FMGZUJPP6GLHL4DB2FC89PABZPA8Z_ejd(A_0, tabStopLeader, width).cqcd())
		{
			A_0.Entries.Add(item);
		}
	}

	/// <summary>
	/// Reverses GetNumberTabPosition on the first old entry that has a number tab. For example, a
	/// tab at text index 3, a left tab at 40 and an indentation of 16 give (40 - 16) / (2 + 1) = 8,
	/// and 16 + 3 × 8 gives back 40.
	/// </summary>
	private static double? DetectNumberWidth(GemBox.Document.TableOfEntries tableOfEntries)
	{
		GemBox.Document.ParagraphFormat paragraphFormat;
		int tabIndex;
		string text;
		foreach (GemBox.Document.Paragraph item in tableOfEntries.Entries.OfType<GemBox.Document.Paragraph>())
		{
			paragraphFormat = item.ParagraphFormat;
			text = item.Content.ToString();
			tabIndex = text.IndexOf('\t');
			// Skipped are entries with no tab after the first character, and entries whose only
			// tab sits before their PAGEREF field.
			if (tabIndex <= 0 || (item.GetChildElements(true, GemBox.Document.ElementType.Field).Cast<GemBox.Document.Field>().Any((GemBox.Document.Field field) => field.FieldType == GemBox.Document.FieldType.PageRef) && text.IndexOf('\t', tabIndex + 1) < 0))
			{
				continue;
			}
			double? position = null;
			foreach (GemBox.Document.TabStop tab in paragraphFormat.Tabs)
			{
				// The nearest left-aligned tab with no leader past clnt() is taken as the number
				// tab.
				if (tab.Alignment == GemBox.Document.TabStopAlignment.Left && tab.Leader == GemBox.Document.TabStopLeader.None && tab.Position > paragraphFormat.clnt() && (!position.HasValue || tab.Position < position.Value))
				{
					position = tab.Position;
				}
			}
			if (position.HasValue)
			{
				int characters = 1 + tabIndex / 2;
				double units = (double)characters + GetExtraCharacters(characters, paragraphFormat.Style.CharacterFormat.Size);
				return (position.Value - paragraphFormat.LeftIndentation) / (units + 1.0);
			}
		}
		return null;
	}

	private static GemBox.Document.TabStopLeader DetectTabStopLeader(GemBox.Document.TableOfEntries tableOfEntries)
	{
		// Takes the last tab of the first paragraph, nested ones included, that has tabs of its
		// own or through its style; with none it falls back to dots.
		foreach (GemBox.Document.Paragraph childElement in tableOfEntries.GetChildElements(true, GemBox.Document.ElementType.Paragraph))
		{
			GemBox.Document.TabStopCollection tabStopCollection = childElement.ParagraphFormat.Tabs;
			if (tabStopCollection.Count == 0 && childElement.ParagraphFormat.Style != null)
			{
				tabStopCollection = childElement.ParagraphFormat.Style.ParagraphFormat.Tabs;
			}
			if (tabStopCollection.Count != 0)
			{
				return tabStopCollection[tabStopCollection.Count - 1].Leader;
			}
		}
		return GemBox.Document.TabStopLeader.Dot;
	}

	private static bool IsInMainContent(GemBox.Document.Element element)
	{
		// The nearest ancestor decides: a Section means main content, while a table of entries or
		// a header or footer reached first means it is not.
		foreach (GemBox.Document.Element parentElement in element.GetParentElements())
		{
			switch (parentElement.ElementType)
			{
			case GemBox.Document.ElementType.Section:
				return true;
			case GemBox.Document.ElementType.TableOfEntries:
			case GemBox.Document.ElementType.HeaderFooter:
				return false;
			}
		}
		return false;
	}
}
