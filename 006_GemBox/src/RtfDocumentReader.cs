/*
 * Reads an RTF token stream into a document model. Parse checks the opening group, resets default
 * formatting, then hands everything else to ReadBody's rule loop, which dispatches header tables
 * (fonts, styles, lists, list overrides and others), document and section formatting, headers and
 * footers, and content. Every sub-reader builds an RtfRuleSet over the shared TokenReader and
 * State, registers predicate and handler pairs, and runs it; small nested state classes hold the
 * values of one group and supply the handlers. Sections open lazily through EnsureSection when
 * content or section formatting needs one, and close through FinishSection, which stores
 * State.PageSetup and fills in inherited headers and footers. Document-level page defaults
 * gathered in pageLayout feed ResetPageSetup, and first-page headers and footers are carried from
 * one section to the next in a field.
 */
using GemBox.Document;
using GemBox.Document.Tables;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

internal sealed partial class RtfDocumentReader : RtfReaderBase
{
    /// <summary>
    /// The section now receiving content. It is null until EnsureSection opens one and becomes null
    /// again after FinishSection, which is how the next content or section word knows it must start
    /// a new section.
    /// </summary>
    private Section currentSection;
    /// <summary>
    /// Document-wide page size, margins, page color and hyphenation gathered from document
    /// formatting words. ResetPageSetup copies size, margins and color from here into
    /// State.PageSetup, so values read here reach only sections whose page setup is reset after
    /// they are read.
    /// </summary>
    private readonly PageLayoutModel pageLayout;
    /// <summary>
    /// The header and footer used for first pages, stored after each section closes so later
    /// sections without their own can copy them. It is null until the first section finishes, and
    /// either half may be null.
    /// </summary>
    private Tuple<HeaderFooter, HeaderFooter> firstPageHeadersFooters;

    /// <summary>
    /// Only the page layout model is created here; the token reader, state and document come from
    /// the base class.
    /// </summary>
    public RtfDocumentReader(RtfInputStream input, DocumentModel document, RtfLoadOptions options)
        : base(input, document, options)
    {
        pageLayout = new PageLayoutModel();
    }

    /// <summary>
    /// The steps must run in this order. The opening group is validated first, the setting default
    /// and the formatting reset come before the body so that words in the body can override them,
    /// and only then is the body read. A positive GroupDepth afterwards means the input opened more
    /// groups than it closed, and the whole load fails.
    /// </summary>
    public override void Parse()
    {
        ParseInitialGroup();
        ParseRtfToken();
        ResetDefaultFormatting();
        ReadBody();

        if (State.GroupDepth > 0)
            throw new InvalidOperationException(StringTable.Get(-1629967865));
    }

    /// <summary>
    /// Accepts only input whose first token opens a group and whose second token is one specific
    /// control word from the string table; either mismatch throws the same error. Pushing the group
    /// keeps GroupDepth in step with that opening brace, so a well-formed document is back at zero
    /// once ReadBody ends.
    /// </summary>
    private void ParseInitialGroup()
    {
        RtfToken token = TokenReader.ReadToken();
        if (token.Type != RtfTokenKind.GroupStart)
            throw new InvalidOperationException(StringTable.Get(-1629967784));

        State.PushGroup();

        token = TokenReader.ReadToken();
        if (token.Type != RtfTokenKind.ControlWord || token.Text != StringTable.Get(-1629967771))
            throw new InvalidOperationException(StringTable.Get(-1629967784));

        // Advances once more so the current token is the one after the control word, which is
        // where ReadBody's loop starts.
        TokenReader.ReadToken();
    }

    private void ParseRtfToken()
    {
        // Defaults this setting to true before the body is read; a document-format word handled by
        // ClearShiftReturnFlag can set it back to false.
        Document.Settings.DoNotExpandShiftReturn = true;
    }

    /// <summary>
    /// Routes a control word by the destination the caller is in. Each listed case acts only if the
    /// classifier confirms the current word belongs to that destination, and otherwise the word is
    /// ignored; every other destination is handled by the base class.
    /// </summary>
    protected override void ParseControlWord(RtfDestination destination)
    {
        switch (destination)
        {
            case RtfDestination.HeaderTables:
                if (RtfWordClassifier.IsHeaderTableWord(TokenReader.CurrentToken.Text))
                    ParseHeaderStartingTokens();
                break;

            case RtfDestination.DocumentFormat:
                if (RtfWordClassifier.IsOfDestination(TokenReader.CurrentToken, RtfDestination.DocumentFormat))
                    ParseDocumentFormat();
                break;

            case RtfDestination.SectionFormat:
                if (RtfWordClassifier.IsOfDestination(TokenReader.CurrentToken, RtfDestination.SectionFormat))
                    ParseSectionFormat();
                break;

            case RtfDestination.HeadersAndFooters:
                if (RtfWordClassifier.IsOfDestination(TokenReader.CurrentToken, RtfDestination.HeadersAndFooters))
                    ReadHeadersAndFooters();
                break;

            default:
                base.ParseControlWord(destination);
                break;
        }
    }

    /// <summary>
    /// Called once before the body so body formatting starts from empty paragraph, table and
    /// character state.
    /// </summary>
    private void ResetDefaultFormatting()
    {
        ResetParagraphFormat();
        ResetTableFormat();
        ResetCharacterFormat(true);
    }

    /// <summary>
    /// Fills in the font only when the current character format has no font name and
    /// DefaultFontIndex, set by ReadDefaultFont, is zero or more and names a font already in the
    /// font table. The font's charset is passed to State along with it. The language is set from
    /// DefaultLanguage only when that value is positive. EnsureSection calls this for every new
    /// section.
    /// </summary>
    private void ApplyDefaultFont()
    {
        CharacterFormat format = State.CharacterFormat;
        RtfFontEntry font;
        if (string.IsNullOrEmpty(format.FontName) && DefaultFontIndex >= 0 && TryGetFont(DefaultFontIndex, out font))
        {
            format.FontName = font.Name;
            State.SetCharset(font.Charset);
        }

        if (DefaultLanguage > 0)
            format.Language = RtfLanguageMap.GetCulture(DefaultLanguage);
    }

    /// <summary>
    /// Parses an RTF string into a separate DocumentModel and returns its content. The string goes
    /// through a StreamWriter, whose default encoding is UTF-8, and is read back with
    /// options.InputEncoding. A single section without headers or footers is flattened into its
    /// blocks, so one section holding three paragraphs yields those three paragraphs. Any other
    /// result yields the sections themselves, so their page setup and headers are kept.
    /// </summary>
    public static IList<Element> LoadElements(string rtf, RtfLoadOptions options)
    {
        DocumentModel document = new DocumentModel();
        using (MemoryStream stream = new MemoryStream())
        {
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(rtf);
            writer.Flush();
            // Rewinds after writing; without this the reader would start at the end of the stream
            // and find no input.
            stream.Position = 0;
            new RtfDocumentReader(new RtfInputStream(stream, options.InputEncoding), document, options).Parse();
        }

        List<Element> elements = new List<Element>();
        // The flattening test checks both conditions, so a lone section that has a header still
        // comes back as a section.
        if (document.Sections.Count == 1 && document.Sections[0].HeadersFooters.Count == 0)
        {
            foreach (Block block in document.Sections[0].Blocks)
                elements.Add(block);
        }
        else
        {
            foreach (Section section in document.Sections)
                elements.Add(section);
        }

        return elements;
    }

    /// <summary>
    /// Handles three header-information words, each through a handler that stores its value and
    /// consumes the token. The rest of the header-information destination is skipped, and so is any
    /// other token.
    /// </summary>
    private void ReadHeaderInformation()
    {
        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629967761)), ReadCodePage, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629967459)), ReadDefaultFont, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629967480)), ReadDefaultLanguage, RtfRuleAction.Continue);
        rules.Skip(IsWordOf(RtfDestination.HeaderInformation));
        rules.SkipOthers();
        rules.Run();
    }

    /// <summary>
    /// Dispatches on the exact word text to one of five table readers. A word that
    /// IsHeaderTableWord accepts but that is not listed here throws instead of being skipped.
    /// </summary>
    private void ParseHeaderStartingTokens()
    {
        string word = TokenReader.CurrentToken.Text;

        if (word == StringTable.Get(-1629967434))
            ReadFontTable();
        else if (word == StringTable.Get(-1629967452))
            ReadColorTable();
        else if (word == StringTable.Get(-1629967405))
            ReadStyleSheet();
        else if (word == StringTable.Get(-1629967420))
            ReadListTable();
        else if (word == StringTable.Get(-1629967372))
            ReadListOverrideTable();
        else
            throw new InvalidOperationException(StringTable.Get(-1629967380));
    }

    /// <summary>
    /// Advances past the table word, then records the group depth at that point for the handlers in
    /// the shared FieldResultState. Font index words and font groups go to that state's handlers.
    /// Text and separators between entries are skipped, and the handler-only Break rule
    /// FinishFontTable ends the run.
    /// </summary>
    private void ReadFontTable()
    {
        FieldResultState state = new FieldResultState();
        state.reader = this;
        TokenReader.ReadToken();
        state.groupDepth = State.GroupDepth;

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629647928)), state.ReadFontWord, RtfRuleAction.Continue);
        rules.Add(state.IsFontGroup, state.ReadFontGroup, RtfRuleAction.Continue);
        rules.Skip(IsToken(RtfTokenKind.Text));
        rules.Skip(IsToken(RtfTokenKind.Separator));
        rules.Add(state.FinishFontTable, RtfRuleAction.Break);

        // A separator or a whitespace-only text token right after the table word is stepped over
        // before the loop starts, so the rules never see it as their first token.
        if (TokenReader.CurrentToken.Type == RtfTokenKind.Separator ||
            TokenReader.CurrentToken.Type == RtfTokenKind.Text && string.IsNullOrEmpty(TokenReader.CurrentToken.Text.Trim()))
            TokenReader.ReadToken();

        rules.Run();
    }

    /// <summary>
    /// Collects one font's index, charset and name. In a grouped entry a separator is passed to
    /// OnSeparator and the entry ends at FinishEntry; in an ungrouped entry the separator itself
    /// ends the entry. Name text is appended by AppendName. The index and charset default to 0 and
    /// the name to empty, so an entry with no index word is stored as font 0.
    /// </summary>
    private void ReadFontEntry(bool isGroup)
    {
        FontEntryState state = new FontEntryState();
        state.reader = this;
        state.index = 0;
        state.charset = 0;
        state.name = string.Empty;

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629647928)), state.SetIndex, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629967609)), state.SetCharset, RtfRuleAction.Continue);
        rules.Skip(IsWordOf(RtfDestination.FontTable));

        if (isGroup)
        {
            rules.Add(IsToken(RtfTokenKind.Separator), state.OnSeparator, RtfRuleAction.Continue);
            rules.Add(state.FinishEntry, RtfRuleAction.Break);
        }
        else
        {
            rules.Add(IsToken(RtfTokenKind.Separator), state.FinishLastEntry, RtfRuleAction.Break);
        }

        rules.Add(state.IsNameToken, state.AppendName, RtfRuleAction.Continue);
        rules.Run();

        // Only the first entry for an index is kept; a later entry with the same index is parsed
        // and then dropped.
        if (!Fonts.ContainsKey(state.index))
        {
            // For charsets other than 0 and 238, the last space-separated word of the name is
            // dropped and the rest trimmed. For example, "Alpha Beta Gamma" becomes "Alpha Beta",
            // while a name with no space is kept whole.
            if (state.charset != 0 && state.charset != 238)
            {
                int spaceIndex;
                if ((spaceIndex = state.name.LastIndexOf(' ')) != -1)
                    state.name = state.name.Substring(0, spaceIndex).Trim();
            }

            Fonts.Add(state.index, new RtfFontEntry(state.charset, state.name));
        }
    }

    /// <summary>
    /// Reads the table with a PictureState whose four components all start at -1. The Break rule
    /// FinishTable is registered first. Three listed component words go to ReadComponent, other
    /// words that IsOtherWord accepts go to ReadOther, ignorable tokens are skipped, and each
    /// separator calls AddEntry.
    /// </summary>
    private void ReadColorTable()
    {
        PictureState state = new PictureState();
        state.reader = this;
        state.firstComponent = -1;
        state.secondComponent = -1;
        state.thirdComponent = -1;
        state.fourthComponent = -1;
        TokenReader.ReadToken();

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(state.FinishTable, RtfRuleAction.Break);
        rules.Add(IsAnyWord(StringTable.Get(-1629577417), StringTable.Get(-1629577295), StringTable.Get(-1629578239)), state.ReadComponent, RtfRuleAction.Continue);
        rules.Add(state.IsOtherWord, state.ReadOther, RtfRuleAction.Continue);
        rules.Skip(state.IsIgnorable);
        rules.Add(IsToken(RtfTokenKind.Separator), state.AddEntry, RtfRuleAction.Continue);
        rules.Run();
    }

    /// <summary>
    /// Each entry is turned into a style and added to one of three lists as a StyleRecord. Base and
    /// linked style ids are resolved only after the whole sheet has been read, so an entry may
    /// refer to a style id that appears later in the sheet.
    /// </summary>
    private void ReadStyleSheet()
    {
        StyleSheetState state = new StyleSheetState();
        state.reader = this;
        state.paragraphStyles = new List<StyleRecord>();
        state.characterStyles = new List<StyleRecord>();
        state.tableStyles = new List<StyleRecord>();
        TokenReader.ReadToken();

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629645425)), state.ReadParagraphStyleEntry, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629539544)), state.ReadCharacterStyleEntry, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629608805)), state.ReadTableStyleEntry, RtfRuleAction.Continue);
        rules.Add(IsWordOf(RtfDestination.ParagraphOrCharacterFormat), state.ReadFormatEntry, RtfRuleAction.Continue);
        rules.Add(IsToken(RtfTokenKind.Text), state.ReadTextEntry, RtfRuleAction.Continue);
        rules.Add(IsWordOf(RtfDestination.StyleSheet), state.ReadStyleSheetEntry, RtfRuleAction.Continue);
        rules.Add(state.IsStyleGroup, state.ReadStyleGroup, RtfRuleAction.Continue);
        rules.Add(state.FinishStyleSheet, RtfRuleAction.Break);
        rules.Run();

        ResolveBaseStyles(state.paragraphStyles, state.characterStyles, state.tableStyles);
    }

    /// <summary>
    /// Looks each stored id up in ParagraphStyles, CharacterStyles or TableStyles. An id that is
    /// missing, or that maps to null, leaves the style without a base or link. A base style is
    /// looked up only in the dictionary of the same kind as the style.
    /// </summary>
    private void ResolveBaseStyles(List<StyleRecord> paragraphStyles, List<StyleRecord> characterStyles, List<StyleRecord> tableStyles)
    {
        int? styleId;
        ParagraphStyle linkedStyle;

        foreach (StyleRecord record in paragraphStyles)
        {
            styleId = record.GetBaseStyleId();
            if (styleId.HasValue)
            {
                ParagraphStyle baseStyle;
                if (ParagraphStyles.TryGetValue(styleId.Value, out baseStyle) && baseStyle != null)
                    ((ParagraphStyle)record.GetStyle()).BaseStyle = baseStyle;
            }
        }

        foreach (StyleRecord record in characterStyles)
        {
            styleId = record.GetBaseStyleId();
            if (styleId.HasValue)
            {
                CharacterStyle baseStyle;
                if (CharacterStyles.TryGetValue(styleId.Value, out baseStyle) && baseStyle != null)
                    ((CharacterStyle)record.GetStyle()).BaseStyle = baseStyle;
            }

            // A linked id is always looked up among paragraph styles. When it is found, each style
            // records the other's name. With the copy flag set, the character style first takes a
            // clone of the paragraph style's character format, replacing whatever format it had
            // collected.
            styleId = record.GetLinkedStyleId();
            if (styleId.HasValue)
            {
                if (ParagraphStyles.TryGetValue(styleId.Value, out linkedStyle) && linkedStyle != null)
                {
                    CharacterStyle characterStyle = (CharacterStyle)record.GetStyle();
                    if (record.IsCopyingFormat())
                        characterStyle.CharacterFormat = linkedStyle.CharacterFormat.Clone();

                    linkedStyle.SetLinkedStyle(characterStyle.Name);
                    characterStyle.SetLinkedStyle(linkedStyle.Name);
                }
            }
        }

        foreach (StyleRecord record in tableStyles)
        {
            styleId = record.GetBaseStyleId();
            if (styleId.HasValue)
            {
                TableStyle baseStyle;
                if (TableStyles.TryGetValue(styleId.Value, out baseStyle) && baseStyle != null)
                    ((TableStyle)record.GetStyle()).BaseStyle = baseStyle;
            }
        }
    }

    /// <summary>
    /// The paragraph format is reset first so that the style collects only its own paragraph and
    /// character words from the shared State. Text supplies the name, the separator calls AddStyle,
    /// and the Break rule FinishStyle ends the entry. The style id starts at 0 and the base id at
    /// null, so an entry without those words gets id 0 and no base.
    /// </summary>
    private void ReadParagraphStyle(List<StyleRecord> records)
    {
        InlineContentState state = new InlineContentState();
        state.reader = this;
        state.records = records;
        state.styleId = 0;
        state.name = null;
        state.baseStyleId = null;
        ResetParagraphFormat();

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629645425)), state.SetStyleId, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629967562)), state.SetBaseStyleId, RtfRuleAction.Continue);
        rules.Skip(IsWordOf(RtfDestination.StyleSheet));
        rules.Skip(IsWord(StringTable.Get(-1629975855)));
        AddParagraphFormatRules(rules);
        AddCharacterFormatRules(rules);
        rules.Add(IsToken(RtfTokenKind.Text), state.SetName, RtfRuleAction.Continue);
        rules.Add(state.IsOtherWord, state.ReadOtherWord, RtfRuleAction.Continue);
        rules.Add(IsToken(RtfTokenKind.ControlSymbol), state.ReadControlSymbol, RtfRuleAction.Continue);
        rules.Add(IsToken(RtfTokenKind.Separator), state.AddStyle, RtfRuleAction.Continue);
        rules.Add(state.FinishStyle, RtfRuleAction.Break);
        rules.Run();
    }

    /// <summary>
    /// Follows the same flow as ReadParagraphStyle but for character styles: only character format
    /// words apply, and the character format is reset with true before reading. The link id and
    /// copy flag are collected for ResolveBaseStyles; they stay null and false when their words are
    /// absent.
    /// </summary>
    private void ReadCharacterStyle(List<StyleRecord> records)
    {
        CharacterRunState state = new CharacterRunState();
        state.reader = this;
        state.records = records;
        state.styleId = 0;
        state.name = null;
        state.baseStyleId = null;
        state.linkedStyleId = null;
        state.copyFormat = false;
        ResetCharacterFormat(true);

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629539544)), state.SetStyleId, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629967562)), state.SetBaseStyleId, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629967579)), state.SetLinkedStyleId, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629967535)), state.SetCopyFormat, RtfRuleAction.Continue);
        rules.Skip(IsWordOf(RtfDestination.StyleSheet));
        AddCharacterFormatRules(rules);
        rules.Add(IsToken(RtfTokenKind.Text), state.SetName, RtfRuleAction.Continue);
        rules.Add(state.IsOtherWord, state.ReadOtherWord, RtfRuleAction.Continue);
        rules.Add(IsToken(RtfTokenKind.ControlSymbol), state.ReadControlSymbol, RtfRuleAction.Continue);
        rules.Add(IsToken(RtfTokenKind.Separator), state.AddStyle, RtfRuleAction.Continue);
        rules.Add(state.FinishStyle, RtfRuleAction.Break);
        rules.Run();
    }

    /// <summary>
    /// New table, row and cell formats are created for each entry and filled by the three
    /// format-group handlers, while paragraph and character words go to State. A condition word
    /// makes RegisterTableStyle, which runs at the separator, fill one conditional format of an
    /// already registered style instead of defining a new style.
    /// </summary>
    private void ReadTableStyle(List<StyleRecord> records)
    {
        TableRowState state = new TableRowState();
        state.reader = this;
        state.records = records;
        state.styleId = 0;
        state.name = null;
        state.baseStyleId = null;
        state.tableFormat = new TableFormat();
        state.rowFormat = new TableRowFormat();
        state.cellFormat = new TableCellFormat();
        state.isConditional = false;
        state.conditionType = TableStyleFormatType.WholeTable;
        state.rowValue = 0;
        state.rowFlag = false;

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629608805)), state.SetTableStyleId, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629967562)), state.SetTableStyleIndex, RtfRuleAction.Continue);
        rules.Add(state.IsTableFormatWord, state.SetTableConditionalFormat, RtfRuleAction.Continue);
        rules.Skip(IsWordOf(RtfDestination.StyleSheet));
        rules.Add(IsWordOf(RtfDestination.TableFormatOrPositioning), state.ReadTableFormatGroup, RtfRuleAction.Continue);
        rules.Add(IsWordOf(RtfDestination.TableRowFormat), state.ReadTableRowFormatGroup, RtfRuleAction.Continue);
        rules.Add(IsWordOf(RtfDestination.TableCellFormat), state.ReadTableCellFormatGroup, RtfRuleAction.Continue);
        AddParagraphFormatRules(rules);
        AddCharacterFormatRules(rules);
        rules.Add(IsToken(RtfTokenKind.Text), state.SetTableStyleName, RtfRuleAction.Continue);
        rules.Add(IsToken(RtfTokenKind.Separator), state.RegisterTableStyle, RtfRuleAction.Continue);
        rules.Add(state.SkipTableStyleGroup, RtfRuleAction.Break);
        rules.Run();
    }

    /// <summary>
    /// Reads list entries and list-picture groups until the Break rule SkipListTableEnd, which
    /// consumes one token.
    /// </summary>
    private void ReadListTable()
    {
        TokenReader.ReadToken();
        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629567334)), ReadListEntry, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629967552)), ReadListPictureEntry, RtfRuleAction.Continue);
        rules.Add(SkipListTableEnd, RtfRuleAction.Break);
        rules.Run();
    }

    /// <summary>
    /// Appends bullet pictures to ListPictures in the order they appear; a level refers to them
    /// later by that zero-based position through SetBulletPicture.
    /// </summary>
    private void ReadListPictures()
    {
        TokenReader.ReadToken();
        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629537862)), AddShapeListPicture, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629974059)), AddListPicture, RtfRuleAction.Continue);
        rules.Add(SkipListPicturesEnd, RtfRuleAction.Break);
        rules.Run();
    }

    /// <summary>
    /// Builds one ListStyle. Each level word fills the next level format, starting at index 0, and
    /// the Break rule registers the style under listId, which stays 0 if no id word appears.
    /// </summary>
    private void ReadList()
    {
        ListStyleState state = new ListStyleState();
        state.reader = this;
        TokenReader.ReadToken();
        state.listStyle = new ListStyle();
        state.levels = state.listStyle.ListLevelFormats;
        state.listId = 0;
        state.levelIndex = 0;

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629967502)), state.AddListLevelFromState, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629967518)), state.SetListStyleId, RtfRuleAction.Continue);
        rules.Add(state.RegisterListStyle, RtfRuleAction.Break);
        rules.Skip(IsWordOf(RtfDestination.ListTable));
        rules.Skip(IsWord(StringTable.Get(-1629967505)));
        rules.Run();
    }

    /// <summary>
    /// Fills one level from its words, then applies the collected positions and, when both the
    /// level text and the number offsets were read, builds NumberFormat. The character format is
    /// reset with false before reading, so the level's character words start from that state, and
    /// FinishListLevel copies the result onto the level.
    /// </summary>
    private void ReadListLevel(ListLevelFormat levelFormat, int levelIndex)
    {
        ListLevelState state = new ListLevelState();
        state.level = levelFormat;
        state.reader = this;
        state.levelIndex = levelIndex;
        TokenReader.ReadToken();
        ResetCharacterFormat(false);
        state.numberPosition = 0;
        state.textPosition = 0;
        state.rightIndentation = 0;
        state.textTokens = null;
        state.numberOffsets = null;

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsAnyWord(StringTable.Get(-1629965153), StringTable.Get(-1629965170)), state.SetListNumberStyle, RtfRuleAction.Continue);
        rules.Add(IsAnyWord(StringTable.Get(-1629965122), StringTable.Get(-1629965140)), state.SetListAlignment, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629965093)), state.SetListStartAt, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629965106)), state.SetRestartAfterLevel, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629965085)), state.SetTrailingCharacter, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629965291)), state.SetLegalNumbering, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629965306)), state.ReadListLevelTextTokens, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629965258)), state.ReadListLevelNumberList, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629965271)), state.SetBulletPicture, RtfRuleAction.Continue);
        rules.Skip(IsWord(StringTable.Get(-1629645425)));
        rules.Add(IsWordOf(RtfDestination.CharacterFormat), state.ReadListLevelCharacterGroup, RtfRuleAction.Continue);
        rules.Add(IsAnyWord(StringTable.Get(-1629617194), StringTable.Get(-1629929660)), state.SetNumberPosition, RtfRuleAction.Continue);
        rules.Add(IsAnyWord(StringTable.Get(-1629972293), StringTable.Get(-1629965220)), state.SetTextPosition, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629672703)), state.SetHangingPosition, RtfRuleAction.Continue);
        rules.Skip(IsWord(StringTable.Get(-1629929956)));
        rules.Skip(IsWordOf(RtfDestination.ListTable));
        rules.Add(state.FinishListLevel, RtfRuleAction.Break);
        rules.Run();

        // The positions are applied after the run, so a level that gives none gets 0 for each of
        // them.
        state.level.NumberPosition = state.numberPosition;
        state.level.TextPosition = state.textPosition;
        state.level.ParagraphFormat.RightIndentation = state.rightIndentation;

        // Walks the level text tokens while keeping a character position. At a position listed in
        // the offsets, the token must be a control symbol with a value, and it becomes the
        // string-table placeholder formatted with that value plus one. For example, tokens [symbol
        // 0, text "."] with offsets [0] give the placeholder for 1 followed by ".". Anything else
        // at a listed position throws.
        if (state.textTokens != null && state.numberOffsets != null)
        {
            StringBuilder numberFormat = new StringBuilder();
            int position = 0;

            foreach (RtfToken token in state.textTokens)
            {
                if (state.numberOffsets.Contains(position))
                {
                    if (token.Type == RtfTokenKind.ControlSymbol && token.Value.HasValue)
                    {
                        numberFormat.Append(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1629965242), token.Value.Value + 1));
                        position++;
                        continue;
                    }

                    throw new InvalidOperationException(StringTable.Get(-1629965199));
                }
                else if (RtfWordClassifier.IsUnicodeCharacter(token))
                {
                    // Unicode values arrive as signed 16-bit numbers, so a negative value is
                    // shifted into the unsigned range; for example, -4064 becomes 61472.
                    int code = token.Value.Value;
                    numberFormat.Append((char)(code >= 0 ? code : code + 65536));
                    position++;
                }
                else
                {
                    string text = token.Text;
                    numberFormat.Append(text);
                    // Text advances the position by its full length so that later offsets still
                    // line up with characters in the level text.
                    position += text.Length;
                }
            }

            state.level.NumberFormat = numberFormat.ToString();
        }
    }

    /// <summary>
    /// Returns the level text tokens without the leading length symbol. ListTextState checks that
    /// the characters read match that declared length exactly.
    /// </summary>
    private RtfToken[] ReadListLevelText()
    {
        ListTextState state = new ListTextState();
        state.reader = this;
        TokenReader.ReadToken();
        state.tokens = new List<RtfToken>();
        state.remaining = 0;
        state.hasLength = false;

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsToken(RtfTokenKind.ControlSymbol), state.ReadListTextControlSymbol, RtfRuleAction.Continue);
        rules.Skip(IsToken(RtfTokenKind.Separator));
        rules.Add(IsToken(RtfTokenKind.Text), state.ReadListTextLiteral, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629645323)), state.ReadListTextTab, RtfRuleAction.Continue);
        rules.Add(state.FinishListText, RtfRuleAction.Break);
        rules.Skip(CachedPredicates.IsListTextIgnorable);
        rules.Run();

        return state.tokens.ToArray();
    }

    /// <summary>
    /// Returns the positions of the level placeholders in the level text, already made zero-based
    /// by AddListNumber.
    /// </summary>
    private List<int> ReadListLevelNumbers()
    {
        ListNumberState state = new ListNumberState();
        state.reader = this;
        TokenReader.ReadToken();
        state.numbers = new List<int>();

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsToken(RtfTokenKind.ControlSymbol), state.AddListNumber, RtfRuleAction.Continue);
        rules.Skip(IsToken(RtfTokenKind.Separator));
        rules.Add(state.SkipListNumber, RtfRuleAction.Break);
        rules.Skip(CachedPredicates.IsListNumberIgnorable);
        rules.Run();

        return state.numbers;
    }

    /// <summary>
    /// Reads each override entry through ReadListOverride until the Break rule consumes one token.
    /// </summary>
    private void ReadListOverrideTable()
    {
        TokenReader.ReadToken();
        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629964877)), ReadListOverrideEntry, RtfRuleAction.Continue);
        rules.Add(SkipListOverrideTableEnd, RtfRuleAction.Break);
        rules.Run();
    }

    /// <summary>
    /// Pairs an override id with a list id, both defaulting to 0. RegisterListOverride wraps
    /// ListStyles[listId], which is the list that ReadList stored under that id.
    /// </summary>
    private void ReadListOverride()
    {
        ListOverrideState state = new ListOverrideState();
        state.reader = this;
        TokenReader.ReadToken();
        state.listId = 0;
        state.overrideId = 0;

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629967518)), state.SetOverrideListId, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629975896)), state.SetOverrideLevelId, RtfRuleAction.Continue);
        rules.Skip(IsWord(StringTable.Get(-1629964890)));
        rules.Add(state.RegisterListOverride, RtfRuleAction.Break);
        rules.Run();
    }

    /// <summary>
    /// The main loop for everything after the opening: header information and header tables,
    /// section ends, headers and footers, content, and document, section, paragraph and character
    /// formatting. Content handlers call EnsureSection first, so a section exists only once
    /// something needs one. The section still open when the loop ends is finished here; without
    /// that, its page setup and headers would never be stored.
    /// </summary>
    private void ReadBody()
    {
        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWordOf(RtfDestination.HeaderInformation), ReadHeaderInformationEntry, RtfRuleAction.Continue);
        rules.Add(IsHeaderTableToken, ReadHeaderTable, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629973083)), ReadSectionEnd, RtfRuleAction.Continue);
        rules.Add(IsWordOf(RtfDestination.HeadersAndFooters), ReadHeaderFooterEntry, RtfRuleAction.Continue);
        rules.Add(ContentStart(), ReadContentToken, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629975855)), ReadParagraphContent, RtfRuleAction.Continue);
        rules.Add(IsAnyWord(StringTable.Get(-1629975888), StringTable.Get(-1629975845), StringTable.Get(-1629975866)), ReadAnyContent, RtfRuleAction.Continue);
        AddDocumentFormatRule(rules);
        AddSectionFormatRule(rules);
        AddParagraphFormatRules(rules);
        AddCharacterFormatRules(rules);
        rules.Skip(IsWordOf(RtfDestination.Shapes));
        rules.Run();

        if (currentSection != null)
            FinishSection();
    }

    /// <summary>
    /// Reads document-wide words: info and background groups, default page size and margins,
    /// protection, compatibility, footnote and endnote settings, and hyphenation. Values go to
    /// Document or to pageLayout. Other document-format words and unmatched tokens are skipped.
    /// </summary>
    private void ParseDocumentFormat()
    {
        DocumentFormatState state = new DocumentFormatState();
        state.reader = this;

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629578016)), state.ReadDocumentFormatStyle, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964834)), state.ReadDocumentLeftMargin, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964853)), state.ReadDocumentRightMargin, RtfRuleAction.Continue);
        rules.Add(state.IsProtectionWord, state.ReadProtectionFlags, RtfRuleAction.Continue);
        rules.Add(state.IsCompatibilityWord, state.SetEditingRestriction, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964808)), state.SetEnforceRestriction, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964822)), state.SetEditingRestrictionValue, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629965030)), state.SetLimitFormatting, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629965046)), state.SetEnforceEditing, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629965022)), state.SetCompatibilityFlag, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964974)), state.ClearShiftReturnFlag, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629592842)), state.ReadDocumentSettingsGroup, RtfRuleAction.Continue);
        rules.Add(state.IsFootnoteSettingWord, state.ReadFootnoteSettingsGroup, RtfRuleAction.Continue);
        rules.Add(state.IsEndnoteSettingWord, state.ReadEndnoteSettingsGroup, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964991)), state.SetAutoHyphenation, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964944)), state.SetHyphenateCaps, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964929)), state.SetConsecutiveHyphensLimit, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964656)), state.SetHyphenationZone, RtfRuleAction.Continue);
        rules.Skip(IsWordOf(RtfDestination.DocumentFormat));
        rules.SkipOthers();
        rules.Run();
    }

    /// <summary>
    /// Enters the background group through EnterGroup with three string-table words, then reads
    /// shapes with ReadBackgroundShape until the Break rule consumes one token.
    /// </summary>
    private void ReadBackground()
    {
        EnterGroup(StringTable.Get(-1629592842), StringTable.Get(-1629964641), StringTable.Get(-1629592842));
        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629974077)), ReadBackgroundShape, RtfRuleAction.Continue);
        rules.Add(SkipBackgroundEnd, RtfRuleAction.Break);
        rules.Run();
    }

    /// <summary>
    /// Enters the info group in the same way and reads one property per info word until the Break
    /// rule consumes one token.
    /// </summary>
    private void ReadInfo()
    {
        EnterGroup(StringTable.Get(-1629578016), StringTable.Get(-1629964624), StringTable.Get(-1629578016));
        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsInfoToken, ReadInfoEntry, RtfRuleAction.Continue);
        rules.Add(SkipInfoEnd, RtfRuleAction.Break);
        rules.Run();
    }

    /// <summary>
    /// Whether the property began with a group is peeked before the loop, so FinishPropertyGroup
    /// knows whether to consume one extra token. The value is stored only when it is not empty, so
    /// an absent date (ParseDateTime returns null) or empty text leaves the property unchanged.
    /// </summary>
    private void ReadInfoProperty()
    {
        DocumentPropertyState state = new DocumentPropertyState();
        state.reader = this;
        state.property = BuiltInDocumentProperty.Author;
        state.value = null;
        state.startsWithGroup = TokenReader.PeekToken().Type == RtfTokenKind.GroupStart;

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629964613)), state.ReadDocumentPropertyTarget, RtfRuleAction.Continue);
        rules.Add(state.IsPropertyValueWord, state.ReadPropertyValue, RtfRuleAction.Continue);
        rules.Add(state.FinishPropertyGroup, RtfRuleAction.Break);
        rules.Run();

        if (!string.IsNullOrEmpty(state.value))
            Document.DocumentProperties.BuiltIn[state.property] = state.value;
    }

    /// <summary>
    /// Collects date and time parts from date words and skips everything else. When every part is
    /// zero it returns null. A missing year is replaced by a fixed year and a missing month or day
    /// by 1; for example, a lone hour of 9 becomes 9:00 on the first day of the first month of that
    /// year. Out-of-range parts, such as month 13, make the DateTime constructor throw.
    /// </summary>
    private string ParseDateTime()
    {
        DateTimeState state = new DateTimeState();
        state.reader = this;
        state.year = 0;
        state.month = 0;
        state.day = 0;
        state.hours = 0;
        state.minutes = 0;
        state.seconds = 0;

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(state.IsDateWord, state.SetDateComponent, RtfRuleAction.Continue);
        rules.SkipOthers();
        rules.Run();

        if (state.year == 0 && state.month == 0 && state.day == 0 && state.hours == 0 && state.minutes == 0 && state.seconds == 0)
            return null;

        if (state.year == 0)
            state.year = 2048;

        if (state.month == 0)
            state.month = 1;

        if (state.day == 0)
            state.day = 1;

        DateTime dateTime = new DateTime(state.year, state.month, state.day, state.hours, state.minutes, state.seconds);
        // ToUniversalTime treats a DateTime of unspecified kind as local time, so the stored value
        // depends on the time zone of the machine doing the load.
        dateTime = dateTime.ToUniversalTime();

        return dateTime.ToString(StringTable.Get(-1629648709), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Sets one document-level margin from the current word, converting twips to points with a
    /// missing value read as 0 (1440 twips gives 72 points). It then grows the default page so each
    /// dimension is at least its two margins plus 100 points: left and right of 72 with a width of
    /// 200 raise the width to 244. The growth runs even when the word matches no margin.
    /// </summary>
    private void ParseFacingPage()
    {
        double width = TwipsConverter.ToPoints(TokenReader.CurrentToken.Value.GetValueOrDefault(), TwipsUnit.Twips);
        string rtfText = TokenReader.CurrentToken.Text;

        if (rtfText == StringTable.Get(-1629964626))
            pageLayout.Margins.Left = width;
        else if (rtfText == StringTable.Get(-1629964582))
            pageLayout.Margins.Right = width;
        else if (rtfText == StringTable.Get(-1629964602))
            pageLayout.Margins.Top = width;
        else if (rtfText == StringTable.Get(-1629964558))
            pageLayout.Margins.Bottom = width;
        else if (rtfText == StringTable.Get(-1629528605))
            pageLayout.Margins.Gutter = width;

        pageLayout.PageWidth = Math.Max(pageLayout.PageWidth, pageLayout.Margins.Left + pageLayout.Margins.Right + 100);
        pageLayout.PageHeight = Math.Max(pageLayout.PageHeight, pageLayout.Margins.Top + pageLayout.Margins.Bottom + 100);
    }

    /// <summary>
    /// Opens a section first, because the footnote and endnote handlers write to currentSection.
    /// Each handler reads one section word into State.PageSetup or into the section, while page
    /// borders and text columns hand over to their own loops.
    /// </summary>
    private void ParseSectionFormat()
    {
        EnsureSection();

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629964546)), ResetSectionFormat, RtfRuleAction.Continue);
        rules.Add(IsSectionBreakToken, SetSectionStart, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964566)), SetPageStartingNumber, RtfRuleAction.Continue);
        rules.Add(IsPageNumberStyleToken, SetPageNumberStyle, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964774)), SetPageWidth, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964793)), SetPageHeight, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964748)), SetLandscape, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964764)), SetPaperSource, RtfRuleAction.Continue);
        rules.Add(IsSectionMarginToken, ReadSectionMargin, RtfRuleAction.Continue);
        rules.Add(IsPageBorderToken, ReadPageBorders, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964754)), SetLineNumberCountBy, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964708)), SetLineNumberDistance, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964728)), SetLineStartingNumber, RtfRuleAction.Continue);
        rules.Add(IsLineNumberRestartToken, SetLineNumberRestart, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629529030)), ReadTextColumns, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964679)), SetTitlePageFlag, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964697)), SetFacingPagesFlag, RtfRuleAction.Continue);
        rules.Add(IsSectionFootnoteToken, ReadSectionFootnoteSetting, RtfRuleAction.Continue);
        rules.Add(IsSectionEndnoteToken, ReadSectionEndnoteSetting, RtfRuleAction.Continue);
        rules.Skip(IsWordOf(RtfDestination.SectionFormat));
        rules.SkipOthers();
        rules.Run();
    }

    /// <summary>
    /// Reads border sides one after another; any token that is not a border word is skipped.
    /// </summary>
    private void ParseSectionPageBorders()
    {
        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsPageBorderSideToken, ReadPageBorder, RtfRuleAction.Continue);
        rules.SkipOthers();
        rules.Run();
    }

    /// <summary>
    /// Returns State.PageSetup to defaults: size, orientation, a clone of the margins and the page
    /// color come from pageLayout, the other settings take fixed values, and the title-page flag is
    /// turned off. This runs for the first section and whenever a section-reset word appears, so a
    /// later section otherwise keeps the previous section's settings held in State.
    /// </summary>
    private void ResetPageSetup()
    {
        State.SetTitlePage(false);
        PageSetup pageSetup = State.PageSetup;
        pageSetup.SectionStart = SectionStart.NewPage;
        pageSetup.RightToLeft = false;
        pageSetup.PageNumberStyle = NumberStyle.Decimal;
        ParsePageSize(pageLayout.PageWidth, pageLayout.PageHeight);
        pageSetup.PageMargins = pageLayout.Margins.Clone();
        pageSetup.PageBorders.ClearBorders();
        pageSetup.LineNumberDistanceFromText = 0;
        pageSetup.LineNumberRestartSetting = LineNumberRestartSetting.None;
        pageSetup.LineStartingNumber = 1;
        pageSetup.TextColumns = null;
        pageSetup.PageStartingNumber = null;
        pageSetup.PageColor = pageLayout.PageColor;
    }

    /// <summary>
    /// Orientation follows the size: landscape only when the width exceeds the height, so 792 by
    /// 612 is landscape while equal sides stay portrait.
    /// </summary>
    private void ParsePageSize(double currentWidth, double otherWidth)
    {
        PageSetup pageSetup = State.PageSetup;

        pageSetup.Orientation = currentWidth > otherWidth ? Orientation.Landscape : Orientation.Portrait;
        pageSetup.PageWidth = currentWidth;
        pageSetup.PageHeight = otherWidth;
    }

    /// <summary>
    /// Sets one margin, header or footer distance of the current section from the word, converted
    /// from twips to points with a missing value read as 0; a word that matches none changes
    /// nothing.
    /// </summary>
    private void ParsePageSetup()
    {
        double rtfWidth = TwipsConverter.ToPoints(TokenReader.CurrentToken.Value.GetValueOrDefault(), TwipsUnit.Twips);
        string rtfText = TokenReader.CurrentToken.Text;

        if (rtfText == StringTable.Get(-1629964395))
            State.PageSetup.PageMargins.Left = rtfWidth;
        else if (rtfText == StringTable.Get(-1629964412))
            State.PageSetup.PageMargins.Right = rtfWidth;
        else if (rtfText == StringTable.Get(-1629964365))
            State.PageSetup.PageMargins.Top = rtfWidth;
        else if (rtfText == StringTable.Get(-1629964382))
            State.PageSetup.PageMargins.Bottom = rtfWidth;
        else if (rtfText == StringTable.Get(-1629964335))
            State.PageSetup.PageMargins.Gutter = rtfWidth;
        else if (rtfText == StringTable.Get(-1629964351))
            State.PageSetup.PageMargins.Header = rtfWidth;
        else if (rtfText == StringTable.Get(-1629964337))
            State.PageSetup.PageMargins.Footer = rtfWidth;
    }

    /// <summary>
    /// Column count, spacing, line-between and single-column words are handled here, and every
    /// other token is skipped.
    /// </summary>
    private void ParseSectionTextColumns()
    {
        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629529030)), SetColumnCount, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964291)), SetColumnSpacing, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964311)), SetColumnLineBetween, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964518)), ReadColumn, RtfRuleAction.Continue);
        rules.SkipOthers();
        rules.Run();
    }

    /// <summary>
    /// Width and space-after words fill the given column; every other token is skipped.
    /// </summary>
    private void ParseTextColumn(TextColumn tc)
    {
        ColumnState state = new ColumnState();
        state.column = tc;
        state.reader = this;

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWord(StringTable.Get(-1629964538)), state.SetColumnWidth, RtfRuleAction.Continue);
        rules.Add(IsWord(StringTable.Get(-1629964495)), state.SetColumnSpaceAfter, RtfRuleAction.Continue);
        rules.SkipOthers();
        rules.Run();
    }

    /// <summary>
    /// Does nothing when a section is already open. The first section is created new and gets a
    /// reset page setup, while later ones are cloned from the last section. The section is then
    /// added and its blocks are pushed so content lands in it, and the default font and language
    /// are applied. The page color from the background is applied only for the first section.
    /// </summary>
    private void EnsureSection()
    {
        if (currentSection != null)
            return;

        if (Document.Sections.Count == 0)
        {
            currentSection = new Section(Document);
            ResetPageSetup();
        }
        else
        {
            currentSection = Document.Sections[Document.Sections.Count - 1].Clone(false);
        }

        Document.Sections.Add(currentSection);
        BlockStack.Push(currentSection.Blocks);
        ApplyDefaultFont();

        if (Document.Sections.Count == 1)
        {
            if (!pageLayout.PageColor.IsEmpty)
                State.PageSetup.PageColor = pageLayout.PageColor;
        }
    }

    /// <summary>
    /// Stores a clone of State.PageSetup in the section and fills its headers and footers using the
    /// title-page and facing-pages flags. It pops the block target when possible and clears
    /// currentSection so that the next content opens a new section.
    /// </summary>
    private void FinishSection()
    {
        currentSection.PageSetup = State.PageSetup.Clone();
        CompleteHeadersFooters(currentSection.HeadersFooters, State.TitlePage, State.FacingPages);

        if (BlockStack.CanPop)
            BlockStack.Pop();

        currentSection = null;
    }

    /// <summary>
    /// Creates a HeaderFooter of the type named by the destination word and reads its content into
    /// it. It returns null when no such word is seen before the Break rule.
    /// </summary>
    private HeaderFooter ReadHeaderFooter()
    {
        HeaderFooterState state = new HeaderFooterState();
        state.reader = this;
        state.headerFooter = null;

        RtfRuleSet rules = new RtfRuleSet(TokenReader, State);
        rules.Add(IsWordOf(RtfDestination.HeadersAndFooters), state.CreateHeaderFooter, RtfRuleAction.Continue);
        rules.Add(state.SkipHeaderFooter, RtfRuleAction.Break);
        rules.Skip(IsWordOf(RtfDestination.Shapes));
        rules.Add(CachedPredicates.IsHeaderFooterContent, state.ApplyHeaderFooterBlocks, RtfRuleAction.Continue);
        rules.Run();

        return state.headerFooter;
    }

    /// <summary>
    /// Works out the first-page pair to remember before inheritance runs, because
    /// InheritHeaderFooter removes first-page items when titlePage is false; the pair is therefore
    /// kept even for sections that do not show it. If the section defines only one half, the other
    /// half falls back to the pair remembered from earlier sections.
    /// </summary>
    private void CompleteHeadersFooters(HeaderFooterCollection headersFooters, bool titlePage, bool facingPages)
    {
        SectionCollection sections = Document.Sections;
        HeaderFooter headerFirst = headersFooters[HeaderFooterType.HeaderFirst];
        HeaderFooter footerFirst = headersFooters[HeaderFooterType.FooterFirst];

        Tuple<HeaderFooter, HeaderFooter> firstPage;
        if (headerFirst != null || footerFirst != null)
        {
            HeaderFooter header = headerFirst;
            if (headerFirst == null)
                header = firstPageHeadersFooters?.Item1;

            HeaderFooter footer = footerFirst;
            if (footerFirst == null)
                footer = firstPageHeadersFooters?.Item2;

            firstPage = Tuple.Create(header, footer);
        }
        else
        {
            firstPage = firstPageHeadersFooters;
        }

        // First-page items are inherited only with a title page and even-page items only with
        // facing pages; otherwise any such items the section defined are removed.
        InheritHeaderFooter(sections, headersFooters, HeaderFooterType.HeaderFirst, titlePage);
        InheritHeaderFooter(sections, headersFooters, HeaderFooterType.FooterFirst, titlePage);
        InheritHeaderFooter(sections, headersFooters, HeaderFooterType.HeaderEven, facingPages);
        InheritHeaderFooter(sections, headersFooters, HeaderFooterType.FooterEven, facingPages);

        // With facing pages, an even header or footer still missing after inheritance is added
        // empty.
        if (facingPages)
        {
            if (headersFooters[HeaderFooterType.HeaderEven] == null)
                headersFooters.Add(new HeaderFooter(Document, HeaderFooterType.HeaderEven));

            if (headersFooters[HeaderFooterType.FooterEven] == null)
                headersFooters.Add(new HeaderFooter(Document, HeaderFooterType.FooterEven));
        }

        // The default header and footer are always inherited when the section lacks them.
        InheritHeaderFooter(sections, headersFooters, HeaderFooterType.HeaderDefault, true);
        InheritHeaderFooter(sections, headersFooters, HeaderFooterType.FooterDefault, true);

        // Stored last so that GetPreviousHeaderFooter, during the calls above, still saw the pair
        // from earlier sections.
        firstPageHeadersFooters = firstPage;
    }

    /// <summary>
    /// When inheriting, an item already present is kept and a missing one is copied from the
    /// previous source. In a document with only one section, a missing first-page item is added
    /// empty even without a source. When not inheriting, an existing item of the type is removed.
    /// </summary>
    private void InheritHeaderFooter(SectionCollection sections, HeaderFooterCollection headersFooters, HeaderFooterType type, bool inherit)
    {
        if (inherit)
        {
            if (headersFooters[type] == null)
            {
                HeaderFooter previous = GetPreviousHeaderFooter(sections, type);
                if (previous != null || (type == HeaderFooterType.HeaderFirst || type == HeaderFooterType.FooterFirst) && sections.Count == 1)
                    AddHeaderFooterCopy(headersFooters, type, previous);
            }
        }
        else
        {
            HeaderFooter existing = headersFooters[type];
            if (existing != null)
                headersFooters.Remove(existing);
        }
    }

    /// <summary>
    /// First-page items come from the remembered pair. Other types come from the section before the
    /// current one, which is last in the collection: with three sections it reads index 1, and with
    /// fewer than two sections it returns null.
    /// </summary>
    private HeaderFooter GetPreviousHeaderFooter(SectionCollection sections, HeaderFooterType type)
    {
        switch (type)
        {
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
    /// The new item is added before anything is copied. A null source leaves it empty; otherwise
    /// each block of the source is cloned into it.
    /// </summary>
    private void AddHeaderFooterCopy(HeaderFooterCollection headersFooters, HeaderFooterType type, HeaderFooter source)
    {
        HeaderFooter headerFooter = new HeaderFooter(Document, type);
        headersFooters.Add(headerFooter);

        if (source != null)
        {
            foreach (Block block in source.Blocks)
                headerFooter.Blocks.Add(block.Clone(true));
        }
    }

    /// <summary>
    /// Maps a note word to a location, a start number, a numbering restart or a number style, with
    /// several words leading to each result. Words not listed leave the settings unchanged, and a
    /// start word without a value keeps the old start.
    /// </summary>
    private static void ParseNoteSettings(NoteSettings settings, RtfToken token)
    {
        string word = token.Text;

        if (word == StringTable.Get(-1629541222) || word == StringTable.Get(-1629964483))
        {
            settings.Location = NoteLocation.EndOfSection;
        }
        else if (word == StringTable.Get(-1629964499) || word == StringTable.Get(-1629964454))
        {
            settings.Location = NoteLocation.EndOfDocument;
        }
        else if (word == StringTable.Get(-1629964472) || word == StringTable.Get(-1629964428) ||
                 word == StringTable.Get(-1629964447))
        {
            settings.Location = NoteLocation.BelowText;
        }
        else if (word == StringTable.Get(-1629964434) || word == StringTable.Get(-1629966182) ||
                 word == StringTable.Get(-1629966201))
        {
            settings.Location = NoteLocation.BottomOfPage;
        }
        else if (word == StringTable.Get(-1629966156) || word == StringTable.Get(-1629966173) ||
                 word == StringTable.Get(-1629966125) || word == StringTable.Get(-1629966141))
        {
            if (token.Value.HasValue)
                settings.StartAt = token.Value.Value;
        }
        else if (word == StringTable.Get(-1629966092) || word == StringTable.Get(-1629966109))
        {
            settings.Numbering = NoteNumbering.RestartEachPage;
        }
        else if (word == StringTable.Get(-1629966317) || word == StringTable.Get(-1629966332) ||
                 word == StringTable.Get(-1629966282) || word == StringTable.Get(-1629966296))
        {
            settings.Numbering = NoteNumbering.RestartEachSection;
        }
        else if (word == StringTable.Get(-1629966245) || word == StringTable.Get(-1629966260) ||
                 word == StringTable.Get(-1629966210) || word == StringTable.Get(-1629965936))
        {
            settings.Numbering = NoteNumbering.Continuous;
        }
        else if (word == StringTable.Get(-1629965949) || word == StringTable.Get(-1629965904) ||
                 word == StringTable.Get(-1629965890) || word == StringTable.Get(-1629965908))
        {
            settings.NumberStyle = NumberStyle.Decimal;
        }
        else if (word == StringTable.Get(-1629965861) || word == StringTable.Get(-1629965879) ||
                 word == StringTable.Get(-1629965832) || word == StringTable.Get(-1629965849))
        {
            settings.NumberStyle = NumberStyle.LowerLetter;
        }
        else if (word == StringTable.Get(-1629966057) || word == StringTable.Get(-1629966075) ||
                 word == StringTable.Get(-1629966028) || word == StringTable.Get(-1629966045))
        {
            settings.NumberStyle = NumberStyle.UpperLetter;
        }
        else if (word == StringTable.Get(-1629965997) || word == StringTable.Get(-1629966015) ||
                 word == StringTable.Get(-1629965968) || word == StringTable.Get(-1629965953))
        {
            settings.NumberStyle = NumberStyle.LowerRoman;
        }
        else if (word == StringTable.Get(-1629965969) || word == StringTable.Get(-1629965667) ||
                 word == StringTable.Get(-1629965684) || word == StringTable.Get(-1629965637))
        {
            settings.NumberStyle = NumberStyle.UpperRoman;
        }
        else if (word == StringTable.Get(-1629965653) || word == StringTable.Get(-1629965607) ||
                 word == StringTable.Get(-1629965624) || word == StringTable.Get(-1629965577))
        {
            settings.NumberStyle = NumberStyle.Chicago;
        }
        else if (word == StringTable.Get(-1629965593) || word == StringTable.Get(-1629965802) ||
                 word == StringTable.Get(-1629965818) || word == StringTable.Get(-1629965770))
        {
            settings.NumberStyle = NumberStyle.Bullet;
        }
    }

    private void AddDocumentFormatRule(RtfRuleSet rules)
    {
        rules.Add(IsWordOf(RtfDestination.DocumentFormat), ReadDocumentFormatEntry, RtfRuleAction.Continue);
    }

    private void AddSectionFormatRule(RtfRuleSet rules)
    {
        rules.Add(IsWordOf(RtfDestination.SectionFormat), ReadSectionFormatEntry, RtfRuleAction.Continue);
    }

    /// <summary>
    /// Stores the code page and switches the token reader to that encoding, so text read afterwards
    /// is decoded with it; a word without a value changes nothing. Encoding.GetEncoding throws for
    /// a code page it cannot provide.
    /// </summary>
    private void ReadCodePage()
    {
        if (TokenReader.CurrentToken.Value.HasValue)
        {
            CodePage = TokenReader.CurrentToken.Value.Value;
            TokenReader.SetEncoding(Encoding.GetEncoding(CodePage));
        }

        TokenReader.ReadToken();
    }

    /// <summary>
    /// Only records the index here; ApplyDefaultFont resolves it against the font table when a
    /// section opens.
    /// </summary>
    private void ReadDefaultFont()
    {
        if (TokenReader.CurrentToken.Value.HasValue)
            DefaultFontIndex = TokenReader.CurrentToken.Value.Value;

        TokenReader.ReadToken();
    }

    /// <summary>
    /// Only records the language value; ApplyDefaultFont uses it when it is positive.
    /// </summary>
    private void ReadDefaultLanguage()
    {
        if (TokenReader.CurrentToken.Value.HasValue)
            DefaultLanguage = TokenReader.CurrentToken.Value.Value;

        TokenReader.ReadToken();
    }

    private void ReadListEntry()
    {
        ReadList();
    }

    private void ReadListPictureEntry()
    {
        ReadListPictures();
    }

    private void SkipListTableEnd()
    {
        TokenReader.ReadToken();
    }

    /// <summary>
    /// Shape pictures and plain pictures share one list, so their order of appearance defines the
    /// indexes that SetBulletPicture uses.
    /// </summary>
    private void AddShapeListPicture()
    {
        ListPictures.Add(ReadShapePicture());
    }

    private void AddListPicture()
    {
        Picture picture = ReadPicture();
        ListPictures.Add(picture);
    }

    private void SkipListPicturesEnd()
    {
        TokenReader.ReadToken();
    }

    private void ReadListOverrideEntry()
    {
        ReadListOverride();
    }

    private void SkipListOverrideTableEnd()
    {
        TokenReader.ReadToken();
    }

    private void ReadHeaderInformationEntry()
    {
        ReadHeaderInformation();
    }

    private bool IsHeaderTableToken()
    {
        return RtfWordClassifier.IsHeaderTableWord(TokenReader.CurrentToken.Text);
    }

    /// <summary>
    /// After the table reader finishes, the rest of the enclosing group is skipped so that nothing
    /// left in it reaches the body rules.
    /// </summary>
    private void ReadHeaderTable()
    {
        ParseHeaderStartingTokens();
        TokenReader.ReadPastGroupEnd();
    }

    /// <summary>
    /// Opens a section if none is open, so a section end with no content before it still produces a
    /// section, then closes it and moves past the word.
    /// </summary>
    private void ReadSectionEnd()
    {
        EnsureSection();
        FinishSection();
        TokenReader.ReadToken();
    }

    private void ReadHeaderFooterEntry()
    {
        EnsureSection();
        ReadHeadersAndFooters();
    }

    /// <summary>
    /// Whitespace-only text is consumed without opening a section, so spaces or line breaks between
    /// header groups do not create an empty section.
    /// </summary>
    private void ReadContentToken()
    {
        if (TokenReader.CurrentToken.Type == RtfTokenKind.Text && string.IsNullOrEmpty(TokenReader.CurrentToken.Text.Trim()))
        {
            TokenReader.ReadToken();
            return;
        }

        EnsureSection();
        base.ReadContent(null, ElementType.Section);
    }

    private void ReadParagraphContent()
    {
        EnsureSection();
        base.ReadContent(null, ElementType.Section);
    }

    private void ReadAnyContent()
    {
        EnsureSection();
        base.ReadContent(null, ElementType.Section);
    }

    /// <summary>
    /// Reads a shape property that holds a color as a decimal integer and takes its bytes from low
    /// to high as the three color arguments: 255 gives (255, 0, 0) and 65280 gives (0, 255, 0). A
    /// missing, non-numeric or negative value leaves the page color unset.
    /// </summary>
    private void ReadBackgroundShape()
    {
        ShapeInfo shape = ReadShape();
        if (shape != null)
        {
            string value = shape.Properties.Values.ContainsKey(StringTable.Get(-1629973718))
                ? shape.Properties.Values[StringTable.Get(-1629973718)] as string
                : null;

            int color;
            if (value != null && int.TryParse(value, out color) && color >= 0)
                pageLayout.PageColor = new Color((byte)color, (byte)(color >> 8), (byte)(color >> 16));
        }
    }

    private void SkipBackgroundEnd()
    {
        TokenReader.ReadToken();
    }

    private bool IsInfoToken()
    {
        return RtfWordClassifier.IsInfoWord(TokenReader.CurrentToken.Text);
    }

    private void ReadInfoEntry()
    {
        ReadInfoProperty();
    }

    private void SkipInfoEnd()
    {
        TokenReader.ReadToken();
    }

    /// <summary>
    /// Resets the page setup to the pageLayout defaults and moves past the word.
    /// </summary>
    private void ResetSectionFormat()
    {
        ResetPageSetup();
        TokenReader.ReadToken();
    }

    private bool IsSectionBreakToken()
    {
        return RtfWordClassifier.IsSectionBreakWord(TokenReader.CurrentToken.Text);
    }

    private void SetSectionStart()
    {
        State.PageSetup.SectionStart = RtfValueMapper.ToSectionStart(TokenReader.CurrentToken.Text);
        TokenReader.ReadToken();
    }

    /// <summary>
    /// A word without a value sets the starting number to null. A page number style of None is
    /// switched to Decimal.
    /// </summary>
    private void SetPageStartingNumber()
    {
        State.PageSetup.PageStartingNumber = TokenReader.CurrentToken.Value;
        if (State.PageSetup.PageNumberStyle == NumberStyle.None)
            State.PageSetup.PageNumberStyle = NumberStyle.Decimal;

        TokenReader.ReadToken();
    }

    private bool IsPageNumberStyleToken()
    {
        return RtfWordClassifier.IsPageNumberStyleWord(TokenReader.CurrentToken.Text);
    }

    private void SetPageNumberStyle()
    {
        State.PageSetup.PageNumberStyle = RtfValueMapper.ToPageNumberStyle(TokenReader.CurrentToken.Text);
        TokenReader.ReadToken();
    }

    /// <summary>
    /// Orientation is recomputed from the new width against the current height; SetPageHeight does
    /// the same with the roles reversed.
    /// </summary>
    private void SetPageWidth()
    {
        ParsePageSize(TwipsConverter.ToPoints(TokenReader.CurrentToken.Value.GetValueOrDefault(), TwipsUnit.Twips), State.PageSetup.PageHeight);
        TokenReader.ReadToken();
    }

    private void SetPageHeight()
    {
        ParsePageSize(State.PageSetup.PageWidth, TwipsConverter.ToPoints(TokenReader.CurrentToken.Value.GetValueOrDefault(), TwipsUnit.Twips));
        TokenReader.ReadToken();
    }

    /// <summary>
    /// Sets landscape only when the page is narrower than it is tall; the width and height are not
    /// swapped.
    /// </summary>
    private void SetLandscape()
    {
        PageSetup ps = State.PageSetup;
        if (ps.PageWidth < ps.PageHeight)
            ps.Orientation = Orientation.Landscape;

        TokenReader.ReadToken();
    }

    private void SetPaperSource()
    {
        State.PageSetup.PaperTray = TokenReader.CurrentToken.Value;
        TokenReader.ReadToken();
    }

    private bool IsSectionMarginToken()
    {
        return RtfWordClassifier.IsSectionMarginWord(TokenReader.CurrentToken.Text);
    }

    private void ReadSectionMargin()
    {
        ParsePageSetup();
        TokenReader.ReadToken();
    }

    private bool IsPageBorderToken()
    {
        return RtfWordClassifier.IsPageBorderWord(TokenReader.CurrentToken.Text);
    }

    private void ReadPageBorders()
    {
        ParseSectionPageBorders();
    }

    /// <summary>
    /// A word with no value counts by 1, and zero or negative values are ignored. Setting a count
    /// also sets the restart to NewPage when none was set.
    /// </summary>
    private void SetLineNumberCountBy()
    {
        int mod = TokenReader.CurrentToken.Value.GetValueOrDefault(1);

        if (mod >= 1)
        {
            State.PageSetup.LineNumberCountBy = mod;
            if (State.PageSetup.LineNumberRestartSetting == LineNumberRestartSetting.None)
                State.PageSetup.LineNumberRestartSetting = LineNumberRestartSetting.NewPage;
        }

        TokenReader.ReadToken();
    }

    private void SetLineNumberDistance()
    {
        // A missing value defaults to 360 twips, which is 18 points.
        State.PageSetup.LineNumberDistanceFromText = TwipsConverter.ToPoints(TokenReader.CurrentToken.Value.GetValueOrDefault(360), TwipsUnit.Twips);
        TokenReader.ReadToken();
    }

    private void SetLineStartingNumber()
    {
        // A missing value defaults to 1.
        State.PageSetup.LineStartingNumber = TokenReader.CurrentToken.Value.GetValueOrDefault(1);
        TokenReader.ReadToken();
    }

    private bool IsLineNumberRestartToken()
    {
        return RtfWordClassifier.IsLineNumberRestartWord(TokenReader.CurrentToken.Text);
    }

    private void SetLineNumberRestart()
    {
        State.PageSetup.LineNumberRestartSetting = RtfValueMapper.ToLineNumberRestart(TokenReader.CurrentToken.Text);
        TokenReader.ReadToken();
    }

    private void ReadTextColumns()
    {
        ParseSectionTextColumns();
    }

    private void SetTitlePageFlag()
    {
        // The flag is kept in State and read by FinishSection when it builds the section's headers
        // and footers.
        State.SetTitlePage(true);
        TokenReader.ReadToken();
    }

    private void SetFacingPagesFlag()
    {
        State.SetFacingPages(true);
        TokenReader.ReadToken();
    }

    private bool IsSectionFootnoteToken()
    {
        return RtfWordClassifier.IsSectionFootnoteWord(TokenReader.CurrentToken.Text);
    }

    private void ReadSectionFootnoteSetting()
    {
        // currentSection is not null here, because ParseSectionFormat calls EnsureSection before
        // its loop runs.
        ParseNoteSettings(currentSection.FootnoteSettings, TokenReader.CurrentToken);
        TokenReader.ReadToken();
    }

    private bool IsSectionEndnoteToken()
    {
        return RtfWordClassifier.IsSectionEndnoteWord(TokenReader.CurrentToken.Text);
    }

    private void ReadSectionEndnoteSetting()
    {
        ParseNoteSettings(currentSection.EndnoteSettings, TokenReader.CurrentToken);
        TokenReader.ReadToken();
    }

    private bool IsPageBorderSideToken()
    {
        return RtfWordClassifier.IsPageBorderWord(TokenReader.CurrentToken.Text);
    }

    private void ReadPageBorder()
    {
        // The side comes from the word, and ReadBorder reads the border itself after the reader
        // has moved past that word.
        SingleBorderType borderType = RtfValueMapper.ToBorderType(TokenReader.CurrentToken.Text);
        TokenReader.ReadToken();
        State.PageSetup.PageBorders.SetBorder(borderType, ReadBorder());
    }

    private void SetColumnCount()
    {
        // Replaces any earlier columns, and a missing value gives one column. The spacing, line
        // and single-column handlers act on this collection, so their words need to follow this
        // one.
        State.PageSetup.TextColumns = new TextColumnCollection(TokenReader.CurrentToken.Value.GetValueOrDefault(1));
        TokenReader.ReadToken();
    }

    private void SetColumnSpacing()
    {
        // A missing spacing value defaults to 720 twips, which is 36 points.
        State.PageSetup.TextColumns.SpaceAfter = TwipsConverter.ToPoints(TokenReader.CurrentToken.Value.GetValueOrDefault(720), TwipsUnit.Twips);
        TokenReader.ReadToken();
    }

    private void SetColumnLineBetween()
    {
        State.PageSetup.TextColumns.LineBetween = true;
        TokenReader.ReadToken();
    }

    /// <summary>
    /// Column numbers start at 1; a number of 0 or greater than the count throws with that number
    /// in the message. Any per-column word turns off even spacing. With three columns, number 2
    /// edits columns[1].
    /// </summary>
    private void ReadColumn()
    {
        TextColumnCollection columns = State.PageSetup.TextColumns;
        int currentColIndex = TokenReader.CurrentToken.Value.GetValueOrDefault(1);

        if (currentColIndex < 1 || currentColIndex > columns.Count)
            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1629965785), currentColIndex));

        TokenReader.ReadToken();
        columns.EvenlySpaced = false;
        ParseTextColumn(columns[currentColIndex - 1]);
    }

    /// <summary>
    /// Opens a section after reading document formatting, so a document with document formatting
    /// but no content still ends up with one section.
    /// </summary>
    private void ReadDocumentFormatEntry()
    {
        ParseDocumentFormat();
        EnsureSection();
    }

    private void ReadSectionFormatEntry()
    {
        ParseSectionFormat();
    }

    private sealed partial class PictureState
    {
        internal RtfDocumentReader reader;
        /// <summary>
        /// Components of the color entry being read; ReadColorTable sets all four to -1 before the
        /// first entry.
        /// </summary>
        internal int firstComponent;
        internal int secondComponent;
        internal int thirdComponent;
        internal int fourthComponent;
    }

    /// <summary>
    /// Tracks the declared length of a level text. The first control symbol gives the length, and
    /// every later token counts against it.
    /// </summary>
    private sealed class ListTextState
    {
        internal RtfDocumentReader reader;
        internal List<RtfToken> tokens;
        internal int remaining;
        internal bool hasLength;

        /// <summary>
        /// For example, a length of 2 followed by a placeholder symbol and the text "." brings
        /// remaining to 0; one more character would make it -1 and throw.
        /// </summary>
        internal void ReadListTextControlSymbol()
        {
            if (!hasLength)
            {
                remaining = reader.TokenReader.CurrentToken.Value.GetValueOrDefault();
                hasLength = true;
            }
            else
            {
                tokens.Add(reader.TokenReader.CurrentToken);
                remaining--;
                if (remaining < 0)
                    throw new InvalidOperationException(StringTable.Get(-1629967932));
            }

            reader.TokenReader.ReadToken();
        }

        /// <summary>
        /// Text before the length symbol throws, and text counts one per character, so "ab" uses up
        /// two of the declared length.
        /// </summary>
        internal void ReadListTextLiteral()
        {
            if (!hasLength)
                throw new InvalidOperationException(StringTable.Get(-1629968122));

            tokens.Add(reader.TokenReader.CurrentToken);
            remaining -= reader.TokenReader.CurrentToken.Text.Length;
            if (remaining < 0)
                throw new InvalidOperationException(StringTable.Get(-1629967932));

            reader.TokenReader.ReadToken();
        }

        /// <summary>
        /// A tab counts as one character. The text token after it is consumed; if that text had no
        /// visible characters, up to UnicodeSkipCount control symbols that follow are dropped as
        /// well.
        /// </summary>
        internal void ReadListTextTab()
        {
            if (!hasLength)
                throw new InvalidOperationException(StringTable.Get(-1629968122));

            tokens.Add(reader.TokenReader.CurrentToken);
            remaining--;
            if (remaining < 0)
                throw new InvalidOperationException(StringTable.Get(-1629967932));

            reader.TokenReader.ReadToken();

            bool hasText = false;
            if (reader.TokenReader.CurrentToken.Type == RtfTokenKind.Text)
            {
                if (!string.IsNullOrEmpty(reader.TokenReader.CurrentToken.Text.TrimStart(' ')))
                    hasText = true;

                reader.TokenReader.ReadToken();
            }

            int skipCount = reader.State.UnicodeSkipCount;
            while (!hasText && reader.TokenReader.CurrentToken.Type == RtfTokenKind.ControlSymbol && skipCount-- > 0)
                reader.TokenReader.ReadToken();
        }

        /// <summary>
        /// Fewer characters than declared throws; otherwise the reader advances one token.
        /// </summary>
        internal void FinishListText()
        {
            if (remaining > 0)
                throw new InvalidOperationException(StringTable.Get(-1629968002));

            reader.TokenReader.ReadToken();
        }
    }

    /// <summary>
    /// Column width and space-after read as twips and are stored in points, with a missing value
    /// read as 0.
    /// </summary>
    private sealed class ColumnState
    {
        internal TextColumn column;
        internal RtfDocumentReader reader;

        internal void SetColumnWidth()
        {
            column.Width = TwipsConverter.ToPoints(reader.TokenReader.CurrentToken.Value.GetValueOrDefault(), TwipsUnit.Twips);
            reader.TokenReader.ReadToken();
        }

        internal void SetColumnSpaceAfter()
        {
            column.SpaceAfter = TwipsConverter.ToPoints(reader.TokenReader.CurrentToken.Value.GetValueOrDefault(), TwipsUnit.Twips);
            reader.TokenReader.ReadToken();
        }
    }

    private sealed partial class StyleSheetState
    {
        internal RtfDocumentReader reader;
        internal List<StyleRecord> paragraphStyles;
        internal List<StyleRecord> characterStyles;
        internal List<StyleRecord> tableStyles;
    }

    private sealed class ListNumberState
    {
        internal RtfDocumentReader reader;
        internal List<int> numbers;

        /// <summary>
        /// Values are stored minus one, so a listed 1 refers to position 0 of the level text;
        /// symbols without a value are ignored.
        /// </summary>
        internal void AddListNumber()
        {
            if (reader.TokenReader.CurrentToken.Value.HasValue)
                numbers.Add(reader.TokenReader.CurrentToken.Value.Value - 1);

            reader.TokenReader.ReadToken();
        }

        internal void SkipListNumber()
        {
            reader.TokenReader.ReadToken();
        }
    }

    private sealed class HeaderFooterState
    {
        internal HeaderFooter headerFooter;
        internal RtfDocumentReader reader;

        /// <summary>
        /// The header or footer type comes from the destination word; this object then becomes the
        /// target of the content read next.
        /// </summary>
        internal void CreateHeaderFooter()
        {
            headerFooter = new HeaderFooter(reader.Document, RtfValueMapper.ToHeaderFooterType(reader.TokenReader.CurrentToken.Text));
            reader.TokenReader.ReadToken();
        }

        internal void SkipHeaderFooter()
        {
            reader.TokenReader.ReadToken();
        }

        /// <summary>
        /// Content goes through GetHeaderFooterBlocks, so blocks land in the header or footer made
        /// by CreateHeaderFooter.
        /// </summary>
        internal void ApplyHeaderFooterBlocks()
        {
            reader.ReadContent(GetHeaderFooterBlocks, ElementType.HeaderFooter);
        }

        internal BlockCollection GetHeaderFooterBlocks()
        {
            return headerFooter.Blocks;
        }
    }

    private sealed partial class CharacterRunState
    {
        internal RtfDocumentReader reader;
        internal List<StyleRecord> records;
        internal int styleId;
        internal string name;
        internal int? baseStyleId;
        internal int? linkedStyleId;
        internal bool copyFormat;
    }

    private sealed class DocumentFormatState
    {
        internal RtfDocumentReader reader;
        /// <summary>
        /// Scratch holder for the last numeric value read by the two page-size handlers.
        /// </summary>
        internal int value;

        internal void ReadDocumentFormatStyle()
        {
            reader.ReadInfo();
        }

        /// <summary>
        /// A positive value becomes the default page width in points; zero or a missing value keeps
        /// the old width. ReadDocumentRightMargin does the same for the page height.
        /// </summary>
        internal void ReadDocumentLeftMargin()
        {
            if ((value = reader.TokenReader.CurrentToken.Value.GetValueOrDefault()) > 0)
                reader.pageLayout.PageWidth = TwipsConverter.ToPoints(value, TwipsUnit.Twips);

            reader.TokenReader.ReadToken();
        }

        internal void ReadDocumentRightMargin()
        {
            if ((value = reader.TokenReader.CurrentToken.Value.GetValueOrDefault()) > 0)
                reader.pageLayout.PageHeight = TwipsConverter.ToPoints(value, TwipsUnit.Twips);

            reader.TokenReader.ReadToken();
        }

        internal bool IsProtectionWord()
        {
            return RtfWordClassifier.IsMarginWord(reader.TokenReader.CurrentToken.Text);
        }

        internal void ReadProtectionFlags()
        {
            // Updates one default margin, which may also enlarge the default page, and then moves
            // past the word.
            reader.ParseFacingPage();
            reader.TokenReader.ReadToken();
        }

        internal bool IsCompatibilityWord()
        {
            return RtfWordClassifier.IsEditingRestrictionWord(reader.TokenReader.CurrentToken.Text);
        }

        internal void SetEditingRestriction()
        {
            reader.Document.Protection.EditingRestriction = RtfValueMapper.ToEditingRestriction(reader.TokenReader.CurrentToken.Text);
            reader.TokenReader.ReadToken();
        }

        internal void SetEnforceRestriction()
        {
            // A value above 0 turns enforcement on, while 0 or a missing value turns it off;
            // SetEnforceEditing instead always turns it on.
            reader.Document.Protection.EnforceEditingRestriction = reader.TokenReader.CurrentToken.Value.GetValueOrDefault() > 0;
            reader.TokenReader.ReadToken();
        }

        internal void SetEditingRestrictionValue()
        {
            // Maps the numeric value, with a missing value read as 0, whereas
            // SetEditingRestriction maps the word text.
            reader.Document.Protection.EditingRestriction = RtfValueMapper.ToEditingRestriction(reader.TokenReader.CurrentToken.Value.GetValueOrDefault());
            reader.TokenReader.ReadToken();
        }

        internal void SetLimitFormatting()
        {
            reader.Document.Protection.LimitFormatting = true;
            reader.TokenReader.ReadToken();
        }

        internal void SetEnforceEditing()
        {
            reader.Document.Protection.EnforceEditingRestriction = true;
            reader.TokenReader.ReadToken();
        }

        internal void SetCompatibilityFlag()
        {
            reader.Document.Settings.SetCompatibilityOption(true);
            reader.TokenReader.ReadToken();
        }

        internal void ClearShiftReturnFlag()
        {
            reader.Document.Settings.DoNotExpandShiftReturn = false;
            reader.TokenReader.ReadToken();
        }

        internal void ReadDocumentSettingsGroup()
        {
            reader.ReadBackground();
        }

        internal bool IsFootnoteSettingWord()
        {
            return RtfWordClassifier.IsFootnoteWord(reader.TokenReader.CurrentToken.Text);
        }

        internal void ReadFootnoteSettingsGroup()
        {
            ParseNoteSettings(reader.Document.Settings.Footnote, reader.TokenReader.CurrentToken);
            reader.TokenReader.ReadToken();
        }

        internal bool IsEndnoteSettingWord()
        {
            return RtfWordClassifier.IsEndnoteWord(reader.TokenReader.CurrentToken.Text);
        }

        internal void ReadEndnoteSettingsGroup()
        {
            ParseNoteSettings(reader.Document.Settings.Endnote, reader.TokenReader.CurrentToken);
            reader.TokenReader.ReadToken();
        }

        internal void SetAutoHyphenation()
        {
            // No value counts as 1, so the bare word turns the option on and an explicit 0 turns
            // it off; SetHyphenateCaps follows the same rule.
            reader.pageLayout.Hyphenation.AutoHyphenation = reader.TokenReader.CurrentToken.Value.GetValueOrDefault(1) > 0;
            reader.TokenReader.ReadToken();
        }

        internal void SetHyphenateCaps()
        {
            reader.pageLayout.Hyphenation.HyphenateCaps = reader.TokenReader.CurrentToken.Value.GetValueOrDefault(1) > 0;
            reader.TokenReader.ReadToken();
        }

        internal void SetConsecutiveHyphensLimit()
        {
            reader.pageLayout.Hyphenation.ConsecutiveHyphensLimit = reader.TokenReader.CurrentToken.Value.GetValueOrDefault();
            reader.TokenReader.ReadToken();
        }

        internal void SetHyphenationZone()
        {
            // The zone is read in twips and stored in points, with a missing value read as 0.
            reader.pageLayout.Hyphenation.HyphenationZone = TwipsConverter.ToPoints(reader.TokenReader.CurrentToken.Value.GetValueOrDefault(), TwipsUnit.Twips);
            reader.TokenReader.ReadToken();
        }
    }

    private sealed partial class FontEntryState
    {
        internal RtfDocumentReader reader;
        internal int index;
        internal int charset;
        internal string name;
    }

    private sealed class ListLevelState
    {
        internal ListLevelFormat level;
        internal RtfDocumentReader reader;
        internal int levelIndex;
        internal RtfToken[] textTokens;
        internal List<int> numberOffsets;
        /// <summary>
        /// Positions in points collected during the run; ReadListLevel applies them once the run
        /// ends.
        /// </summary>
        internal double numberPosition;
        internal double rightIndentation;
        internal double textPosition;

        internal void SetListNumberStyle()
        {
            level.NumberStyle = RtfValueMapper.ToNumberStyle(reader.TokenReader.CurrentToken.Value.GetValueOrDefault());
            reader.TokenReader.ReadToken();
        }

        internal void SetListAlignment()
        {
            level.Alignment = RtfValueMapper.ToListAlignment(reader.TokenReader.CurrentToken.Value.GetValueOrDefault());
            reader.TokenReader.ReadToken();
        }

        internal void SetListStartAt()
        {
            level.StartAt = reader.TokenReader.CurrentToken.Value.GetValueOrDefault();
            reader.TokenReader.ReadToken();
        }

        /// <summary>
        /// No value, or a value of 1, restarts after the previous level: level index 2 gets 1 and
        /// the first level gets 0. Any other value leaves the setting unchanged.
        /// </summary>
        internal void SetRestartAfterLevel()
        {
            if (!reader.TokenReader.CurrentToken.Value.HasValue || reader.TokenReader.CurrentToken.Value.Value == 1)
                level.RestartAfterLevel = levelIndex > 0 ? levelIndex - 1 : 0;

            reader.TokenReader.ReadToken();
        }

        internal void SetTrailingCharacter()
        {
            level.TrailingCharacter = RtfValueMapper.ToTrailingCharacter(reader.TokenReader.CurrentToken.Value.GetValueOrDefault());
            reader.TokenReader.ReadToken();
        }

        internal void SetLegalNumbering()
        {
            level.IsLegal = reader.TokenReader.CurrentToken.Value.GetValueOrDefault() > 0;
            reader.TokenReader.ReadToken();
        }

        internal void ReadListLevelTextTokens()
        {
            textTokens = reader.ReadListLevelText();
        }

        internal void ReadListLevelNumberList()
        {
            numberOffsets = reader.ReadListLevelNumbers();
        }

        /// <summary>
        /// The value is a zero-based index into ListPictures, which ReadListPictures fills.
        /// </summary>
        internal void SetBulletPicture()
        {
            if (reader.TokenReader.CurrentToken.Value.HasValue)
                level.BulletPicture = reader.ListPictures[reader.TokenReader.CurrentToken.Value.Value];

            reader.TokenReader.ReadToken();
        }

        internal void ReadListLevelCharacterGroup()
        {
            reader.ReadCharacterFormat(RtfRuleAction.Break);
        }

        internal void SetNumberPosition()
        {
            numberPosition = TwipsConverter.ToPoints(reader.TokenReader.CurrentToken.Value.GetValueOrDefault(), TwipsUnit.Twips);
            reader.TokenReader.ReadToken();
        }

        internal void SetTextPosition()
        {
            // The value is stored as rightIndentation, which ReadListLevel applies to the level's
            // paragraph right indentation.
            rightIndentation = TwipsConverter.ToPoints(reader.TokenReader.CurrentToken.Value.GetValueOrDefault(), TwipsUnit.Twips);
            reader.TokenReader.ReadToken();
        }

        internal void SetHangingPosition()
        {
            // The value is negated and stored as textPosition, so 360 twips becomes -18 points.
            textPosition = TwipsConverter.ToPoints(reader.TokenReader.CurrentToken.Value.GetValueOrDefault(), TwipsUnit.Twips) * -1;
            reader.TokenReader.ReadToken();
        }

        /// <summary>
        /// Copies the character format collected for the level and clears its background color. A
        /// bullet level with no font set gets a fixed font name from the string table. The reader
        /// then moves one token on.
        /// </summary>
        internal void FinishListLevel()
        {
            level.CharacterFormat = reader.State.CharacterFormat.Clone();
            level.CharacterFormat.BackgroundColor = Color.Empty;

            if (level.NumberStyle == NumberStyle.Bullet)
            {
                if (!level.CharacterFormat.Properties.FontName.HasValue)
                    level.CharacterFormat.FontName = StringTable.Get(-1629586158);
            }

            reader.TokenReader.ReadToken();
        }
    }

    private sealed class DateTimeState
    {
        internal RtfDocumentReader reader;
        internal int year;
        internal int month;
        internal int day;
        internal int hours;
        internal int minutes;
        internal int seconds;

        internal bool IsDateWord()
        {
            return RtfWordClassifier.IsDateWord(reader.TokenReader.CurrentToken.Text);
        }

        /// <summary>
        /// A word with no value assigns 0, and a word matching none of the six parts changes
        /// nothing before the reader moves on.
        /// </summary>
        internal void SetDateComponent()
        {
            int value = reader.TokenReader.CurrentToken.Value.GetValueOrDefault();
            string word = reader.TokenReader.CurrentToken.Text;

            if (word == StringTable.Get(-1629967637))
                year = value;
            else if (word == StringTable.Get(-1629967852))
                month = value;
            else if (word == StringTable.Get(-1629580135))
                day = value;
            else if (word == StringTable.Get(-1629584391))
                hours = value;
            else if (word == StringTable.Get(-1629714658))
                minutes = value;
            else if (word == StringTable.Get(-1629967843))
                seconds = value;

            reader.TokenReader.ReadToken();
        }
    }

    private sealed partial class FieldResultState
    {
        internal RtfDocumentReader reader;
        internal int groupDepth;
    }

    private sealed class ListStyleState
    {
        internal RtfDocumentReader reader;
        internal ListLevelFormatCollection levels;
        internal int levelIndex;
        internal int listId;
        internal ListStyle listStyle;

        /// <summary>
        /// Levels are filled in the order they appear; levelIndex selects the next slot in the
        /// style's level collection and is also passed on for restart handling.
        /// </summary>
        internal void AddListLevelFromState()
        {
            reader.ReadListLevel(levels[levelIndex], levelIndex);
            levelIndex++;
        }

        internal void SetListStyleId()
        {
            if (reader.TokenReader.CurrentToken.Value.HasValue)
                listId = reader.TokenReader.CurrentToken.Value.Value;

            reader.TokenReader.ReadToken();
        }

        /// <summary>
        /// Stores the finished style under listId; ListOverrideState looks it up there later.
        /// </summary>
        internal void RegisterListStyle()
        {
            reader.ListStyles.Add(listId, listStyle);
            reader.TokenReader.ReadToken();
        }
    }

    private sealed class TextBoxState
    {
        internal TextBox textBox;

        /// <summary>
        /// Passed as the block source when content is read into a text box.
        /// </summary>
        internal BlockCollection GetTextBoxBlocks()
        {
            return textBox.Blocks;
        }
    }

    private sealed partial class InlineContentState
    {
        internal RtfDocumentReader reader;
        internal List<StyleRecord> records;
        internal int styleId;
        internal string name;
        internal int? baseStyleId;
    }

    private sealed class ListOverrideState
    {
        internal RtfDocumentReader reader;
        internal int listId;
        internal int overrideId;

        internal void SetOverrideListId()
        {
            listId = reader.TokenReader.CurrentToken.Value.GetValueOrDefault();
            reader.TokenReader.ReadToken();
        }

        internal void SetOverrideLevelId()
        {
            overrideId = reader.TokenReader.CurrentToken.Value.GetValueOrDefault();
            reader.TokenReader.ReadToken();
        }

        /// <summary>
        /// A duplicate override id throws with the id in the message. Otherwise the referenced list
        /// style is wrapped and stored under the override id.
        /// </summary>
        internal void RegisterListOverride()
        {
            if (reader.ListOverrides.ContainsKey(overrideId))
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1629967681), overrideId.ToString(CultureInfo.InvariantCulture)));

            reader.ListOverrides.Add(overrideId, new StyleWrapper(reader.ListStyles[listId]));
            reader.TokenReader.ReadToken();
        }
    }

    /// <summary>
    /// Holds a created style together with the ids it refers to until ResolveBaseStyles links them.
    /// </summary>
    private sealed class StyleRecord
    {
        private readonly Style style;
        private readonly int? baseStyleId;
        private readonly int? linkedStyleId;
        private readonly bool copyingFormat;

        /// <summary>
        /// Used for paragraph and table styles, which have no linked style and no copy flag.
        /// </summary>
        public StyleRecord(Style style, int? baseStyleId)
            : this(style, baseStyleId, null, false)
        {
        }

        public StyleRecord(Style style, int? baseStyleId, int? linkedStyleId, bool copyingFormat)
        {
            this.style = style;
            this.baseStyleId = baseStyleId;
            this.linkedStyleId = linkedStyleId;
            this.copyingFormat = copyingFormat;
        }

        public Style GetStyle()
        {
            return style;
        }

        public int? GetBaseStyleId()
        {
            return baseStyleId;
        }

        public int? GetLinkedStyleId()
        {
            return linkedStyleId;
        }

        public bool IsCopyingFormat()
        {
            return copyingFormat;
        }
    }

    private sealed class TableRowState
    {
        internal RtfDocumentReader reader;
        internal List<StyleRecord> records;
        internal int styleId;
        internal string name;
        internal int? baseStyleId;
        internal TableFormat tableFormat;
        internal TableRowFormat rowFormat;
        internal TableCellFormat cellFormat;
        internal bool isConditional;
        internal TableStyleFormatType conditionType;
        /// <summary>
        /// Out values filled by ReadTableRowFormat and not read again in this class.
        /// </summary>
        internal int rowValue;
        internal bool rowFlag;

        internal void SetTableStyleId()
        {
            styleId = reader.TokenReader.CurrentToken.Value.GetValueOrDefault();
            reader.TokenReader.ReadToken();
        }

        /// <summary>
        /// Records the base style id, which ResolveBaseStyles uses after the whole style sheet has
        /// been read.
        /// </summary>
        internal void SetTableStyleIndex()
        {
            baseStyleId = reader.TokenReader.CurrentToken.Value;
            reader.TokenReader.ReadToken();
        }

        internal bool IsTableFormatWord()
        {
            return RtfWordClassifier.IsTableConditionWord(reader.TokenReader.CurrentToken.Text);
        }

        internal void SetTableConditionalFormat()
        {
            // Marks the entry as conditional, so RegisterTableStyle fills that conditional part of
            // an existing style instead of defining a new one.
            isConditional = true;
            conditionType = RtfValueMapper.ToTableStyleFormatType(reader.TokenReader.CurrentToken.Text);
            reader.TokenReader.ReadToken();
        }

        internal void ReadTableFormatGroup()
        {
            reader.ReadTableFormat(tableFormat, true);
        }

        internal void ReadTableRowFormatGroup()
        {
            reader.ReadTableRowFormat(rowFormat, tableFormat, true, out rowValue, out rowFlag);
        }

        internal void ReadTableCellFormatGroup()
        {
            reader.ReadTableCellFormat(cellFormat);
        }

        internal void SetTableStyleName()
        {
            name = reader.TokenReader.CurrentToken.Text;
            reader.TokenReader.ReadToken();
        }

        internal void RegisterTableStyle()
        {
            StyleCollection styles = reader.Document.Styles;

            // An unnamed style gets a name built from the string-table pattern and the style id,
            // and the number is raised until the name is unused; for example, id 3 with that name
            // taken tries 4 next.
            if (name == null)
            {
                int index = styleId;
                name = string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1629968330), index);
                while (styles.Contains(name))
                    name = string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1629968330), ++index);
            }

            // A conditional entry needs a table style already registered under the same id,
            // otherwise it throws. It then overwrites that condition's formats with clones of what
            // this entry collected.
            if (isConditional)
            {
                TableStyle tableStyle;
                if (!reader.TableStyles.TryGetValue(styleId, out tableStyle) || tableStyle == null)
                    throw new InvalidOperationException(StringTable.Get(-1629968340));

                TableStyleFormat format = tableStyle.ConditionalFormats[conditionType];
                format.TableFormat = tableFormat.Clone();
                format.RowFormat = rowFormat.Clone();
                format.CellFormat = cellFormat.Clone();
                format.ParagraphFormat = reader.State.ParagraphFormat.Clone();
                format.CharacterFormat = reader.State.CharacterFormat.Clone();
            }
            else
            {
                TableStyle tableStyle = null;
                // A name already used by a table style is reused and its formats are overwritten;
                // a name used by a style of another type throws.
                if (styles.Contains(name))
                {
                    Style existing = styles[name];
                    if (existing.StyleType != StyleType.Table)
                        throw new InvalidOperationException(StringTable.Get(-1629968214));

                    tableStyle = (TableStyle)existing;
                }
                else
                {
                    styles.Add(tableStyle = new TableStyle(name));
                }

                tableStyle.TableFormat = tableFormat.Clone();
                tableStyle.RowFormat = rowFormat.Clone();
                tableStyle.CellFormat = cellFormat.Clone();
                tableStyle.ParagraphFormat = reader.State.ParagraphFormat.Clone();
                tableStyle.CharacterFormat = reader.State.CharacterFormat.Clone();

                records.Add(new StyleRecord(tableStyle, baseStyleId));

                // Registering the same id twice throws, even when the style under that name was
                // reused.
                if (!DictionaryHelper.TryAdd(reader.TableStyles, styleId, tableStyle))
                    throw new InvalidOperationException(StringTable.Get(-1629967975));
            }

            reader.TokenReader.ReadToken();
        }

        internal void SkipTableStyleGroup()
        {
            reader.TokenReader.ReadToken();
        }
    }

    private sealed class DocumentPropertyState
    {
        internal RtfDocumentReader reader;
        internal BuiltInDocumentProperty property;
        internal string value;
        internal bool startsWithGroup;

        /// <summary>
        /// Reads the group text, puts it into a new property bag and sets that bag on the document.
        /// </summary>
        internal void ReadDocumentPropertyTarget()
        {
            reader.TokenReader.ReadToken();
            DocumentModel document = reader.Document;
            DocumentPropertyBag bag = new DocumentPropertyBag();
            bag.SetText(reader.ReadGroupText(true));
            document.SetPropertyBag(bag);
        }

        internal bool IsPropertyValueWord()
        {
            return RtfWordClassifier.IsInfoWord(reader.TokenReader.CurrentToken.Text);
        }

        internal void ReadPropertyValue()
        {
            string word = reader.TokenReader.CurrentToken.Text;
            property = RtfValueMapper.ToBuiltInProperty(word);
            reader.TokenReader.ReadToken();

            // For one specific word, the content is parsed into a TextBox that is never attached,
            // so its tokens are consumed and value keeps its earlier content.
            if (word == StringTable.Get(-1629546059))
            {
                TextBoxState textBoxState = new TextBoxState();
                textBoxState.textBox = new TextBox(reader.Document);
                reader.ReadContent(textBoxState.GetTextBoxBlocks, ElementType.TextBox);
                return;
            }

            BuiltInDocumentProperty current = property;
            // Date properties go through ParseDateTime, so a group with no date parts yields null
            // and the property is not stored.
            if (current == BuiltInDocumentProperty.DateCreated ||
                current == BuiltInDocumentProperty.DateLastSaved ||
                current == BuiltInDocumentProperty.DateLastPrinted)
            {
                value = reader.ParseDateTime();
                return;
            }

            value = reader.ReadGroupText(true);
        }

        /// <summary>
        /// Consumes one token only when the property began with a group, as recorded before the
        /// loop.
        /// </summary>
        internal void FinishPropertyGroup()
        {
            if (startsWithGroup)
                reader.TokenReader.ReadToken();
        }
    }
}
