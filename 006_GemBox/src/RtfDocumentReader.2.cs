/*
 * Builds a DocumentModel from an RTF token stream. It first checks the opening group and control
 * word, then walks the document with rule sets that look at the next token and hand it to a
 * handler. Destination groups fill the reader's lookup tables, which later content refers to by
 * index: fonts, colors, styles, lists, list pictures and list overrides. Document-format words
 * write to a layout state that each new section copies, and section-format words write to the open
 * section. Sections are opened lazily by EnsureSection and closed by EndSection, which also
 * settles first-page, even and default headers and footers against earlier sections.
 * ParseRtfToElements runs the whole read for one string and returns either the blocks of a single
 * plain section or the sections themselves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class RtfDocumentReader : RtfReaderBase {
	/// <summary>
	/// Document-level page width and height, margins, page color and hyphenation options gathered
	/// by ParseDocumentFormat. ResetSectionFormat copies the size and margins into a section when
	/// it is created or reset, so a later change here does not reach a section that is already
	/// open.
	/// </summary>
	private readonly DocumentLayoutState layoutState;
	/// <summary>
	/// Section being filled. It is null before the first content and after each EndSection.
	/// Section-format handlers dereference it without a check, which is why ParseSectionFormat
	/// calls EnsureSection before running its rules.
	/// </summary>
	private Section currentSection;
	/// <summary>
	/// First-page header and footer carried from section to section. ApplyHeadersFooters replaces
	/// it after each section, and GetInheritedHeaderFooter reads it for the two first-page types;
	/// it stays null until a section supplies one.
	/// </summary>
	private Tuple<HeaderFooter, HeaderFooter> firstPageHeadersFooters;

	public RtfDocumentReader(RtfTokenReader reader, DocumentModel document, RtfLoadOptions options)
		: base(reader, document, options) {
		// Layout state starts from DocumentLayoutState's own defaults and is only overwritten by
		// document-format or margin keywords that carry usable values.
		layoutState = new DocumentLayoutState();
	}

	/// <summary>
	/// The order matters. The opening group has to be consumed before anything else, and the
	/// formatting defaults are reset before the body so the first section and its text start from
	/// known formats.
	/// </summary>
	public override void ReadDocument() {
		ParseDocumentStart();
		InitializeSettings();
		ResetDefaults();
		ParseBody();

		// ParseDocumentStart entered one group by hand, so the body has to close it again; any
		// depth left above zero once ParseBody returns means an unbalanced group, and the read
		// fails.
		if (GetState().GetGroupDepth() > 0)
			throw new InvalidOperationException(StringTable.GetString(1682344630));
	}

	#region ParseDocumentStart

	/// <summary>
	/// Requires the stream to start with a group start followed by one specific control word.
	/// Either mismatch throws the same exception, so input that is not in this form is rejected
	/// before any content is read.
	/// </summary>
	private void ParseDocumentStart() {
		RtfToken token = GetReader().Read();
		if (token.Type != RtfTokenType.GroupStart)
			throw new InvalidOperationException(StringTable.GetString(1682344519));

		// The group start was consumed by a direct Read rather than by a rule set, so the group
		// depth is raised here by hand to keep the state's depth count in step with the braces.
		GetState().EnterGroup();

		token = GetReader().Read();
		if (token.Type != RtfTokenType.ControlWord || token.Text != StringTable.GetString(1682344464))
			throw new InvalidOperationException(StringTable.GetString(1682344519));

		// Reads and discards the token after the keyword, whatever its type.
		GetReader().Read();
	}

	private void InitializeSettings() {
		// Starts as true. ParseDocumentFormat sets it back to false only when its keyword appears,
		// so true is the result for documents that never mention it.
		GetDocument().Settings.DoNotExpandShiftReturn = true;
	}

	/// <summary>
	/// Clears the paragraph and character formats and the parser state before the body, so nothing
	/// from an earlier use of the base reader leaks into the document.
	/// </summary>
	private void ResetDefaults() {
		ResetParagraphFormat();
		ResetCharacterFormat();
		ResetState(true);
	}

	/// <summary>
	/// Runs when a section is opened. It fills the font name only if none has been set, using the
	/// font-table entry at the default index read by ParseDocumentHeader, and also switches the
	/// state to that font's charset so later text is decoded with it.
	/// </summary>
	private void ApplyDefaultCharacterFormat() {
		CharacterFormat format = GetState().GetCharacterFormat();
		StyleInfo font;

		if (string.IsNullOrEmpty(format.FontName) && GetDefaultFontIndex() >= 0 && TryGetFont(GetDefaultFontIndex(), out font)) {
			format.FontName = font.Name;
			GetState().SetCharset(font.Charset);
		}

		// A language of zero or below means none was given, and the current format's language is
		// left alone.
		if (GetDefaultLanguage() > 0)
			format.Language = LanguageMapper.GetCulture(GetDefaultLanguage());
	}

	#endregion

	/// <summary>
	/// For the four codes below, the matching parser runs only when the peeked token confirms the
	/// code; otherwise this returns having read nothing. Every other code goes to the base reader.
	/// </summary>
	protected override void ProcessControlWord(RtfControlWordCode code) {
		switch (code) {
			case RtfControlWordCode.Destination:
				if (ControlWordMatcher.IsDestination(GetReader().Peek().Text))
					ParseDestination();
				return;

			case RtfControlWordCode.HeaderFooter:
				if (ControlWordMatcher.IsControlWord(GetReader().Peek(), RtfControlWordCode.HeaderFooter))
					ParseHeaderFooter();
				return;

			case RtfControlWordCode.DocumentFormat:
				if (ControlWordMatcher.IsControlWord(GetReader().Peek(), RtfControlWordCode.DocumentFormat))
					ParseDocumentFormat();
				return;

			case RtfControlWordCode.SectionFormat:
				if (ControlWordMatcher.IsControlWord(GetReader().Peek(), RtfControlWordCode.SectionFormat))
					ParseSectionFormat();
				return;

			default:
				base.ProcessControlWord(code);
				return;
		}
	}

	/// <summary>
	/// Wraps the string in a MemoryStream through a StreamWriter, which writes UTF-8 by default,
	/// while the token reader decodes with options.Encoding. The parse runs against a throwaway
	/// DocumentModel.
	/// </summary>
	public static IList<Element> ParseRtfToElements(string rtf, RtfLoadOptions options) {
		DocumentModel document = new DocumentModel();

		using (MemoryStream stream = new MemoryStream()) {
			StreamWriter writer = new StreamWriter(stream);
			writer.Write(rtf);
			writer.Flush();
			// The writer leaves the stream positioned at its end, so the position must go back to
			// 0 before the reader sees any bytes.
			stream.Position = 0L;
			new RtfDocumentReader(new RtfTokenReader(stream, options.Encoding), document, options).ReadDocument();
		}

		List<Element> elements = new List<Element>();

		// A single section with no headers or footers is flattened into its blocks, so a fragment
		// with two paragraphs yields two Block elements. Any header or footer, or a second
		// section, makes the result a list of whole Section elements instead.
		if (document.Sections.Count == 1 && document.Sections[0].HeadersFooters.Count == 0) {
			foreach (Block block in document.Sections[0].Blocks)
				elements.Add(block);
		}
		else {
			foreach (Section section in document.Sections)
				elements.Add(section);
		}

		return elements;
	}

	/// <summary>
	/// Reads the default font index and the two default language values from keyword parameters; a
	/// keyword without a parameter is consumed with no effect. Other header-setting words are
	/// skipped, and a token no rule matches ends the run.
	/// </summary>
	private void ParseDocumentHeader() {
		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(MatchKeyword(StringTable.GetString(1682344462)), () => {
			if (GetReader().Peek().Parameter.HasValue)
				SetDefaultFontIndex(GetReader().Peek().Parameter.Value);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682344504)), () => {
			if (GetReader().Peek().Parameter.HasValue)
				SetDefaultLanguage(GetReader().Peek().Parameter.Value);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682344503)), () => {
			if (GetReader().Peek().Parameter.HasValue)
				SetDefaultEastAsianLanguage(GetReader().Peek().Parameter.Value);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Ignore(MatchControlWord(RtfControlWordCode.HeaderSetting));
		rules.StopOnUnknown();
		rules.Run();
	}

	/// <summary>
	/// Picks one of five table parsers by the peeked keyword's text and throws for any other
	/// keyword. The callers test IsDestination before calling it.
	/// </summary>
	private void ParseDestination() {
		string keyword = GetReader().Peek().Text;

		if (keyword == StringTable.GetString(1682344481))
			ParseFontTable();
		else if (keyword == StringTable.GetString(1682344915))
			ParseColorTable();
		else if (keyword == StringTable.GetString(1682344898))
			ParseStyleSheet();
		else if (keyword == StringTable.GetString(1682344947))
			ParseListTable();
		else if (keyword == StringTable.GetString(1682344931))
			ParseListOverrideTable();
		else
			throw new InvalidOperationException(StringTable.GetString(1682344843));
	}

	#region Font and color tables

	/// <summary>
	/// Collects font entries. GroupDepth is captured after the keyword has been read, so it records
	/// the depth of the table group itself, and the entry handlers can compare against it.
	/// </summary>
	private void ParseFontTable() {
		FieldResultState fontTable = new FieldResultState();
		fontTable.Owner = this;

		GetReader().Read();
		fontTable.GroupDepth = GetState().GetGroupDepth();

		var rules = new ControlWordRuleSet(GetReader(), GetState());
		rules.Add(MatchKeyword(StringTable.GetString(1682117601)), fontTable.ParseEntry, RuleFlags.Repeat);
		rules.Add(fontTable.IsNestedEntry, fontTable.ParseNestedEntry, RuleFlags.Repeat);
		rules.Add(fontTable.Finish, RuleFlags.None);

		// A separator right after the keyword is dropped before the rules run, so it is not taken
		// as the end of an entry.
		if (GetReader().Peek().Type == RtfTokenType.Separator)
			GetReader().Read();

		rules.Run();
	}

	/// <summary>
	/// Reads one font entry, starting from index 0, charset 0 and an empty name, so an entry
	/// missing any of these falls back to those values. A nested entry registers its separator rule
	/// with Repeat and ends through FinishNestedEntry; a flat entry registers the separator rule
	/// without Repeat.
	/// </summary>
	private void ParseFontEntry(bool nested) {
		StyleBuilder font = new StyleBuilder();
		font.Owner = this;
		font.FontIndex = 0;
		font.Charset = 0;
		font.Name = string.Empty;

		var rules = new ControlWordRuleSet(GetReader(), GetState());
		rules.Add(MatchKeyword(StringTable.GetString(1682117601)), font.ReadFontIndex, RuleFlags.Repeat);
		rules.Add(MatchKeyword(StringTable.GetString(1682344886)), font.ReadCharset, RuleFlags.Repeat);
		rules.Ignore(MatchControlWord(RtfControlWordCode.FontFamily));

		if (nested) {
			rules.Add(MatchTokenType(RtfTokenType.Separator), font.EndNestedEntry, RuleFlags.Repeat);
			rules.Add(font.FinishNestedEntry, RuleFlags.None);
		}
		else {
			rules.Add(MatchTokenType(RtfTokenType.Separator), font.EndEntry, RuleFlags.None);
		}

		rules.Add(font.IsNamePart, font.ReadNamePart, RuleFlags.Repeat);
		rules.Run();

		// The first definition of a font index wins, and a later entry with the same index is
		// dropped without error.
		if (!GetFontTable().ContainsKey(font.FontIndex)) {
			// For any charset other than 0 and 238, the name is cut at the last occurrence of a
			// string-table marker and trimmed. If the marker does not occur, the name is kept
			// whole.
			if (font.Charset != 0 && font.Charset != 238) {
				int index = font.Name.LastIndexOf(StringTable.GetString(1682118938), StringComparison.Ordinal);
				if (index != -1)
					font.Name = font.Name.Substring(0, index).Trim();
			}

			// Stored by index; ApplyDefaultCharacterFormat later looks up the default font here,
			// and takes both its name and its charset from this entry.
			GetFontTable().Add(font.FontIndex, new StyleInfo(font.Charset, font.Name));
		}
	}

	/// <summary>
	/// Color components start at -1 before any component keyword is read. Each separator adds the
	/// color built so far, and a theme-color keyword is handled by its own rule.
	/// </summary>
	private void ParseColorTable() {
		ListOverrideBuilder color = new ListOverrideBuilder();
		color.Owner = this;
		color.Red = -1;
		color.Green = -1;
		color.Blue = -1;
		color.Tint = -1;

		GetReader().Read();

		var rules = new ControlWordRuleSet(GetReader(), GetState());
		rules.Add(color.Finish, RuleFlags.None);
		rules.Add(MatchAnyKeyword(StringTable.GetString(1682401494), StringTable.GetString(1682403181), StringTable.GetString(1682403140)), color.ReadComponent, RuleFlags.Repeat);
		rules.Add(color.IsThemeColor, color.ReadThemeColor, RuleFlags.Repeat);
		rules.Add(MatchTokenType(RtfTokenType.Separator), color.AddColor, RuleFlags.Repeat);
		rules.Run();
	}

	#endregion

	#region Style sheet

	/// <summary>
	/// Builds styles into three lists by kind. Base and linked references are resolved only after
	/// the whole sheet has been read, so a style can refer by index to one defined later in the
	/// sheet.
	/// </summary>
	private void ParseStyleSheet() {
		ListTableBuilder styles = new ListTableBuilder();
		styles.Owner = this;
		styles.ParagraphStyles = new List<StyleEntry>();
		styles.CharacterStyles = new List<StyleEntry>();
		styles.TableStyles = new List<StyleEntry>();

		GetReader().Read();

		var rules = new ControlWordRuleSet(GetReader(), GetState());
		rules.Add(MatchKeyword(StringTable.GetString(1682116056)), styles.ParseParagraphStyle, RuleFlags.Repeat);
		rules.Add(MatchKeyword(StringTable.GetString(1682052374)), styles.ParseCharacterStyle, RuleFlags.Repeat);
		rules.Add(MatchKeyword(StringTable.GetString(1682334869)), styles.ParseTableStyle, RuleFlags.Repeat);
		rules.Add(MatchControlWord(RtfControlWordCode.StyleFormat), styles.ParseFormattedStyle, RuleFlags.Repeat);
		rules.Add(MatchTokenType(RtfTokenType.Text), styles.ParseTextStyle, RuleFlags.Repeat);
		rules.Add(MatchControlWord(RtfControlWordCode.StyleSetting), styles.ParseStyleSetting, RuleFlags.Repeat);
		rules.Add(styles.Finish, RuleFlags.None);
		rules.Run();

		ResolveStyleReferences(styles.ParagraphStyles, styles.CharacterStyles, styles.TableStyles);
	}

	/// <summary>
	/// Turns the index references saved in each StyleEntry into object links. An index that is
	/// absent, or that maps to null, leaves the link unset without error.
	/// </summary>
	private void ResolveStyleReferences(List<StyleEntry> paragraphStyles, List<StyleEntry> characterStyles, List<StyleEntry> tableStyles) {
		foreach (StyleEntry entry in paragraphStyles) {
			int? baseIndex = entry.GetBaseIndex();
			ParagraphStyle baseStyle;

			if (baseIndex.HasValue && GetParagraphStyles().TryGetValue(baseIndex.Value, out baseStyle) && baseStyle != null)
				((ParagraphStyle)entry.GetStyle()).BaseStyle = baseStyle;
		}

		foreach (StyleEntry entry in characterStyles) {
			CharacterStyle characterStyle = (CharacterStyle)entry.GetStyle();

			int? baseIndex = entry.GetBaseIndex();
			CharacterStyle baseStyle;

			if (baseIndex.HasValue && GetCharacterStyles().TryGetValue(baseIndex.Value, out baseStyle) && baseStyle != null)
				characterStyle.BaseStyle = baseStyle;

			// For character styles the entry's next index is used as the index of a linked
			// paragraph style.
			int? linkedIndex = entry.GetNextIndex();
			ParagraphStyle linkedStyle;

			if (linkedIndex.HasValue && GetParagraphStyles().TryGetValue(linkedIndex.Value, out linkedStyle) && linkedStyle != null) {
				// Only entries flagged as carrying character formatting take the linked paragraph
				// style's character format. The names are linked both ways either way.
				if (entry.HasCharacterFormat())
					characterStyle.CharacterFormat = linkedStyle.CharacterFormat.Clone();

				linkedStyle.SetLinkedStyleName(characterStyle.Name);
				characterStyle.SetLinkedStyleName(linkedStyle.Name);
			}
		}

		foreach (StyleEntry entry in tableStyles) {
			int? baseIndex = entry.GetBaseIndex();
			TableStyle baseStyle;

			if (baseIndex.HasValue && GetTableStyles().TryGetValue(baseIndex.Value, out baseStyle) && baseStyle != null)
				((TableStyle)entry.GetStyle()).BaseStyle = baseStyle;
		}
	}

	/// <summary>
	/// Reads one paragraph style entry. The paragraph format is reset first, so the format rules
	/// added below fill a clean format for this style; a separator adds the style, and the rule
	/// without a matcher finishes the entry.
	/// </summary>
	private void ParseParagraphStyle(List<StyleEntry> entries) {
		StyleNameBuilder style = new StyleNameBuilder();
		style.Owner = this;
		style.Entries = entries;
		style.Index = 0;
		style.Name = null;
		style.BaseIndex = null;

		ResetParagraphFormat();

		var rules = new ControlWordRuleSet(GetReader(), GetState());
		rules.Add(MatchKeyword(StringTable.GetString(1682116056)), style.ReadIndex, RuleFlags.Repeat);
		rules.Add(MatchKeyword(StringTable.GetString(1682344865)), style.ReadBaseIndex, RuleFlags.Repeat);
		rules.Ignore(MatchControlWord(RtfControlWordCode.StyleSetting));
		rules.Ignore(MatchKeyword(StringTable.GetString(1682336159)));
		AddParagraphFormatRules(rules);
		AddCharacterFormatRules(rules);
		rules.Add(MatchTokenType(RtfTokenType.Text), style.ReadName, RuleFlags.Repeat);
		rules.Add(style.IsStyleLink, style.ReadStyleLink, RuleFlags.Repeat);
		rules.Add(MatchTokenType(RtfTokenType.ControlSymbol), style.ReadControlSymbol, RuleFlags.Repeat);
		rules.Add(MatchTokenType(RtfTokenType.Separator), style.AddStyle, RuleFlags.Repeat);
		rules.Add(style.Finish, RuleFlags.None);
		rules.Run();
	}

	/// <summary>
	/// Reads one character style entry. The whole state is reset first, and the linked index and
	/// the style flag are kept so ResolveStyleReferences can link this style to a paragraph style.
	/// </summary>
	private void ParseCharacterStyle(List<StyleEntry> entries) {
		CharacterStyleBuilder style = new CharacterStyleBuilder();
		style.Owner = this;
		style.Entries = entries;
		style.Index = 0;
		style.Name = null;
		style.BaseIndex = null;
		style.LinkedIndex = null;
		style.HasCharacterFormat = false;

		ResetState(true);

		var rules = new ControlWordRuleSet(GetReader(), GetState());
		rules.Add(MatchKeyword(StringTable.GetString(1682052374)), style.ReadIndex, RuleFlags.Repeat);
		rules.Add(MatchKeyword(StringTable.GetString(1682344865)), style.ReadBaseIndex, RuleFlags.Repeat);
		rules.Add(MatchKeyword(StringTable.GetString(1682344784)), style.ReadLinkedIndex, RuleFlags.Repeat);
		rules.Add(MatchKeyword(StringTable.GetString(1682344780)), style.ReadStyleFlag, RuleFlags.Repeat);
		rules.Ignore(MatchControlWord(RtfControlWordCode.StyleSetting));
		AddCharacterFormatRules(rules);
		rules.Add(MatchTokenType(RtfTokenType.Text), style.ReadName, RuleFlags.Repeat);
		rules.Add(style.IsStyleLink, style.ReadStyleLink, RuleFlags.Repeat);
		rules.Add(MatchTokenType(RtfTokenType.ControlSymbol), style.ReadControlSymbol, RuleFlags.Repeat);
		rules.Add(MatchTokenType(RtfTokenType.Separator), style.AddStyle, RuleFlags.Repeat);
		rules.Add(style.Finish, RuleFlags.None);
		rules.Run();
	}

	/// <summary>
	/// All entry data lives in locals that the lambdas below capture, so the values read by one
	/// rule are seen by the separator rule that builds the style. A missing name or index falls
	/// back as shown in those rules.
	/// </summary>
	private void ParseTableStyle(List<StyleEntry> entries) {
		int index = 0;
		string name = null;
		int? baseIndex = null;
		TableFormat tableFormat = new TableFormat();
		TableRowFormat rowFormat = new TableRowFormat();
		TableCellFormat cellFormat = new TableCellFormat();
		bool isConditional = false;
		TableStyleFormatType conditionType = TableStyleFormatType.WholeTable;
		int rowValue = 0;
		bool rowFlag = false;

		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(MatchKeyword(StringTable.GetString(1682334869)), () => {
			// A missing parameter gives index 0.
			index = GetReader().Peek().Parameter.GetValueOrDefault();
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682344865)), () => {
			// Stays null when the keyword has no parameter, and ResolveStyleReferences then sets
			// no base style.
			baseIndex = GetReader().Peek().Parameter;
			GetReader().Read();
		}, RuleFlags.Repeat);

		// A condition keyword turns this entry into a conditional format for a table style already
		// registered under the same index, rather than a new style.
		rules.Add(() => ControlWordMatcher.IsTableStyleCondition(GetReader().Peek().Text), () => {
			isConditional = true;
			conditionType = EnumParser.ParseTableStyleFormatType(GetReader().Peek().Text);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Ignore(MatchControlWord(RtfControlWordCode.StyleSetting));
		rules.Add(MatchControlWord(RtfControlWordCode.TableFormat), () => ParseTableFormat(tableFormat, true), RuleFlags.Repeat);
		rules.Add(MatchControlWord(RtfControlWordCode.TableRowFormat), () => ParseTableRowFormat(rowFormat, tableFormat, true, out rowValue, out rowFlag), RuleFlags.Repeat);
		rules.Add(MatchControlWord(RtfControlWordCode.TableCellFormat), () => ParseTableCellFormat(cellFormat), RuleFlags.Repeat);
		AddParagraphFormatRules(rules);
		AddCharacterFormatRules(rules);

		rules.Add(MatchTokenType(RtfTokenType.Text), () => {
			name = GetReader().Peek().Text;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchTokenType(RtfTokenType.Separator), () => {
			StyleCollection styles = GetDocument().Styles;

			// Builds a name from the index and counts up until it is unique. For example, index 5
			// with the names for 5 and 6 already taken fills the format with 5, then 6, then 7,
			// and uses the first name that Styles does not contain.
			if (name == null) {
				int number = index;
				name = string.Format(CultureInfo.InvariantCulture, StringTable.GetString(1682344126), number);
				while (styles.Contains(name))
					name = string.Format(CultureInfo.InvariantCulture, StringTable.GetString(1682344126), ++number);
			}

			// A conditional entry needs an earlier plain entry with the same index, or it throws.
			// The table, row, cell, paragraph and character formats read so far are cloned into
			// that style's slot for the condition type.
			if (isConditional) {
				TableStyle style;
				if (!GetTableStyles().TryGetValue(index, out style) || style == null)
					throw new InvalidOperationException(StringTable.GetString(1682344096));

				TableStyleFormat conditionalFormat = style.ConditionalFormats[conditionType];
				conditionalFormat.TableFormat = tableFormat.Clone();
				conditionalFormat.RowFormat = rowFormat.Clone();
				conditionalFormat.CellFormat = cellFormat.Clone();
				conditionalFormat.ParagraphFormat = GetState().GetParagraphFormat().Clone();
				conditionalFormat.CharacterFormat = GetState().GetCharacterFormat().Clone();
			}
			else {
				TableStyle style = null;

				// A style with the same name that already exists is reused and overwritten if it
				// is a table style. One of any other type makes the read fail.
				if (styles.Contains(name)) {
					Style existing = styles[name];
					if (existing.StyleType != StyleType.Table)
						throw new InvalidOperationException(StringTable.GetString(1682345856));
					style = (TableStyle)existing;
				}
				else {
					styles.Add(style = new TableStyle(name));
				}

				style.TableFormat = tableFormat.Clone();
				style.RowFormat = rowFormat.Clone();
				style.CellFormat = cellFormat.Clone();
				style.ParagraphFormat = GetState().GetParagraphFormat().Clone();
				style.CharacterFormat = GetState().GetCharacterFormat().Clone();

				// Recorded so ResolveStyleReferences can set the base style after the sheet is
				// complete.
				entries.Add(new StyleEntry(style, baseIndex));

				// Two plain table styles with the same index throw, since conditional entries find
				// their style by that index.
				if (!GetTableStyles().ContainsKey(index))
					GetTableStyles().Add(index, style);
				else
					throw new InvalidOperationException(StringTable.GetString(1682343965));
			}

			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(() => GetReader().Read(), RuleFlags.None);
		rules.Run();
	}

	#endregion

	#region Lists

	/// <summary>
	/// Reads list definitions and the list picture table; the rule without a matcher consumes one
	/// token and ends the run.
	/// </summary>
	private void ParseListTable() {
		GetReader().Read();

		var rules = new ControlWordRuleSet(GetReader(), GetState());
		rules.Add(MatchKeyword(StringTable.GetString(1682344831)), ParseList, RuleFlags.Repeat);
		rules.Add(MatchKeyword(StringTable.GetString(1682344810)), ParseListPictureTable, RuleFlags.Repeat);
		rules.Add(() => GetReader().Read(), RuleFlags.None);
		rules.Run();
	}

	/// <summary>
	/// Pictures are appended in reading order. A list level later picks its bullet picture by
	/// position in this list, so this table must be read before any list level that uses one.
	/// </summary>
	private void ParseListPictureTable() {
		GetReader().Read();

		var rules = new ControlWordRuleSet(GetReader(), GetState());
		rules.Add(MatchKeyword(StringTable.GetString(1682038604)), () => GetPictures().Add(ReadPicture()), RuleFlags.Repeat);
		rules.Add(MatchKeyword(StringTable.GetString(1682333851)), () => {
			Picture picture = ReadShapePicture();
			GetPictures().Add(picture);
		}, RuleFlags.Repeat);
		rules.Add(() => GetReader().Read(), RuleFlags.None);
		rules.Run();
	}

	/// <summary>
	/// Reads one list. Each level keyword fills the next ListLevelFormat in order, so the first
	/// level group read goes to level 0, the second to level 1, and so on.
	/// </summary>
	private void ParseList() {
		GetReader().Read();

		ListStyle listStyle = new ListStyle();
		var levels = listStyle.ListLevelFormats;
		int listId = 0;
		int levelIndex = 0;

		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(MatchKeyword(StringTable.GetString(1682344728)), () => {
			ParseListLevel(levels[levelIndex], levelIndex);
			levelIndex++;
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682344712)), () => {
			if (GetReader().Peek().Parameter.HasValue)
				listId = GetReader().Peek().Parameter.Value;
			GetReader().Read();
		}, RuleFlags.Repeat);

		// Registers the list under the last id read, or 0 if no id keyword appeared.
		// ParseListOverride finds it here by that id.
		rules.Add(() => {
			GetListStyles().Add(listId, listStyle);
			GetReader().Read();
		}, RuleFlags.None);

		rules.Ignore(MatchControlWord(RtfControlWordCode.ListSetting));
		rules.Ignore(MatchKeyword(StringTable.GetString(1682344709)));
		rules.Run();
	}

	/// <summary>
	/// Reads one list level. ResetState(false) runs first, so the character formatting read inside
	/// the level starts fresh. Positions and text are gathered into locals and applied after the
	/// run.
	/// </summary>
	private void ParseListLevel(ListLevelFormat level, int levelIndex) {
		GetReader().Read();
		ResetState(false);

		double numberPosition = 0d;
		double textPosition = 0d;
		RtfToken[] levelText = null;
		List<int> levelNumbers = null;

		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(MatchAnyKeyword(StringTable.GetString(1682344757), StringTable.GetString(1682344740)), () => {
			level.NumberStyle = EnumParser.ParseNumberStyle(GetReader().Peek().Parameter.GetValueOrDefault());
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchAnyKeyword(StringTable.GetString(1682343124), StringTable.GetString(1682343110)), () => {
			level.Alignment = EnumParser.ParseListAlignment(GetReader().Peek().Parameter.GetValueOrDefault());
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343153)), () => {
			level.StartAt = GetReader().Peek().Parameter.GetValueOrDefault();
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343140)), () => {
			int? parameter = GetReader().Peek().Parameter;
			// With no parameter, or parameter 1, numbering restarts after the previous level.
			// levelIndex 3 gives 2, and level 0 gives 0; any other value leaves the setting
			// unchanged.
			if (!parameter.HasValue || parameter.Value == 1)
				level.RestartAfterLevel = levelIndex > 0 ? levelIndex - 1 : 0;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343049)), () => {
			level.TrailingCharacter = EnumParser.ParseTrailingCharacter(GetReader().Peek().Parameter.GetValueOrDefault());
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343103)), () => {
			level.IsLegal = GetReader().Peek().Parameter.GetValueOrDefault() > 0;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343084)), () => {
			levelText = ParseLevelText();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343004)), () => {
			levelNumbers = ParseLevelNumbers();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682342979)), () => {
			if (GetReader().Peek().Parameter.HasValue)
				level.BulletPicture = GetPictures()[GetReader().Peek().Parameter.Value];
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Ignore(MatchKeyword(StringTable.GetString(1682116056)));
		rules.Add(MatchControlWord(RtfControlWordCode.CharacterFormat), () => ParseCharacterFormatting(RuleFlags.None), RuleFlags.Repeat);

		rules.Add(MatchAnyKeyword(StringTable.GetString(1682399172), StringTable.GetString(1682343030)), () => {
			numberPosition = UnitConverter.Convert(GetReader().Peek().Parameter.GetValueOrDefault(), UnitKind.Twip);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682349962)), () => {
			// The converted indent is stored with its sign flipped: a parameter of 360 twips is
			// converted and then negated.
			textPosition = UnitConverter.Convert(GetReader().Peek().Parameter.GetValueOrDefault(), UnitKind.Twip) * -1d;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Ignore(MatchKeyword(StringTable.GetString(1682349704)));
		rules.Ignore(MatchControlWord(RtfControlWordCode.ListSetting));

		// Copies the character format read for the level with its background color cleared. A
		// bullet level with no ASCII font gets a fixed font name from the string table.
		rules.Add(() => {
			level.CharacterFormat = GetState().GetCharacterFormat().Clone();
			level.CharacterFormat.BackgroundColor = Color.Empty;

			if (level.NumberStyle == NumberStyle.Bullet && !level.CharacterFormat.GetFonts().GetAscii().HasValue)
				level.CharacterFormat.FontName = StringTable.GetString(1682344392);

			GetReader().Read();
		}, RuleFlags.None);

		rules.Run();

		// Assigned after the run even when no position keyword appeared, in which case both
		// positions are 0.
		level.NumberPosition = numberPosition;
		level.TextPosition = textPosition;

		// Builds NumberFormat from the level text. position counts characters of the text, and
		// each position listed in levelNumbers has to hold a control symbol whose parameter is a
		// level number.
		if (levelText != null && levelNumbers != null) {
			StringBuilder format = new StringBuilder();
			int position = 0;

			foreach (RtfToken token in levelText) {
				if (levelNumbers.Contains(position)) {
					if (token.Type == RtfTokenType.ControlSymbol && token.Parameter.HasValue) {
						// A placeholder's level parameter is written one higher into the format.
						// For example, with text tokens [symbol 0, ".", symbol 1] and levelNumbers
						// [0, 2], the result is the format filled with 1, then ".", then the
						// format filled with 2.
						format.Append(string.Format(CultureInfo.InvariantCulture, StringTable.GetString(1682343020), token.Parameter.Value + 1));
						position++;
						continue;
					}

					// A placeholder position that does not hold a control symbol with a parameter
					// makes the level text invalid.
					throw new InvalidOperationException(StringTable.GetString(1682342939));
				}

				if (ControlWordMatcher.IsUnicodeCharacter(token)) {
					int code = token.Parameter.Value;
					// A negative parameter is a signed 16-bit code, so adding 65536 gives its
					// unsigned value; for example -4064 becomes 61472.
					format.Append((char)(code >= 0 ? code : code + 65536));
					position++;
				}
				else {
					string text = token.Text;
					format.Append(text);
					position += text.Length;
				}
			}

			level.NumberFormat = format.ToString();
		}
	}

	/// <summary>
	/// Reads level text tokens. The first control symbol is the declared length; every later
	/// symbol, each text character and each unicode keyword count against it. For example, a length
	/// of 3 followed by a symbol, "." and a symbol ends at 0.
	/// </summary>
	private RtfToken[] ParseLevelText() {
		GetReader().Read();

		List<RtfToken> tokens = new List<RtfToken>();
		int remainingLength = 0;
		bool lengthFound = false;

		var rules = new ControlWordRuleSet(GetReader(), GetState());

		// Only the first symbol sets the length. Every later symbol counts as one character and is
		// kept as a token.
		rules.Add(MatchTokenType(RtfTokenType.ControlSymbol), () => {
			if (!lengthFound) {
				remainingLength = GetReader().Peek().Parameter.GetValueOrDefault();
				lengthFound = true;
			}
			else {
				tokens.Add(GetReader().Peek());
				remainingLength--;
				if (remainingLength < 0)
					throw new InvalidOperationException(StringTable.GetString(1682344389));
			}
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Ignore(MatchTokenType(RtfTokenType.Separator));

		// Text before the length has been read throws. Text longer than what remains also throws.
		rules.Add(MatchTokenType(RtfTokenType.Text), () => {
			if (!lengthFound)
				throw new InvalidOperationException(StringTable.GetString(1682344379));

			tokens.Add(GetReader().Peek());
			remainingLength -= GetReader().Peek().Text.Length;
			if (remainingLength < 0)
				throw new InvalidOperationException(StringTable.GetString(1682344389));

			GetReader().Read();
		}, RuleFlags.Repeat);

		// A unicode keyword counts as one character. Any text token right after it is always read
		// and dropped. When that text is missing or only spaces, up to the state's unicode skip
		// count of following control symbols are dropped too.
		rules.Add(MatchKeyword(StringTable.GetString(1682115986)), () => {
			if (!lengthFound)
				throw new InvalidOperationException(StringTable.GetString(1682344379));

			tokens.Add(GetReader().Peek());
			remainingLength--;
			if (remainingLength < 0)
				throw new InvalidOperationException(StringTable.GetString(1682344389));

			GetReader().Read();

			bool textFound = false;
			if (GetReader().Peek().Type == RtfTokenType.Text) {
				if (!string.IsNullOrEmpty(GetReader().Peek().Text.TrimStart(' ')))
					textFound = true;
				GetReader().Read();
			}

			int charactersToSkip = GetState().GetUnicodeSkipCount();
			while (!textFound && GetReader().Peek().Type == RtfTokenType.ControlSymbol && charactersToSkip-- > 0)
				GetReader().Read();
		}, RuleFlags.Repeat);

		// Ending the group with characters still owed to the declared length throws.
		rules.Add(() => {
			if (remainingLength > 0)
				throw new InvalidOperationException(StringTable.GetString(1682344291));
			GetReader().Read();
		}, RuleFlags.None);

		rules.Ignore(DelegateCache.Instance.IsLevelTextIgnorable);
		rules.Run();

		return tokens.ToArray();
	}

	/// <summary>
	/// Collects the placeholder positions. Each parameter is reduced by one, so a parameter of 1
	/// becomes position 0, matching the 0-based position that ParseListLevel counts. Symbols
	/// without a parameter are consumed and ignored.
	/// </summary>
	private List<int> ParseLevelNumbers() {
		GetReader().Read();

		List<int> levelNumbers = new List<int>();

		var rules = new ControlWordRuleSet(GetReader(), GetState());
		rules.Add(MatchTokenType(RtfTokenType.ControlSymbol), () => {
			if (GetReader().Peek().Parameter.HasValue)
				levelNumbers.Add(GetReader().Peek().Parameter.Value - 1);
			GetReader().Read();
		}, RuleFlags.Repeat);
		rules.Ignore(MatchTokenType(RtfTokenType.Separator));
		rules.Add(() => GetReader().Read(), RuleFlags.None);
		rules.Ignore(DelegateCache.Instance.IsLevelNumbersIgnorable);
		rules.Run();

		return levelNumbers;
	}

	private void ParseListOverrideTable() {
		GetReader().Read();

		var rules = new ControlWordRuleSet(GetReader(), GetState());
		rules.Add(MatchKeyword(StringTable.GetString(1682343385)), ParseListOverride, RuleFlags.Repeat);
		rules.Add(() => GetReader().Read(), RuleFlags.None);
		rules.Run();
	}

	/// <summary>
	/// Maps an override index to a list by id. Both values default to 0 when missing, and the list
	/// is looked up in the table built by ParseList, so the list table has to be read first.
	/// </summary>
	private void ParseListOverride() {
		GetReader().Read();

		int listId = 0;
		int overrideIndex = 0;

		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(MatchKeyword(StringTable.GetString(1682344712)), () => {
			listId = GetReader().Peek().Parameter.GetValueOrDefault();
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682336230)), () => {
			overrideIndex = GetReader().Peek().Parameter.GetValueOrDefault();
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Ignore(MatchKeyword(StringTable.GetString(1682343372)));

		rules.Add(() => {
			// A second override with the same index throws, and the message includes that index.
			if (GetListOverrides().ContainsKey(overrideIndex))
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringTable.GetString(1682344224), overrideIndex.ToString(CultureInfo.InvariantCulture)));

			GetListOverrides().Add(overrideIndex, new ListOverrideEntry(GetListStyles()[listId]));
			GetReader().Read();
		}, RuleFlags.None);

		rules.Run();
	}

	#endregion

	#region Body

	/// <summary>
	/// Main loop over the document body. Each branch opens a section only when it actually needs
	/// one, and formatting words read between blocks update the state that the next block picks up.
	/// </summary>
	private void ParseBody() {
		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(MatchControlWord(RtfControlWordCode.HeaderSetting), ParseDocumentHeader, RuleFlags.Repeat);

		rules.Add(() => ControlWordMatcher.IsDestination(GetReader().Peek().Text), () => {
			ParseDestination();
			GetReader().Skip();
		}, RuleFlags.Repeat);

		// EnsureSection runs first so even an empty section exists before it is closed. The next
		// content then opens a new section.
		rules.Add(MatchKeyword(StringTable.GetString(1682334971)), () => {
			EnsureSection();
			EndSection();
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchControlWord(RtfControlWordCode.HeaderFooter), () => {
			EnsureSection();
			ParseHeaderFooter();
		}, RuleFlags.Repeat);

		rules.Add(MatchParagraphContent(), () => {
			// Whitespace-only text is consumed without opening a section, so line breaks between
			// groups do not create empty sections.
			if (GetReader().Peek().Type == RtfTokenType.Text && string.IsNullOrEmpty(GetReader().Peek().Text.Trim())) {
				GetReader().Read();
				return;
			}

			EnsureSection();
			ParseBlocks(null, ElementType.Section);
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682336159)), () => {
			EnsureSection();
			ParseBlocks(null, ElementType.Section);
		}, RuleFlags.Repeat);

		rules.Add(MatchAnyKeyword(StringTable.GetString(1682336254), StringTable.GetString(1682336149), StringTable.GetString(1682336128)), () => {
			EnsureSection();
			ParseBlocks(null, ElementType.Section);
		}, RuleFlags.Repeat);

		AddDocumentFormatRule(rules);
		AddSectionFormatRule(rules);
		AddParagraphFormatRules(rules);
		AddCharacterFormatRules(rules);
		rules.Ignore(MatchControlWord(RtfControlWordCode.Unsupported));
		rules.Run();

		// The last section is never ended by a section-end keyword, so it is closed here to apply
		// its headers and footers and pop its block container.
		if (currentSection != null)
			EndSection();
	}

	/// <summary>
	/// EnsureSection runs after ParseDocumentFormat, so a section opened here picks up the page
	/// size and margins just read. A section that is already open is left as it is.
	/// </summary>
	private void AddDocumentFormatRule(ControlWordRuleSet rules) {
		rules.Add(MatchControlWord(RtfControlWordCode.DocumentFormat), () => {
			ParseDocumentFormat();
			EnsureSection();
		}, RuleFlags.Repeat);
	}

	private void AddSectionFormatRule(ControlWordRuleSet rules) {
		rules.Add(MatchControlWord(RtfControlWordCode.SectionFormat), ParseSectionFormat, RuleFlags.Repeat);
	}

	#endregion

	#region Document format

	/// <summary>
	/// Reads a run of document-format words into layoutState, the document settings and the
	/// protection settings. A token no rule matches ends the run.
	/// </summary>
	private void ParseDocumentFormat() {
		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(MatchKeyword(StringTable.GetString(1682343412)), ParseInfo, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343395)), () => {
			int width = GetReader().Peek().Parameter.GetValueOrDefault();
			// Zero or missing sizes are ignored, which keeps the previous width.
			if (width > 0)
				layoutState.PageWidth = UnitConverter.Convert(width, UnitKind.Twip);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343324)), () => {
			int height = GetReader().Peek().Parameter.GetValueOrDefault();
			if (height > 0)
				layoutState.PageHeight = UnitConverter.Convert(height, UnitKind.Twip);
			GetReader().Read();
		}, RuleFlags.Repeat);

		// ParseDocumentMargin only peeks at the token, so the keyword is consumed here.
		rules.Add(() => ControlWordMatcher.IsDocumentMargin(GetReader().Peek().Text), () => {
			ParseDocumentMargin();
			GetReader().Read();
		}, RuleFlags.Repeat);

		// The same restriction can come from a keyword's own text or, below, from a numeric
		// parameter; whichever comes later wins.
		rules.Add(() => ControlWordMatcher.IsEditingRestriction(GetReader().Peek().Text), () => {
			GetDocument().Protection.EditingRestriction = EnumParser.ParseEditingRestriction(GetReader().Peek().Text);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343305)), () => {
			GetDocument().Protection.EnforceEditingRestriction = GetReader().Peek().Parameter.GetValueOrDefault() > 0;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343359)), () => {
			GetDocument().Protection.EditingRestriction = EnumParser.ParseEditingRestriction(GetReader().Peek().Parameter.GetValueOrDefault());
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343343)), () => {
			GetDocument().Protection.LimitFormatting = true;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343263)), () => {
			GetDocument().Protection.EnforceEditingRestriction = true;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343239)), () => {
			GetDocument().Settings.SetFlag(true);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343287)), () => {
			GetDocument().Settings.DoNotExpandShiftReturn = false;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1681933641)), ParseBackground, RuleFlags.Repeat);

		rules.Add(() => ControlWordMatcher.IsFootnoteSetting(GetReader().Peek().Text), () => {
			ApplyNoteSetting(GetDocument().Settings.Footnote, GetReader().Peek());
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(() => ControlWordMatcher.IsEndnoteSetting(GetReader().Peek().Text), () => {
			ApplyNoteSetting(GetDocument().Settings.Endnote, GetReader().Peek());
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343270)), () => {
			int? parameter = GetReader().Peek().Parameter;
			// A missing parameter means on and 0 means off, so the bare keyword turns
			// auto-hyphenation on.
			layoutState.HyphenationOptions.AutoHyphenation = (parameter.HasValue ? parameter.GetValueOrDefault() : 1) > 0;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343185)), () => {
			int? parameter = GetReader().Peek().Parameter;
			layoutState.HyphenationOptions.HyphenateCaps = (parameter.HasValue ? parameter.GetValueOrDefault() : 1) > 0;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343168)), () => {
			layoutState.HyphenationOptions.ConsecutiveHyphensLimit = GetReader().Peek().Parameter.GetValueOrDefault();
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343217)), () => {
			layoutState.HyphenationOptions.HyphenationZone = UnitConverter.Convert(GetReader().Peek().Parameter.GetValueOrDefault(), UnitKind.Twip);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Ignore(MatchControlWord(RtfControlWordCode.DocumentFormat));
		rules.StopOnUnknown();
		rules.Run();
	}

	/// <summary>
	/// Reads the page background. A shape's fill color property is parsed as a non-negative integer
	/// whose low three bytes are passed in order: 255 gives (255, 0, 0) and 16711680 gives (0, 0,
	/// 255). A missing, non-numeric or negative value leaves the page color unchanged.
	/// </summary>
	private void ParseBackground() {
		ReadGroupStart(StringTable.GetString(1681933641), StringTable.GetString(1682343200), StringTable.GetString(1681933641));

		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(MatchKeyword(StringTable.GetString(1682333845)), () => {
			FieldInstruction shape = ReadShape();
			if (shape != null) {
				var properties = shape.GetData().GetProperties();
				string fillColor = properties.ContainsKey(StringTable.GetString(1682334494)) ? properties[StringTable.GetString(1682334494)] as string : null;
				int color;

				if (fillColor != null && int.TryParse(fillColor, out color) && color >= 0)
					layoutState.PageColor = new Color((byte)color, (byte)(color >> 8), (byte)(color >> 16));
			}
		}, RuleFlags.Repeat);

		rules.Add(() => GetReader().Read(), RuleFlags.None);
		rules.Run();
	}

	private void ParseInfo() {
		ReadGroupStart(StringTable.GetString(1682343412), StringTable.GetString(1682343633), StringTable.GetString(1682343412));

		var rules = new ControlWordRuleSet(GetReader(), GetState());
		rules.Add(() => ControlWordMatcher.IsDocumentProperty(GetReader().Peek().Text), ParseDocumentProperty, RuleFlags.Repeat);
		rules.Add(() => GetReader().Read(), RuleFlags.None);
		rules.Run();
	}

	/// <summary>
	/// Reads one property group. The property defaults to Author. The three date properties go
	/// through ParseDateTime and the others take their group text; a null or empty value is never
	/// stored.
	/// </summary>
	private void ParseDocumentProperty() {
		BuiltInDocumentProperty property = BuiltInDocumentProperty.Author;
		string value = null;

		var rules = new ControlWordRuleSet(GetReader(), GetState());

		// This keyword stores the group text as a DocumentInfoBlock on the document instead of as
		// a built-in property.
		rules.Add(MatchKeyword(StringTable.GetString(1682343628)), () => {
			GetReader().Read();
			DocumentModel document = GetDocument();
			DocumentInfoBlock infoBlock = new DocumentInfoBlock();
			infoBlock.SetText(ReadGroupText(true));
			document.SetDocumentInfo(infoBlock);
		}, RuleFlags.Repeat);

		rules.Add(() => ControlWordMatcher.IsDocumentProperty(GetReader().Peek().Text), () => {
			property = EnumParser.ParseDocumentProperty(GetReader().Peek().Text);
			GetReader().Read();

			if (property == BuiltInDocumentProperty.DateContentCreated || property == BuiltInDocumentProperty.DateLastSaved || property == BuiltInDocumentProperty.DateLastPrinted) {
				value = ParseDateTime();
				return;
			}

			value = ReadGroupText(true);
		}, RuleFlags.Repeat);

		rules.Add(() => GetReader().Read(), RuleFlags.None);
		rules.Run();

		if (!string.IsNullOrEmpty(value))
			GetDocument().DocumentProperties.BuiltIn[property] = value;
	}

	/// <summary>
	/// Reads the year, month, day, hour, minute and second control words of a date group
	/// and returns the date converted to UTC, or null when no date information was found.
	/// </summary>
	private string ParseDateTime() {
		int year = 0;
		int month = 0;
		int day = 0;
		int hour = 0;
		int minute = 0;
		int second = 0;

		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(() => ControlWordMatcher.IsDateComponent(GetReader().Peek().Text), () => {
			int value = GetReader().Peek().Parameter.GetValueOrDefault();
			string keyword = GetReader().Peek().Text;

			if (keyword == StringTable.GetString(1682344604))
				year = value;
			else if (keyword == StringTable.GetString(1682344597))
				month = value;
			else if (keyword == StringTable.GetString(1681935187))
				day = value;
			else if (keyword == StringTable.GetString(1681936920))
				hour = value;
			else if (keyword == StringTable.GetString(1682344578))
				minute = value;
			else if (keyword == StringTable.GetString(1682344632))
				second = value;

			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.StopOnUnknown();
		rules.Run();

		// An all-zero date returns null, which ParseDocumentProperty skips, so the property is
		// left unset.
		if (year == 0 && month == 0 && day == 0 && hour == 0 && minute == 0 && second == 0)
			return null;

		// Missing parts get fallbacks so a group with only a time still makes a date; hour 10
		// alone becomes 1 January 2048 at 10:00.
		if (year == 0)
			year = 2048;

		if (month == 0)
			month = 1;

		if (day == 0)
			day = 1;

		// Month and day must both be in range here, or the DateTime constructor throws.
		DateTime date = new DateTime(year, month, day, hour, minute, second);
		// The value is built with unspecified kind, so ToUniversalTime treats it as local time of
		// the machine running the reader.
		date = date.ToUniversalTime();

		return date.ToString(StringTable.GetString(1682116820), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Sets one document margin from the keyword. The page is then grown so that it is at least 100
	/// larger than the two opposite margins combined, in converted units: a width of 500 with left
	/// and right margins of 300 each becomes 700.
	/// </summary>
	private void ParseDocumentMargin() {
		int? parameter = GetReader().Peek().Parameter;
		double value = UnitConverter.Convert(parameter.GetValueOrDefault(), UnitKind.Twip);
		string keyword = GetReader().Peek().Text;

		if (keyword == StringTable.GetString(1682343667))
			layoutState.PageMargins.Left = value;
		else if (keyword == StringTable.GetString(1682343663))
			layoutState.PageMargins.Right = value;
		else if (keyword == StringTable.GetString(1682343579))
			layoutState.PageMargins.Top = value;
		else if (keyword == StringTable.GetString(1682343575))
			layoutState.PageMargins.Bottom = value;
		else if (keyword == StringTable.GetString(1682046146))
			layoutState.PageMargins.Gutter = value;

		layoutState.PageWidth = Math.Max(layoutState.PageWidth, layoutState.PageMargins.Left + layoutState.PageMargins.Right + 100d);
		layoutState.PageHeight = Math.Max(layoutState.PageHeight, layoutState.PageMargins.Top + layoutState.PageMargins.Bottom + 100d);
	}

	#endregion

	#region Section format

	/// <summary>
	/// Reads a run of section-format words into the current section, opening one if needed. The
	/// first-page and odd/even flags are kept in the state until EndSection reads them.
	/// </summary>
	private void ParseSectionFormat() {
		EnsureSection();

		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(MatchKeyword(StringTable.GetString(1682343555)), () => {
			// Restores the section defaults from layoutState; later words in the same run then
			// apply on top.
			ResetSectionFormat();
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(() => ControlWordMatcher.IsSectionBreak(GetReader().Peek().Text), () => {
			currentSection.PageSetup.SectionStart = EnumParser.ParseSectionStart(GetReader().Peek().Text);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343615)), () => {
			// Setting a start number also switches page numbering on as Decimal if it was None.
			currentSection.PageSetup.PageStartingNumber = GetReader().Peek().Parameter;
			if (currentSection.PageSetup.PageNumberStyle == NumberStyle.None)
				currentSection.PageSetup.PageNumberStyle = NumberStyle.Decimal;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(() => ControlWordMatcher.IsPageNumberStyle(GetReader().Peek().Text), () => {
			currentSection.PageSetup.PageNumberStyle = EnumParser.ParseNumberStyle(GetReader().Peek().Text);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343599)), () => {
			// Width and height arrive in separate keywords, so each keeps the other current
			// dimension and SetPageSize recomputes the orientation from the pair.
			SetPageSize(UnitConverter.Convert(GetReader().Peek().Parameter.GetValueOrDefault(), UnitKind.Twip), currentSection.PageSetup.PageHeight);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343512)), () => {
			SetPageSize(currentSection.PageSetup.PageWidth, UnitConverter.Convert(GetReader().Peek().Parameter.GetValueOrDefault(), UnitKind.Twip));
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343509)), () => {
			PageSetup pageSetup = currentSection.PageSetup;
			if (pageSetup.PageWidth < pageSetup.PageHeight)
				pageSetup.Orientation = Orientation.Landscape;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343493)), () => {
			currentSection.PageSetup.LinePitch = GetReader().Peek().Parameter;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(() => ControlWordMatcher.IsSectionMargin(GetReader().Peek().Text), () => {
			ParseSectionMargin();
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(() => ControlWordMatcher.IsPageBorder(GetReader().Peek().Text), ParsePageBorders, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343539)), () => {
			// A missing parameter means every line (1), and values below 1 are ignored. Turning
			// numbering on sets a restart of NewPage unless a restart setting was already chosen.
			int? parameter = GetReader().Peek().Parameter;
			int countBy = parameter.HasValue ? parameter.GetValueOrDefault() : 1;

			if (countBy >= 1) {
				currentSection.PageSetup.LineNumberCountBy = countBy;
				if (currentSection.PageSetup.LineNumberRestartSetting == LineNumberRestartSetting.None)
					currentSection.PageSetup.LineNumberRestartSetting = LineNumberRestartSetting.NewPage;
			}

			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343533)), () => {
			int? parameter = GetReader().Peek().Parameter;
			// A missing parameter falls back to 360 twips.
			currentSection.PageSetup.LineNumberDistanceFromText = UnitConverter.Convert(parameter.HasValue ? parameter.GetValueOrDefault() : 360, UnitKind.Twip);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343449)), () => {
			int? parameter = GetReader().Peek().Parameter;
			currentSection.PageSetup.LineStartingNumber = parameter.HasValue ? parameter.GetValueOrDefault() : 1;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(() => ControlWordMatcher.IsLineNumberRestart(GetReader().Peek().Text), () => {
			currentSection.PageSetup.LineNumberRestartSetting = EnumParser.ParseLineNumberRestart(GetReader().Peek().Text);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682031509)), ParseColumns, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343438)), () => {
			// Only the state flag is set here; EndSection passes it to ApplyHeadersFooters, and
			// ResetSectionFormat clears it.
			GetState().SetDifferentFirstPage(true);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343480)), () => {
			GetState().SetDifferentOddEven(true);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(() => ControlWordMatcher.IsSectionFootnoteSetting(GetReader().Peek().Text), () => {
			ApplyNoteSetting(currentSection.FootnoteSettings, GetReader().Peek());
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(() => ControlWordMatcher.IsSectionEndnoteSetting(GetReader().Peek().Text), () => {
			ApplyNoteSetting(currentSection.EndnoteSettings, GetReader().Peek());
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Ignore(MatchControlWord(RtfControlWordCode.SectionFormat));
		rules.StopOnUnknown();
		rules.Run();
	}

	/// <summary>
	/// Each border keyword is followed by its border properties, which ReadBorder reads right after
	/// the keyword is consumed.
	/// </summary>
	private void ParsePageBorders() {
		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(() => ControlWordMatcher.IsPageBorder(GetReader().Peek().Text), () => {
			SingleBorderType borderType = EnumParser.ParseBorderType(GetReader().Peek().Text);
			GetReader().Read();
			currentSection.PageSetup.PageBorders.SetBorder(borderType, ReadBorder());
		}, RuleFlags.Repeat);

		rules.StopOnUnknown();
		rules.Run();
	}

	/// <summary>
	/// Brings the section back to the document-level layout. The header and footer distances are
	/// kept when the section already has headers or footers, and line numbering, columns and the
	/// page start number are cleared.
	/// </summary>
	private void ResetSectionFormat() {
		GetState().SetDifferentFirstPage(false);
		GetState().SetDifferentOddEven(false);

		PageSetup pageSetup = currentSection.PageSetup;
		pageSetup.SectionStart = SectionStart.NewPage;
		pageSetup.PageNumberStyle = NumberStyle.Decimal;
		SetPageSize(layoutState.PageWidth, layoutState.PageHeight);

		PageMargins margins = layoutState.PageMargins.Clone();
		if (currentSection.HeadersFooters.Count > 0) {
			margins.Header = pageSetup.PageMargins.Header;
			margins.Footer = pageSetup.PageMargins.Footer;
		}
		pageSetup.PageMargins = margins;

		pageSetup.LineNumberDistanceFromText = 0d;
		pageSetup.LineNumberRestartSetting = LineNumberRestartSetting.None;
		pageSetup.LineStartingNumber = 1;
		pageSetup.TextColumns = null;
		pageSetup.PageStartingNumber = null;
	}

	/// <summary>
	/// Orientation follows the dimensions: 842 by 595 gives Landscape, while a square page gives
	/// Portrait because the test is strict.
	/// </summary>
	private void SetPageSize(double width, double height) {
		PageSetup pageSetup = currentSection.PageSetup;
		pageSetup.Orientation = width > height ? Orientation.Landscape : Orientation.Portrait;
		pageSetup.PageWidth = width;
		pageSetup.PageHeight = height;
	}

	/// <summary>
	/// Writes straight into the open section's margins. Unlike ParseDocumentMargin, it does not
	/// adjust the page size.
	/// </summary>
	private void ParseSectionMargin() {
		int? parameter = GetReader().Peek().Parameter;
		double value = UnitConverter.Convert(parameter.GetValueOrDefault(), UnitKind.Twip);
		string keyword = GetReader().Peek().Text;
		PageMargins margins = currentSection.PageSetup.PageMargins;

		if (keyword == StringTable.GetString(1682343466))
			margins.Left = value;
		else if (keyword == StringTable.GetString(1682343461))
			margins.Right = value;
		else if (keyword == StringTable.GetString(1682343892))
			margins.Top = value;
		else if (keyword == StringTable.GetString(1682343879))
			margins.Bottom = value;
		else if (keyword == StringTable.GetString(1682343926))
			margins.Gutter = value;
		else if (keyword == StringTable.GetString(1682343910))
			margins.Header = value;
		else if (keyword == StringTable.GetString(1682343824))
			margins.Footer = value;
	}

	/// <summary>
	/// The count keyword replaces any earlier column collection, with 1 column when there is no
	/// parameter. The space-after value falls back to 720 twips when there is no parameter.
	/// </summary>
	private void ParseColumns() {
		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(MatchKeyword(StringTable.GetString(1682031509)), () => {
			int? parameter = GetReader().Peek().Parameter;
			currentSection.PageSetup.TextColumns = new TextColumnCollection(parameter.HasValue ? parameter.GetValueOrDefault() : 1);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343810)), () => {
			int? parameter = GetReader().Peek().Parameter;
			currentSection.PageSetup.TextColumns.SpaceAfter = UnitConverter.Convert(parameter.HasValue ? parameter.GetValueOrDefault() : 720, UnitKind.Twip);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343870)), () => {
			currentSection.PageSetup.TextColumns.LineBetween = true;
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343855)), () => {
			TextColumnCollection columns = currentSection.PageSetup.TextColumns;
			int? parameter = GetReader().Peek().Parameter;
			int columnNumber = parameter.HasValue ? parameter.GetValueOrDefault() : 1;

			// Column numbers are 1-based and have to fall within the current collection, so a
			// per-column keyword must follow the count keyword.
			if (columnNumber < 1 || columnNumber > columns.Count)
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringTable.GetString(1682342520), columnNumber));

			GetReader().Read();
			// Setting any single column's values makes the columns no longer evenly spaced.
			columns.EvenlySpaced = false;
			ParseColumn(columns[columnNumber - 1]);
		}, RuleFlags.Repeat);

		rules.StopOnUnknown();
		rules.Run();
	}

	private void ParseColumn(TextColumn column) {
		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(MatchKeyword(StringTable.GetString(1682343771)), () => {
			column.Width = UnitConverter.Convert(GetReader().Peek().Parameter.GetValueOrDefault(), UnitKind.Twip);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(MatchKeyword(StringTable.GetString(1682343766)), () => {
			column.SpaceAfter = UnitConverter.Convert(GetReader().Peek().Parameter.GetValueOrDefault(), UnitKind.Twip);
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.StopOnUnknown();
		rules.Run();
	}

	/// <summary>
	/// Opens a section only when none is open. Its block collection is pushed onto the container
	/// stack so ParseBlocks adds content to it. Only the first section of the document takes the
	/// background page color.
	/// </summary>
	private void EnsureSection() {
		if (currentSection == null) {
			GetDocument().Sections.Add(currentSection = new Section(GetDocument()));
			GetContainers().Push(currentSection.Blocks);
			ResetSectionFormat();
			ApplyDefaultCharacterFormat();

			if (GetDocument().Sections.Count == 1 && !layoutState.PageColor.IsEmpty)
				currentSection.PageSetup.PageColor = layoutState.PageColor;
		}
	}

	/// <summary>
	/// Settles the section's headers and footers using the flags from section formatting, pops its
	/// container if the stack allows, and clears currentSection so the next content opens a new
	/// section.
	/// </summary>
	private void EndSection() {
		ApplyHeadersFooters(currentSection.HeadersFooters, GetState().GetDifferentFirstPage(), GetState().GetDifferentOddEven());

		if (GetContainers().CanPop())
			GetContainers().Pop();

		currentSection = null;
	}

	#endregion

	#region Headers and footers

	/// <summary>
	/// The content rule passes a delegate, so headerFooter.Blocks is read only when blocks are
	/// added, after the header/footer keyword rule has created the object.
	/// </summary>
	private HeaderFooter ReadHeaderFooter() {
		HeaderFooter headerFooter = null;

		var rules = new ControlWordRuleSet(GetReader(), GetState());

		rules.Add(MatchControlWord(RtfControlWordCode.HeaderFooter), () => {
			headerFooter = new HeaderFooter(GetDocument(), EnumParser.ParseHeaderFooterType(GetReader().Peek().Text));
			GetReader().Read();
		}, RuleFlags.Repeat);

		rules.Add(() => GetReader().Read(), RuleFlags.None);
		rules.Ignore(MatchControlWord(RtfControlWordCode.Unsupported));
		rules.Add(DelegateCache.Instance.IsHeaderFooterContent, () => ParseBlocks(() => headerFooter.Blocks, ElementType.HeaderFooter), RuleFlags.Repeat);
		rules.Run();

		return headerFooter;
	}

	/// <summary>
	/// First works out the first-page pair to carry forward: each of the section's own first-page
	/// parts replaces the carried one separately, and otherwise the carried pair stays. This is
	/// worked out before the section is changed, so a first-page part removed below still carries
	/// forward.
	/// </summary>
	private void ApplyHeadersFooters(HeaderFooterCollection headersFooters, bool differentFirstPage, bool differentOddEven) {
		SectionCollection sections = GetDocument().Sections;

		HeaderFooter firstHeader = headersFooters[HeaderFooterType.HeaderFirst];
		HeaderFooter firstFooter = headersFooters[HeaderFooterType.FooterFirst];
		Tuple<HeaderFooter, HeaderFooter> firstPage;

		if (firstHeader != null || firstFooter != null)
			firstPage = Tuple.Create(firstHeader ?? firstPageHeadersFooters?.Item1, firstFooter ?? firstPageHeadersFooters?.Item2);
		else
			firstPage = firstPageHeadersFooters;

		ApplyHeaderFooter(sections, headersFooters, HeaderFooterType.HeaderFirst, differentFirstPage);
		ApplyHeaderFooter(sections, headersFooters, HeaderFooterType.FooterFirst, differentFirstPage);
		ApplyHeaderFooter(sections, headersFooters, HeaderFooterType.HeaderEven, differentOddEven);
		ApplyHeaderFooter(sections, headersFooters, HeaderFooterType.FooterEven, differentOddEven);
		// Default header and footer are always applied, so a section without its own takes a copy
		// from the previous section.
		ApplyHeaderFooter(sections, headersFooters, HeaderFooterType.HeaderDefault, true);
		ApplyHeaderFooter(sections, headersFooters, HeaderFooterType.FooterDefault, true);

		firstPageHeadersFooters = firstPage;
	}

	/// <summary>
	/// When the type applies and the section lacks it, a copy is inherited. In the first section
	/// the first-page types are added even with no source, which gives them empty content. When the
	/// type does not apply, any existing one is removed.
	/// </summary>
	private void ApplyHeaderFooter(SectionCollection sections, HeaderFooterCollection headersFooters, HeaderFooterType type, bool apply) {
		if (apply) {
			if (headersFooters[type] == null) {
				HeaderFooter inherited = GetInheritedHeaderFooter(sections, type);

				if (inherited != null || (type == HeaderFooterType.HeaderFirst || type == HeaderFooterType.FooterFirst) && sections.Count == 1)
					AddHeaderFooter(headersFooters, type, inherited);
			}
		}
		else {
			HeaderFooter existing = headersFooters[type];

			if (existing != null)
				headersFooters.Remove(existing);
		}
	}

	/// <summary>
	/// First-page types come from the carried pair. Other types come from the section before the
	/// current one, which is the second to last since the current section was already added, so the
	/// third section reads sections[1]; the first section inherits nothing.
	/// </summary>
	private HeaderFooter GetInheritedHeaderFooter(SectionCollection sections, HeaderFooterType type) {
		switch (type) {
			case HeaderFooterType.HeaderFirst:
				return firstPageHeadersFooters?.Item1;

			case HeaderFooterType.FooterFirst:
				return firstPageHeadersFooters?.Item2;

			default:
				if (sections.Count < 2)
					return null;

				return sections[sections.Count - 2].HeadersFooters[type];
		}
	}

	/// <summary>
	/// A new header/footer of the given type is always added; with a source, that source's blocks
	/// are cloned into it, and without one it stays empty.
	/// </summary>
	private void AddHeaderFooter(HeaderFooterCollection headersFooters, HeaderFooterType type, HeaderFooter source) {
		HeaderFooter headerFooter = new HeaderFooter(GetDocument(), type);
		headersFooters.Add(headerFooter);

		if (source != null)
			foreach (Block block in source.Blocks)
				headerFooter.Blocks.Add(block.Clone(true));
	}

	#endregion

	#region Note settings

	/// <summary>
	/// Shared by the document-level and the section-level note settings. Each group of keywords
	/// sets one field, start-at keywords only when they carry a parameter, and a keyword not listed
	/// leaves the settings unchanged.
	/// </summary>
	private static void ApplyNoteSetting(NoteSettings settings, RtfToken token) {
		string keyword = token.Text;

		if (keyword == StringTable.GetString(1682028088) || keyword == StringTable.GetString(1682343746)) {
			settings.Location = NoteLocation.EndOfSection;
		}
		else if (keyword == StringTable.GetString(1682343794) || keyword == StringTable.GetString(1682343791)) {
			settings.Location = NoteLocation.EndOfDocument;
		}
		else if (keyword == StringTable.GetString(1682343705) || keyword == StringTable.GetString(1682343701) || keyword == StringTable.GetString(1682343686)) {
			settings.Location = NoteLocation.BelowText;
		}
		else if (keyword == StringTable.GetString(1682343731) || keyword == StringTable.GetString(1682343727) || keyword == StringTable.GetString(1682342104)) {
			settings.Location = NoteLocation.BottomOfPage;
		}
		else if (keyword == StringTable.GetString(1682342101) || keyword == StringTable.GetString(1682342084) || keyword == StringTable.GetString(1682342132) || keyword == StringTable.GetString(1682342116)) {
			if (token.Parameter.HasValue)
				settings.StartAt = token.Parameter.Value;
		}
		else if (keyword == StringTable.GetString(1682342037) || keyword == StringTable.GetString(1682342020)) {
			settings.Numbering = NoteNumbering.RestartEachPage;
		}
		else if (keyword == StringTable.GetString(1682342068) || keyword == StringTable.GetString(1682342053) || keyword == StringTable.GetString(1682341963) || keyword == StringTable.GetString(1682342009)) {
			settings.Numbering = NoteNumbering.RestartEachSection;
		}
		else if (keyword == StringTable.GetString(1682341996) || keyword == StringTable.GetString(1682341917) || keyword == StringTable.GetString(1682341891) || keyword == StringTable.GetString(1682341937)) {
			settings.Numbering = NoteNumbering.Continuous;
		}
		else if (keyword == StringTable.GetString(1682341924) || keyword == StringTable.GetString(1682342353) || keyword == StringTable.GetString(1682342339) || keyword == StringTable.GetString(1682342397)) {
			settings.NumberStyle = NumberStyle.Decimal;
		}
		else if (keyword == StringTable.GetString(1682342380) || keyword == StringTable.GetString(1682342302) || keyword == StringTable.GetString(1682342281) || keyword == StringTable.GetString(1682342328)) {
			settings.NumberStyle = NumberStyle.LowerLetter;
		}
		else if (keyword == StringTable.GetString(1682342312) || keyword == StringTable.GetString(1682342234) || keyword == StringTable.GetString(1682342229) || keyword == StringTable.GetString(1682342212)) {
			settings.NumberStyle = NumberStyle.UpperLetter;
		}
		else if (keyword == StringTable.GetString(1682342260) || keyword == StringTable.GetString(1682342246) || keyword == StringTable.GetString(1682342161) || keyword == StringTable.GetString(1682342144)) {
			settings.NumberStyle = NumberStyle.LowerRoman;
		}
		else if (keyword == StringTable.GetString(1682342192) || keyword == StringTable.GetString(1682342178) || keyword == StringTable.GetString(1682342621) || keyword == StringTable.GetString(1682342604)) {
			settings.NumberStyle = NumberStyle.UpperRoman;
		}
		else if (keyword == StringTable.GetString(1682342652) || keyword == StringTable.GetString(1682342638) || keyword == StringTable.GetString(1682342553) || keyword == StringTable.GetString(1682342536)) {
			settings.NumberStyle = NumberStyle.Chicago;
		}
		else if (keyword == StringTable.GetString(1682342584) || keyword == StringTable.GetString(1682342571) || keyword == StringTable.GetString(1682342491) || keyword == StringTable.GetString(1682342475)) {
			settings.NumberStyle = NumberStyle.Bullet;
		}
	}

	#endregion

	#region Nested types

	private sealed partial class DelegateCache {
		/// <summary>
		/// Single shared instance, so the match delegates used by the rule sets are created once.
		/// </summary>
		internal static readonly DelegateCache Instance = new DelegateCache();
	}

	private sealed partial class FieldResultState {
		/// <summary>
		/// Back-reference used by the font-table handlers. GroupDepth is set by ParseFontTable
		/// after the table keyword has been read.
		/// </summary>
		internal RtfDocumentReader Owner;
		internal int GroupDepth;
	}

	private sealed partial class StyleBuilder {
		/// <summary>
		/// Font entry being built. Its fields start at 0, 0 and empty in ParseFontEntry and are
		/// stored into the font table once the entry's rules finish.
		/// </summary>
		internal RtfDocumentReader Owner;
		internal int FontIndex;
		internal int Charset;
		internal string Name;
	}

	private sealed partial class ListTableBuilder {
		internal RtfDocumentReader Owner;
		/// <summary>
		/// The three lists are filled during the style sheet run and passed to
		/// ResolveStyleReferences afterwards.
		/// </summary>
		internal List<StyleEntry> ParagraphStyles;
		internal List<StyleEntry> CharacterStyles;
		internal List<StyleEntry> TableStyles;
	}

	private sealed partial class ListOverrideBuilder {
		internal RtfDocumentReader Owner;
		/// <summary>
		/// Components of the color being read, all set to -1 in ParseColorTable before the first
		/// component keyword.
		/// </summary>
		internal int Red;
		internal int Green;
		internal int Blue;
		internal int Tint;
	}

	private sealed partial class StyleNameBuilder {
		internal RtfDocumentReader Owner;
		internal List<StyleEntry> Entries;
		internal int Index;
		internal string Name;
		/// <summary>
		/// A null base index means no base style, and ResolveStyleReferences then skips the entry.
		/// </summary>
		internal int? BaseIndex;
	}

	private sealed partial class CharacterStyleBuilder {
		internal RtfDocumentReader Owner;
		internal List<StyleEntry> Entries;
		internal int Index;
		internal string Name;
		internal int? BaseIndex;
		/// <summary>
		/// Becomes the StyleEntry's next index, which ResolveStyleReferences uses to find the
		/// linked paragraph style.
		/// </summary>
		internal int? LinkedIndex;
		internal bool HasCharacterFormat;
	}

	/// <summary>
	/// Pairs a created style with the index references that can only be resolved after the whole
	/// style sheet is read. The two-argument constructor, used for table styles, leaves the next
	/// index null and the format flag false.
	/// </summary>
	private sealed class StyleEntry {
		private readonly Style style;
		private readonly int? baseIndex;
		private readonly int? nextIndex;
		private readonly bool hasCharacterFormat;

		public StyleEntry(Style style, int? baseIndex)
			: this(style, baseIndex, null, false) {
		}

		public StyleEntry(Style style, int? baseIndex, int? nextIndex, bool hasCharacterFormat) {
			this.style = style;
			this.baseIndex = baseIndex;
			this.nextIndex = nextIndex;
			this.hasCharacterFormat = hasCharacterFormat;
		}

		public Style GetStyle() {
			return style;
		}

		public int? GetBaseIndex() {
			return baseIndex;
		}

		public int? GetNextIndex() {
			return nextIndex;
		}

		public bool HasCharacterFormat() {
			return hasCharacterFormat;
		}
	}

	#endregion
}
