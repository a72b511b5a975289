/*
 * Rebuilds the entry paragraphs of a table-of-entries field from the document's own content.
 * RebuildEntries reads a page-number tab leader and a per-character indent width from the old
 * entries before it clears them. It then builds an instance that parses the field instruction and
 * resolves the source range, which is either the whole document or a named bookmark's content.
 * GeneratePargraphs walks the paragraphs and TC fields in that range and gives each an outline
 * level. For each one it copies the visible inlines with selected formatting, makes sure a _Toc
 * bookmark marks the source, and may append a separator and a PAGEREF field. Each result becomes a
 * paragraph styled TOCn, with tab stops worked out from the style chain, the text width and any
 * list number width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;
using GemBox.Document.StyleImplementation;
using GemBox.Document.Tables;

internal sealed partial class TableOfEntriesBuilder
{
	/// <summary>
	/// Document that owns the field's section; all new runs, fields, bookmarks and styles are
	/// created in it.
	/// </summary>
	private readonly DocumentModel Document;

	/// <summary>
	/// Null when the instruction names a bookmark the document does not have; GeneratePargraphs
	/// then yields no entries at all.
	/// </summary>
	private readonly ContentRange sourceContentRange;

	private readonly TocFieldOptions instruction;

	/// <summary>
	/// Right-aligned stop at the text width, which is page width minus the left and right margins.
	/// It is added only to entries whose style chain has no stop other than left-aligned ones.
	/// </summary>
	private readonly TabStop tabStop;

	/// <summary>
	/// Built once per rebuild; it supplies list-number inlines for list paragraphs and is passed
	/// when evaluating nested field results.
	/// </summary>
	private readonly ListItemMap listItemMap;

	/// <summary>
	/// Bookmark names already assigned to an entry in this rebuild, so FindReferencedLinkedBookmark
	/// will not hand the same _Toc bookmark to a second entry.
	/// </summary>
	private readonly HashSet<string> usedBookmarks;

	/// <summary>
	/// Width of one character unit, measured from the previous entries. When it is null,
	/// CalculateTabStopPosition uses 10 per unit instead.
	/// </summary>
	private readonly double? maxLevelIndent;

	/// <summary>
	/// Cache of each TOC style's merged non-left tab stops, so the base-style chain is walked once
	/// per style rather than once per entry.
	/// </summary>
	private readonly Dictionary<ParagraphStyle, List<TabStop>> paragraphStyleTabStopsMap;

	/// <summary>
	/// Candidate numeric suffix for new _Toc names. It only grows, so names are tried in order from
	/// _Toc1.
	/// </summary>
	private int bookmarkId;

	private TableOfEntriesBuilder(TableOfEntries fieldTOC, TabStopLeader pageNumberTabStopLeader, double? maxLevelIndent)
	{
		bookmarkId = 1;
		Section section = fieldTOC.GetSection();
		Document = section.Parent;
		instruction = new TocFieldOptions(fieldTOC.InstructionText, Document.Styles);
		// With no bookmark switch the whole document is scanned; an unknown bookmark name leaves
		// the range null.
		sourceContentRange = ((instruction.GetBookmark() == null) ? Document.Content : Document.Bookmarks[instruction.GetBookmark()]?.GetContent(true));
		PageSetup pageSetup = section.PageSetup;
		tabStop = new TabStop(pageSetup.PageWidth - pageSetup.PageMargins.Left - pageSetup.PageMargins.Right, TabStopAlignment.Right, pageNumberTabStopLeader);
		listItemMap = Document.GetListItemMap(false);
		paragraphStyleTabStopsMap = new Dictionary<ParagraphStyle, List<TabStop>>();
		usedBookmarks = new HashSet<string>();
		this.maxLevelIndent = maxLevelIndent;
	}

	/// <summary>
	/// Lazily yields one paragraph per qualifying source. Source paragraphs and fields get bookmark
	/// elements inserted while entries are built, so the candidates are copied into a list first
	/// and later inserts do not affect the walk.
	/// </summary>
	private IEnumerable<Paragraph> GeneratePargraphs()
	{
		if (sourceContentRange == null)
		{
			yield break;
		}
		List<Element> sources = sourceContentRange.GetChildElements(true, ElementType.Paragraph, ElementType.Field).ToList();
		foreach (Element source in sources)
		{
			// Sources inside a header, footer or another table of entries are skipped; only body
			// content produces entries.
			if (!IsChildOfDocumentPart(source))
			{
				continue;
			}
			List<Inline> runs = GetRuns(source, out OutlineLevel outlineLevel, out bool isListFiller, out int listFillerIndex);
			if (runs != null)
			{
				yield return GenerateParagraph(runs, outlineLevel, isListFiller, listFillerIndex);
			}
		}
	}

	/// <summary>
	/// Sends paragraphs and TC fields to their own GetRuns overloads and reports the outline level.
	/// It also reports whether a list-number filler tab is needed and at which character index;
	/// every other field yields null at BodyText.
	/// </summary>
	private List<Inline> GetRuns(Element element, out OutlineLevel outlineLevel, out bool isListFiller, out int listFillerIndex)
	{
		listFillerIndex = 0;
		if (element.ElementType == ElementType.Paragraph)
		{
			Paragraph paragraph = (Paragraph)element;
			ListFormat listFormat = paragraph.ListFormat;
			bool isList = listFormat.IsList;
			// A list paragraph needs filler handling only when its level's number is followed by a
			// tab.
			isListFiller = isList && listFormat.ListLevelFormat.TrailingCharacter == ListTrailingCharacter.Tab;
			outlineLevel = GetOutlineLevel(paragraph, out CharacterStyle styleOrHyperlinkStyle);
			if (outlineLevel == OutlineLevel.BodyText)
			{
				return null;
			}
			return GetRuns(paragraph, outlineLevel, styleOrHyperlinkStyle, isList, out listFillerIndex);
		}
		Field field = (Field)element;
		isListFiller = false;
		if (field.FieldType == FieldType.TC)
		{
			outlineLevel = GetOutlineLevel(field, out var instruction);
			if (outlineLevel == OutlineLevel.BodyText)
			{
				return null;
			}
			// A tab inside a TC label marks where the label's own filler tab falls, so its index
			// is used like the width of a list number.
			int num = instruction.GetLabel().IndexOf('\t');
			if (num >= 0)
			{
				isListFiller = true;
				listFillerIndex = num;
			}
			return GetRuns(field, instruction);
		}
		outlineLevel = OutlineLevel.BodyText;
		return null;
	}

	/// <summary>
	/// Works out which level a paragraph contributes, or BodyText when none. A style mapped in
	/// GetStyleLevels wins outright. Otherwise the paragraph's or its style's outline level is
	/// used, then a linked character style found on a run. The last two are kept only when inside
	/// the GetOutlineStyle range.
	/// </summary>
	private OutlineLevel GetOutlineLevel(Paragraph paragraph, out CharacterStyle styleOrHyperlinkStyle)
	{
		styleOrHyperlinkStyle = null;
		OutlineLevel result = OutlineLevel.BodyText;
		ParagraphStyle style = paragraph.ParagraphFormat.Style;
		// When GetHasTabs is set and GetUnderlined is not, a mapped style decides the level
		// directly and skips the range check at the end.
		if (instruction.GetHasTabs() && !instruction.GetUnderlined() && style != null && instruction.GetStyleLevels().TryGetValue(style, out result))
		{
			return result;
		}
		// With GetUnderlined set, a paragraph with no style or a style that is not built in (id
		// -1) takes its own direct outline level.
		if (instruction.GetUnderlined() && (style?.GetBuiltInStyleId() ?? -1) == -1)
		{
			result = paragraph.ParagraphFormat.OutlineLevel;
		}
		else if (instruction.GetOutlineEnabled() && style != null)
		{
			result = style.ParagraphFormat.OutlineLevel;
		}
		// Fallback: the first run whose character style links to a paragraph style with an outline
		// level gives the level. That style is passed back so only runs carrying it are copied
		// into the entry.
		if (instruction.GetOutlineEnabled() && result == OutlineLevel.BodyText)
		{
			StyleCollection styles = paragraph.Document.Styles;
			foreach (Inline child in paragraph.Inlines)
			{
				if (child.ElementType == ElementType.Run)
				{
					CharacterStyle style2 = ((Run)child).CharacterFormat.Style;
					result = GetOutlineLevel(style2, styles);
					if (result != OutlineLevel.BodyText)
					{
						styleOrHyperlinkStyle = style2;
						break;
					}
				}
			}
		}
		// Inclusive range check; for example, a range of 1 to 3 keeps levels 1, 2 and 3 and turns
		// level 4 into BodyText.
		if (result >= instruction.GetOutlineStyle().GetStart() && result <= instruction.GetOutlineStyle().GetEnd())
		{
			return result;
		}
		return OutlineLevel.BodyText;
	}

	/// <summary>
	/// A character style counts as a heading only through its linked paragraph style; without a
	/// link, or when the name resolves to a non-paragraph style, the result is BodyText.
	/// </summary>
	private static OutlineLevel GetOutlineLevel(CharacterStyle c, StyleCollection styles)
	{
		if (c != null && c.GetLinkedStyleName() != null && styles.GetByName(c.GetLinkedStyleName()) is ParagraphStyle paragraphStyle)
		{
			return paragraphStyle.ParagraphFormat.OutlineLevel;
		}
		return OutlineLevel.BodyText;
	}

	/// <summary>
	/// A TC field qualifies only when its label is non-empty and its reference equals the
	/// instruction's list name. Its level must also lie inside the GetFieldStyle range.
	/// </summary>
	private OutlineLevel GetOutlineLevel(Field field, out HeadingLineParser entryInstruction)
	{
		entryInstruction = new HeadingLineParser(field.GetInstructionText());
		if (string.IsNullOrEmpty(entryInstruction.GetLabel()) || entryInstruction.GetReference() != instruction.GetListName())
		{
			return OutlineLevel.BodyText;
		}
		if (entryInstruction.GetLevel() >= instruction.GetFieldStyle().GetStart() && entryInstruction.GetLevel() <= instruction.GetFieldStyle().GetEnd())
		{
			return entryInstruction.GetLevel();
		}
		return OutlineLevel.BodyText;
	}

	/// <summary>
	/// Reuses an unclaimed _Toc bookmark already in the paragraph, or inserts a new one around the
	/// entry text. Either way the name is recorded as used.
	/// </summary>
	private string PreserveBookmark(Paragraph paragraph, Inline entryStartElement)
	{
		InlineCollection inlines = paragraph.Inlines;
		string text = FindReferencedLinkedBookmark(inlines);
		if (string.IsNullOrEmpty(text))
		{
			text = GetNewUniqueBookmarkName();
			AddBookmark(inlines, text, entryStartElement);
		}
		usedBookmarks.Add(text);
		return text;
	}

	/// <summary>
	/// First pass, walking backwards: it collects unclaimed _Toc end names, and any start whose end
	/// was seen becomes the candidate. The last assignment wins, so the earliest such start in the
	/// paragraph is kept. Second pass: every other _Toc start and end in the paragraph is removed.
	/// For example, with _Toc5 and _Toc7 pairs both present, _Toc5 is returned and the _Toc7 pair
	/// is deleted.
	/// </summary>
	private string FindReferencedLinkedBookmark(InlineCollection entryInlines)
	{
		int num;
		string text = null;
		HashSet<string> hashSet = new HashSet<string>(StringComparer.Ordinal);
		for (num = entryInlines.Count - 1; num >= 0; num--)
		{
			if (entryInlines[num] is BookmarkEnd bookmarkEnd && bookmarkEnd.Name.StartsWith("_Toc", StringComparison.Ordinal) && !usedBookmarks.Contains(bookmarkEnd.Name))
			{
				hashSet.Add(bookmarkEnd.Name);
			}
			else if (entryInlines[num] is BookmarkStart bookmarkStart && hashSet.Contains(bookmarkStart.Name))
			{
				text = bookmarkStart.Name;
			}
		}
		for (num = entryInlines.Count - 1; num >= 0; num--)
		{
			if (entryInlines[num] is BookmarkStart bookmarkStart2 && bookmarkStart2.Name.StartsWith("_Toc", StringComparison.Ordinal) && bookmarkStart2.Name != text)
			{
				entryInlines.RemoveAt(num);
				continue;
			}
			if (entryInlines[num] is BookmarkEnd bookmarkEnd2 && bookmarkEnd2.Name.StartsWith("_Toc", StringComparison.Ordinal) && bookmarkEnd2.Name != text)
			{
				entryInlines.RemoveAt(num);
			}
		}
		return text;
	}

	/// <summary>
	/// Probes _Toc1, _Toc2 and so on against the document's bookmarks. The counter does not advance
	/// when the first probe is free, so a second call before that name is inserted returns the same
	/// name.
	/// </summary>
	private string GetNewUniqueBookmarkName()
	{
		string text = "_Toc" + bookmarkId;
		while (Document.Bookmarks[text] != null)
		{
			string text2 = "_Toc";
			int num = bookmarkId + 1;
			bookmarkId = num;
			text = text2 + num;
		}
		return text;
	}

	/// <summary>
	/// Puts the start before the entry's first contributing inline. The end goes after the last
	/// inline that is not a special character, so trailing breaks stay outside the bookmark.
	/// </summary>
	private void AddBookmark(InlineCollection collectionIE, string bookmarkName, Inline insertBeforeThisIE)
	{
		int num = collectionIE.IndexOf(insertBeforeThisIE);
		collectionIE.Insert(num, new BookmarkStart(Document, bookmarkName));
		int i;
		// Walks back from the end over special characters, stopping at the freshly inserted start.
		for (i = collectionIE.Count - 1; i > num && collectionIE[i].ElementType == ElementType.SpecialCharacter; i--)
		{
		}
		// Nothing trailing was skipped, so the end is appended as the paragraph's last inline and
		// flagged as displaced by custom XML.
		if (i == collectionIE.Count - 1)
		{
			BookmarkEnd bookmarkEnd = new BookmarkEnd(Document, bookmarkName);
			bookmarkEnd.SetDisplacedByCustomXml(true);
			collectionIE.Add(bookmarkEnd);
		}
		else
		{
			collectionIE.Insert(i + 1, new BookmarkEnd(Document, bookmarkName));
		}
	}

	/// <summary>
	/// Reuses a bookmark whose start is the first or second instruction element and whose matching
	/// end follows from index 2 on. Otherwise it brackets the label text inside the field
	/// instruction with a new bookmark.
	/// </summary>
	private string PreserveBookmark(Field field)
	{
		string text;
		if (field.InstructionElements.Count >= 3)
		{
			text = ((field.InstructionElements[0].ElementType != ElementType.BookmarkStart) ? null : field.InstructionElements.Cast<BookmarkStart>(0).Name);
			if (text == null)
			{
				text = ((field.InstructionElements[1].ElementType != ElementType.BookmarkStart) ? null : field.InstructionElements.Cast<BookmarkStart>(1).Name);
			}
			if (text != null)
			{
				for (int i = 2; i < field.InstructionElements.Count; i++)
				{
					if (field.InstructionElements[i].ElementType == ElementType.BookmarkEnd && text == field.InstructionElements.Cast<BookmarkEnd>(i).Name)
					{
						return text;
					}
				}
			}
		}
		text = GetNewUniqueBookmarkName();
		if (field.InstructionElements[0].ElementType == ElementType.Run)
		{
			Run run = (Run)field.InstructionElements[0];
			run.Text = run.Text.Trim();
			// For a quoted label, the text between the quotes is wrapped in the bookmark, with the
			// opening quote kept before its start and the closing quote and any switches moved
			// after its end.
			if (run.Text.Length > 0 && run.Text[0] == '"')
			{
				// Example: text "\"Intro\" \\l 2" gives num 6. The run becomes "Intro", a quote
				// run and the bookmark start are placed before it, and the bookmark end and a run
				// "\" \\l 2" are appended.
				int num = run.Text.IndexOf('"', 1);
				if (num != -1)
				{
					field.InstructionElements.Insert(0, new Run(Document, "\""));
					field.InstructionElements.Insert(1, new BookmarkStart(Document, text));
					field.InstructionElements.Add(new BookmarkEnd(Document, text));
					field.InstructionElements.Add(new Run(Document, run.Text.Substring(num, run.Text.Length - num)));
					run.Text = run.Text.Substring(1, num - 1);
					return text;
				}
			}
			// An unquoted label that does not begin with a switch ends at the first space after
			// position 1. For example, "Intro \\l 2" keeps "Intro" in the bookmark and moves " \\l
			// 2" after its end.
			if (run.Text.Length > 0 && run.Text[0] != '\\')
			{
				int num2 = run.Text.IndexOf(' ', 1);
				if (num2 != -1)
				{
					field.InstructionElements.Insert(0, new BookmarkStart(Document, text));
					field.InstructionElements.Add(new BookmarkEnd(Document, text));
					field.InstructionElements.Add(new Run(Document, run.Text.Substring(num2, run.Text.Length - num2)));
					run.Text = run.Text.Substring(0, num2);
					return text;
				}
			}
		}
		// No label could be isolated, so the whole instruction is enclosed.
		field.InstructionElements.Insert(0, new BookmarkStart(Document, text));
		field.InstructionElements.Add(new BookmarkEnd(Document, text));
		return text;
	}

	/// <summary>
	/// Builds an entry from a paragraph: it copies the inlines, trims outer spaces, prepends any
	/// list number, places the bookmark and adds page numbering. The flag received is the caller's
	/// list status. An entry that is empty after trimming yields null, and then no bookmark is
	/// added.
	/// </summary>
	private List<Inline> GetRuns(Paragraph paragraph, OutlineLevel outlineLevel, CharacterStyle styleOrHyperlinkStyle, bool isListFiller, out int listFillerIndex)
	{
		List<Inline> runs = GetRuns(paragraph.Inlines, styleOrHyperlinkStyle, out var entryStartElement);
		listFillerIndex = 0;
		TrimRuns(runs);
		if (runs.Count == 0)
		{
			return null;
		}
		// Cloned list-number inlines go in front. The filler index is the number text length
		// without trailing tabs; for example, "1.2\t" gives 3.
		if (isListFiller)
		{
			ListItem listItem = listItemMap.GetItem(paragraph);
			int i = 0;
			foreach (Inline inline in listItem.Inlines)
			{
				Inline item = ((inline.ElementType != ElementType.Run) ? inline.Clone(true) : CloneRun((Run)inline));
				runs.Insert(i++, item);
			}
			listFillerIndex = listItem.ToString().TrimEnd(new char[1] { '\t' }).Length;
		}
		string bookmarkIdentifier = PreserveBookmark(paragraph, entryStartElement);
		// Page numbers are added unless the level falls inside the GetNumberStyle range; see
		// IsLevelIncluded.
		if (IsLevelIncluded(outlineLevel, instruction.GetNumberStyle()))
		{
			runs.AddRange(GeneratePageNumerationRunCollection(bookmarkIdentifier));
		}
		// When GetHidden is set, the whole entry is wrapped in one hyperlink to the source
		// bookmark.
		if (!instruction.GetHidden())
		{
			return runs;
		}
		return new List<Inline>
		{
			new Hyperlink(Document, bookmarkIdentifier, runs)
			{
				IsBookmarkLink = true
			}
		};
	}

	/// <summary>
	/// A TC entry is just its label text, plus page numbering unless the instruction has a break or
	/// the level is inside the GetNumberStyle range.
	/// </summary>
	private List<Inline> GetRuns(Field field, HeadingLineParser entryInstruction)
	{
		List<Inline> list = new List<Inline>();
		string bookmarkIdentifier = PreserveBookmark(field);
		list.AddRange(Run.Create(Document, entryInstruction.GetLabel(), null, null));
		if (!entryInstruction.GetHasBreak() && IsLevelIncluded(entryInstruction.GetLevel(), instruction.GetNumberStyle()))
		{
			list.AddRange(GeneratePageNumerationRunCollection(bookmarkIdentifier));
		}
		if (!instruction.GetHidden())
		{
			return list;
		}
		return new List<Inline>
		{
			new Hyperlink(Document, bookmarkIdentifier, list)
			{
				IsBookmarkLink = true
			}
		};
	}

	/// <summary>
	/// Flattens inlines, recursing into non-TC field results, hyperlinks and inline content
	/// controls. It reports the first top-level inline after which the output is non-empty; a
	/// nested element is reported through its container.
	/// </summary>
	private List<Inline> GetRuns(IEnumerable<Inline> entryInlines, CharacterStyle character, out Inline entryStartElement)
	{
		List<Inline> list = new List<Inline>();
		entryStartElement = null;
		foreach (Inline entryInline in entryInlines)
		{
			switch (entryInline.ElementType)
			{
			case ElementType.Run:
			{
				Run run = (Run)entryInline;
				// Hidden runs are dropped. When a character style was found by GetOutlineLevel,
				// only runs with exactly that style are copied.
				if (!run.CharacterFormat.Hidden && (character == null || run.CharacterFormat.Style == character))
				{
					list.Add(CloneRun(run));
				}
				break;
			}
			case ElementType.SpecialCharacter:
			{
				SpecialCharacterType characterType = ((SpecialCharacter)entryInline).CharacterType;
				// Tabs, line breaks and carriage returns all become a tab run; other special
				// characters are dropped.
				if (characterType == SpecialCharacterType.Tab || characterType == SpecialCharacterType.LineBreak || characterType == SpecialCharacterType.ClearedLineBreak || characterType == SpecialCharacterType.CarriageReturn)
				{
					list.Add(new Run(entryInline.Document, "\t"));
				}
				break;
			}
			case ElementType.Field:
			{
				Field field = (Field)entryInline;
				// TC fields contribute nothing, so markers do not leak into entries.
				if (field.FieldType != FieldType.TC)
				{
					list.AddRange(GetRuns(InlineHelper.GetInlines(field.GetResult(listItemMap)).ToList(), character, out var _));
				}
				break;
			}
			case ElementType.Hyperlink:
			{
				Hyperlink hyperlink = (Hyperlink)entryInline;
				list.AddRange(GetRuns(hyperlink.DisplayInlines, character, out var _));
				break;
			}
			case ElementType.InlineContentControl:
			{
				GemBox.Document.CustomMarkups.InlineContentControl inlineContentControl = (GemBox.Document.CustomMarkups.InlineContentControl)entryInline;
				list.AddRange(GetRuns(inlineContentControl.Inlines, character, out var _));
				break;
			}
			case ElementType.AlignmentTab:
				list.Add(new Run(entryInline.Document, "\t"));
				break;
			case ElementType.CommentStart:
			case ElementType.CommentEnd:
			case ElementType.BookmarkStart:
			case ElementType.BookmarkEnd:
			case ElementType.PreservedInline:
				break;
			case ElementType.Picture:
			case ElementType.Canvas:
			case ElementType.Group:
			case ElementType.Shape:
			case ElementType.TextBox:
			case ElementType.Chart:
			case ElementType.PreservedDrawingElement:
			case ElementType.Comment:
			case ElementType.MoveRangeSeparator:
			// Everything else is cloned as is, except floating drawings, which would not sit in
			// the entry's text flow.
			default:
			{
				GemBox.Document.Drawing.DrawingElement drawingElement = entryInline as GemBox.Document.Drawing.DrawingElement;
				if (drawingElement == null || !drawingElement.Layout.IsFloating)
				{
					list.Add(entryInline.Clone(true));
				}
				break;
			}
			}
			if (entryStartElement == null && list.Count > 0)
			{
				entryStartElement = entryInline;
			}
		}
		return list;
	}

	/// <summary>
	/// Trims leading spaces from the first element and trailing spaces from the last, but only when
	/// they are runs. A run left empty is removed. Only one element per side is checked, so with
	/// runs ["  ", "a "] the first is removed and then "a " becomes "a".
	/// </summary>
	private static void TrimRuns(List<Inline> runs)
	{
		Run run = null;
		Inline inline;
		if (runs.Count > 0)
		{
			inline = (run = runs[0] as Run);
			if (inline != null && StringExtensions.StartsWith(run.Content.ToString(), ' '))
			{
				run.Text = run.Text.TrimStart();
				if (string.IsNullOrEmpty(run.Text))
				{
					runs.RemoveAt(0);
				}
			}
		}
		if (runs.Count > 0)
		{
			inline = (run = runs[runs.Count - 1] as Run);
			if (inline != null && StringExtensions.EndsWith(run.Content.ToString(), ' '))
			{
				run.Text = run.Text.TrimEnd();
				if (string.IsNullOrEmpty(run.Text))
				{
					runs.RemoveAt(runs.Count - 1);
				}
			}
		}
	}

	/// <summary>
	/// Makes a new run with the same text and copies each property only when
	/// ShouldSetCharacterProperty says it differs from what the TOC style would give. When
	/// GetHidden is set, font colour and underline settings are never copied.
	/// </summary>
	private Run CloneRun(Run r)
	{
		Run run = new Run(r.Document, r.Text);
		CharacterFormat characterFormat = run.CharacterFormat;
		CharacterFormat characterFormat2 = r.CharacterFormat;
		if (!instruction.GetHidden())
		{
			if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetFontColor()))
			{
				characterFormat.FontColor = characterFormat2.FontColor;
			}
			if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetUnderline()))
			{
				characterFormat.UnderlineStyle = characterFormat2.UnderlineStyle;
			}
			if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetUnderlineColor()))
			{
				characterFormat.UnderlineColor = characterFormat2.UnderlineColor;
			}
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetAllCaps()))
		{
			characterFormat.AllCaps = characterFormat2.AllCaps;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetTextDirection()))
		{
			characterFormat.BackgroundColor = characterFormat2.BackgroundColor;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetShadow()))
		{
			characterFormat.Bold = characterFormat2.Bold;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetBorder()))
		{
			characterFormat.Border = characterFormat2.Border;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetItalic()))
		{
			characterFormat.DoubleStrikethrough = characterFormat2.DoubleStrikethrough;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetFontSet()?.FontName))
		{
			characterFormat.FontName = characterFormat2.FontName;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetHighlightColor()))
		{
			characterFormat.HighlightColor = characterFormat2.HighlightColor;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetContour()))
		{
			characterFormat.Italic = characterFormat2.Italic;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetKerning()))
		{
			characterFormat.Kerning = characterFormat2.Kerning;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetLanguage()))
		{
			characterFormat.Language = characterFormat2.Language;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetPosition()))
		{
			characterFormat.Position = characterFormat2.Position;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetEmboss()))
		{
			characterFormat.RightToLeft = characterFormat2.RightToLeft;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetScaling()))
		{
			characterFormat.Scaling = characterFormat2.Scaling;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetSmallCaps()))
		{
			characterFormat.SmallCaps = characterFormat2.SmallCaps;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetSpacing()))
		{
			characterFormat.Spacing = characterFormat2.Spacing;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetBold()))
		{
			characterFormat.Strikethrough = characterFormat2.Strikethrough;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetDoubleStrikethrough()))
		{
			characterFormat.Subscript = characterFormat2.Subscript;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetStrikethrough()))
		{
			characterFormat.Superscript = characterFormat2.Superscript;
		}
		if (ShouldSetCharacterProperty(r, (TextStyle c) => c.GetNumberSpacing()))
		{
			characterFormat.NumberSpacing = characterFormat2.NumberSpacing;
		}
		return run;
	}

	/// <summary>
	/// Decides whether a run's resolved value for one property should be copied. The value must
	/// exist and differ from the nearest value in the paragraph style chain. Failing that, it must
	/// be set on a character style before any outline-linked one is reached. Failing that, it must
	/// be set in the paragraph's direct format, unless IsContentEqual reports the run matches the
	/// paragraph's inlines.
	/// </summary>
	private static bool ShouldSetCharacterProperty(Run run, Func<TextStyle, object> retrievePropertyValueFunc)
	{
		TextStyle textStyle = run.GetResultTextStyle();
		object obj = retrievePropertyValueFunc(textStyle);
		bool result = obj != null;
		Paragraph paragraph = ((run.Parent.ElementType == ElementType.Paragraph) ? ((Paragraph)run.Parent) : null);
		if (result && paragraph != null)
		{
			for (ParagraphStyle paragraphStyle = paragraph.ParagraphFormat.Style; result && paragraphStyle != null && !paragraphStyle.IsResetPerformed(); paragraphStyle = paragraphStyle.BaseStyle)
			{
				object obj2 = retrievePropertyValueFunc(paragraphStyle.GetCharacterTextStyle());
				if (obj2 != null)
				{
					// Strings, such as font names, compare without regard to case; other values
					// use Equals. The first style in the chain that sets the value settles it.
					result = ((!(obj is string)) ? (!obj.Equals(obj2)) : (!obj.ToString().Equals(obj2.ToString(), StringComparison.OrdinalIgnoreCase)));
					break;
				}
			}
		}
		// The loop body is empty: the condition walks up the character style chain, and the
		// iterator re-tests the property on each style until one sets it.
		for (CharacterStyle characterStyle = textStyle.GetCharacterStyle();
			!result && characterStyle != null && !characterStyle.IsResetPerformed() && GetOutlineLevel(characterStyle, run.Document.Styles) == OutlineLevel.BodyText;
			result = retrievePropertyValueFunc(characterStyle.GetTextStyle()) != null, characterStyle = characterStyle.BaseStyle)
		{
		}
		if (!result && paragraph != null && !run.IsContentEqual(paragraph.Inlines))
		{
			TextStyle paragraphTextStyle = ((IFormatHolder<TextStyle>)paragraph).GetFormat();
			result = retrievePropertyValueFunc(paragraphTextStyle) != null;
		}
		return result;
	}

	/// <summary>
	/// Returns true for a null range or a level outside it, and false inside it. Callers add page
	/// numbers only on true, so the range lists levels without numbers.
	/// </summary>
	private static bool IsLevelIncluded(OutlineLevel level, OutlineLevelRange range)
	{
		if (range == null)
		{
			return true;
		}
		if (level >= range.GetStart() && level <= range.GetEnd())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The separator is the instruction's prefix text if it has one, else a tab. It is followed by
	/// a PAGEREF field with the \h switch, whose result starts as "1" until fields are updated.
	/// </summary>
	private IEnumerable<Inline> GeneratePageNumerationRunCollection(string bookmark)
	{
		string pageReferenceNumberTextSpace = instruction.GetPagePrefix();
		Inline inline = ((!string.IsNullOrEmpty(pageReferenceNumberTextSpace)) ? ((Inline)new Run(Document, pageReferenceNumberTextSpace)) : ((Inline)new SpecialCharacter(Document, SpecialCharacterType.Tab)));
		yield return inline;
		yield return new Field(Document, FieldType.PageRef, bookmark + " \\h", new Inline[1]
		{
			new Run(Document, "1")
		});
	}

	/// <summary>
	/// Styles the entry with the TOCn style for its level. A list filler tab may add a left stop,
	/// and the right page-number stop is added only when the style gives none of its own.
	/// </summary>
	private Paragraph GenerateParagraph(IEnumerable<Inline> inlines, OutlineLevel outlineLevel, bool isListFiller, int listFillerIndex)
	{
		Paragraph paragraph = new Paragraph(Document, inlines);
		ParagraphFormat paragraphFormat = paragraph.ParagraphFormat;
		ParagraphStyle paragraphStyle = GetParagraphStyle(outlineLevel);
		paragraphFormat.Style = paragraphStyle;
		List<TabStop> tabStopCollection = GetTabStopCollection(paragraphStyle);
		if (isListFiller)
		{
			double position = CalculateTabStopPosition(paragraph, listFillerIndex, maxLevelIndent);
			// The left stop is added only if it lies past the indent and no non-right style stop
			// falls between position and the right stop's position minus position.
			if (paragraphFormat.GetLeftIndentation() < position && !tabStopCollection.Any((TabStop x) => x.Alignment != TabStopAlignment.Right && x.Position > position && x.Position < tabStop.Position - position))
			{
				paragraphFormat.Tabs.Add(new TabStop(position, TabStopAlignment.Left));
			}
		}
		if (tabStopCollection.Count == 0)
		{
			paragraphFormat.Tabs.Add(tabStop);
		}
		return paragraph;
	}

	/// <summary>
	/// Looks up "TOC" plus the level's integer value, ignoring case. If missing, it creates one
	/// based on Normal with 5 points after and a left indent of 11 × (n − 1); for n = 3 that is 22.
	/// </summary>
	private ParagraphStyle GetParagraphStyle(OutlineLevel outlineLevel)
	{
		int num = (int)outlineLevel;
		string text = "TOC" + num;
		foreach (Style style in Document.Styles)
		{
			if (style.Name.Equals(text, StringComparison.OrdinalIgnoreCase))
			{
				return style as ParagraphStyle;
			}
		}
		ParagraphStyle paragraphStyle = new ParagraphStyle(text);
		ParagraphFormat paragraphFormat = paragraphStyle.ParagraphFormat;
		paragraphFormat.SpaceAfter = 5.0;
		paragraphFormat.SetLeftIndentation(11 * (num - 1));
		paragraphStyle.BaseStyle = (ParagraphStyle)Document.Styles.GetOrAdd(StyleTemplateType.Normal);
		Document.Styles.Add(paragraphStyle);
		return paragraphStyle;
	}

	/// <summary>
	/// Collects the style's own stops, then base-style stops at positions not yet present.
	/// Left-aligned stops are dropped only after the merge, so a left stop in a derived style still
	/// hides a base stop at the same position.
	/// </summary>
	private List<TabStop> GetTabStopCollection(ParagraphStyle style)
	{
		if (!paragraphStyleTabStopsMap.TryGetValue(style, out var value))
		{
			value = new List<TabStop>();
			foreach (TabStop tab in style.ParagraphFormat.Tabs)
			{
				value.Add(tab);
			}
			ParagraphStyle paragraphStyle = style;
			while ((paragraphStyle = paragraphStyle.BaseStyle) != null)
			{
				foreach (TabStop tab2 in paragraphStyle.ParagraphFormat.Tabs)
				{
					if (value.All((TabStop x) => x.Position != tab2.Position))
					{
						value.Add(tab2);
					}
				}
			}
			value = new List<TabStop>(value.Where((TabStop x) => x.Alignment != TabStopAlignment.Left));
			paragraphStyleTabStopsMap.Add(style, value);
		}
		return value;
	}

	/// <summary>
	/// Units are 1 + filler / 2 (integer division) plus a font-size offset. For filler 3 at size 12
	/// that is 2 units: indent + 20 with no measured width, or indent + (2 + 1) × 8 = indent + 24
	/// with width 8.
	/// </summary>
	private static double CalculateTabStopPosition(Paragraph paragraph, int filler, double? arrowEndSize)
	{
		int charactersPosition = 1 + filler / 2;
		double num = charactersPosition + GetAdditionalPositionOffset(charactersPosition, paragraph.ParagraphFormat.Style.CharacterFormat.Size);
		return paragraph.ParagraphFormat.LeftIndentation + (arrowEndSize.HasValue ? ((num + 1.0) * arrowEndSize.Value) : (num * 10.0));
	}

	/// <summary>
	/// Only fonts above 14 points get extra units, and fewer characters divide by a larger number.
	/// For example, size 20 at position 2 gives ceil(6 / 6) = 1.
	/// </summary>
	private static double GetAdditionalPositionOffset(int charactersPosition, double fontSize)
	{
		if (fontSize <= 14.0)
		{
			return 0.0;
		}
		double num;
		switch (charactersPosition)
		{
		case 1:
			num = 13.0;
			break;
		case 2:
			num = 6.0;
			break;
		case 3:
			num = 4.0;
			break;
		case 4:
			num = 3.0;
			break;
		case 5:
			num = 2.0;
			break;
		default:
			num = 1.0;
			break;
		}
		return Math.Ceiling((fontSize - 14.0) / num);
	}

	/// <summary>
	/// The leader and unit width are read before Entries is cleared, because both are measured from
	/// the previous entries.
	/// </summary>
	public static void RebuildEntries(TableOfEntries tableOfEntry)
	{
		TabStopLeader pageNumberTabStopLeader = GetPageNumberTabStopLeader(tableOfEntry);
		double? maxLevelIndentation = GetMaxLevelIndentation(tableOfEntry);
		tableOfEntry.Entries.Clear();
		TableOfEntriesBuilder tableOfEntriesGenerator = new TableOfEntriesBuilder(tableOfEntry, pageNumberTabStopLeader, maxLevelIndentation);
		foreach (Paragraph item in tableOfEntriesGenerator.GeneratePargraphs())
		{
			tableOfEntry.Entries.Add(item);
		}
	}

	/// <summary>
	/// Undoes CalculateTabStopPosition on the first old entry that has a filler tab. Text with no
	/// tab after position 0, or whose only tab comes before a PAGEREF field, is skipped. For
	/// example, a nearest left stop at 40, indent 10 and a tab at index 3 give 2 units and (40 −
	/// 10) / 3 = 10.
	/// </summary>
	private static double? GetMaxLevelIndentation(TableOfEntries tableOfEntry)
	{
		foreach (Paragraph item in tableOfEntry.Entries.OfType<Paragraph>())
		{
			ParagraphFormat paragraphFormat = item.ParagraphFormat;
			string text = item.Content.ToString();
			int num = text.IndexOf('\t');
			if (num <= 0 || (item.GetChildElements(true, ElementType.Field).Cast<Field>().Any((Field x) => x.FieldType == FieldType.PageRef) && text.IndexOf('\t', num + 1) < 0))
			{
				continue;
			}
			double? num2 = null;
			foreach (TabStop tab in paragraphFormat.Tabs)
			{
				// Takes the nearest left-aligned stop with no leader beyond the indent; that is
				// where the filler tab lands.
				if (tab.Alignment == TabStopAlignment.Left && tab.Leader == TabStopLeader.None && tab.Position > paragraphFormat.GetLeftIndentation() && (!num2.HasValue || tab.Position < num2.Value))
				{
					num2 = tab.Position;
				}
			}
			if (num2.HasValue)
			{
				int charactersPosition = 1 + num / 2;
				double num3 = charactersPosition + GetAdditionalPositionOffset(charactersPosition, paragraphFormat.Style.CharacterFormat.Size);
				return (num2.Value - paragraphFormat.LeftIndentation) / (num3 + 1.0);
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the leader of the last tab stop, taken directly or from the style, in the first
	/// paragraph that has any stops. Dots are the default when no paragraph has stops.
	/// </summary>
	private static TabStopLeader GetPageNumberTabStopLeader(TableOfEntries tableOfEntry)
	{
		foreach (Paragraph child in tableOfEntry.GetChildElements(true, ElementType.Paragraph))
		{
			TabStopCollection tabStopCollection = child.ParagraphFormat.Tabs;
			if (tabStopCollection.Count == 0 && child.ParagraphFormat.Style != null)
			{
				tabStopCollection = child.ParagraphFormat.Style.ParagraphFormat.Tabs;
			}
			if (tabStopCollection.Count != 0)
			{
				return tabStopCollection[tabStopCollection.Count - 1].Leader;
			}
		}
		return TabStopLeader.Dot;
	}

	/// <summary>
	/// The first TableOfEntries, HeaderFooter or Section found among the parent elements decides;
	/// an element with none of them is rejected.
	/// </summary>
	private static bool IsChildOfDocumentPart(Element element)
	{
		foreach (Element parentElement in element.GetParentElements())
		{
			switch (parentElement.ElementType)
			{
			case ElementType.TableOfEntries:
			case ElementType.HeaderFooter:
				return false;
			case ElementType.Section:
				return true;
			}
		}
		return false;
	}
}
