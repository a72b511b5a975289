/*
 * Turns the token stream of an RtfReader into DocumentModel content by recursive descent. Each
 * parser builds an RtfRuleBuilder from pairs of a predicate on the current token and an action,
 * and calls bidc once all rules are in place. ParseElement drives paragraphs and tables, and these
 * in turn reach inlines, fields, pictures, shapes, notes and bookmarks. Output goes through a
 * DocumentFieldWriter that shares the BlockCollectionStack and FormatStateTracker with this
 * reader, so entering a block collection redirects where content lands and format changes reach
 * the next run. Font, color, style and list tables are exposed to subclasses through protected
 * getters and read here by index. Table nesting is tracked in tableDepth and tableStack, and a
 * paragraph countdown decides whether content is kept, suppressed or triggers the configured limit
 * action.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Document;
using GemBox.Document.Tables;

/// <summary>
/// Subclasses implement ReadContent and reach the shared state through the protected Get and Set
/// pairs. The handlers here read reader.GetCurrentToken() and call reader.Advance() on the tokens
/// they consume, so a new handler has to advance past whatever it handles.
/// </summary>
internal abstract class DocumentReaderBase
{
	public abstract void ReadContent();

	private readonly RtfReader reader;

	private readonly DocumentModel document;

	private readonly RtfLoadOptions options;

	/// <summary>
	/// Paragraphs still allowed before ParseParagraph runs the limit action. A value of -1 means
	/// the Stop action was taken: from then on paragraphs and tables are still parsed, so their
	/// tokens are consumed, but they are ended or left out with suppress set.
	/// </summary>
	private int remainingFreeParagraphs;

	private readonly DocumentFieldWriter writer;

	private readonly BlockCollectionStack blocks;

	private readonly FormatStateTracker formatState;

	private readonly Dictionary<int, FontInfo2> fonts;

	private readonly Dictionary<int, Color> colors;

	private readonly Dictionary<int, ParagraphStyle> paragraphStyles;

	private readonly Dictionary<int, CharacterStyle> characterStyles;

	private readonly Dictionary<int, TableStyle> tableStyles;

	private readonly Dictionary<int, ListStyle> listStyles;

	private readonly Dictionary<int, ListStyleOverrides> listTable;

	private readonly List<Picture> pictures;

	/// <summary>
	/// Tables currently being parsed, with the innermost on top. ParseParagraphProperties adds
	/// conditional style options to Peek(), so those keywords only change a table while one is
	/// open.
	/// </summary>
	private readonly Stack<Table> tableStack;

	/// <summary>
	/// Nesting depth of ParseTable calls: 0 outside tables and 1 inside a top-level table. It is
	/// compared with formatState.GetOutlineLevel() to tell whether content belongs to a deeper
	/// nested table or to a shallower level than the current table.
	/// </summary>
	private int tableDepth;

	/// <summary>
	/// Code page used by ReadText and ReadInstructionText to decode hex-escaped bytes. ParseText
	/// instead uses the charset stored with the current font.
	/// </summary>
	private int codePage;

	/// <summary>
	/// Set to -1 in the constructor. ApplyCharacterDefaults applies a default font only when this
	/// is non-negative and the id exists in the font table.
	/// </summary>
	private int defaultFontId;

	/// <summary>
	/// ApplyCharacterDefaults maps this to a language only when it is greater than 0.
	/// </summary>
	private int languageId;

	/// <summary>
	/// When true, GetDefaultParagraphStyle returns null, and ApplyCharacterDefaults writes explicit
	/// defaults instead of leaving them to paragraph style 0.
	/// </summary>
	private bool formattingSuppressed;

	/// <summary>
	/// Loads external image references for picture shapes in ParseShapeInstance.
	/// </summary>
	private readonly IResourceLoader2 resourceLoader;

	/// <summary>
	/// The tracker receives GetDefaultParagraphStyle as a callback. The writer receives the same
	/// blocks and formatState instances, so the reader and the writer always see one shared current
	/// collection and one shared format state.
	/// </summary>
	protected DocumentReaderBase(RtfReader source, DocumentModel document, RtfLoadOptions options)
	{
		blocks = new BlockCollectionStack();
		fonts = new Dictionary<int, FontInfo2>();
		colors = new Dictionary<int, Color>();
		paragraphStyles = new Dictionary<int, ParagraphStyle>();
		characterStyles = new Dictionary<int, CharacterStyle>();
		tableStyles = new Dictionary<int, TableStyle>();
		listStyles = new Dictionary<int, ListStyle>();
		listTable = new Dictionary<int, ListStyleOverrides>();
		pictures = new List<Picture>();
		tableStack = new Stack<Table>();
		reader = source;
		this.document = document;
		this.options = options;
		formatState = new FormatStateTracker(GetDefaultParagraphStyle);
		writer = new DocumentFieldWriter(this.document, blocks, formatState);
		SetDefaultFontId(-1);
		// The budget is document.cjyg minus document.cjyh minus 130. For example, 200 - 50 - 130
		// leaves 20 paragraphs before the limit action runs. A negative result becomes
		// Int32.MaxValue, so the countdown in ParseParagraph practically never reaches zero.
		if ((remainingFreeParagraphs = this.document.cjyg - this.document.cjyh - 130) < 0)
			remainingFreeParagraphs = Int32.MaxValue;

		// The loader is rooted at the URI that UriHelper.cuqw builds from options.czem. When
		// options.cmlm() is true, the loader is wrapped in ImageLoaderDecorator.
		resourceLoader = new BaseUriResourceLoader(UriHelper.cuqw(options.czem));
		if (options.cmlm())
			resourceLoader = new ImageLoaderDecorator(options, resourceLoader);
	}

	protected int GetCodePage()
	{
		return codePage;
	}

	protected void SetCodePage(int value)
	{
		codePage = value;
	}

	protected int GetDefaultFontId()
	{
		return defaultFontId;
	}

	protected void SetDefaultFontId(int value)
	{
		defaultFontId = value;
	}

	protected int GetLanguageId()
	{
		return languageId;
	}

	protected void SetLanguageId(int value)
	{
		languageId = value;
	}

	/// <summary>
	/// When true, style 0 is not used as the default paragraph style, and ApplyCharacterDefaults
	/// always writes explicit character defaults.
	/// </summary>
	protected bool ReadsLegacyStyles()
	{
		return options.cmlk();
	}

	protected bool IsFormattingSuppressed()
	{
		return formattingSuppressed;
	}

	protected void SetFormattingSuppressed(bool value)
	{
		formattingSuppressed = value;
	}

	protected RtfReader GetSource()
	{
		return reader;
	}

	protected DocumentModel GetDocumentModel()
	{
		return document;
	}

	protected BlockCollectionStack GetContentBuffer()
	{
		return blocks;
	}

	protected FormatStateTracker GetFormatState()
	{
		return formatState;
	}

	/// <summary>
	/// This is the collection that writer output and finished tables are added to. ParseElement
	/// changes it for the duration of a nested element through Enter and Leave.
	/// </summary>
	protected BlockCollection GetCurrentBlocks()
	{
		return blocks.GetCurrent();
	}

	protected Dictionary<int, FontInfo2> GetFontTable()
	{
		return fonts;
	}

	protected Dictionary<int, Color> GetColorTable()
	{
		return colors;
	}

	protected Dictionary<int, ParagraphStyle> GetParagraphStyles()
	{
		return paragraphStyles;
	}

	protected Dictionary<int, CharacterStyle> GetCharacterStyles()
	{
		return characterStyles;
	}

	protected Dictionary<int, TableStyle> GetTableStyles()
	{
		return tableStyles;
	}

	protected Dictionary<int, ListStyle> GetListStyles()
	{
		return listStyles;
	}

	protected Dictionary<int, ListStyleOverrides> GetListTable()
	{
		return listTable;
	}

	protected List<Picture> GetPictures()
	{
		return pictures;
	}

	/// <summary>
	/// This hook is called by the rules from AddHeaderTablesRule, AddHeadersFootersRule,
	/// AddDocumentFormatRule and AddSectionFormatRule. The base only acts on ParagraphFormat, and
	/// only when the current token carries that flag. None of those four helpers passes
	/// ParagraphFormat, so in this class their rules take effect only through an override.
	/// </summary>
	protected virtual void OnFormatChanged(RtfDestination destination)
	{
		if (destination == RtfDestination.ParagraphFormat && RtfKeywordHelpers.HasTokenFlag(GetSource().GetCurrentToken(), RtfDestination.ParagraphFormat))
			ParseParagraphProperties(LoopControl.Continue);
	}

	/// <summary>
	/// Parses a run of block content into the collection from getBlocks, or into the current
	/// collection when getBlocks is null. The paragraph keyword and inline content start
	/// ParseParagraph, table keywords start ParseTable, and format rules update state between
	/// paragraphs. Enter and Leave must stay paired, because cells, text boxes, notes and object
	/// results all redirect the writer through the same stack.
	/// </summary>
	protected void ParseElement(Func<BlockCollection> getBlocks, ElementType elementType)
	{
		// Holds the result of the last ParseParagraph call: true when that paragraph ended on the
		// paragraph keyword rather than on a terminator or a table.
		var sectionEnded = false;
		if (getBlocks != null)
			blocks.Enter(getBlocks());

		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchControlWord(RtfTokenKind.ControlWord, ResourceStrings.GetString(-1864897905)), () => sectionEnded = ParseParagraph(elementType), LoopControl.Continue);
		ParseParagraphFormat(rules);
		// A row-definition keyword starts a table at this level. The exception is a table cell at
		// depth 1 or more: there the keyword's properties are read into throwaway objects by
		// SkipNestedTableProperties. Setting the outline level to tableDepth + 1 lets ParseTable
		// recognize the new table's content as its own.
		rules.bicz(() => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897888), () =>
		{
			if (tableDepth < 1 || elementType != ElementType.TableCell)
			{
				formatState.SetInTable(true);
				formatState.SetOutlineLevel(tableDepth + 1);
				ParseTable(elementType);
				return;
			}

			SkipNestedTableProperties();
		},
		LoopControl.Continue);

		// Any token that is not a brace opens a nested table while formatState is in table mode
		// and its level is deeper than tableDepth. For example, outline level 2 inside a cell of a
		// table at depth 1 starts a table at depth 2.
		rules.bicz(() => reader.GetCurrentToken().__n1bf22438e12f89480c46426a() != RtfTokenKind.GroupStart && reader.GetCurrentToken().__n1bf22438e12f89480c46426a() != RtfTokenKind.GroupEnd && (formatState.IsInTable() && tableDepth < formatState.GetOutlineLevel()),
		           () => ParseTable(elementType),
		           LoopControl.Continue);

		// On a cell or row end, a collection that is still empty first gets an empty paragraph, so
		// a cell is never left without blocks. The keyword is then consumed.
		rules.bicz(MatchTextPair(ResourceStrings.GetString(-1864897818), ResourceStrings.GetString(-1864897803)), () =>
		{
			if (blocks.GetCurrent().Count == 0)
			{
				writer.CreateParagraph();
				writer.EndParagraph();
			}

			reader.Advance();
		},
		LoopControl.Break);

		rules.bicx(CreateElementMatcher(elementType));
		rules.bicx(MatchTextPair(ResourceStrings.GetString(-1864898089), ResourceStrings.GetString(-1864897813)));
		ParseCharacterFormatBlock(rules);
		rules.bicz(MatchInlineObject(), () => sectionEnded = ParseParagraph(elementType), LoopControl.Continue);
		AddHeaderTablesRule(rules);
		AddHeadersFootersRule(rules);
		AddDocumentFormatRule(rules);
		AddSectionFormatRule(rules);
		rules.bicy(MatchFormat(RtfDestination.Shapes));
		rules.bidc();
		// Plain text that the reader collected but nothing flushed becomes a paragraph of its own.
		// Otherwise, a table cell whose last paragraph ended on the paragraph keyword gets a
		// trailing empty paragraph.
		if (reader.HasPlainText())
		{
			writer.CreateParagraph();
			FlushPendingText();
			writer.EndParagraph();
		}
		else if (elementType == ElementType.TableCell & sectionEnded)
		{
			writer.CreateParagraph();
			writer.EndParagraph();
		}

		if (getBlocks != null)
			blocks.Leave();
	}

	/// <summary>
	/// Creates one paragraph and fills it until the paragraph keyword, an element terminator, a
	/// table start or a cell or row end. It returns true only when the paragraph keyword ended it.
	/// It also runs the paragraph countdown; when that reaches zero, the action from
	/// ComponentInfo.cjql(document) decides what happens.
	/// </summary>
	private bool ParseParagraph(ElementType elementType)
	{
		var paragraphEnded = false;
		var suppress = false;
		writer.CreateParagraph();
		// -1 means Stop was chosen earlier. This paragraph is still parsed, so its tokens are
		// consumed, and is ended with suppress set.
		if (remainingFreeParagraphs == -1)
		{
			suppress = true;
		}
		else if (remainingFreeParagraphs-- == 0)
		{
			// The check above post-decrements. With 2 left, the first paragraph leaves 1 and the
			// second leaves 0. The third sees 0, comes here and leaves -1. Stop keeps -1, so later
			// paragraphs and tables are suppressed. ContinueAsTrial moves the counter to -2 so
			// that neither -1 nor 0 comes back, then calls writer.InitRandom. Any other action
			// throws FreeLimitReachedException.
			switch (ComponentInfo.cjql(document))
			{
				case FreeLimitReachedAction.Stop:
				{
					suppress = true;
					break;
				}

				case FreeLimitReachedAction.ContinueAsTrial:
				{
					remainingFreeParagraphs--;
					writer.InitRandom();
					break;
				}

				default:
				{
					throw new FreeLimitReachedException(ResourceStrings.GetString(-1865338726));
				}
			}
		}

		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		// Pending plain text is flushed before the paragraph is marked ended, so that text stays
		// in this paragraph and not in the next one.
		rules.bicz(MatchControlWord(RtfTokenKind.ControlWord, ResourceStrings.GetString(-1864897905)), () =>
		{
			FlushPendingText();
			paragraphEnded = true;
			reader.Advance();
		},
		LoopControl.Break);

		// These three conditions are registered without actions: an element terminator, the
		// row-definition keyword, and a table level deeper than tableDepth.
		rules.bicx(CreateElementMatcher(elementType));
		rules.bicx(MatchText(ResourceStrings.GetString(-1864897888)));
		rules.bicx(() => formatState.IsInTable() && tableDepth < formatState.GetOutlineLevel());
		AddDocumentFormatRule(rules);
		AddSectionFormatRule(rules);
		AddHeadersFootersRule(rules);
		ParseParagraphFormat(rules);
		ParseCharacterFormatBlock(rules);
		rules.bicz(MatchInlineObject(), () => ParseInlines(elementType), LoopControl.Continue);
		// A cell or row end met inside a paragraph: the paragraph is ended and taken back out of
		// the current blocks, and a table is parsed. The paragraph is then wrapped in a one-cell
		// row appended to that table, together with a new column. suppress becomes true, so the
		// EndParagraph after the loop applies to the paragraph created at the end of this handler.
		rules.bicz(MatchTextPair(ResourceStrings.GetString(-1864897818), ResourceStrings.GetString(-1864897803)), () =>
		{
			writer.EndParagraph(suppress);
			suppress = true;
			var paragraph = GetCurrentBlocks().Last() as Paragraph;
			if (paragraph != null)
			{
				GetCurrentBlocks().Remove(paragraph);
				ParseTable(elementType);
				var table = GetCurrentBlocks().Last() as Table;
				if (table != null)
				{
					var cell = new TableCell(document, new Block[] { paragraph });
					var row = new TableRow(document, new TableCell[] { cell });
					table.Rows.Add(row);
					table.Columns.Add(new TableColumn());
				}
			}

			reader.Advance();
			writer.CreateParagraph();
		},
		LoopControl.Break);

		rules.bidc();
		writer.EndParagraph(suppress);
		return paragraphEnded;
	}

	/// <summary>
	/// Reads paragraph-level keywords into formatState.aogc(), together with list and table state.
	/// loopControl is supplied by the caller: ParseTable passes Break, the other callers pass
	/// Continue. The shading values are locals, so they only combine within one call.
	/// </summary>
	protected void ParseParagraphProperties(LoopControl loopControl)
	{
		// Both values must be seen within this call before ApplyShading changes the background.
		// Either order works, because each handler calls ApplyShading after storing its value.
		int? shading = null, patternColor = null;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicx(MatchText(ResourceStrings.GetString(-1864897905)));
		rules.bicx(MatchText(ResourceStrings.GetString(-1864898083)));
		AddSectionFormatRule(rules);
		// Paragraph reset: restores paragraph defaults, clears the list format, leaves table mode
		// and sets the outline level back to 1.
		rules.bicz(MatchText(ResourceStrings.GetString(-1864898110)), () =>
		{
			ResetParagraphFormat();
			ResetListFormat();
			formatState.SetInTable(false);
			formatState.SetOutlineLevel(1);
			reader.Advance();
		},
		loopControl);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898505)), () =>
		{
			ApplyCharacterDefaults(true);
			reader.Advance();
		},
		loopControl);

		rules.bicz(MatchText(ResourceStrings.GetString(-1865225688)), () =>
		{
			var styleId = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();
			ParagraphStyle style;
			if (paragraphStyles.TryGetValue(styleId, out style))
				formatState.aogc().Style = style;

			reader.Advance();
		},
		loopControl);

		// After the in-table keyword, the outline level is reset to 1 unless the next token opens
		// a group; in that case the current level is kept.
		rules.bicz(MatchText(ResourceStrings.GetString(-1864898501)), () =>
		{
			formatState.SetInTable(true);
			reader.Advance();
			if (reader.GetCurrentToken().__n1bf22438e12f89480c46426a() != RtfTokenKind.GroupStart)
				formatState.SetOutlineLevel(1);
		},
		loopControl);

		// Sets the nesting level; a keyword without a parameter means level 1.
		rules.bicz(MatchText(ResourceStrings.GetString(-1864898513)), () =>
		{
			formatState.SetOutlineLevel(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(1));
			reader.Advance();
		},
		loopControl);

		// Conditional table-style keywords add StyleOptions flags on the innermost open table. Odd
		// and even banding map to the same row or column flag. Outside any table the keyword is
		// consumed without effect.
		rules.bicz(() => RtfKeywordHelpers.IsFieldInstructionWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () =>
		{
			if (tableStack.Count > 0)
			{
				var tableFormat = tableStack.Peek().TableFormat;
				switch (DocumentEnumMappings.ParseTableStyleFormatType(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()))
				{
					case TableStyleFormatType.FirstRow:
						tableFormat.StyleOptions |= TableStyleOptions.FirstRow;
						break;

					case TableStyleFormatType.LastRow:
						tableFormat.StyleOptions |= TableStyleOptions.LastRow;
						break;

					case TableStyleFormatType.FirstColumn:
						tableFormat.StyleOptions |= TableStyleOptions.FirstColumn;
						break;

					case TableStyleFormatType.LastColumn:
						tableFormat.StyleOptions |= TableStyleOptions.LastColumn;
						break;

					case TableStyleFormatType.OddBandedRows:
					case TableStyleFormatType.EvenBandedRows:
						tableFormat.StyleOptions |= TableStyleOptions.BandedRows;
						break;

					case TableStyleFormatType.OddBandedColumns:
					case TableStyleFormatType.EvenBandedColumns:
						tableFormat.StyleOptions |= TableStyleOptions.BandedColumns;
						break;
				}
			}

			reader.Advance();
		},
		loopControl);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898540)), () =>
		{
			if (reader.GetCurrentToken().__nd7ba14b287786046338da385().HasValue)
			{
				shading = reader.GetCurrentToken().__nd7ba14b287786046338da385().Value;
				ApplyShading(shading, patternColor);
			}

			reader.Advance();
		},
		loopControl);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898554)), () =>
		{
			if (reader.GetCurrentToken().__nd7ba14b287786046338da385().HasValue)
			{
				patternColor = reader.GetCurrentToken().__nd7ba14b287786046338da385().Value;
				ApplyShading(shading, patternColor);
			}

			reader.Advance();
		},
		loopControl);

		// Other paragraph text-format keywords go to RtfKeywordHelpers.ApplyParagraphControl,
		// which uses GetColor to turn color indices into colors.
		rules.bicz(MatchFormat(RtfDestination.ParagraphTextFormat), () =>
		{
			RtfKeywordHelpers.ApplyParagraphControl(reader.GetCurrentToken(), formatState.aogc(), GetColor);
			reader.Advance();
		},
		loopControl);

		rules.bicz(MatchFormat(RtfDestination.ParagraphBorders), ParseParagraphBorders, loopControl);
		rules.bicz(MatchFormat(RtfDestination.ParagraphTabs), ParseTabs, loopControl);
		rules.bicz(MatchFormat(RtfDestination.BulletsAndNumbering), ParseBulletsAndNumbering, loopControl);
		rules.bicy(() => RtfKeywordHelpers.IsFieldInstructionWord(GetSource().GetCurrentToken().__nb74fb76dc454612f909266e8()));
		rules.bicx(MatchToken(RtfTokenKind.Separator));
		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// Darkens the pattern color by the shading value, with factor = 1 - shading / 10000. Shading
	/// 2500 on the color (200, 100, 40) gives factor 0.75 and the background (150, 75, 30). Shading
	/// 10000 gives black and 0 keeps the color unchanged.
	/// </summary>
	private void ApplyShading(int? shading, int? patternColor)
	{
		if (!shading.HasValue || !patternColor.HasValue)
			return;

		var factor = 1d - shading.Value / 10000d;
		Color color = GetColor(patternColor.Value);
		formatState.aogc().BackgroundColor = new Color((byte)(color.R * factor), (byte)(color.G * factor), (byte)(color.B * factor));
	}

	/// <summary>
	/// Clears the format and then writes explicit paragraph defaults: left aligned, body text, zero
	/// indents and spacing, single line spacing, widow control on. The result therefore does not
	/// depend on what the paragraph style would supply.
	/// </summary>
	protected void ResetParagraphFormat()
	{
		var format = formatState.aogc();
		format.ClearFormatting();
		if (format.Alignment != HorizontalAlignment.Left)
			format.Alignment = HorizontalAlignment.Left;

		format.OutlineLevel = OutlineLevel.BodyText;
		format.cmca(0d);
		format.RightIndentation = 0d;
		format.cmcc(0d);
		format.MirrorIndents = false;
		format.SpaceBefore = 0d;
		format.SpaceAfter = 0d;
		format.LineSpacing = 1d;
		format.LineSpacingRule = LineSpacingRule.Multiple;
		format.NoSpaceBetweenParagraphsOfSameStyle = false;
		format.KeepWithNext = false;
		format.KeepLinesTogether = false;
		format.PageBreakBefore = false;
		format.WidowControl = true;
		format.RightToLeft = false;
	}

	/// <summary>
	/// A side keyword is followed by its border properties, which ParseBorder reads and clsn stores
	/// under that side. For the generic border keyword the properties are read but not stored.
	/// </summary>
	private void ParseParagraphBorders()
	{
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(() => RtfKeywordHelpers.IsColumnWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () =>
		{
			var borderType = DocumentEnumMappings.ParseSingleBorderTypeLabel(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
			formatState.aogc().Borders.clsn(borderType, ParseBorder());
		},
		LoopControl.Continue);

		rules.bicz(MatchFormat(RtfDestination.ParagraphBorders), () =>
		{
			reader.Advance();
			ParseBorder();
		},
		LoopControl.Continue);

		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// List references go to ParseListReference and legacy numbering groups to
	/// ParseLegacyNumbering. A null result from ParseLegacyNumbering leaves the current list format
	/// unchanged.
	/// </summary>
	private void ParseBulletsAndNumbering()
	{
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchFormat(RtfDestination.ParagraphLists), () => ParseListReference(), LoopControl.Continue);
		rules.bicz(MatchFormat(RtfDestination.ParagraphNumbering), () =>
		{
			var listFormat = ParseLegacyNumbering();
			if (listFormat != null)
			{
				formatState.aogd().ListLevelNumber = listFormat.ListLevelNumber;
				formatState.aogd().clht(listFormat.clhs());
			}
		},
		LoopControl.Continue);

		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// Applies a list id from listTable and an optional level. When the id is not in the table but
	/// text from ParseListOverrideText is pending, that text becomes the number format of level 0
	/// of the current list, and the pending text is then cleared. A list with a None template is
	/// created first if there is no list.
	/// </summary>
	private void ParseListReference()
	{
		var hasList = false;
		var hasOverrideText = false;
		// -1 means no level keyword was seen. The list path needs a level of 0 or more, while the
		// override-text path accepts -1 or 0.
		var level = -1;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864897896)), () =>
		{
			var listId = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();
			ListStyleOverrides list;
			if (listTable.TryGetValue(listId, out list) && list != null)
			{
				formatState.aogd().clht(list);
				hasList = true;
			}
			else if (formatState.GetSectionName() != null)
			{
				// The pending text is checked when the id keyword is read, so it must have been
				// stored before that keyword.
				hasOverrideText = true;
			}

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1865404415)), () =>
		{
			level = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898550)), ParseListOverrideText, LoopControl.Continue);
		rules.bidb();
		rules.bidc();
		if (hasList && level >= 0)
		{
			formatState.aogd().ListLevelNumber = level;
			return;
		}

		if (hasOverrideText && level <= 0)
		{
			if (formatState.aogd().clhs() == null)
				formatState.aogd().clht(new ListStyleOverrides(new ListStyle(ListTemplateType.None)));

			formatState.aogd().clhs().GetLevelFormats()[0].NumberFormat = GetFormatState().GetSectionName();
			GetFormatState().SetSectionName(null);
		}
	}

	/// <summary>
	/// Concatenates the group's text tokens, with one keyword contributing a fixed string, and
	/// hands the result to ParseListReference through SetSectionName.
	/// </summary>
	private void ParseListOverrideText()
	{
		var text = String.Empty;
		reader.Advance();
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchToken(RtfTokenKind.Text), () =>
		{
			text += reader.GetCurrentToken().__nb74fb76dc454612f909266e8();
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1865398515)), () =>
		{
			text += ResourceStrings.GetString(-1865350649);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicy(MatchAnyToken(RtfTokenKind.ControlSymbol, RtfTokenKind.ControlWord, RtfTokenKind.IgnorableDestination));
		rules.bicx(MatchToken(RtfTokenKind.GroupEnd));
		rules.bidc();
		GetFormatState().SetSectionName(text);
	}

	/// <summary>
	/// Builds a ListFormat from a legacy numbering group by collecting level, number style, start,
	/// prefix, suffix and alignment. At group end, an existing list with the same level, style and
	/// start is reused through writer.FindListFormat; otherwise a new ListStyle is built from the
	/// template for the style. If the group contains a list reference, the result stays null and
	/// the reference is left in effect.
	/// </summary>
	private ListFormat ParseLegacyNumbering()
	{
		ListFormat result = null;
		int level = 0;
		NumberStyle numberStyle = NumberStyle.Bullet;
		int? startAt = null;
		HorizontalAlignment alignment = HorizontalAlignment.Left;
		bool hasListReference = false;
		String prefix = null, suffix = null;
		ExpectKeyword(ResourceStrings.GetString(-1864898437), ResourceStrings.GetString(-1864898462), ResourceStrings.GetString(-1864898437));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		// Only the first of these three keywords carries the level; the other two are consumed
		// without changing it.
		rules.bicz(MatchTextTriple(ResourceStrings.GetString(-1864897900), ResourceStrings.GetString(-1864898480), ResourceStrings.GetString(-1864898496)), () =>
		{
			if (reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897900))
				level = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextList(new string[] { ResourceStrings.GetString(-1864898383), ResourceStrings.GetString(-1864898395), ResourceStrings.GetString(-1864898409), ResourceStrings.GetString(-1864898407), ResourceStrings.GetString(-1864898420) }), () =>
		{
			numberStyle = DocumentEnumMappings.ParseNumberStyleShort(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898305)), () =>
		{
			startAt = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898335)), () =>
		{
			reader.Advance();
			prefix = ReadInstructionText();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898348)), () =>
		{
			reader.Advance();
			suffix = ReadInstructionText();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextTriple(ResourceStrings.GetString(-1864898361), ResourceStrings.GetString(-1864898356), ResourceStrings.GetString(-1864896719)), () =>
		{
			alignment = DocumentEnumMappings.ParseHorizontalAlignmentShort(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		// Numbering character keywords are parsed into the shared character format, which is
		// cloned into the level format at group end.
		rules.bicz(MatchFormat(RtfDestination.ParagraphNumberingCharacterFormat), () => ParseNumberingCharacterFormat(formatState.aogf()), LoopControl.Continue);
		rules.bida(() =>
		{
			if (!hasListReference)
			{
				// startAt.GetValueOrDefault() passes 0 when no start keyword was seen, and that 0
				// is part of the lookup key.
				var list = writer.FindListFormat(level, numberStyle, startAt.GetValueOrDefault());
				if (list == null)
				{
					var listStyle = new ListStyle(GetListTemplateType(numberStyle));
					var levelFormat = listStyle.ListLevelFormats[level];
					if (startAt.HasValue)
						levelFormat.StartAt = startAt.Value;

					levelFormat.CharacterFormat = formatState.aogf().Clone();
					if (!String.IsNullOrEmpty(prefix) || !String.IsNullOrEmpty(suffix))
						levelFormat.NumberFormat = BuildNumberFormat(prefix, suffix, level, numberStyle);

					list = new ListStyleOverrides(listStyle);
				}

				var listFormat = new ListFormat { ListLevelNumber = level };
				listFormat.clht(list);
				result = listFormat;
			}

			reader.Advance();
		},
		LoopControl.Break);

		rules.bicz(MatchFormat(RtfDestination.ParagraphLists), () =>
		{
			if (reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897896))
				hasListReference = true;

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicy(MatchFormat(RtfDestination.ParagraphNumbering));
		rules.bidc();
		return result;
	}

	/// <summary>
	/// For numbered styles the result is the prefix, a fixed resource string, the 1-based level and
	/// the suffix, in that order. For example, level 0 with prefix "(" and suffix ")" gives "(",
	/// the resource string, "1", ")". For Bullet and None only prefix and suffix are used. Null
	/// parts count as empty.
	/// </summary>
	private static String BuildNumberFormat(String prefix, String suffix, int level, NumberStyle numberStyle)
	{
		if (prefix == null)
			prefix = String.Empty;

		if (suffix == null)
			suffix = String.Empty;

		var isSymbol = numberStyle == NumberStyle.Bullet || numberStyle == NumberStyle.None;
		if (!isSymbol)
			return $"{prefix}{ResourceStrings.GetString(-1865220733)}{level + 1}{suffix}";

		return prefix + suffix;
	}

	/// <summary>
	/// Maps each supported number style to the template that ends with a dot. Any other style
	/// throws NotImplementedException, and ParseLegacyNumbering reaches this whenever it has to
	/// create a new list.
	/// </summary>
	private static ListTemplateType GetListTemplateType(NumberStyle numberStyle)
	{
		switch (numberStyle)
		{
			case NumberStyle.Bullet:
				return ListTemplateType.Bullet;

			case NumberStyle.Decimal:
				return ListTemplateType.NumberWithDot;

			case NumberStyle.UpperRoman:
				return ListTemplateType.UpperRomanNumberWithDot;

			case NumberStyle.LowerRoman:
				return ListTemplateType.LowerRomanNumberWithDot;

			case NumberStyle.UpperLetter:
				return ListTemplateType.UpperLetterWithDot;

			case NumberStyle.LowerLetter:
				return ListTemplateType.LowerLetterWithDot;

			default:
				throw new NotImplementedException();
		}
	}

	/// <summary>
	/// A font index sets the font name and stores the font's charset through SetCellIndex. Sizes
	/// are in half-points. The toggle keywords treat a keyword without a parameter as on and 0 as
	/// off.
	/// </summary>
	private void ParseNumberingCharacterFormat(CharacterFormat characterFormat)
	{
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864896730)), () =>
		{
			FontInfo2 font;
			if (TryGetFont(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), out font))
			{
				characterFormat.FontName = font.bgws();
				formatState.SetCellIndex(font.bgwq());
			}

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896724)), () =>
		{
			if (reader.GetCurrentToken().__nd7ba14b287786046338da385().HasValue)
				characterFormat.Size = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().Value, MeasureUnit2.HalfPts);

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896751)), () =>
		{
			if (reader.GetCurrentToken().__nd7ba14b287786046338da385().HasValue)
				characterFormat.FontColor = GetColor(reader.GetCurrentToken().__nd7ba14b287786046338da385().Value);

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896762)), () =>
		{
			characterFormat.Bold = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(1) > 0;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896756)), () =>
		{
			characterFormat.Italic = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(1) > 0;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896654)), () =>
		{
			characterFormat.AllCaps = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(1) > 0;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896667)), () =>
		{
			characterFormat.SmallCaps = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(1) > 0;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896681)), () =>
		{
			characterFormat.Strikethrough = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(1) > 0;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchFormat(RtfDestination.ParagraphNumberingUnderlineStyle), () =>
		{
			characterFormat.UnderlineStyle = DocumentEnumMappings.ParseUnderlineTypeShort(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicy(MatchFormat(RtfDestination.ParagraphNumberingCharacterFormat));
		rules.bidb();
		rules.bidc();
	}

	protected void ResetListFormat()
	{
		formatState.SetListFormat(new ListFormat());
	}

	/// <summary>
	/// Parses consecutive rows into one Table. ParseTableRowInto shares cellFormats and mergeStates
	/// across rows, so a row without its own definitions reuses the previous row's. The table stays
	/// on tableStack, with tableDepth raised, while it is parsed. Columns are normalized, and the
	/// table is added to the current blocks unless the countdown was already at -1 when parsing
	/// began.
	/// </summary>
	private void ParseTable(ElementType elementType)
	{
		var table = new Table(document, false);
		table.TableFormat.AutomaticallyResizeToFitContents = false;
		var suppress = remainingFreeParagraphs == -1;
		var isLastRow = false;
		var rowEnded = false;
		tableDepth++;
		tableStack.Push(table);
		var cellFormats = new List<TableCellFormat>();
		var mergeStates = new List<CellMergeState>();
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicx(MatchText(ResourceStrings.GetString(-1864898083)));
		rules.bicx(() => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897905) && !formatState.IsInTable());
		rules.bicx(() => (reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897888) && tableDepth > 1) & rowEnded &&
		                 (reader.GetPreviousToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897803) || reader.GetPreviousToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.GroupEnd));

		// A row-definition keyword, or the paragraph keyword while still in table mode, starts the
		// next row.
		rules.bicz(() => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897888) || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897905) && formatState.IsInTable(),
		           () => ParseTableRowInto(table, elementType, cellFormats, mergeStates, out isLastRow, out rowEnded),
		           LoopControl.Continue);

		AddSectionFormatRule(rules);
		ParseParagraphFormatWithMode(rules, LoopControl.Break);
		ParseCharacterFormatBlock(rules);
		rules.bicx(() => isLastRow);
		rules.bicx(() => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897888) && tableDepth > 1);
		// Registered for content outside table mode, or at a nesting level below this table's
		// depth, as long as the token is not a brace.
		rules.bicx(() => reader.GetCurrentToken().__n1bf22438e12f89480c46426a() != RtfTokenKind.GroupStart && reader.GetCurrentToken().__n1bf22438e12f89480c46426a() != RtfTokenKind.GroupEnd && (!formatState.IsInTable() || formatState.GetOutlineLevel() < tableDepth));
		rules.bicy(() => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1865398442));
		rules.bicz(() => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897818) ||
		                 reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897803) ||
		                 RtfKeywordHelpers.IsBlockToken(reader.GetCurrentToken()),
		           () => ParseTableRowInto(table, elementType, cellFormats, mergeStates, out isLastRow, out rowEnded),
		           LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897827)), () => ParseTableRowInto(table, elementType, cellFormats, mergeStates, out isLastRow, out rowEnded), LoopControl.Continue);
		rules.bicy(MatchFormat(RtfDestination.TableDefinitions));
		rules.bicz(MatchInlineObject(), () =>
		{
			writer.CreateParagraph();
			ParseInlines(elementType);
			writer.EndParagraph();
		},
		LoopControl.Continue);

		rules.bidc();
		// Column normalization runs for suppressed tables too; only adding the table to the blocks
		// depends on suppress.
		TableLayoutHelper.NormalizeColumns(table);
		if (!suppress)
			GetCurrentBlocks().Add(table);

		tableDepth--;
		tableStack.Pop();
	}

	/// <summary>
	/// Always parses the row so its tokens are consumed, but keeps it only when the countdown is
	/// not at -1.
	/// </summary>
	private void ParseTableRowInto(Table table, ElementType elementType, List<TableCellFormat> cellFormats, List<CellMergeState> mergeStates, out bool isLastRow, out bool rowEnded)
	{
		var suppress = remainingFreeParagraphs == -1;
		var row = ParseTableRow(elementType, table.TableFormat, cellFormats, mergeStates, out isLastRow, out rowEnded);
		if (!suppress)
			table.Rows.Add(row);
	}

	/// <summary>
	/// Collects the cells of one row until the row-end keyword. Row and cell definitions update the
	/// shared cellFormats and mergeStates, and ParseTableCell reads the cell contents. After the
	/// loop, each cell gets a clone of the format at its index, conflicting character backgrounds
	/// are cleared and the merge state is recorded. The out values report whether the last-row
	/// keyword and the row-end keyword were seen.
	/// </summary>
	private TableRow ParseTableRow(ElementType elementType, TableFormat tableFormat, List<TableCellFormat> cellFormats, List<CellMergeState> mergeStates, out bool isLastRow, out bool rowEnded)
	{
		var row = new TableRow(document);
		var cells = new List<TableCell>();
		// Right edge of the previous cell definition, starting at the row's left position.
		// ParseCellFormat subtracts it from each new edge to get the cell width.
		var cellPosition = 0;
		var lastRowSeen = false;
		var rowEndSeen = false;
		var cellSkipped = false;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		// A cell is parsed on a cell end (see IsCellEnd), on block content, on the paragraph
		// keyword or on one other keyword.
		rules.bicz(() => IsCellEnd(row.Cells.Count, cellFormats.Count) || RtfKeywordHelpers.IsBlockToken(reader.GetCurrentToken()) || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897905) || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1865398359), () =>
		{
			var cell = ParseTableCell();
			// ParseTableCell consumes the keyword that ends the cell, so the previous token shows
			// whether this cell also closed the row.
			rowEndSeen |= reader.GetPreviousToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897803);
			var hasText = false;
			if (cells.Count > 0 && cell.Blocks.Count == 1)
			{
				var paragraph = cell.Blocks[0] as Paragraph;
				if (paragraph != null)
					hasText = paragraph.Inlines.Any(inline => inline.Content.ToString().Trim() != String.Empty);
			}

			var previousHasTable = false;
			if (cells.Count > 0)
			{
				var previousCell = cells[cells.Count - 1];
				if (previousCell != null)
					previousHasTable = previousCell.Blocks.Any(block => block is Table);
			}

			// A cell after the first that holds a single paragraph with visible text, and directly
			// follows a cell containing a table, is dropped. cellSkipped keeps two cells in a row
			// from being dropped.
			if (!cellSkipped & hasText & previousHasTable)
			{
				cellSkipped = true;
				return;
			}

			cellSkipped = false;
			cells.Add(cell);
		},
		LoopControl.Continue);

		rules.bicx(CreateElementMatcher(elementType));
		rules.bicz(MatchTextPair(ResourceStrings.GetString(-1864898089), ResourceStrings.GetString(-1864897813)), () =>
		{
			rowEndSeen |= reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897813);
			reader.Advance();
		},
		LoopControl.Break);

		rules.bicz(MatchFormat(RtfDestination.TableFormatOrPositioning), () => ParseTableFormat(tableFormat, false), LoopControl.Continue);
		rules.bicx(() => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897888) && tableDepth > 1 && reader.GetPreviousToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897803));
		// A row definition clears the shared lists, so this row's cell definitions start from
		// empty and cellPosition restarts at the row's left edge.
		rules.bicz(() => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897888) || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897827),
		           () =>
		           {
			           cellFormats.Clear();
			           mergeStates.Clear();
			           cellPosition = 0;
			           if (reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897827))
				           reader.Advance();

			           ParseTableRowFormat(row.RowFormat, tableFormat, false, out cellPosition, out lastRowSeen);
		           },
		           LoopControl.Continue);

		// Each cell definition appends one format and one merge state, so the i-th definition
		// pairs with the i-th cell parsed.
		rules.bicz(MatchFormat(RtfDestination.TableCellFormat),
		           () =>
		           {
			           var cellFormat = new TableCellFormat();
			           var result = ParseCellFormat(cellFormat, tableFormat, cellPosition);
			           cellPosition = result.GetPosition();
			           cellFormats.Add(cellFormat);
			           mergeStates.Add(result.GetMergeState());
		           },
		           LoopControl.Continue);

		rules.bicz(MatchFormat(RtfDestination.TableRowFormat), () => ParseTableRowFormat(row.RowFormat, tableFormat, false, out _, out _), LoopControl.Continue);
		AddSectionFormatRule(rules);
		ParseParagraphFormat(rules);
		ParseCharacterFormatBlock(rules);
		rules.bidc();
		// When no cells were parsed and the last block is a table for which cmsk() and cmsl() both
		// return 1, that table is unwrapped: its only cell becomes this row's cell and the table
		// is removed from the blocks.
		if (cells.Count == 0)
		{
			var table = GetCurrentBlocks().LastOrDefault() as Table;
			if (table != null && table.cmsk() == 1 && table.cmsl() == 1)
			{
				var firstRow = table.Rows[0];
				var firstCell = firstRow.Cells[0];
				firstRow.Cells.RemoveAt(0);
				cells.Add(firstCell);
				GetCurrentBlocks().Remove(table);
			}
		}

		for (var i = 0; i < cells.Count; i++)
		{
			var cell = cells[i];
			// The format is cloned so that rows built from the same definitions do not share one
			// instance. Cells beyond the definitions keep their default format.
			if (cellFormats.Count > i)
				cell.CellFormat = cellFormats[i].Clone();

			ClearCellCharacterBackgrounds(cell);
			if (mergeStates.Count > i)
			{
				// The merge state is recorded in RowSpan: 2 for FirstCellInMergeRange and 3 for
				// MergedWithPrecedingCell. Other states leave RowSpan unchanged.
				switch (mergeStates[i])
				{
					case CellMergeState.FirstCellInMergeRange:
					{
						cell.RowSpan = 2;
						break;
					}

					case CellMergeState.MergedWithPrecedingCell:
					{
						cell.RowSpan = 3;
						break;
					}
				}
			}

			row.Cells.Add(cell);
		}

		isLastRow = lastRowSeen;
		rowEnded = rowEndSeen;
		return row;
	}

	/// <summary>
	/// When the cell has a non-empty background for which cjof() is false, character backgrounds of
	/// the cell's inlines and paragraph marks are examined. Each one is cleared unless it equals
	/// the cell color, cjju() gives a text direction, or its character style has a background of
	/// its own.
	/// </summary>
	private static void ClearCellCharacterBackgrounds(TableCell cell)
	{
		var backgroundColor = cell.CellFormat.BackgroundColor;
		if (backgroundColor.IsEmpty || backgroundColor.cjof())
			return;

		foreach (var inline in cell.GetChildElements(true).OfType<Inline>())
		{
			var source = inline as IFormatSource<TextStyle>;
			if (source != null)
				ClearCharacterBackground(new CharacterFormat(source), backgroundColor);
		}

		foreach (var paragraph in cell.GetChildElements(true, ElementType.Paragraph).Cast<Paragraph>())
			ClearCharacterBackground(paragraph.CharacterFormatForParagraphMark, backgroundColor);
	}

	private static void ClearCharacterBackground(CharacterFormat characterFormat, Color backgroundColor)
	{
		if (backgroundColor == characterFormat.BackgroundColor)
			return;

		if (!characterFormat.cjju().GetTextDirection().HasValue)
		{
			if (characterFormat.Style == null || characterFormat.Style.CharacterFormat.BackgroundColor.IsEmpty)
				characterFormat.BackgroundColor = Color.Empty;
		}
	}

	/// <summary>
	/// Reads table, row and cell definitions into throwaway objects so their tokens are consumed.
	/// Nothing parsed here reaches the document.
	/// </summary>
	private void SkipNestedTableProperties()
	{
		var cellPosition = 0;
		var isLastRow = false;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchFormat(RtfDestination.TableFormatOrPositioning), () => ParseTableFormat(new TableFormat(), false), LoopControl.Continue);
		rules.bicz(() => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897888) || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897827),
		           () =>
		           {
			           if (reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897827))
				           reader.Advance();

			           ParseTableRowFormat(new TableRowFormat(), new TableFormat(), false, out cellPosition, out isLastRow);
		           },
		           LoopControl.Continue);

		rules.bicz(MatchFormat(RtfDestination.TableCellFormat), () => cellPosition = ParseCellFormat(new TableCellFormat(), null, cellPosition).GetPosition(), LoopControl.Continue);
		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// Parses one cell's content with ParseElement into the cell's blocks. Content at a nesting
	/// level deeper than tableDepth is parsed right away; braces are passed to bicy; any other
	/// token starts the content. Either parsing rule ends the loop after one ParseElement call.
	/// </summary>
	private TableCell ParseTableCell()
	{
		TableCell cell = new TableCell(document);
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(() => tableDepth < formatState.GetOutlineLevel(), () => ParseElement(() => cell.Blocks, ElementType.TableCell), LoopControl.Break);
		rules.bicy(MatchToken(RtfTokenKind.GroupStart));
		rules.bicy(MatchToken(RtfTokenKind.GroupEnd));
		rules.bicz(() => true, () => ParseElement(() => cell.Blocks, ElementType.TableCell), LoopControl.Break);
		rules.bidc();
		return cell;
	}

	/// <summary>
	/// True on a cell-end or row-end keyword while the row has no cell definitions, or has fewer
	/// cells than definitions. For example, with 3 definitions and 3 cells already parsed, another
	/// cell end no longer starts a cell.
	/// </summary>
	private bool IsCellEnd(int cellCount, int cellFormatCount)
	{
		return (reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897818) || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897803)) && (cellFormatCount == 0 || cellCount < cellFormatCount);
	}

	/// <summary>
	/// Reads table-level keywords into tableFormat. applyBorders only controls whether borders are
	/// stored: ParseTableRow passes false, so borders read through it are consumed and dropped.
	/// </summary>
	protected void ParseTableFormat(TableFormat tableFormat, bool applyBorders)
	{
		ArgumentValidator.NotNull(tableFormat, ResourceStrings.GetString(-1864896680));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1865327700)), () =>
		{
			var styleId = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();
			TableStyle style;
			// The style is assigned when it has a base style or a name other than one fixed
			// resource name. Unknown ids and null entries are ignored.
			if (tableStyles.TryGetValue(styleId, out style) && style != null)
			{
				if (style.BaseStyle != null || style.Name != ResourceStrings.GetString(-1865410473))
					tableFormat.Style = style;
			}

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896586)), () =>
		{
			// Band sizes default to 1 when the keyword has no parameter.
			tableFormat.RowBandSize = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(1);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896602)), () =>
		{
			tableFormat.ColumnBandSize = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(1);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextPair(ResourceStrings.GetString(-1864898265), ResourceStrings.GetString(-1864897848)), () => tableFormat.PreferredWidth = ParseTableWidth(ResourceStrings.GetString(-1864897848), ResourceStrings.GetString(-1864898265)), LoopControl.Continue);
		rules.bicz(() => RtfKeywordHelpers.IsPictureWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () => ParseTableBorders(tableFormat.Borders, applyBorders), LoopControl.Continue);
		rules.bicz(() => RtfKeywordHelpers.IsCellBorderSide(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () => tableFormat.DefaultCellPadding = ParseDefaultCellPadding(), LoopControl.Continue);
		rules.bicz(() => RtfKeywordHelpers.IsRowBorderSide(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () => ParseCellSpacing(tableFormat), LoopControl.Continue);
		rules.bicz(MatchFormat(RtfDestination.TablePositioning), () => ParseTablePositioning(tableFormat.Positioning), LoopControl.Continue);
		rules.bicz(MatchFormat(RtfDestination.TableFormat), () =>
		{
			RtfKeywordHelpers.ApplyTableControl(reader.GetCurrentToken(), tableFormat, GetColor);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// Reads a row definition into rowFormat and tableFormat. rowLeft returns the row's left
	/// position, from which the caller measures the first cell's width. isLastRow reports the
	/// last-row keyword.
	/// </summary>
	protected void ParseTableRowFormat(TableRowFormat rowFormat, TableFormat tableFormat, bool applyBorders, out int rowLeft, out bool isLastRow)
	{
		ArgumentValidator.NotNull(rowFormat, ResourceStrings.GetString(-1864896618));
		var left = 0;
		var gap = 0;
		var lastRow = false;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864897888)), () =>
		{
			rowFormat.ClearFormatting();
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896639)), () =>
		{
			lastRow = true;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896525)),
		           () =>
		           {
			           // The sign of the value selects the rule. 360 gives AtLeast 360 twips, -360
			           // gives Exact 360 twips, and 0 gives Auto.
			           var height = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();
			           if (height > 0)
				           rowFormat.Height = new TableRowHeight(UnitConverter.bemm(height, MeasureUnit2.Twips), TableRowHeightRule.AtLeast);
			           else if (height < 0)
				           rowFormat.Height = new TableRowHeight(UnitConverter.bemm(Math.Abs(height), MeasureUnit2.Twips), TableRowHeightRule.Exact);
			           else
				           rowFormat.Height = new TableRowHeight(UnitConverter.bemm(height, MeasureUnit2.Twips), TableRowHeightRule.Auto);

			           reader.Advance();
		           },
		           LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896520)),
		           () =>
		           {
			           rowFormat.AllowBreakAcrossPages = false;
			           reader.Advance();
		           },
		           LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896533)),
		           () =>
		           {
			           rowFormat.RepeatOnEachPage = true;
			           reader.Advance();
		           },
		           LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896545)),
		           () =>
		           {
			           // The indent is gap plus left, in twips, and is set only for a positive
			           // left. The gap counts only if its keyword came first: gap 108 followed by
			           // left 500 gives 608 twips. A left of 0 leaves the indent as it was.
			           left = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();
			           if (left > 0)
				           tableFormat.IndentFromLeft = UnitConverter.bemm(gap + left, MeasureUnit2.Twips);

			           reader.Advance();
		           },
		           LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864896574)),
		           () =>
		           {
			           gap = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();
			           reader.Advance();
		           },
		           LoopControl.Continue);

		rules.bicz(MatchFormat(RtfDestination.TableFormatOrPositioning), () => ParseTableFormat(tableFormat, applyBorders), LoopControl.Continue);
		rules.bicx(MatchTextPair(ResourceStrings.GetString(-1864898089), ResourceStrings.GetString(-1864897813)));
		rules.bicy(MatchFormat(RtfDestination.TableRowFormat));
		rules.bidb();
		rules.bidc();
		rowLeft = left;
		isLastRow = lastRow;
	}

	/// <summary>
	/// Reads one cell definition, which ends at the cell's right-edge keyword. It returns that edge
	/// with the merge state, so the caller can chain widths. With the row starting at 0 and edges
	/// at 2000 and 5000, the widths are 2000 and 3000 twips.
	/// </summary>
	private CellFormatResult ParseCellFormat(TableCellFormat cellFormat, TableFormat tableFormat, int cellLeft)
	{
		ArgumentValidator.NotNull(cellFormat, ResourceStrings.GetString(-1864896971));
		var cellRight = 0;
		var mergeState = CellMergeState.None;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864896977)),
		           () =>
		           {
			           cellRight = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();
			           if (cellFormat.PreferredWidth.Unit != TableWidthUnit.Percentage)
				           cellFormat.PreferredWidth = new TableWidth(UnitConverter.bemm(cellRight - cellLeft, MeasureUnit2.Twips), TableWidthUnit.Point);

			           reader.Advance();
		           },
		           LoopControl.Break);

		// An explicit width read before the edge keyword survives only if its unit is Percentage;
		// otherwise the width derived from the edge replaces it.
		rules.bicz(MatchTextPair(ResourceStrings.GetString(-1864898297), ResourceStrings.GetString(-1864898264)), () => cellFormat.PreferredWidth = ParseTableWidth(ResourceStrings.GetString(-1864898264), ResourceStrings.GetString(-1864898297)), LoopControl.Continue);
		rules.bicz(MatchTextPair(ResourceStrings.GetString(-1864897005), ResourceStrings.GetString(-1864897018)), () =>
		{
			mergeState = DocumentEnumMappings.ParseCellMergeState(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		// Cell padding starts from the table's default padding. SkipNestedTableProperties passes
		// no table, so Padding.None is the base there.
		rules.bicz(() => RtfKeywordHelpers.IsTableBorderSide(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()),
		           () => cellFormat.Padding = ParseCellPadding(tableFormat != null ? tableFormat.DefaultCellPadding : Padding.None),
		           LoopControl.Continue);

		rules.bicz(() => RtfKeywordHelpers.IsSectionWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () => ParseCellBorders(cellFormat.Borders), LoopControl.Continue);
		rules.bicz(MatchFormat(RtfDestination.TableCellFormat), () =>
		{
			RtfKeywordHelpers.ApplyTableCellControl(reader.GetCurrentToken(), cellFormat, GetColor);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicy(MatchFormat(RtfDestination.TableCellFormat));
		rules.bidb();
		rules.bidc();
		return new CellFormatResult(cellRight, mergeState);
	}

	/// <summary>
	/// Reads width, padding, borders and other cell keywords from a group into cellFormat. Unlike
	/// ParseCellFormat, it tracks no right edge or merge state.
	/// </summary>
	protected void ParseCellWidthGroup(TableCellFormat cellFormat)
	{
		ArgumentValidator.NotNull(cellFormat, ResourceStrings.GetString(-1864896971));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchTextPair(ResourceStrings.GetString(-1864898205), ResourceStrings.GetString(-1864898296)), () => cellFormat.PreferredWidth = ParseTableWidth(ResourceStrings.GetString(-1864898296), ResourceStrings.GetString(-1864898205)), LoopControl.Continue);
		rules.bicz(() => RtfKeywordHelpers.IsTableBorderSideLong(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () => cellFormat.Padding = ParseCellPaddingGroup(), LoopControl.Continue);
		rules.bicz(() => RtfKeywordHelpers.IsPageNumberWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () => ParseCellBorderGroup(cellFormat.Borders), LoopControl.Continue);
		rules.bicz(MatchFormat(RtfDestination.TableCellFormat), () =>
		{
			RtfKeywordHelpers.ApplyTableCellBorderControl(reader.GetCurrentToken(), cellFormat, GetColor);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// The unit keyword must come before the value keyword, because the value is converted with the
	/// unit known at that moment. If the value comes first, the unit is still Auto and the width is
	/// 0. Percentage values are in fiftieths, so 5000 gives 100. Point values are converted from
	/// twips. A zero, negative or absent unit parameter keeps Auto.
	/// </summary>
	private TableWidth ParseTableWidth(String unitKeyword, String valueKeyword)
	{
		var unit = TableWidthUnit.Auto;
		var width = 0D;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(unitKeyword),
		           () =>
		           {
			           if (reader.GetCurrentToken().__nd7ba14b287786046338da385().HasValue)
			           {
				           if (reader.GetCurrentToken().__nd7ba14b287786046338da385().Value > 0)
					           unit = DocumentEnumMappings.IntToTableWidthUnit(reader.GetCurrentToken().__nd7ba14b287786046338da385().Value);
			           }

			           reader.Advance();
		           },
		           LoopControl.Continue);

		rules.bicz(MatchText(valueKeyword),
		           () =>
		           {
			           switch (unit)
			           {
				           case TableWidthUnit.Auto:
					           width = 0d;
					           break;

				           case TableWidthUnit.Percentage:
					           width = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() / 50d;
					           break;

				           case TableWidthUnit.Point:
					           width = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
					           break;
			           }

			           reader.Advance();
		           },
		           LoopControl.Continue);

		rules.bidb();
		rules.bidc();
		return new TableWidth(width, unit);
	}

	/// <summary>
	/// Border keywords are always read, so their tokens are consumed; they are stored under their
	/// side only when applyBorders is true.
	/// </summary>
	private void ParseTableBorders(MultipleBorders borders, bool applyBorders)
	{
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(() => RtfKeywordHelpers.IsPictureWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () =>
		{
			var borderType = DocumentEnumMappings.ParseSingleBorderTypeKeyword(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
			var border = ParseBorder();
			if (applyBorders)
				borders.clsn(borderType, border);
		},
		LoopControl.Continue);

		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// Collects anchors, position types, offsets and wrap distances, then writes all three
	/// positioning properties at the end. Values not given fall back to Column and Left, Margin and
	/// Top, and zero. An offset keyword switches its axis to Absolute.
	/// </summary>
	private void ParseTablePositioning(TablePositioning positioning)
	{
		var horizontalAnchor = HorizontalPositionAnchor.Column;
		var horizontalType = HorizontalPositionType.Left;
		var horizontalOffset = 0D;
		var verticalAnchor = VerticalPositionAnchor.Margin;
		var verticalType = VerticalPositionType.Top;
		var verticalOffset = 0D;
		var distanceLeft = 0D;
		var distanceTop = 0D;
		var distanceRight = 0D;
		var distanceBottom = 0D;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchTextTriple(ResourceStrings.GetString(-1864897015), ResourceStrings.GetString(-1864896900), ResourceStrings.GetString(-1864896928)), () =>
		{
			horizontalAnchor = DocumentEnumMappings.ParseHorizontalPositionAnchor(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextList(new string[] { ResourceStrings.GetString(-1864896941), ResourceStrings.GetString(-1864896954), ResourceStrings.GetString(-1864896951), ResourceStrings.GetString(-1864896836), ResourceStrings.GetString(-1864896849) }), () =>
		{
			horizontalType = DocumentEnumMappings.ParseHorizontalPositionType(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextPair(ResourceStrings.GetString(-1864896878), ResourceStrings.GetString(-1864896890)), () =>
		{
			horizontalOffset = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			horizontalType = HorizontalPositionType.Absolute;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextTriple(ResourceStrings.GetString(-1864896777), ResourceStrings.GetString(-1864896774), ResourceStrings.GetString(-1864896786)), () =>
		{
			verticalAnchor = DocumentEnumMappings.ParseVerticalPositionAnchor(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextList(new string[] { ResourceStrings.GetString(-1864896816), ResourceStrings.GetString(-1864896829), ResourceStrings.GetString(-1864897226), ResourceStrings.GetString(-1864897223), ResourceStrings.GetString(-1864897237) }), () =>
		{
			verticalType = DocumentEnumMappings.ParseVerticalPositionType(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextPair(ResourceStrings.GetString(-1864897252), ResourceStrings.GetString(-1864897280)), () =>
		{
			verticalOffset = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			verticalType = VerticalPositionType.Absolute;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897167)), () =>
		{
			distanceLeft = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897170)), () =>
		{
			distanceRight = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897190)), () =>
		{
			distanceTop = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897208)), () =>
		{
			distanceBottom = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bidb();
		rules.bidc();
		positioning.HorizontalPosition = new HorizontalPosition(horizontalAnchor, horizontalOffset, horizontalType);
		positioning.VerticalPosition = new VerticalPosition(verticalAnchor, verticalOffset, verticalType);
		positioning.DistanceFromSurroundingText = new Padding(distanceLeft, distanceTop, distanceRight, distanceBottom);
	}

	/// <summary>
	/// Reads default padding per side in twips; sides not given stay 0. The unit keywords accept
	/// only the values 0 and 3, and any other value throws InvalidOperationException.
	/// </summary>
	private Padding ParseDefaultCellPadding()
	{
		var left = 0D;
		var top = 0D;
		var right = 0D;
		var bottom = 0D;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864897117)), () =>
		{
			left = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897131)), () =>
		{
			right = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897145)), () =>
		{
			top = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897143)), () =>
		{
			bottom = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextQuad(ResourceStrings.GetString(-1864897029), ResourceStrings.GetString(-1864897044), ResourceStrings.GetString(-1864897059), ResourceStrings.GetString(-1864897074)),
		           () =>
		           {
			           if (reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() != 0 && reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() != 3)
				           throw new InvalidOperationException(ResourceStrings.GetString(-1864898223));

			           reader.Advance();
		           },
		           LoopControl.Continue);

		rules.bidb();
		rules.bidc();
		return new Padding(left, top, right, bottom);
	}

	/// <summary>
	/// All four spacing keywords set the same DefaultCellSpacing, so the last one read wins. The
	/// unit keywords again accept only 0 or 3.
	/// </summary>
	private void ParseCellSpacing(TableFormat tableFormat)
	{
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchTextQuad(ResourceStrings.GetString(-1864897473), ResourceStrings.GetString(-1864897502), ResourceStrings.GetString(-1864897515), ResourceStrings.GetString(-1864897512)), () =>
		{
			tableFormat.DefaultCellSpacing = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextQuad(ResourceStrings.GetString(-1864897525), ResourceStrings.GetString(-1864897411), ResourceStrings.GetString(-1864897425), ResourceStrings.GetString(-1864897455)), () =>
		{
			if (reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() != 0 && reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() != 3)
				throw new InvalidOperationException(ResourceStrings.GetString(-1864898156));

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// Works like ParseDefaultCellPadding, but starts from defaultPadding, so sides not given keep
	/// the table default.
	/// </summary>
	private Padding ParseCellPadding(Padding defaultPadding)
	{
		var left = defaultPadding.Left;
		var top = defaultPadding.Top;
		var right = defaultPadding.Right;
		var bottom = defaultPadding.Bottom;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864897469)), () =>
		{
			top = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897354)), () =>
		{
			right = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897351)), () =>
		{
			left = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897364)), () =>
		{
			bottom = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextQuad(ResourceStrings.GetString(-1864897377), ResourceStrings.GetString(-1864897407), ResourceStrings.GetString(-1864897293), ResourceStrings.GetString(-1864897307)),
		           () =>
		           {
			           if (reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() != 0 && reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() != 3)
				           throw new InvalidOperationException(ResourceStrings.GetString(-1864898223));

			           reader.Advance();
		           },
		           LoopControl.Continue);

		rules.bidb();
		rules.bidc();
		return new Padding(left, top, right, bottom);
	}

	/// <summary>
	/// Padding from a cell group. It starts at zero rather than at a table default, and accepts
	/// only the unit values 0 and 3.
	/// </summary>
	private Padding ParseCellPaddingGroup()
	{
		var left = 0D;
		var top = 0D;
		var right = 0D;
		var bottom = 0D;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864897321)), () =>
		{
			left = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897339)), () =>
		{
			right = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899789)), () =>
		{
			top = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899807)), () =>
		{
			bottom = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextQuad(ResourceStrings.GetString(-1864899809), ResourceStrings.GetString(-1864899828), ResourceStrings.GetString(-1864899719), ResourceStrings.GetString(-1864899754)),
		           () =>
		           {
			           if (reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() != 0 && reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() != 3)
				           throw new InvalidOperationException(ResourceStrings.GetString(-1864898223));

			           reader.Advance();
		           },
		           LoopControl.Continue);

		rules.bidb();
		rules.bidc();
		return new Padding(left, top, right, bottom);
	}

	/// <summary>
	/// Each side keyword is mapped to a border side and followed by its properties, which
	/// ParseBorder reads.
	/// </summary>
	private void ParseCellBorders(MultipleBorders borders)
	{
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(() => RtfKeywordHelpers.IsSectionWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () =>
		{
			var borderType = DocumentEnumMappings.ParseSingleBorderTypeTableKeyword(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
			borders.clsn(borderType, ParseBorder());
		},
		LoopControl.Continue);

		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// Only top, bottom, left, right and the two diagonals are stored; borders for other sides are
	/// read and dropped.
	/// </summary>
	private void ParseCellBorderGroup(MultipleBorders borders)
	{
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(() => RtfKeywordHelpers.IsPageNumberWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () =>
		{
			var borderType = DocumentEnumMappings.ParseSingleBorderTypeXmlName(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
			var border = ParseBorder();
			switch (borderType)
			{
				case SingleBorderType.Top:
				case SingleBorderType.Bottom:
				case SingleBorderType.Left:
				case SingleBorderType.Right:
				case SingleBorderType.DiagonalDown:
				case SingleBorderType.DiagonalUp:
				{
					borders.clsn(borderType, border);
					break;
				}
			}
		},
		LoopControl.Continue);

		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// Fills the current paragraph with runs, special characters, pictures, shapes, fields,
	/// bookmarks, notes and objects until a block-level destination or element terminator. Handlers
	/// flush pending plain text before adding their inline, so text stays in document order.
	/// </summary>
	private void ParseInlines(ElementType elementType)
	{
		// Set right after a shape or shape group produced a DrawingElement. The shape-picture
		// handler then skips adding its picture, so the same drawing is not added twice. Most
		// other handlers clear the flag.
		var drawingAdded = false;
		Picture picture = null;
		Inline objectInline = null;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(() => RtfKeywordHelpers.IsTextToken(reader.GetCurrentToken()), () =>
		{
			drawingAdded = false;
			FlushPendingText();
			ParseText();
		},
		LoopControl.Continue);

		rules.bicz(MatchFormat(RtfDestination.SpecialCharacter), () =>
		{
			drawingAdded = false;
			FlushPendingText();
			ParseSpecialCharacter();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1865398761)), () =>
		{
			drawingAdded = false;
			FlushPendingText();
			if ((picture = ParsePicture()) != null)
				writer.AddInline(picture);
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899773)), () =>
		{
			FlushPendingText();
			picture = ParseShapePicture();
			if (picture != null && !drawingAdded)
				writer.AddInline(picture);

			drawingAdded = false;
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899659)), () =>
		{
			FlushPendingText();
			var added = false;
			foreach (var shape in ParseShapeGroup(null))
			{
				var inline = CreateDrawingInline(shape);
				writer.AddInline(inline);
				added |= inline is GemBox.Document.Drawing.DrawingElement;
			}

			drawingAdded = added;
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899656)), () =>
		{
			FlushPendingText();
			var shape = ParseShape();
			var inline = CreateDrawingInline(shape);
			writer.AddInline(inline);
			drawingAdded = inline is GemBox.Document.Drawing.DrawingElement;
		},
		LoopControl.Continue);

		rules.bicz(MatchTextPair(ResourceStrings.GetString(-1864897567), ResourceStrings.GetString(-1864897579)), () =>
		{
			drawingAdded = false;
			FlushPendingText();
			var keyword = reader.GetCurrentToken().__nb74fb76dc454612f909266e8();
			if (keyword == ResourceStrings.GetString(-1864897567))
				ParseField();
			else if (keyword == ResourceStrings.GetString(-1864897579))
				ParseFormField();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextPair(ResourceStrings.GetString(-1864897595), ResourceStrings.GetString(-1864897995)), () =>
		{
			drawingAdded = false;
			var keyword = reader.GetCurrentToken().__nb74fb76dc454612f909266e8();
			if (keyword == ResourceStrings.GetString(-1864897595))
				writer.AddInline(ParseBookmarkStart());
			else if (keyword == ResourceStrings.GetString(-1864897995))
				writer.AddInline(ParseBookmarkEnd());
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1865399201)), () =>
		{
			drawingAdded = false;
			writer.AddInline(ParseNote());
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1865398359)), () =>
		{
			drawingAdded = false;
			FlushPendingText();
			if ((objectInline = ParseObject()) != null)
				writer.AddInline(objectInline);
		},
		LoopControl.Continue);

		rules.bicz(() => RtfKeywordHelpers.IsStyleWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()) || RtfKeywordHelpers.IsDrawingWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () =>
		{
			drawingAdded = false;
			var preserved = ParsePreservedInline();
			// Preserved content is always parsed so its tokens are consumed, but it is added only
			// when PreserveUnsupportedFeatures is on.
			if (options != null && options.PreserveUnsupportedFeatures)
				writer.AddInline(preserved);
		},
		LoopControl.Continue);

		ParseCharacterFormatBlock(rules);
		AddHeaderTablesRule(rules);
		rules.bicy(MatchFormat(RtfDestination.HeaderTables));
		rules.bicx(MatchFormat(RtfDestination.SectionOrParagraphFormat));
		rules.bicx(MatchFormat(RtfDestination.TableDefinitions));
		rules.bicx(MatchFormat(RtfDestination.DocumentFormat));
		rules.bicx(CreateElementMatcher(elementType));
		rules.bidc();
	}

	/// <summary>
	/// Appends consecutive text tokens, escaped characters and typographic symbols to the writer.
	/// After each token the run is flushed unless the next token is also text, so adjacent text
	/// tokens join into one run.
	/// </summary>
	private void ParseText()
	{
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		ParseCharacterFormatBlock(rules);
		rules.bicz(() => RtfKeywordHelpers.IsNonBreakingSpace(reader.GetCurrentToken()), () =>
		{
			FlushPendingText();
			ReadTextRun(writer.Append);
			if (!RtfKeywordHelpers.IsTextToken(reader.GetCurrentToken()))
				writer.Flush();
		},
		LoopControl.Continue);

		rules.bicz(MatchToken(RtfTokenKind.Text), () =>
		{
			FlushPendingText();
			writer.Append(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
			if (!RtfKeywordHelpers.IsTextToken(reader.GetCurrentToken()))
				writer.Flush();
		},
		LoopControl.Continue);

		rules.bicz(MatchToken(RtfTokenKind.ControlSymbol), () =>
		{
			FlushPendingText();
			var nextConsumed = false;
			// A hex-escaped byte is decoded with the code page mapped from the charset stored
			// through SetCellIndex. For a single-byte encoding, one byte is decoded. For a
			// multi-byte encoding the next token is read: if it is another escape, the two form
			// one character; if not, the lead byte is decoded alone, and nextConsumed prevents a
			// second Advance.
			if (reader.GetCurrentToken().__nd7ba14b287786046338da385().HasValue)
			{
				Encoding encoding = Encoding.GetEncoding(RtfKeywordHelpers.MapCharsetToCodePage(formatState.GetCellIndex()));
				string text = null;
				if (encoding.IsSingleByte)
				{
					text = encoding.GetString(new byte[] { (byte)reader.GetCurrentToken().__nd7ba14b287786046338da385().Value });
				}
				else
				{
					reader.Advance();
					nextConsumed = reader.GetCurrentToken().__n1bf22438e12f89480c46426a() != RtfTokenKind.ControlSymbol;
					byte[] bytes = nextConsumed ? new byte[] { (byte)reader.GetPreviousToken().__nd7ba14b287786046338da385().Value } : new byte[]
					{
						(byte)reader.GetPreviousToken().__nd7ba14b287786046338da385().Value,
						(byte)reader.GetCurrentToken().__nd7ba14b287786046338da385().Value
					};

					text = encoding.GetString(bytes);
				}

				// A decoded newline or carriage return becomes a line break; any other control
				// character below a space becomes one fixed string.
				if (text.Length > 0)
				{
					char character = text[0];
					if (character < ' ')
					{
						if (character == '\n' || character == '\r')
						{
							writer.Flush();
							writer.AddInline(new SpecialCharacter(document, SpecialCharacterType.LineBreak));
						}
						else
						{
							writer.Append(ResourceStrings.GetString(-1865222804));
						}
					}
					else
					{
						writer.Append(text);
					}
				}
			}

			if (!nextConsumed)
				reader.Advance();

			if (!RtfKeywordHelpers.IsTextToken(reader.GetCurrentToken()))
				writer.Flush();
		},
		LoopControl.Continue);

		rules.bicz(MatchToken(RtfTokenKind.Separator), () =>
		{
			FlushPendingText();
			writer.Append(';');
			reader.Advance();
			if (!RtfKeywordHelpers.IsTextToken(reader.GetCurrentToken()))
				writer.Flush();
		},
		LoopControl.Continue);

		// Bullet, em dash and en dash are appended as literals; the two pairs of quote keywords
		// map to fixed strings.
		rules.bicz(MatchFormat(RtfDestination.TextSpecialCharacter), () =>
		{
			FlushPendingText();
			var keyword = reader.GetCurrentToken().__nb74fb76dc454612f909266e8();
			if (keyword != null)
			{
				if (keyword == ResourceStrings.GetString(-1865266274))
					writer.Append("•");
				else if (keyword == ResourceStrings.GetString(-1865266470))
					writer.Append("—");
				else if (keyword == ResourceStrings.GetString(-1865266323))
					writer.Append("–");
				else if (keyword == ResourceStrings.GetString(-1864897942) || keyword == ResourceStrings.GetString(-1864897955))
					writer.Append(ResourceStrings.GetString(-1865221059));
				else if (keyword == ResourceStrings.GetString(-1864897984) || keyword == ResourceStrings.GetString(-1864897872))
					writer.Append(ResourceStrings.GetString(-1865220860));
			}

			reader.Advance();
			if (!RtfKeywordHelpers.IsTextToken(reader.GetCurrentToken()))
				writer.Flush();
		},
		LoopControl.Continue);

		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// Handles line, page and column breaks, and tabs carrying the current character format. A note
	/// mark is added only inside a note. Unmatched keywords are consumed without output.
	/// </summary>
	private void ParseSpecialCharacter()
	{
		var keyword = reader.GetCurrentToken().__nb74fb76dc454612f909266e8();
		if (keyword == ResourceStrings.GetString(-1865406322))
		{
			writer.AddInline(new SpecialCharacter(document, SpecialCharacterType.LineBreak));
		}
		else if (keyword == ResourceStrings.GetString(-1865398442))
		{
			writer.AddInline(new SpecialCharacter(document, SpecialCharacterType.PageBreak));
		}
		else if (keyword == ResourceStrings.GetString(-1865398437))
		{
			writer.AddInline(new SpecialCharacter(document, SpecialCharacterType.ColumnBreak));
		}
		else if (keyword == ResourceStrings.GetString(-1865398515))
		{
			writer.AddInline(new SpecialCharacter(document, SpecialCharacterType.Tab) { CharacterFormat = formatState.GetCharacterFormat() });
		}
		else if (keyword == ResourceStrings.GetString(-1864899666))
		{
			if (blocks.IsInNote())
				writer.AddInline(new SpecialCharacter(document, SpecialCharacterType.NoteMark) { CharacterFormat = formatState.GetCharacterFormat() });
		}

		reader.Advance();
	}

	/// <summary>
	/// Reads character keywords into formatState.aogf(). Unknown character-style ids are ignored,
	/// and the border keyword is followed by properties that ParseBorder reads.
	/// </summary>
	protected void ParseCharacterFormatGroup(LoopControl loopControl)
	{
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864898505)), () =>
		{
			ApplyCharacterDefaults(true);
			reader.Advance();
		},
		loopControl);

		rules.bicz(MatchText(ResourceStrings.GetString(-1865397095)), () =>
		{
			var styleId = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();
			CharacterStyle style;
			if (characterStyles.TryGetValue(styleId, out style))
				formatState.aogf().Style = style;

			reader.Advance();
		},
		loopControl);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899694)), () =>
		{
			reader.Advance();
			formatState.aogf().Border = ParseBorder();
		},
		loopControl);

		rules.bicz(MatchFormat(RtfDestination.UnderlineStyle), () =>
		{
			formatState.aogf().UnderlineStyle = DocumentEnumMappings.ParseUnderlineType(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		loopControl);

		rules.bicz(MatchFormat(RtfDestination.FontFormat), () =>
		{
			RtfKeywordHelpers.ApplyCharacterControl(reader.GetCurrentToken(), formatState.aogf(), GetFont, GetColor, formatState);
			reader.Advance();
		},
		loopControl);

		rules.bicx(MatchToken(RtfTokenKind.Separator));
		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// Clears the character format. With resetAll, the character style is removed as well. If style
	/// 0 serves as the default paragraph style (styles not legacy, formatting not suppressed, style
	/// present), nothing more is set. Otherwise explicit defaults are written: 12 pt, no effects,
	/// 100% scaling, the default font when its id is valid, and the language when one is set.
	/// </summary>
	protected void ApplyCharacterDefaults(bool resetAll)
	{
		CharacterFormat characterFormat = formatState.aogf();
		characterFormat.ClearFormatting();
		if (resetAll)
		{
			characterFormat.Style = null;
			if (!ReadsLegacyStyles() && !IsFormattingSuppressed() && paragraphStyles.ContainsKey(0))
				return;

			characterFormat.Strikethrough = false;
			characterFormat.DoubleStrikethrough = false;
			characterFormat.Superscript = false;
			characterFormat.Subscript = false;
			characterFormat.SmallCaps = false;
			characterFormat.AllCaps = false;
			characterFormat.Hidden = false;
			characterFormat.Bold = false;
			characterFormat.Italic = false;
			characterFormat.RightToLeft = false;
			FontInfo2 fontInfo;
			if (GetDefaultFontId() >= 0 && TryGetFont(GetDefaultFontId(), out fontInfo))
			{
				characterFormat.FontName = fontInfo.bgws();
				formatState.SetCellIndex(fontInfo.bgwq());
			}

			characterFormat.Size = 12d;
			characterFormat.UnderlineStyle = UnderlineType.None;
			characterFormat.Kerning = 0d;
			characterFormat.Spacing = 0d;
			characterFormat.Position = 0d;
			characterFormat.Scaling = 100;
			characterFormat.Border = SingleBorder.None;
			if (GetLanguageId() > 0)
				characterFormat.Language = LanguageMapper.crah(GetLanguageId());
		}
	}

	/// <summary>
	/// Callback for FormatStateTracker. It returns style 0 under the same conditions
	/// ApplyCharacterDefaults checks, and null otherwise.
	/// </summary>
	private ParagraphStyle GetDefaultParagraphStyle()
	{
		ParagraphStyle style;
		if (ReadsLegacyStyles() || IsFormattingSuppressed() || !paragraphStyles.TryGetValue(0, out style))
			return null;

		return style;
	}

	/// <summary>
	/// Reads a picture group: size, scaling, properties, and data as hex text or a binary block. At
	/// group end the data becomes a Picture, unless the picture is linked or no data was read, in
	/// which case null is returned.
	/// </summary>
	protected Picture ParsePicture()
	{
		Picture picture = null;
		PropertyMap properties = null;
		MemoryStream stream = null;
		var width = 0D;
		var height = 0D;
		var scaleX = 100;
		var scaleY = 100;
		var isLinked = false;
		var isBinary = false;
		var binaryLength = 0;
		ExpectKeyword(ResourceStrings.GetString(-1865398761), ResourceStrings.GetString(-1865003543), ResourceStrings.GetString(-1865398761));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchTextPair(ResourceStrings.GetString(-1864899707), ResourceStrings.GetString(-1864899594)), () =>
		{
			isLinked = true;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899592)), () =>
		{
			scaleX = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(100);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899608)), () =>
		{
			scaleY = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(100);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899624)), () =>
		{
			width = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899639)), () =>
		{
			height = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864900038)), () => properties = ParsePictureProperties(), LoopControl.Continue);
		rules.bicz(MatchText(ResourceStrings.GetString(-1865388718)), () =>
		{
			if (reader.GetCurrentToken().__nd7ba14b287786046338da385().HasValue)
			{
				isBinary = true;
				binaryLength = reader.GetCurrentToken().__nd7ba14b287786046338da385().Value;
			}

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchToken(RtfTokenKind.BinaryData),
			() => {
				if (!isLinked & isBinary)
				{
					// Binary data is used only when a length keyword with a parameter came first
					// and the picture is not linked.
					stream = new MemoryStream(((BinaryDataSource)(object)reader.GetCurrentToken()).azwz());
					stream.Seek(0L, SeekOrigin.Begin);
				}

				reader.Advance();
			},
			LoopControl.Continue);

		rules.bicz(MatchToken(RtfTokenKind.Text),
			() => {
				if (!isLinked && !isBinary)
				{
					// Only hex digits are kept, so spaces and line breaks inside the data are
					// dropped before conversion. This path applies only to pictures that are
					// neither linked nor binary.
					stream = new MemoryStream(RtfKeywordHelpers.HexToBytes(new string(reader.GetCurrentToken().__nb74fb76dc454612f909266e8().Where(Uri.IsHexDigit).ToArray())));
					stream.Seek(0L, SeekOrigin.Begin);
				}

				reader.Advance();
			},
			LoopControl.Continue);

		rules.bicz(MatchFormat(RtfDestination.ParagraphBorders), () => SkipBinaryFormat(), LoopControl.Continue);
		rules.bida(() =>
		{
			if (!isLinked && stream != null)
			{
				// Scales are percentages: a width of 200 pt with scale 50 becomes 100 pt. When
				// both sizes end up 0, the size returned by PictureLoader is used instead.
				width = width * scaleX / 100d;
				height = height * scaleY / 100d;
				var useNativeSize = height == 0d && width == 0d;
				var content = PictureLoader.CreateContentWithSize(stream, null, false, null, useNativeSize, true, null);
				picture = new Picture(document, content.Item1, useNativeSize ? content.Item2 : new Size(width, height));
				if (properties != null)
				{
					picture.clhd(properties);
					if (properties.bqzu().ContainsKey(ResourceStrings.GetString(-1865410908)))
					{
						// The stored rotation is divided by 65536, so 5898240 gives 90. Properties
						// applied here are removed from the map so they are not kept twice.
						picture.Layout.Transform.Rotation = int.Parse(properties.bqzu()[ResourceStrings.GetString(-1865410908)].ToString(), CultureInfo.InvariantCulture) / 65536;
						properties.bqzu().Remove(ResourceStrings.GetString(-1865410908));
					}

					if (properties.bqzu().ContainsKey(ResourceStrings.GetString(-1864898009)))
					{
						picture.Hidden = properties.bqzu()[ResourceStrings.GetString(-1864898009)].ToString() == ResourceStrings.GetString(-1865220809);
						properties.bqzu().Remove(ResourceStrings.GetString(-1864898009));
					}
				}
			}

			reader.Advance();
		},
		LoopControl.Break);

		rules.bicy(MatchFormat(RtfDestination.Pictures));
		rules.bidc();
		return picture;
	}

	/// <summary>
	/// Collects each property group inside the picture's property group into a fresh PropertyMap.
	/// </summary>
	private PropertyMap ParsePictureProperties()
	{
		var properties = new PropertyMap();
		ExpectKeyword(ResourceStrings.GetString(-1864900038), ResourceStrings.GetString(-1864900052), ResourceStrings.GetString(-1864900038));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1865006201)), () => ParseShapeProperty(properties.bqzu()), LoopControl.Continue);
		rules.bicy(MatchText(ResourceStrings.GetString(-1864900093)));
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bidc();
		return properties;
	}

	/// <summary>
	/// Returns the last picture found inside the group, or null when there is none.
	/// </summary>
	protected Picture ParseShapePicture()
	{
		Picture picture = null;
		ExpectKeyword(ResourceStrings.GetString(-1864899773), ResourceStrings.GetString(-1864899978), ResourceStrings.GetString(-1864899773));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1865398761)), () => picture = ParsePicture(), LoopControl.Continue);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bidc();
		return picture;
	}

	private void SkipBinaryFormat()
	{
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchFormat(RtfDestination.BinaryFormat), () => reader.Advance(), LoopControl.Continue);
		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// Wraps the shape instance's attributes in a ColorSource through cgpr. Child shapes are not
	/// collected here, because no list is passed.
	/// </summary>
	protected ColorSource ParseShape()
	{
		var shape = new ColorSource();
		ExpectKeyword(ResourceStrings.GetString(-1864899656), ResourceStrings.GetString(-1865003532), ResourceStrings.GetString(-1864899656));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864900002)), () => shape.cgpr(ParseShapeInstance(null, null)), LoopControl.Continue);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bidc();
		return shape;
	}

	/// <summary>
	/// Parses a group: its instance supplies groupAttributes, and child shapes and nested groups
	/// are flattened into one list. The group's attributes are then applied to every collected
	/// shape. InheritGroupAttributes removes the child-coordinate keys after mapping them, so
	/// shapes mapped earlier keep their margins in this pass and only receive flags and absent
	/// attributes.
	/// </summary>
	private List<ColorSource> ParseShapeGroup(ShapeAttributes parentAttributes)
	{
		ShapeAttributes groupAttributes = null;
		var shapes = new List<ColorSource>();
		ExpectKeyword(ResourceStrings.GetString(-1864899659), ResourceStrings.GetString(-1864900032), ResourceStrings.GetString(-1864899659));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864900002)), () => groupAttributes = ParseShapeInstance(shapes, parentAttributes), LoopControl.Continue);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864899659)), () => shapes.AddRange(ParseShapeGroup(groupAttributes)), LoopControl.Continue);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bidc();
		if (groupAttributes != null)
		{
			foreach (var shape in shapes)
			{
				if (shape?.cgpq() != null)
					InheritGroupAttributes(groupAttributes, shape.cgpq());
			}
		}

		return shapes;
	}

	/// <summary>
	/// Reads one shape instance into a new ShapeAttributes. When shapes is given, child shapes and
	/// groups inside the instance are added to it. inheritOnce applies parentAttributes to this
	/// instance once, before the first child, so children inherit values that already include the
	/// parent's. A picture instance without a picture but with a source attribute has its image
	/// loaded through resourceLoader; an exception there leaves it without a picture.
	/// </summary>
	private ShapeAttributes ParseShapeInstance(ICollection<ColorSource> shapes, ShapeAttributes parentAttributes)
	{
		var attributes = new ShapeAttributes();
		ExpectKeyword(ResourceStrings.GetString(-1864900002), ResourceStrings.GetString(-1864899906), ResourceStrings.GetString(-1864900002));
		var inherited = false;
		Action inheritOnce = () =>
		{
			if (!inherited)
			{
				if (parentAttributes != null)
					InheritGroupAttributes(parentAttributes, attributes);

				inherited = true;
			}
		};

		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(() => RtfKeywordHelpers.IsCharacterWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () =>
		{
			RtfKeywordHelpers.ApplyPropertyControl(reader.GetCurrentToken(), attributes);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1865006201)), () => ParseShapeProperty(attributes.GetAttributes()), LoopControl.Continue);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864899946)), () => attributes.SetTextBox(ParseShapeText()), LoopControl.Continue);
		if (shapes != null)
		{
			rules.bicz(MatchText(ResourceStrings.GetString(-1864899656)), () =>
			{
				inheritOnce();
				var shape = ParseShape();
				if (shape?.cgpq() != null)
					InheritGroupAttributes(attributes, shape.cgpq());

				shapes.Add(shape);
			},
			LoopControl.Continue);

			rules.bicz(MatchText(ResourceStrings.GetString(-1864899659)), () =>
			{
				inheritOnce();
				foreach (var shape in ParseShapeGroup(attributes))
					shapes.Add(shape);
			},
			LoopControl.Continue);
		}

		rules.bicy(MatchFormat(RtfDestination.Shapes));
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bidc();
		if (attributes.GetElementType() == ElementType.Picture)
		{
			try
			{
				if (attributes.Picture == null && attributes.GetAttributes().ContainsKey(ResourceStrings.GetString(-1864899943)))
				{
					// Size comes from margin differences in twips. If either pair is absent, the
					// loaded image's own size is used.
					double? width = attributes.GetMarginTop().HasValue && attributes.GetMarginLeft().HasValue ? UnitConverter.bemm(attributes.GetMarginTop().Value - attributes.GetMarginLeft().Value, MeasureUnit2.Twips) : (double?)null;
					double? height = attributes.GetMarginBottom().HasValue && attributes.GetMarginRight().HasValue ? UnitConverter.bemm(attributes.GetMarginBottom().Value - attributes.GetMarginRight().Value, MeasureUnit2.Twips) : (double?)null;
					var stream = resourceLoader.__nf5147081492306ff8137df00(attributes.GetAttributes()[ResourceStrings.GetString(-1864899943)].ToString(), ResourceKind.Image);
					if (stream != null)
					{
						var content = PictureLoader.CreateContentWithSize(stream, null, true, null, !width.HasValue || !height.HasValue, true, null);
						var picture = new Picture(document, content.Item1, (!width.HasValue || !height.HasValue) ? content.Item2 : new Size(width.Value, height.Value));
						attributes.GetAttributes().Add(ResourceStrings.GetString(-1864899957), picture);
					}
				}
			}
			catch
			{
			}
		}

		return attributes;
	}

	/// <summary>
	/// Maps a parsed shape to a Shape, TextBox or Picture by its element type. A shape type without
	/// a text box becomes a Shape, one with a text box becomes a TextBox. Anything that cannot be
	/// mapped becomes a PreservedInline when PreserveUnsupportedFeatures is on, and null otherwise.
	/// </summary>
	private Inline CreateDrawingInline(ColorSource shape)
	{
		if (shape?.cgpq() == null)
			return null;

		GemBox.Document.Drawing.ShapeType? shapeType;
		switch (shape.cgpq().GetElementType(out shapeType))
		{
			case ElementType.Shape:
			{
				if (shapeType.HasValue)
				{
					if (shape.cgpq().GetTextBox() == null)
						return CreateShape(document, shapeType.Value, shape.cgpq());

					return CreateTextBox(shape.cgpq(), shapeType.Value);
				}

				break;
			}

			case ElementType.TextBox:
			{
				if (shape.cgpq().GetTextBox() != null)
					return CreateTextBox(shape.cgpq(), null);

				break;
			}

			case ElementType.Picture:
			{
				if (shape.cgpq().Picture != null)
					return CreatePicture(shape.cgpq());

				break;
			}
		}

		if (options == null || !options.PreserveUnsupportedFeatures)
			return null;

		PreservedInline preserved = new PreservedInline(document);
		preserved.clhd(shape);
		return preserved;
	}

	/// <summary>
	/// Maps the shape's child coordinates into the group's margins. Each axis pair is mapped only
	/// when the group has both margins; the child origin defaults to 0 and the extent to the margin
	/// difference. Flags are overwritten from the group, while the five named attributes are copied
	/// only when the shape lacks them. The four coordinate keys are removed afterwards.
	/// </summary>
	private static void InheritGroupAttributes(ShapeAttributes group, ShapeAttributes shape)
	{
		if (group.GetMarginLeft().HasValue && group.GetMarginTop().HasValue)
		{
			var childOrigin = GetIntAttribute(group, ResourceStrings.GetString(-1864899855)).GetValueOrDefault();
			var childExtent = GetIntAttribute(group, ResourceStrings.GetString(-1864899871)) ?? group.GetMarginTop().Value - group.GetMarginLeft().Value;
			var first = GetIntAttribute(shape, ResourceStrings.GetString(-1864899888));
			var second = GetIntAttribute(shape, ResourceStrings.GetString(-1864899902));
			if (first.HasValue)
				shape.SetMarginLeft(MapCoordinate(first.Value, childOrigin, childExtent, group.GetMarginLeft().Value, group.GetMarginTop().Value));

			if (second.HasValue)
				shape.SetMarginTop(MapCoordinate(second.Value, childOrigin, childExtent, group.GetMarginLeft().Value, group.GetMarginTop().Value));
		}

		if (group.GetMarginRight().HasValue && group.GetMarginBottom().HasValue)
		{
			var childOrigin = GetIntAttribute(group, ResourceStrings.GetString(-1864900301)).GetValueOrDefault();
			var childExtent = GetIntAttribute(group, ResourceStrings.GetString(-1864900316)) ?? group.GetMarginBottom().Value - group.GetMarginRight().Value;
			var first = GetIntAttribute(shape, ResourceStrings.GetString(-1864900334));
			var second = GetIntAttribute(shape, ResourceStrings.GetString(-1864900347));
			if (first.HasValue)
				shape.SetMarginRight(MapCoordinate(first.Value, childOrigin, childExtent, group.GetMarginRight().Value, group.GetMarginBottom().Value));

			if (second.HasValue)
				shape.SetMarginBottom(MapCoordinate(second.Value, childOrigin, childExtent, group.GetMarginRight().Value, group.GetMarginBottom().Value));
		}

		shape.SetFlipHorizontal(group.GetFlipHorizontal());
		shape.SetFlipVertical(group.GetFlipVertical());
		shape.SetIsFilled(group.GetIsFilled());
		shape.SetHasLine(group.GetHasLine());
		shape.SetHasShadow(group.GetHasShadow());
		shape.SetHasTextBox(group.GetHasTextBox());
		shape.SetIsBordered(group.GetIsBordered());
		shape.SetIsTransparent(group.GetIsTransparent());
		shape.SetAdjustX(group.GetAdjustX());
		shape.SetAdjustY(group.GetAdjustY());
		shape.SetAdjustZ(group.GetAdjustZ());
		CopyAttribute(group, shape, ResourceStrings.GetString(-1864900235));
		CopyAttribute(group, shape, ResourceStrings.GetString(-1864900230));
		CopyAttribute(group, shape, ResourceStrings.GetString(-1864900244));
		CopyAttribute(group, shape, ResourceStrings.GetString(-1864900271));
		CopyAttribute(group, shape, ResourceStrings.GetString(-1864900285));
		shape.GetAttributes().Remove(ResourceStrings.GetString(-1864899888));
		shape.GetAttributes().Remove(ResourceStrings.GetString(-1864900334));
		shape.GetAttributes().Remove(ResourceStrings.GetString(-1864899902));
		shape.GetAttributes().Remove(ResourceStrings.GetString(-1864900347));
	}

	private static int? GetIntAttribute(ShapeAttributes attributes, string key)
	{
		object value;
		if (!attributes.GetAttributes().TryGetValue(key, out value))
			return null;

		return RtfKeywordHelpers.ParseIntValue(value, key);
	}

	/// <summary>
	/// Maps [sourceOrigin, sourceExtent] linearly onto [targetStart, targetEnd] and rounds. Value
	/// 500 with source 0..1000 and target 100..300 gives 100 + 500 * 200 / 1000 = 200. Equal origin
	/// and extent return targetStart instead of dividing by zero.
	/// </summary>
	private static int MapCoordinate(int value, int sourceOrigin, int sourceExtent, int targetStart, int targetEnd)
	{
		if (sourceOrigin == sourceExtent)
			return targetStart;

		return targetStart + (int)Math.Round((double)(value - sourceOrigin) * (double)(targetEnd - targetStart) / (sourceExtent - sourceOrigin));
	}

	/// <summary>
	/// Copies only when the target lacks the key, so values set on the shape itself take precedence
	/// over the group's.
	/// </summary>
	private static void CopyAttribute(ShapeAttributes source, ShapeAttributes target, string key)
	{
		object value;
		if (!target.GetAttributes().ContainsKey(key) && source.GetAttributes().TryGetValue(key, out value))
			target.GetAttributes().Add(key, value);
	}

	/// <summary>
	/// The name group must come first, because the value parser receives the name already read. A
	/// repeated name overwrites the earlier value.
	/// </summary>
	private void ParseShapeProperty(AttributeMap properties)
	{
		string name = null;
		object value = null;
		ExpectKeyword(ResourceStrings.GetString(-1865006201), ResourceStrings.GetString(-1864900161), ResourceStrings.GetString(-1865006201));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1865326194)), () => name = ParseShapePropertyName(), LoopControl.Continue);
		rules.bicz(MatchText(ResourceStrings.GetString(-1865324576)), () => value = ParseShapePropertyValue(name), LoopControl.Continue);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bidc();
		properties[name] = value;
	}

	private String ParseShapePropertyName()
	{
		String name = null;
		ExpectKeyword(ResourceStrings.GetString(-1865326194), ResourceStrings.GetString(-1864900182), ResourceStrings.GetString(-1865326194));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchToken(RtfTokenKind.Text), () =>
		{
			name = reader.GetCurrentToken().__nb74fb76dc454612f909266e8();
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bidc();
		return name;
	}

	/// <summary>
	/// A picture-named property is parsed as a picture group. A nested group is kept as raw text. A
	/// group close or a text token gives plain text. Any other token throws
	/// InvalidOperationException.
	/// </summary>
	private object ParseShapePropertyValue(String name)
	{
		ExpectKeyword(ResourceStrings.GetString(-1865324576), ResourceStrings.GetString(-1864900224), ResourceStrings.GetString(-1865324576));
		if (name == ResourceStrings.GetString(-1864899957))
			return ParsePropertyPicture();

		switch (reader.GetCurrentToken().__n1bf22438e12f89480c46426a())
		{
			case RtfTokenKind.GroupStart:
			{
				return ParsePropertyGroup();
			}

			case RtfTokenKind.GroupEnd:
			{
				return ParsePropertyText();
			}

			default:
			{
				if (RtfKeywordHelpers.IsTextToken(reader.GetCurrentToken()))
					return ParsePropertyText();

				throw new InvalidOperationException(ResourceStrings.GetString(-1864900123));
			}
		}
	}

	/// <summary>
	/// Returns the text before the group close, or null when the group is empty.
	/// </summary>
	private String ParsePropertyText()
	{
		String text = null;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(() => RtfKeywordHelpers.IsTextToken(reader.GetCurrentToken()), () => text = ReadText(true), LoopControl.Continue);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bidc();
		return text;
	}

	private Picture ParsePropertyPicture()
	{
		Picture picture = null;
		ExpectGroupStart(ResourceStrings.GetString(-1864900224));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1865398761)), () => picture = ParsePicture(), LoopControl.Continue);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864899773)), () => picture = ParseShapePicture(), LoopControl.Continue);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bidc();
		return picture;
	}

	/// <summary>
	/// Returns the raw text of a nested value group: the opening brace token, then every following
	/// token up to and including the closing one, each rendered by AppendToken.
	/// </summary>
	private String ParsePropertyGroup()
	{
		var builder = new StringBuilder();
		AppendToken(reader.GetCurrentToken(), builder);
		ExpectGroupStart(ResourceStrings.GetString(-1864900224));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicw(false);
		rules.bida(() =>
		{
			AppendToken(reader.GetCurrentToken(), builder);
			reader.Advance();
		},
		LoopControl.Break);

		rules.bicz(() => true, () =>
		{
			AppendToken(reader.GetCurrentToken(), builder);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bidc();
		return builder.ToString();
	}

	/// <summary>
	/// Text tokens get a leading space, and text longer than 100 characters is split into lines of
	/// 100. A 250-character token gives two full lines, each followed by a newline, and then the
	/// last 50 characters through AppendFrom. Other tokens are appended with ToString.
	/// </summary>
	private static void AppendToken(RtfToken token, StringBuilder builder)
	{
		if (token.__n1bf22438e12f89480c46426a() == RtfTokenKind.Text)
		{
			builder.Append(' ');
			if (token.__nb74fb76dc454612f909266e8().Length > 100)
			{
				var lineCount = token.__nb74fb76dc454612f909266e8().Length / 100;
				int i;
				for (i = 0; i < lineCount; i++)
				{
					builder.Append(token.__nb74fb76dc454612f909266e8(), i * 100, 100);
					builder.AppendLine();
				}

				ArrayStringHelpers.AppendFrom(builder, token.__nb74fb76dc454612f909266e8(), i * 100);
			}
			else
			{
				builder.Append(token.__nb74fb76dc454612f909266e8());
			}
		}
		else
		{
			builder.Append(token.ToString());
		}
	}

	/// <summary>
	/// Parses the text box body with ParseElement into a new TextBox's blocks until the group ends.
	/// </summary>
	private TextBox ParseShapeText()
	{
		ExpectKeyword(ResourceStrings.GetString(-1864899946), ResourceStrings.GetString(-1864900587), ResourceStrings.GetString(-1864899946));
		var textBox = new TextBox(document);
		textBox.ckoq(new Dictionary<string, double>());
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bicz(() => true, () => ParseElement(() => textBox.Blocks, ElementType.TextBox), LoopControl.Continue);
		rules.bidc();
		return textBox;
	}

	/// <summary>
	/// Callers check attributes.Picture first; the throw guards direct use.
	/// </summary>
	private static Picture CreatePicture(ShapeAttributes attributes)
	{
		var picture = attributes.Picture;
		if (picture == null)
			throw new InvalidOperationException(ResourceStrings.GetString(-1864900604));

		ApplyShapeAttributes(attributes, picture);
		return picture;
	}

	private static TextBox CreateTextBox(ShapeAttributes attributes, GemBox.Document.Drawing.ShapeType? shapeType)
	{
		var textBox = attributes.GetTextBox();
		if (textBox == null)
			throw new InvalidOperationException(ResourceStrings.GetString(-1864900539));

		if (shapeType.HasValue)
			textBox.ckoz(shapeType.Value);

		ApplyCustomGeometry(attributes, textBox);
		ApplyShapeAttributes(attributes, textBox);
		return textBox;
	}

	private static GemBox.Document.Drawing.Shape CreateShape(DocumentModel document, GemBox.Document.Drawing.ShapeType shapeType, ShapeAttributes attributes)
	{
		GemBox.Document.Drawing.Shape shape = new GemBox.Document.Drawing.Shape(document);
		shape.ckoz(shapeType);
		shape.ckoq(new Dictionary<string, double>());
		ApplyCustomGeometry(attributes, shape);
		ApplyShapeAttributes(attributes, shape);
		return shape;
	}

	private static void ApplyCustomGeometry(ShapeAttributes attributes, GemBox.Document.Drawing.Shape shape)
	{
		if (shape.ShapeType != GemBox.Document.Drawing.ShapeType.Custom)
			return;

		CustomGeometry geometry;
		if (!attributes.TryGetGeometry(out geometry))
			return;

		shape.czdv = geometry;
		shape.ckom(true);
	}

	/// <summary>
	/// Turns ShapeAttributes into layout, distances, margins, fill and outline on the element.
	/// Known keys are converted, with distances, margins and line width read in EMU. The picture
	/// key and one other key are skipped, and every other key is kept in a fresh PropertyMap
	/// attached through clhd.
	/// </summary>
	private static void ApplyShapeAttributes(ShapeAttributes attributes, GemBox.Document.Drawing.DrawingElement element)
	{
		var properties = new PropertyMap();
		element.clhd(properties);
		int typeCode;
		if (attributes.TryGetTypeCode(out typeCode))
			properties.bqzw(typeCode);

		var horizontalAnchor = GetHorizontalAnchor(attributes);
		var horizontalType = HorizontalPositionType.Absolute;
		var verticalAnchor = GetVerticalAnchor(attributes);
		var verticalType = VerticalPositionType.Absolute;
		var horizontalOffset = UnitConverter.bemm(attributes.GetMarginLeft().GetValueOrDefault(), MeasureUnit2.Twips);
		var verticalOffset = UnitConverter.bemm(attributes.GetMarginRight().GetValueOrDefault(), MeasureUnit2.Twips);
		// Width and height are margin differences in twips, defaulting to 100 and 50 twips when a
		// margin is absent. They are used only when the element has no layout size yet.
		var width = UnitConverter.bemm((attributes.GetMarginTop() - attributes.GetMarginLeft()).GetValueOrDefault(100), MeasureUnit2.Twips);
		var height = UnitConverter.bemm((attributes.GetMarginBottom() - attributes.GetMarginRight()).GetValueOrDefault(50), MeasureUnit2.Twips);
		TextWrappingStyle? wrappingStyle = null;
		WrapTextType? wrapText = null;
		bool? behindText = null;
		if (attributes.GetAdjustZ().HasValue)
			behindText = attributes.GetAdjustZ().Value > 0;

		// An AdjustX other than 3 maps straight to a wrapping style. Otherwise a set AdjustZ
		// chooses BehindText when positive and InFrontOfText otherwise, and failing that an
		// AdjustX of 3 gives InFrontOfText. With both absent there is no wrapping style and the
		// layout becomes inline. For example, AdjustX absent and AdjustZ 1 give BehindText.
		if (attributes.GetAdjustX().GetValueOrDefault(3) != 3)
			wrappingStyle = DocumentEnumMappings.IntToTextWrappingStyle(attributes.GetAdjustX().Value);
		else if (behindText.HasValue)
			wrappingStyle = behindText.Value ? TextWrappingStyle.BehindText : TextWrappingStyle.InFrontOfText;
		else if (attributes.GetAdjustX().GetValueOrDefault() == 3)
			wrappingStyle = TextWrappingStyle.InFrontOfText;

		if (attributes.GetAdjustY().HasValue)
			wrapText = DocumentEnumMappings.IntToWrapTextType(attributes.GetAdjustY().Value);

		// Default wrap distances and text box margins, kept unless the attributes supply their
		// own.
		var distanceLeft = UnitConverter.bemm(114305, MeasureUnit2.EMU);
		var distanceTop = 0d;
		var distanceRight = UnitConverter.bemm(114305, MeasureUnit2.EMU);
		var distanceBottom = 0d;
		var marginLeft = UnitConverter.bemm(91440, MeasureUnit2.EMU);
		var marginTop = UnitConverter.bemm(45720, MeasureUnit2.EMU);
		var marginRight = UnitConverter.bemm(91440, MeasureUnit2.EMU);
		var marginBottom = UnitConverter.bemm(45720, MeasureUnit2.EMU);
		TextDirection textDirection = TextDirection.Horizontal;
		bool? layoutInCell = null;
		var filled = true;
		Color? fillColor = null;
		bool? hasLine = null;
		Color? lineColor = null;
		var lineWidth = 0d;
		GemBox.Document.Drawing.PenCompoundType compoundType = GemBox.Document.Drawing.PenCompoundType.Simple;
		GemBox.Document.Drawing.PenDashType dashType = GemBox.Document.Drawing.PenDashType.Solid;
		foreach (var pair in attributes.GetAttributes())
		{
			var key = pair.Key;
			if (key == ResourceStrings.GetString(-1864899957) || key == ResourceStrings.GetString(-1864900451))
				continue;

			if (key == ResourceStrings.GetString(-1864900235))
				horizontalType = DocumentEnumMappings.IntToHorizontalPositionType(RtfKeywordHelpers.ParseIntValue(pair.Value, key));
			else if (key == ResourceStrings.GetString(-1864900244))
				verticalType = DocumentEnumMappings.IntToVerticalPositionType(RtfKeywordHelpers.ParseIntValue(pair.Value, key));
			else if (key == ResourceStrings.GetString(-1864898755))
				distanceLeft = UnitConverter.bemm(RtfKeywordHelpers.ParseIntValue(pair.Value, key), MeasureUnit2.EMU);
			else if (key == ResourceStrings.GetString(-1864898776))
				distanceTop = UnitConverter.bemm(RtfKeywordHelpers.ParseIntValue(pair.Value, key), MeasureUnit2.EMU);
			else if (key == ResourceStrings.GetString(-1864898812))
				distanceRight = UnitConverter.bemm(RtfKeywordHelpers.ParseIntValue(pair.Value, key), MeasureUnit2.EMU);
			else if (key == ResourceStrings.GetString(-1864898690))
				distanceBottom = UnitConverter.bemm(RtfKeywordHelpers.ParseIntValue(pair.Value, key), MeasureUnit2.EMU);
			else if (key == ResourceStrings.GetString(-1864898729))
				marginLeft = UnitConverter.bemm(RtfKeywordHelpers.ParseIntValue(pair.Value, key), MeasureUnit2.EMU);
			else if (key == ResourceStrings.GetString(-1864900467))
				marginTop = UnitConverter.bemm(RtfKeywordHelpers.ParseIntValue(pair.Value, key), MeasureUnit2.EMU);
			else if (key == ResourceStrings.GetString(-1864898746))
				marginRight = UnitConverter.bemm(RtfKeywordHelpers.ParseIntValue(pair.Value, key), MeasureUnit2.EMU);
			else if (key == ResourceStrings.GetString(-1864898654))
				marginBottom = UnitConverter.bemm(RtfKeywordHelpers.ParseIntValue(pair.Value, key), MeasureUnit2.EMU);
			else if (key == ResourceStrings.GetString(-1864898657))
				textDirection = DocumentEnumMappings.IntToTextDirection(RtfKeywordHelpers.ParseIntValue(pair.Value, key));
			else if (key == ResourceStrings.GetString(-1864900285))
				layoutInCell = RtfKeywordHelpers.ParseIntValue(pair.Value, key) > 0;
			else if (key == ResourceStrings.GetString(-1864898676))
				filled = RtfKeywordHelpers.ParseIntValue(pair.Value, key) > 0;
			else if (key == ResourceStrings.GetString(-1864900355))
				fillColor = DocumentEnumMappings.IntToColor(RtfKeywordHelpers.ParseIntValue(pair.Value, key));
			else if (key == ResourceStrings.GetString(-1864898562))
				hasLine = RtfKeywordHelpers.ParseIntValue(pair.Value, key) > 0;
			else if (key == ResourceStrings.GetString(-1864900371))
				lineColor = DocumentEnumMappings.IntToColor(RtfKeywordHelpers.ParseIntValue(pair.Value, key));
			else if (key == ResourceStrings.GetString(-1864900387))
				lineWidth = UnitConverter.bemm(RtfKeywordHelpers.ParseIntValue(pair.Value, key), MeasureUnit2.EMU);
			else if (key == ResourceStrings.GetString(-1864900403))
				compoundType = DocumentEnumMappings.IntToPenCompoundType(RtfKeywordHelpers.ParseIntValue(pair.Value, key));
			else if (key == ResourceStrings.GetString(-1864898636))
				dashType = DocumentEnumMappings.IntToPenDashType(RtfKeywordHelpers.ParseIntValue(pair.Value, key));
			else
				properties.bqzu().Add(pair.Key, pair.Value);
		}

		if (wrappingStyle.HasValue)
		{
			element.Layout = new FloatingLayout(new HorizontalPosition(horizontalAnchor, horizontalOffset, horizontalType), new VerticalPosition(verticalAnchor, verticalOffset, verticalType), element.Layout?.Size ?? new Size(width, height)) { WrappingStyle = wrappingStyle.Value, DistanceFromText = new Padding(distanceLeft, distanceTop, distanceRight, distanceBottom) };
			if (wrapText.HasValue)
				((FloatingLayout)element.Layout).WrapText = wrapText.Value;

			if (behindText.HasValue)
				((FloatingLayout)element.Layout).ckub(behindText.Value);

			if (layoutInCell.HasValue)
				((FloatingLayout)element.Layout).ckuh(layoutInCell.Value);
		}
		else
		{
			element.Layout = Layout.Inline(element.Layout?.Size ?? new Size(width, height));
		}

		var textBox = element as TextBox;
		if (textBox != null)
		{
			GemBox.Document.Drawing.TextBoxFormat textBoxFormat = textBox.TextBoxFormat;
			textBoxFormat.InternalMargin = new Padding(marginLeft, marginTop, marginRight, marginBottom);
			textBoxFormat.TextDirection = textDirection;
		}

		var shape = element as GemBox.Document.Drawing.Shape;
		if (shape != null)
		{
			// Fill is on by default, so shapes get a white solid fill unless a fill color or a
			// zero fill flag is given.
			if (filled)
				shape.ckot(new GemBox.Document.Drawing.SolidColorBrush { Color = fillColor ?? Color.White });

			// An outline is drawn when the line flag is set, or when the flag is absent and the
			// shape is a line. Its width defaults to 0.75 and its color to black. Otherwise the
			// pen is cleared.
			if (hasLine.GetValueOrDefault() || !hasLine.HasValue && shape.ShapeType == GemBox.Document.Drawing.ShapeType.Line)
			{
				var penWidth = lineWidth > 0d ? lineWidth : 0.75;
				var penColor = lineColor ?? Color.Black;
				shape.ckov(new GemBox.Document.Drawing.Pen
				{
					Width = penWidth,
					CompoundType = compoundType,
					DashType = dashType,
					Fill = new GemBox.Document.Drawing.SolidColorBrush
					{
						Color = penColor != Color.Empty ? penColor : Color.Black
					}
				});
				return;
			}

			shape.ckov(null);
		}
	}

	/// <summary>
	/// With GetHasLine set, the anchor comes from the stored attribute when present. Otherwise the
	/// first true of IsFilled, FlipVertical and FlipHorizontal picks Column, Margin or Page. Column
	/// is the fallback in every other case.
	/// </summary>
	private static HorizontalPositionAnchor GetHorizontalAnchor(ShapeAttributes attributes)
	{
		if (attributes.GetHasLine())
		{
			object value;
			if (attributes.GetAttributes().TryGetValue(ResourceStrings.GetString(-1864900230), out value))
				return DocumentEnumMappings.IntToHorizontalPositionAnchor(RtfKeywordHelpers.ParseIntValue(value, ResourceStrings.GetString(-1864900230)));
		}
		else
		{
			if (attributes.GetIsFilled())
				return HorizontalPositionAnchor.Column;

			if (attributes.GetFlipVertical())
				return HorizontalPositionAnchor.Margin;

			if (attributes.GetFlipHorizontal())
				return HorizontalPositionAnchor.Page;
		}

		return HorizontalPositionAnchor.Column;
	}

	/// <summary>
	/// With GetIsTransparent set, the anchor comes from the stored attribute when present.
	/// Otherwise the first true of IsBordered, HasTextBox and HasShadow picks Paragraph, Margin or
	/// Page. Paragraph is the fallback.
	/// </summary>
	private static VerticalPositionAnchor GetVerticalAnchor(ShapeAttributes attributes)
	{
		if (attributes.GetIsTransparent())
		{
			object value;
			if (attributes.GetAttributes().TryGetValue(ResourceStrings.GetString(-1864900271), out value))
				return DocumentEnumMappings.IntToVerticalPositionAnchor(RtfKeywordHelpers.ParseIntValue(value, ResourceStrings.GetString(-1864900271)));
		}
		else
		{
			if (attributes.GetIsBordered())
				return VerticalPositionAnchor.Paragraph;

			if (attributes.GetHasTextBox())
				return VerticalPositionAnchor.Margin;

			if (attributes.GetHasShadow())
				return VerticalPositionAnchor.Page;
		}

		return VerticalPositionAnchor.Paragraph;
	}

	/// <summary>
	/// The dirty and locked flags must come before the instruction, because BeginField receives
	/// them when the instruction starts. Result content, inline objects, the paragraph keyword and
	/// one other keyword switch the writer to the result, and EndField runs at group end. Writer
	/// calls therefore run in the order BeginField, SwitchToFieldResult, EndField.
	/// </summary>
	private void ParseField()
	{
		bool isDirty = false, isLocked = false;
		reader.Advance();
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864898590)), () =>
		{
			isDirty = true;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898605)), () =>
		{
			isLocked = true;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898619)), () =>
		{
			writer.BeginField(isDirty, isLocked);
			ParseFieldInstruction();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899017)), () =>
		{
			writer.SwitchToFieldResult();
			ParseFieldResult();
		},
		LoopControl.Continue);

		rules.bicz(MatchInlineObject(), () =>
		{
			writer.SwitchToFieldResult();
			ParseFieldContent();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864897905)), () =>
		{
			writer.SwitchToFieldResult();
			ParseFieldContent();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1865340853)), () =>
		{
			writer.SwitchToFieldResult();
			ParseFieldContent();
		},
		LoopControl.Continue);

		rules.bida(() =>
		{
			writer.EndField();
			reader.Advance();
		},
		LoopControl.Break);

		rules.bicy(MatchFormat(RtfDestination.Fields));
		rules.bidc();
	}

	/// <summary>
	/// Instruction content is parsed as field elements, while form field data and data groups have
	/// their own parsers. depth records formatState.GetTableDepth() on entry. A group close while
	/// the depth is higher only ends a nested group, so it is consumed and the loop goes on.
	/// </summary>
	private void ParseFieldInstruction()
	{
		ExpectKeyword(ResourceStrings.GetString(-1864898619), ResourceStrings.GetString(-1864899015), ResourceStrings.GetString(-1864898619));
		var depth = formatState.GetTableDepth();
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		AddHeadersFootersRule(rules);
		AddSectionFormatRule(rules);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864897579)), ParseFormField, LoopControl.Continue);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864899055)), SkipDataField, LoopControl.Continue);
		rules.bicz(() => reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.GroupEnd && formatState.GetTableDepth() > depth, () => reader.Advance(), LoopControl.Continue);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bicy(MatchFormat(RtfDestination.Fields));
		rules.bicy(MatchTextQuad(ResourceStrings.GetString(-1864898089), ResourceStrings.GetString(-1864897813), ResourceStrings.GetString(-1864897818), ResourceStrings.GetString(-1864897803)));
		rules.bicz(() => true, () => ParseElement(null, ElementType.Field), LoopControl.Continue);
		rules.bidc();
	}

	/// <summary>
	/// Parses the field result as field elements, with the same depth rule as the instruction, so
	/// nested group closes do not end the result early.
	/// </summary>
	private void ParseFieldResult()
	{
		ExpectKeyword(ResourceStrings.GetString(-1864899017), ResourceStrings.GetString(-1864899071), ResourceStrings.GetString(-1864899017));
		var depth = formatState.GetTableDepth();
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		AddHeadersFootersRule(rules);
		AddSectionFormatRule(rules);
		rules.bicz(() => reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.GroupEnd && formatState.GetTableDepth() > depth, () => reader.Advance(), LoopControl.Continue);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bicy(MatchFormat(RtfDestination.Fields));
		rules.bicy(MatchTextQuad(ResourceStrings.GetString(-1864898089), ResourceStrings.GetString(-1864897813), ResourceStrings.GetString(-1864897818), ResourceStrings.GetString(-1864897803)));
		rules.bicz(() => true, () => ParseElement(null, ElementType.Field), LoopControl.Continue);
		rules.bidc();
	}

	/// <summary>
	/// Parses field content that arrives without a result group until the enclosing group closes.
	/// </summary>
	private void ParseFieldContent()
	{
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		AddSectionFormatRule(rules);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bicy(MatchFormat(RtfDestination.Fields));
		rules.bicz(() => true, () => ParseElement(null, ElementType.Field), LoopControl.Continue);
		rules.bidc();
	}

	/// <summary>
	/// A type of 0, 1 or 2 creates text, check box or drop-down data; any other value throws.
	/// Property keywords write into that data, so the type keyword comes first. result is applied
	/// after the loop: a check box takes only 0 or 1, and a drop-down takes it only as an index of
	/// an existing item, so result 2 with three items selects the third.
	/// </summary>
	private void ParseFormField()
	{
		FormFieldData data = null;
		FormTextData textData = null;
		FormCheckBoxData checkBoxData = null;
		FormDropDownData dropDownData = null;
		var result = -1;
		var hasExplicitSize = false;
		ExpectKeyword(ResourceStrings.GetString(-1864897579), ResourceStrings.GetString(-1864898946), ResourceStrings.GetString(-1864897579));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864898963)), () =>
		{
			switch (reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault())
			{
				case 0:
					data = textData = new FormTextData();
					break;

				case 1:
					data = checkBoxData = new FormCheckBoxData();
					break;

				case 2:
					data = dropDownData = new FormDropDownData();
					break;

				default:
					throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, ResourceStrings.GetString(-1864898007)));
			}

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898992)), () =>
		{
			reader.Advance();
			data.Name = ReadInstructionText();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899005)), () =>
		{
			// Enabled is true when the parameter is 0 or absent.
			data.Enabled = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() == 0;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898890)), () =>
		{
			data.CalculateOnExit = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() > 0;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898905)), () =>
		{
			reader.Advance();
			data.EntryMacro = ReadInstructionText();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898922)), () =>
		{
			reader.Advance();
			data.ExitMacro = ReadInstructionText();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898938)), () =>
		{
			reader.Advance();
			data.HelpText = ReadInstructionText();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898827)), () =>
		{
			reader.Advance();
			data.StatusText = ReadInstructionText();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898844)), () =>
		{
			result = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898840)), () =>
		{
			if (checkBoxData != null)
				checkBoxData.DefaultValue = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() > 0;

			if (dropDownData != null)
				dropDownData.DefaultItemIndex = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898855)), () =>
		{
			hasExplicitSize = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault() > 0;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864898868)), () =>
		{
			// The check box size is in half-points and is taken only if the size-mode keyword with
			// a positive value came first.
			if (checkBoxData != null & hasExplicitSize)
				checkBoxData.Size = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.HalfPts);

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1865268513)), () =>
		{
			reader.Advance();
			var item = ReadInstructionText();
			if (dropDownData != null)
				dropDownData.Items.Add(item);
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899280)), () =>
		{
			if (textData != null)
				textData.TextType = DocumentEnumMappings.IntToFormTextType(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault());

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899296)), () =>
		{
			reader.Advance();
			var defaultValue = ReadInstructionText();
			if (textData != null)
				textData.DefaultValue = defaultValue;
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899312)), () =>
		{
			reader.Advance();
			var valueFormat = ReadInstructionText();
			if (textData != null)
				textData.ValueFormat = valueFormat;
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899327)), () =>
		{
			if (textData != null)
				textData.MaximumLength = reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault();

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bicy(() => true);
		rules.bidc();
		if (checkBoxData != null)
		{
			if (result == 0 || result == 1)
				checkBoxData.Value = result == 1;
		}

		if (dropDownData != null && result >= 0 && result < dropDownData.Items.Count)
			dropDownData.SelectedItemIndex = result;

		if (data != null)
			writer.SetFormFieldData(data);
	}

	/// <summary>
	/// Consumes a data group without reading its contents.
	/// </summary>
	private void SkipDataField()
	{
		ExpectKeyword(ResourceStrings.GetString(-1864899055), ResourceStrings.GetString(-1864899214), ResourceStrings.GetString(-1864899055));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bicy(() => true);
		rules.bidc();
	}

	/// <summary>
	/// The bookmark name is the group's text, separators included; it stays null when the group has
	/// no text.
	/// </summary>
	private BookmarkStart ParseBookmarkStart()
	{
		ExpectKeyword(ResourceStrings.GetString(-1864897595), ResourceStrings.GetString(-1864899231), ResourceStrings.GetString(-1864897595));
		String name = null;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchToken(RtfTokenKind.Text), () => name = ReadText(true), LoopControl.Continue);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bidc();
		return new BookmarkStart(document, name);
	}

	/// <summary>
	/// Reads the name the same way as ParseBookmarkStart.
	/// </summary>
	private BookmarkEnd ParseBookmarkEnd()
	{
		ExpectKeyword(ResourceStrings.GetString(-1864897995), ResourceStrings.GetString(-1864899247), ResourceStrings.GetString(-1864897995));
		String name = null;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchToken(RtfTokenKind.Text), () => name = ReadText(true), LoopControl.Continue);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bidc();
		return new BookmarkEnd(document, name);
	}

	/// <summary>
	/// The note is created on its first content token, so an endnote keyword that comes first sets
	/// its type. An empty group still returns a note.
	/// </summary>
	private Note ParseNote()
	{
		ExpectKeyword(ResourceStrings.GetString(-1865399201), ResourceStrings.GetString(-1864899261), ResourceStrings.GetString(-1865399201));
		Note note = null;
		var noteType = NoteType.Footnote;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864899148)), () =>
		{
			noteType = NoteType.Endnote;
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bicz(() => true, () =>
		{
			if (note == null)
				note = new Note(document, noteType, false);

			ParseElement(() => note.Blocks, ElementType.Note);
		},
		LoopControl.Continue);

		rules.bidc();
		if (note == null)
			return new Note(document, noteType, false);

		return note;
	}

	/// <summary>
	/// Returns the inline from the object's result group, or null when there is none. The other
	/// object destinations are passed over.
	/// </summary>
	private Inline ParseObject()
	{
		Inline content = null;
		ExpectKeyword(ResourceStrings.GetString(-1865398359), ResourceStrings.GetString(-1864899161), ResourceStrings.GetString(-1865398359));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1865401477)), () => content = ParseObjectResult(), LoopControl.Continue);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bicy(MatchFormat(RtfDestination.Objects));
		rules.bicy(MatchText(ResourceStrings.GetString(-1865223057)));
		rules.bidc();
		return content;
	}

	/// <summary>
	/// Parses the result into a temporary Section and returns the first inline of its first
	/// paragraph, after calling ckrr with it on its parent collection. Everything else in the
	/// result is discarded.
	/// </summary>
	private Inline ParseObjectResult()
	{
		var section = new Section(document);
		ExpectKeyword(ResourceStrings.GetString(-1865401477), ResourceStrings.GetString(-1864899161), ResourceStrings.GetString(-1865401477));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bicz(() => true, () => ParseElement(() => section.Blocks, ElementType.PreservedInline), LoopControl.Continue);
		rules.bidc();
		if (section.Blocks.Count > 0)
		{
			var paragraph = section.Blocks[0] as Paragraph;
			if (paragraph != null && paragraph.Inlines.Count > 0)
			{
				var inline = paragraph.Inlines[0];
				dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(inline).ckrr(inline);
				return inline;
			}
		}

		return null;
	}

	/// <summary>
	/// A style word reads the whole group as raw text; any other token keeps its ToString and is
	/// consumed.
	/// </summary>
	private PreservedInline ParsePreservedInline()
	{
		PreservedInline preserved = new PreservedInline(document);
		if (RtfKeywordHelpers.IsStyleWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()))
		{
			preserved.clhd(ReadPreservedGroup());
		}
		else
		{
			var holder = new NameHolder();
			holder.SetName(reader.GetCurrentToken().ToString());
			preserved.clhd(holder);
			reader.Advance();
		}

		return preserved;
	}

	private NameHolder ReadPreservedGroup()
	{
		var holder = new NameHolder();
		var builder = new StringBuilder(ResourceStrings.GetString(-1865225984));
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicw(false);
		rules.bida(() =>
		{
			AppendToken(reader.GetCurrentToken(), builder);
			reader.Advance();
		},
		LoopControl.Break);

		rules.bicz(() => true, () =>
		{
			AppendToken(reader.GetCurrentToken(), builder);
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bidc();
		holder.SetName(builder.ToString());
		return holder;
	}

	/// <summary>
	/// Reads color, width and style for one border. A width that is absent, zero or negative yields
	/// SingleBorder.None, whatever style or color was read.
	/// </summary>
	protected SingleBorder ParseBorder()
	{
		var borderStyle = BorderStyle.None;
		var color = Color.Empty;
		var width = 0D;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchText(ResourceStrings.GetString(-1864899159)), () =>
		{
			if (reader.GetCurrentToken().__nd7ba14b287786046338da385().HasValue)
				color = GetColor(reader.GetCurrentToken().__nd7ba14b287786046338da385().Value);

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864899172)), () =>
		{
			if (reader.GetCurrentToken().__nd7ba14b287786046338da385().HasValue)
				width = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().Value, MeasureUnit2.Twips);

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(() => RtfKeywordHelpers.IsParagraphBorderWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () =>
		{
			borderStyle = DocumentEnumMappings.ParseBorderStyle(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bidb();
		rules.bidc();
		if (!(width > 0d))
			return SingleBorder.None;

		return new SingleBorder(borderStyle, color, width);
	}

	/// <summary>
	/// Each tab definition adds one TabStop to the paragraph format.
	/// </summary>
	private void ParseTabs()
	{
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchFormat(RtfDestination.ParagraphTabs), () => formatState.aogc().Tabs.Add(ParseTabStop()), LoopControl.Continue);
		rules.bidb();
		rules.bidc();
	}

	/// <summary>
	/// Alignment and leader keywords must come before the position keyword, which ends the tab
	/// stop. The bar keyword also ends it and forces Bar alignment.
	/// </summary>
	private TabStop ParseTabStop()
	{
		var position = 0D;
		var alignment = TabStopAlignment.Left;
		var leader = TabStopLeader.None;
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, formatState);
		rules.bicz(MatchTextTriple(ResourceStrings.GetString(-1864899200), ResourceStrings.GetString(-1864899082), ResourceStrings.GetString(-1864899076)), () =>
		{
			alignment = DocumentEnumMappings.ParseTabStopAlignment(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchTextTriple(ResourceStrings.GetString(-1864899104), ResourceStrings.GetString(-1864899116), ResourceStrings.GetString(-1864899129)), () =>
		{
			leader = DocumentEnumMappings.ParseTabStopLeader(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchText(ResourceStrings.GetString(-1865005534)), () =>
		{
			position = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Break);

		rules.bicz(MatchText(ResourceStrings.GetString(-1864960850)), () =>
		{
			alignment = TabStopAlignment.Bar;
			position = UnitConverter.bemm(reader.GetCurrentToken().__nd7ba14b287786046338da385().GetValueOrDefault(), MeasureUnit2.Twips);
			reader.Advance();
		},
		LoopControl.Break);

		rules.bidb();
		rules.bidc();
		return new TabStop(position, alignment, leader);
	}

	/// <summary>
	/// Returns null for an unknown font index.
	/// </summary>
	protected FontInfo2 GetFont(int fontId)
	{
		FontInfo2 font;
		if (!fonts.TryGetValue(fontId, out font))
			return null;

		return font;
	}

	protected bool TryGetFont(int fontId, out FontInfo2 font)
	{
		return fonts.TryGetValue(fontId, out font);
	}

	/// <summary>
	/// Returns Color.Empty for an unknown color index, so borders and colors that refer to it
	/// become empty.
	/// </summary>
	protected Color GetColor(int colorId)
	{
		Color color;
		if (!colors.TryGetValue(colorId, out color))
			return Color.Empty;

		return color;
	}

	/// <summary>
	/// Consumes the expected keyword, or throws with context and destination in the message. The
	/// group parsers start with it, so a wrong entry point fails at once.
	/// </summary>
	protected void ExpectKeyword(String keyword, String context, String destination)
	{
		if (reader.GetCurrentToken().__nb74fb76dc454612f909266e8() != keyword)
			throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864899124), context, destination));

		reader.Advance();
	}

	/// <summary>
	/// Consumes an opening brace and then saves the format state.
	/// </summary>
	protected void ExpectGroupStart(String destination)
	{
		if (reader.GetCurrentToken().__n1bf22438e12f89480c46426a() != RtfTokenKind.GroupStart)
			throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864899554), destination));

		reader.Advance();
		formatState.SaveState();
	}

	/// <summary>
	/// Collects plain text, Unicode escapes with their fallback, hex bytes decoded with the
	/// document code page, and typographic symbols. Separators are included only when
	/// appendSeparators is true.
	/// </summary>
	protected String ReadText(bool appendSeparators)
	{
		var builder = new StringBuilder();
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, GetFormatState());
		rules.bicz(() => RtfKeywordHelpers.IsNonBreakingSpace(reader.GetCurrentToken()), () => ReadTextRun(text => builder.Append(text)), LoopControl.Continue);
		rules.bicz(MatchToken(RtfTokenKind.Text), () =>
		{
			builder.Append(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchToken(RtfTokenKind.ControlSymbol), () =>
		{
			if (reader.GetCurrentToken().__nd7ba14b287786046338da385().HasValue)
				builder.Append(Encoding.GetEncoding(GetCodePage()).GetString(new byte[] { (byte)reader.GetCurrentToken().__nd7ba14b287786046338da385().Value }));

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchFormat(RtfDestination.TextSpecialCharacter), () =>
		{
			var keyword = reader.GetCurrentToken().__nb74fb76dc454612f909266e8();
			if (keyword != null)
			{
				if (keyword == ResourceStrings.GetString(-1865266274))
					builder.Append('•');
				else if (keyword == ResourceStrings.GetString(-1865266470))
					builder.Append('—');
				else if (keyword == ResourceStrings.GetString(-1865266323))
					builder.Append('–');
				else if (keyword == ResourceStrings.GetString(-1864897942) || keyword == ResourceStrings.GetString(-1864897955))
					builder.Append('\'');
				else if (keyword == ResourceStrings.GetString(-1864897984) || keyword == ResourceStrings.GetString(-1864897872))
					builder.Append('"');
			}

			reader.Advance();
		},
		LoopControl.Continue);

		if (appendSeparators)
		{
			rules.bicz(MatchToken(RtfTokenKind.Separator), () =>
			{
				builder.Append(';');
				reader.Advance();
			},
			LoopControl.Continue);
		}

		rules.bidb();
		rules.bidc();
		return builder.ToString();
	}

	/// <summary>
	/// Works like ReadText without symbols or separators. Other tokens go to bicy, and the group
	/// close is consumed.
	/// </summary>
	protected String ReadInstructionText()
	{
		var builder = new StringBuilder();
		RtfRuleBuilder rules = new RtfRuleBuilder(reader, GetFormatState());
		rules.bicz(() => RtfKeywordHelpers.IsNonBreakingSpace(reader.GetCurrentToken()), () => ReadTextRun(text => builder.Append(text)), LoopControl.Continue);
		rules.bicz(MatchToken(RtfTokenKind.Text), () =>
		{
			builder.Append(reader.GetCurrentToken().__nb74fb76dc454612f909266e8());
			reader.Advance();
		},
		LoopControl.Continue);

		rules.bicz(MatchToken(RtfTokenKind.ControlSymbol), () =>
		{
			if (reader.GetCurrentToken().__nd7ba14b287786046338da385().HasValue)
				builder.Append(Encoding.GetEncoding(GetCodePage()).GetString(new byte[] { (byte)reader.GetCurrentToken().__nd7ba14b287786046338da385().Value }));

			reader.Advance();
		},
		LoopControl.Continue);

		rules.bida(() => reader.Advance(), LoopControl.Break);
		rules.bicy(() => true);
		rules.bidc();
		return builder.ToString();
	}

	/// <summary>
	/// Handles one Unicode escape and its fallback. The char is appended unless it is half of a
	/// surrogate pair whose other half is not adjacent. The fallback count comes from
	/// formatState.GetNumberingLevel(). A following text token is trimmed of leading spaces and
	/// that many characters are dropped, so a count of 1 and "?abc" append "abc". Without text, up
	/// to that many escape tokens are skipped.
	/// </summary>
	protected void ReadTextRun(Action<String> append)
	{
		var previous = GetUnicodeChar(reader.GetPreviousToken());
		var current = GetUnicodeChar(reader.GetCurrentToken());
		reader.Advance();
		var next = GetUnicodeChar(reader.GetCurrentToken());
		if (current.HasValue && !IsUnpairedSurrogate(previous, current.Value, next))
			append(current.Value.ToString());

		var hasText = false;
		if (reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.Text)
		{
			var text = reader.GetCurrentToken().__nb74fb76dc454612f909266e8().TrimStart(' ');
			if (!String.IsNullOrEmpty(text))
			{
				if (text.Length > formatState.GetNumberingLevel())
					append(text.Substring(formatState.GetNumberingLevel()));

				hasText = true;
			}

			reader.Advance();
		}

		var fallbackCount = formatState.GetNumberingLevel();
		while (!hasText && reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == RtfTokenKind.ControlSymbol && fallbackCount-- > 0)
			reader.Advance();
	}

	/// <summary>
	/// A high surrogate needs a low surrogate in the next escape, and a low surrogate needs a high
	/// one in the previous escape. A valid pair is therefore appended as two separate chars, while
	/// a lone half is dropped.
	/// </summary>
	private static bool IsUnpairedSurrogate(char? previous, char current, char? next)
	{
		if (char.IsHighSurrogate(current) && (!next.HasValue || !char.IsLowSurrogate(next.Value)))
			return true;

		if (char.IsLowSurrogate(current) && (!previous.HasValue || !char.IsHighSurrogate(previous.Value)))
			return true;

		return false;
	}

	/// <summary>
	/// Escapes carry signed 16-bit values, so a negative code has 65536 added: -4064 becomes 61472.
	/// Other tokens, and escapes without a parameter, give null.
	/// </summary>
	private static char? GetUnicodeChar(RtfToken token)
	{
		if (!RtfKeywordHelpers.IsNonBreakingSpace(token))
			return null;

		if (!token.__nd7ba14b287786046338da385().HasValue)
			return null;

		var code = token.__nd7ba14b287786046338da385().Value;
		return (char)(code >= 0 ? code : code + 0x10000);
	}

	/// <summary>
	/// Moves text collected by the reader into the writer and flushes it as a run; empty or null
	/// text adds nothing.
	/// </summary>
	internal void FlushPendingText()
	{
		String text = reader.TakePlainText();
		if (!String.IsNullOrEmpty(text))
		{
			writer.Append(text);
			writer.Flush();
		}
	}

	protected void ParseParagraphFormat(RtfRuleBuilder rules)
	{
		ParseParagraphFormatWithMode(rules, LoopControl.Continue);
	}

	/// <summary>
	/// The outer rule always continues; loopControl only governs the rules inside
	/// ParseParagraphProperties.
	/// </summary>
	protected void ParseParagraphFormatWithMode(RtfRuleBuilder rules, LoopControl loopControl)
	{
		rules.bicz(MatchFormat(RtfDestination.ParagraphFormat), () => ParseParagraphProperties(loopControl), LoopControl.Continue);
	}

	/// <summary>
	/// Sends character-format tokens to ParseCharacterFormatGroup, whose rules always use Continue.
	/// </summary>
	protected void ParseCharacterFormatBlock(RtfRuleBuilder rules)
	{
		rules.bicz(MatchFormat(RtfDestination.CharacterFormat), () => ParseCharacterFormatGroup(LoopControl.Continue), LoopControl.Continue);
	}

	private void AddHeaderTablesRule(RtfRuleBuilder rules)
	{
		rules.bicz(() => RtfKeywordHelpers.IsHeaderFooterWord(reader.GetCurrentToken().__nb74fb76dc454612f909266e8()), () => OnFormatChanged(RtfDestination.HeaderTables), LoopControl.Continue);
	}

	private void AddHeadersFootersRule(RtfRuleBuilder rules)
	{
		rules.bicz(MatchFormat(RtfDestination.HeadersAndFooters), () => OnFormatChanged(RtfDestination.HeadersAndFooters), LoopControl.Continue);
	}

	private void AddDocumentFormatRule(RtfRuleBuilder rules)
	{
		rules.bicz(MatchFormat(RtfDestination.DocumentFormat), () => OnFormatChanged(RtfDestination.DocumentFormat), LoopControl.Continue);
	}

	private void AddSectionFormatRule(RtfRuleBuilder rules)
	{
		rules.bicz(MatchFormat(RtfDestination.SectionFormat), () => OnFormatChanged(RtfDestination.SectionFormat), LoopControl.Continue);
	}

	/// <summary>
	/// Returns the predicate for the keyword that ends content of elementType: the section keyword
	/// for sections, cell or row end for cells, and a data, form-field or result keyword for
	/// fields. Headers and footers, entries, text boxes, preserved inlines and notes never match.
	/// Any other type throws NotSupportedException.
	/// </summary>
	protected Func<bool> CreateElementMatcher(ElementType elementType)
	{
		switch (elementType)
		{
			case ElementType.Section:
			{
				return () => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864898083);
			}

			case ElementType.TableCell:
			{
				return () => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897818) || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897803);
			}

			case ElementType.Field:
			{
				return () => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864899055) || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897579) || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864899017);
			}

			case ElementType.HeaderFooter:
			case ElementType.TableOfEntries:
			case ElementType.TextBox:
			case ElementType.PreservedInline:
			case ElementType.Note:
			{
				return () => false;
			}

			default:
			{
				throw new NotSupportedException();
			}
		}
	}

	/// <summary>
	/// True for picture, shape, group, field, form-field and object keywords, and for bookmark,
	/// footnote, preserved-inline and content tokens. This decides where ParseElement and
	/// ParseParagraph hand over to inline parsing.
	/// </summary>
	protected Func<bool> MatchInlineObject()
	{
		return () => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1865398761) ||
		             reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864899659) ||
		             reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864899773) ||
		             reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864899656) ||
		             reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897567) ||
		             reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1864897579) ||
		             reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == ResourceStrings.GetString(-1865398359) ||
		             RtfKeywordHelpers.HasTokenFlag(reader.GetCurrentToken(), RtfDestination.Bookmarks) ||
		             RtfKeywordHelpers.HasTokenFlag(reader.GetCurrentToken(), RtfDestination.Footnotes) ||
		             RtfKeywordHelpers.HasTokenFlag(reader.GetCurrentToken(), RtfDestination.PreservedInline) ||
		             RtfKeywordHelpers.IsContentToken(reader.GetCurrentToken());
	}

	protected Func<bool> MatchFormat(RtfDestination destination)
	{
		return () => RtfKeywordHelpers.HasTokenFlag(reader.GetCurrentToken(), destination);
	}

	/// <summary>
	/// Also checks the token kind, so a token of another kind with the same text does not match.
	/// </summary>
	protected Func<bool> MatchControlWord(RtfTokenKind kind, String keyword)
	{
		return () => reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == kind && reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == keyword;
	}

	protected Func<bool> MatchToken(RtfTokenKind kind)
	{
		return () => reader.GetCurrentToken().__n1bf22438e12f89480c46426a() == kind;
	}

	/// <summary>
	/// A null array never matches instead of throwing.
	/// </summary>
	protected Func<bool> MatchAnyToken(params RtfTokenKind[] kinds)
	{
		return () => kinds != null && kinds.Contains(reader.GetCurrentToken().__n1bf22438e12f89480c46426a());
	}

	protected Func<bool> MatchText(String keyword)
	{
		return () => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == keyword;
	}

	protected Func<bool> MatchTextPair(String first, String second)
	{
		return () => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == first || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == second;
	}

	protected Func<bool> MatchTextTriple(String first, String second, String third)
	{
		return () => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == first || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == second || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == third;
	}

	protected Func<bool> MatchTextQuad(String first, String second, String third, String fourth)
	{
		return () => reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == first || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == second || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == third || reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == fourth;
	}

	/// <summary>
	/// The array is checked once when the predicate is created; the predicate then scans it on
	/// every token.
	/// </summary>
	protected Func<bool> MatchTextList(String[] keywords)
	{
		ArgumentValidator.NotNull(keywords, ResourceStrings.GetString(-1864899476));
		return () =>
		{
			var found = false;
			foreach (var keyword in keywords)
			{
				if (reader.GetCurrentToken().__nb74fb76dc454612f909266e8() == keyword)
				{
					found = true;
					break;
				}
			}

			return found;
		};
	}

	/// <summary>
	/// Holds the right edge and merge state returned by ParseCellFormat; the edge becomes
	/// cellPosition for the next cell definition.
	/// </summary>
	private sealed class CellFormatResult
	{
		private int position;

		private CellMergeState mergeState;

		public CellFormatResult(int position, CellMergeState mergeState)
		{
			SetPosition(position);
			SetMergeState(mergeState);
		}

		public int GetPosition()
		{
			return position;
		}

		private void SetPosition(int value)
		{
			position = value;
		}

		public CellMergeState GetMergeState()
		{
			return mergeState;
		}

		private void SetMergeState(CellMergeState value)
		{
			mergeState = value;
		}
	}

	protected enum TokenKind
	{
		None = 0,
		TokenIsTextOrSpecialCharacter = 1,
	}
}
