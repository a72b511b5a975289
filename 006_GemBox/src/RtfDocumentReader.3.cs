/*
 * Reads an RTF-style token stream (groups, control words, text) into a DocumentModel. Read checks
 * the opening group and a required control word, sets defaults and resets formatting, then
 * ReadBody runs a rule loop that dispatches destinations (font, color, style, list and
 * list-override tables), document and section settings, headers/footers and content blocks. Each
 * sub-reader builds a ParseRuleBuilder over the shared Tokens and State and registers
 * predicate/action pairs, with small builder classes holding what a group collects. Sections open
 * lazily in EnsureSection, copy page defaults from pageLayout, and are finished by CloseSection,
 * which fills missing headers and footers from earlier sections.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class RtfDocumentReader : RtfReaderBase
{
    /// <summary>
    /// Section that content and section settings currently go to; null until EnsureSection opens
    /// one and again after CloseSection, so content after a section break starts a fresh section.
    /// </summary>
    private Section currentSection;
    /// <summary>
    /// Document-level page size, margins, color and hyphenation gathered from document settings;
    /// ResetSectionFormat copies size and margins into each new section, and only the first section
    /// receives the page color.
    /// </summary>
    private PageLayoutState pageLayout;
    /// <summary>
    /// First-page header (Item1) and footer (Item2) carried from section to section by
    /// CompleteHeadersFooters; null until a section defines one, and the source for a later section
    /// that uses a different first page but has none of its own.
    /// </summary>
    private Tuple<HeaderFooter, HeaderFooter> sectionHeaderFooters;

    public RtfDocumentReader(RtfTokenSource tokens, DocumentModel document, RtfLoadOptions loadOptions) : base(tokens, document, loadOptions)
    {
        // pageLayout must exist before any document-setting or margin control word is read, since
        // those handlers write into it directly.
        this.pageLayout = new PageLayoutState();
    }

    /// <summary>
    /// The order matters: the header check consumes the opening group, and defaults and formatting
    /// state must be in place before ReadBody creates the first section, which copies them.
    /// </summary>
    public override void Read()
    {
        this.ReadRtfHeader();
        this.ReadDefaultDocumentInformation();
        this.InitializeFormatting();
        this.ReadBody();

        // A group still open after the body has been read means the braces did not balance, and
        // loading throws instead of returning a partial document.
        if (this.State.GroupDepth > 0)
        {
            throw new InvalidOperationException(ExceptionMessages.GetString(774006482));
        }
    }

    /// <summary>
    /// The first token must open a group, which is entered so group depth starts at one, and the
    /// second must be one particular control word; either failure throws the same
    /// InvalidOperationException.
    /// </summary>
    private void ReadRtfHeader()
    {
        RtfToken token = this.Tokens.Next();
        if (token.Kind != RtfTokenKind.GroupStart)
        {
            throw new InvalidOperationException(ExceptionMessages.GetString(774006275));
        }

        this.State.EnterGroup();
        token = this.Tokens.Next();
        if (token.Kind != RtfTokenKind.ControlWord || token.Value != ExceptionMessages.GetString(774006384))
        {
            throw new InvalidOperationException(ExceptionMessages.GetString(774006275));
        }
        // Steps past the required control word so the body reader starts at the token after it.
        this.Tokens.Next();
    }

    private void ReadDefaultDocumentInformation()
    {
        // Set true here as the starting value; a specific document-setting control word can turn
        // it off later through ClearDoNotExpandShiftReturn.
        this.Document.Settings.DoNotExpandShiftReturn = true;
    }

    /// <summary>
    /// Routes four rule flags to their readers, each only after confirming the current token really
    /// is of that kind; when the flag matches but the check fails, the method returns without
    /// calling the base handler. All other flags fall through to the base class.
    /// </summary>
    protected override void HandleControlWord(RtfRuleFlag flag)
    {
        switch (flag)
        {
            case RtfRuleFlag.Destination:
                if (RtfPredicates.IsDestination(this.Tokens.Current.Value))
                {
                    this.ReadDestination();
                }
                return;

            case RtfRuleFlag.HeaderFooter:
                if (RtfPredicates.HasFlag(this.Tokens.Current, RtfRuleFlag.HeaderFooter))
                {
                    this.ReadHeaderFooterGroup();
                }
                return;

            case RtfRuleFlag.DocumentSetting:
                if (RtfPredicates.HasFlag(this.Tokens.Current, RtfRuleFlag.DocumentSetting))
                {
                    this.ReadDocumentSettings();
                }
                return;

            case RtfRuleFlag.SectionSetting:
                if (RtfPredicates.HasFlag(this.Tokens.Current, RtfRuleFlag.SectionSetting))
                {
                    this.ReadSectionSettings();
                }
                return;
        }

        base.HandleControlWord(flag);
    }

    private void InitializeFormatting()
    {
        // Starts paragraph, table and character state from defaults so later formatting rules
        // build on a known base.
        this.ResetParagraphFormat();
        this.ResetTableState();
        this.ResetCharacterFormat(true);
    }

    /// <summary>
    /// Called by EnsureSection for each new section. The font name is filled only when none is set,
    /// DefaultFontIndex is zero or more and the font table holds that index; the font's charset
    /// goes to State as well. Language is set only for a positive default language id, so zero
    /// leaves it untouched.
    /// </summary>
    private void ApplyDefaultCharacterFormat()
    {
        CharacterFormat characterFormat = this.State.CharacterFormat;
        CharacterFormatState font;
        if (string.IsNullOrEmpty(characterFormat.FontName) && this.DefaultFontIndex >= 0 && this.TryGetFont(this.DefaultFontIndex, out font))
        {
            characterFormat.FontName = font.GetName();
            this.State.SetFontCharset(font.GetCharset());
        }

        if (this.DefaultLanguage > 0)
        {
            characterFormat.Language = LanguageHelper.FromLcid(this.DefaultLanguage);
        }
    }

    /// <summary>
    /// Parses a string into a throwaway DocumentModel and returns its content: bare blocks when the
    /// result is one section without headers or footers, otherwise whole sections, so section
    /// properties are kept only when there is more than one section or headers/footers exist.
    /// </summary>
    public static IList<Element> LoadElements(string rtf, RtfLoadOptions loadOptions)
    {
        var document = new DocumentModel();

        using (var stream = new MemoryStream())
        {
            // The string is written with StreamWriter's default encoding and flushed, then the
            // stream is rewound so the token source reads from the start; the token source itself
            // decodes with loadOptions.Encoding.
            var writer = new StreamWriter(stream);
            writer.Write(rtf);
            writer.Flush();
            stream.Position = 0L;
            new RtfDocumentReader(new RtfTokenSource(stream, loadOptions.Encoding), document, loadOptions).Read();
        }

        var elements = new List<Element>();
        // Example: plain paragraphs give one section with zero headers/footers, so the list holds
        // its blocks; text with a section break gives two Section elements.
        if (document.Sections.Count == 1 && document.Sections[0].HeadersFooters.Count == 0)
        {
            foreach (Block block in document.Sections[0].Blocks)
            {
                elements.Add(block);
            }
        }
        else
        {
            foreach (Section section in document.Sections)
            {
                elements.Add(section);
            }
        }
        return elements;
    }

    /// <summary>
    /// Three control words record the default font index, default language and far-east language,
    /// each only when the token carries a parameter; the token is consumed either way. Other
    /// header-flagged and unknown tokens are ignored.
    /// </summary>
    private void ReadDocumentDefaults()
    {
        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006394)), () =>
        {
            if (this.Tokens.Current.Parameter.HasValue)
            {
                this.DefaultFontIndex = this.Tokens.Current.Parameter.Value;
            }
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006344)), () =>
        {
            if (this.Tokens.Current.Parameter.HasValue)
            {
                this.DefaultLanguage = this.Tokens.Current.Parameter.Value;
            }
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006355)), () =>
        {
            if (this.Tokens.Current.Parameter.HasValue)
            {
                this.DefaultLanguageFarEast = this.Tokens.Current.Parameter.Value;
            }
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.Ignore(this.HasFlag(RtfRuleFlag.Header));
        rules.IgnoreUnknown();
        rules.Run();
    }

    /// <summary>
    /// Dispatches a destination control word to one of five table readers by name; a name that
    /// passed the destination check but matches none of them throws, so a new destination needs its
    /// own branch here.
    /// </summary>
    private void ReadDestination()
    {
        string name = this.Tokens.Current.Value;

        if (name == ExceptionMessages.GetString(774006177))
        {
            this.ReadFontTable();
            return;
        }
        if (name == ExceptionMessages.GetString(774006191))
        {
            this.ReadColorTable();
            return;
        }
        if (name == ExceptionMessages.GetString(774006206))
        {
            this.ReadStylesheet();
            return;
        }
        if (name == ExceptionMessages.GetString(774006159))
        {
            this.ReadListTables();
            return;
        }
        if (name == ExceptionMessages.GetString(774006175))
        {
            this.ReadListOverrideTable();
            return;
        }

        throw new InvalidOperationException(ExceptionMessages.GetString(774006263));
    }

    /// <summary>
    /// Font entries can follow a specific control word directly or sit in their own groups, and
    /// both forms have a rule. The group depth is captured after stepping past the destination word
    /// and kept in the state object the entry handlers use.
    /// </summary>
    private void ReadFontTable()
    {
        var state = new ListGroupState();
        state.reader = this;
        this.Tokens.Next();
        state.groupDepth = this.State.GroupDepth;

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(773946691)), state.ReadUngroupedEntry, ParseContinuation.Continue);
        rules.AddRule(state.IsEntryGroupStart, state.ReadGroupedEntry, ParseContinuation.Continue);
        rules.OnGroupEnd(state.FinishTable, ParseContinuation.Exit);
        rules.Run();
    }

    /// <summary>
    /// Reads one font entry into a fresh GroupState starting at index 0, charset 0 and empty name.
    /// Inside a group a separator ends the entry but reading goes on until the group closes;
    /// outside a group the separator ends the read. Other font-flagged control words are skipped,
    /// and text matched by IsNameText builds the name.
    /// </summary>
    private void ReadFontEntry(bool inGroup)
    {
        var state = new GroupState();
        state.reader = this;
        state.fontIndex = 0;
        state.charset = 0;
        state.name = string.Empty;

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(773946691)), state.SetFontIndex, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006226)), state.SetCharset, ParseContinuation.Continue);
        rules.Ignore(this.HasFlag(RtfRuleFlag.Font));
        if (inGroup)
        {
            rules.AddRule(this.IsKind(RtfTokenKind.Separator), state.EndEntry, ParseContinuation.Continue);
            rules.OnGroupEnd(state.FinishGroup, ParseContinuation.Exit);
        }
        else
        {
            rules.AddRule(this.IsKind(RtfTokenKind.Separator), state.EndEntryAndStop, ParseContinuation.Exit);
        }
        rules.AddRule(state.IsNameText, state.AppendName, ParseContinuation.Continue);
        rules.Run();

        // Only the first definition of a font index is kept; a later entry with the same index is
        // read and then discarded.
        if (!this.Fonts.ContainsKey(state.fontIndex))
        {
            // For charsets other than 0 and 238, everything from the last occurrence of a fixed
            // marker in the name onward is cut and the rest trimmed; names without the marker, or
            // with charset 0 or 238, stay as read.
            if (state.charset != 0 && state.charset != 238)
            {
                int suffixIndex = state.name.LastIndexOf(ExceptionMessages.GetString(773945032), StringComparison.Ordinal);
                if (suffixIndex != -1)
                {
                    state.name = state.name.Substring(0, suffixIndex).Trim();
                }
            }
            this.Fonts.Add(state.fontIndex, new CharacterFormatState(state.charset, state.name));
        }
    }

    /// <summary>
    /// Each of three component control words sets the red, green or blue value, all -1 before any
    /// is read, and each separator adds a color through AddColor. The closing group runs
    /// FinishColorTable and ends the read.
    /// </summary>
    private void ReadColorTable()
    {
        var state = new ParagraphTabState();
        state.reader = this;
        state.red = -1;
        state.green = -1;
        state.blue = -1;
        this.Tokens.Next();

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.OnGroupEnd(state.FinishColorTable, ParseContinuation.Exit);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774109431), ExceptionMessages.GetString(774108211), ExceptionMessages.GetString(774108860)), state.SetColorComponent, ParseContinuation.Continue);
        rules.AddRule(this.IsKind(RtfTokenKind.Separator), state.AddColor, ParseContinuation.Continue);
        rules.Run();
    }

    /// <summary>
    /// Works in two phases: the rules create styles of three kinds and record each with its raw
    /// base and linked ids, and only after the whole group is read are the ids turned into
    /// references, so a style may name a base that appears later in the sheet.
    /// </summary>
    private void ReadStylesheet()
    {
        var state = new HeaderStyleState();
        state.reader = this;
        state.paragraphStyles = new List<StyleReference>();
        state.characterStyles = new List<StyleReference>();
        state.tableStyles = new List<StyleReference>();
        this.Tokens.Next();

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(773939978)), state.AddParagraphStyle, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(773874964)), state.AddCharacterStyle, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774079705)), state.AddTableStyle, ParseContinuation.Continue);
        rules.AddRule(this.HasFlag(RtfRuleFlag.StyleFormatting), state.ReadDefaultParagraphStyle, ParseContinuation.Continue);
        rules.AddRule(this.IsKind(RtfTokenKind.Text), state.ReadStyleText, ParseContinuation.Continue);
        rules.AddRule(this.HasFlag(RtfRuleFlag.Style), state.ReadStyleControl, ParseContinuation.Continue);
        rules.OnGroupEnd(state.FinishStylesheet, ParseContinuation.Exit);
        rules.Run();

        this.ResolveStyleReferences(state.paragraphStyles, state.characterStyles, state.tableStyles);
    }

    /// <summary>
    /// Looks each recorded id up in the reader's style dictionaries; an id that is missing, unknown
    /// or maps to null is skipped and leaves that link unset.
    /// </summary>
    private void ResolveStyleReferences(List<StyleReference> paragraphStyles, List<StyleReference> characterStyles, List<StyleReference> tableStyles)
    {
        foreach (StyleReference reference in paragraphStyles)
        {
            int? baseStyleId = reference.GetBaseStyleId();
            ParagraphStyle baseStyle;
            if (baseStyleId.HasValue && this.ParagraphStyles.TryGetValue(baseStyleId.Value, out baseStyle) && baseStyle != null)
            {
                ((ParagraphStyle)reference.GetStyle()).BaseStyle = baseStyle;
            }
        }

        foreach (StyleReference reference in characterStyles)
        {
            var style = (CharacterStyle)reference.GetStyle();

            int? baseStyleId = reference.GetBaseStyleId();
            CharacterStyle baseStyle;
            if (baseStyleId.HasValue && this.CharacterStyles.TryGetValue(baseStyleId.Value, out baseStyle) && baseStyle != null)
            {
                style.BaseStyle = baseStyle;
            }

            // The id stored as the next style id is treated as the linked paragraph style of a
            // character style.
            int? linkedStyleId = reference.GetNextStyleId();
            ParagraphStyle linkedStyle;
            if (linkedStyleId.HasValue && this.ParagraphStyles.TryGetValue(linkedStyleId.Value, out linkedStyle) && linkedStyle != null)
            {
                // When the character style was marked as carrying character formatting, it takes a
                // clone of the linked paragraph style's character format, replacing its own.
                if (reference.GetHasCharacterFormat())
                {
                    style.CharacterFormat = linkedStyle.CharacterFormat.Clone();
                }
                // Link names are set on both sides, so each style names the other.
                linkedStyle.SetLinkedStyleName(style.Name);
                style.SetLinkedStyleName(linkedStyle.Name);
            }
        }

        foreach (StyleReference reference in tableStyles)
        {
            int? baseStyleId = reference.GetBaseStyleId();
            TableStyle baseStyle;
            if (baseStyleId.HasValue && this.TableStyles.TryGetValue(baseStyleId.Value, out baseStyle) && baseStyle != null)
            {
                ((TableStyle)reference.GetStyle()).BaseStyle = baseStyle;
            }
        }
    }

    /// <summary>
    /// The paragraph format is reset first so the paragraph and character format rules added below
    /// collect only this style's formatting in State. Text builds the name, a separator hands the
    /// values to AddStyle, and the closing group runs FinishStyle.
    /// </summary>
    private void ReadParagraphStyle(List<StyleReference> styles)
    {
        var builder = new ParagraphFrameState();
        builder.reader = this;
        builder.styles = styles;
        builder.styleNumber = 0;
        builder.name = null;
        builder.baseStyleId = null;
        this.ResetParagraphFormat();

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(773939978)), builder.SetStyleNumber, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006049)), builder.SetBaseStyleId, ParseContinuation.Continue);
        rules.Ignore(this.HasFlag(RtfRuleFlag.Style));
        rules.Ignore(this.IsControlWord(ExceptionMessages.GetString(774080509)));
        this.AddParagraphFormatRules(rules);
        this.AddCharacterFormatRules(rules);
        rules.AddRule(this.IsKind(RtfTokenKind.Text), builder.AppendName, ParseContinuation.Continue);
        rules.AddRule(builder.IsLinkControl, builder.SetLinkedStyle, ParseContinuation.Continue);
        rules.AddRule(this.IsKind(RtfTokenKind.ControlSymbol), builder.HandleControlSymbol, ParseContinuation.Continue);
        rules.AddRule(this.IsKind(RtfTokenKind.Separator), builder.AddStyle, ParseContinuation.Continue);
        rules.OnGroupEnd(builder.FinishStyle, ParseContinuation.Exit);
        rules.Run();
    }

    /// <summary>
    /// Counterpart of ReadParagraphStyle for character styles: character state is reset, and
    /// besides number and base id it records a linked style id and whether a particular control
    /// word marked character formatting, which decides whether ResolveStyleReferences copies the
    /// linked paragraph style's format.
    /// </summary>
    private void ReadCharacterStyle(List<StyleReference> styles)
    {
        var builder = new ParagraphBuilder();
        builder.reader = this;
        builder.styles = styles;
        builder.styleNumber = 0;
        builder.name = null;
        builder.baseStyleId = null;
        builder.linkedStyleId = null;
        builder.hasCharacterFormat = false;
        this.ResetCharacterFormat(true);

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(773874964)), builder.SetStyleNumber, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006049)), builder.SetBaseStyleId, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006064)), builder.SetLinkedStyleId, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006076)), builder.MarkCharacterFormat, ParseContinuation.Continue);
        rules.Ignore(this.HasFlag(RtfRuleFlag.Style));
        this.AddCharacterFormatRules(rules);
        rules.AddRule(this.IsKind(RtfTokenKind.Text), builder.AppendName, ParseContinuation.Continue);
        rules.AddRule(builder.IsStyleControl, builder.ApplyStyleControl, ParseContinuation.Continue);
        rules.AddRule(this.IsKind(RtfTokenKind.ControlSymbol), builder.HandleControlSymbol, ParseContinuation.Continue);
        rules.AddRule(this.IsKind(RtfTokenKind.Separator), builder.AddStyle, ParseContinuation.Continue);
        rules.OnGroupEnd(builder.FinishStyle, ParseContinuation.Exit);
        rules.Run();
    }

    /// <summary>
    /// Table, row and cell formats start empty while paragraph and character formatting collect in
    /// the reader's State. A conditional-format control word switches the builder from defining a
    /// style to filling one conditional format of a style already defined. The separator commits;
    /// the closing group only advances.
    /// </summary>
    private void ReadTableStyle(List<StyleReference> styles)
    {
        var builder = new TableStyleBuilder();
        builder.reader = this;
        builder.styles = styles;
        builder.styleNumber = 0;
        builder.name = null;
        builder.baseStyleIndex = null;
        builder.tableFormat = new TableFormat();
        builder.rowFormat = new TableRowFormat();
        builder.cellFormat = new TableCellFormat();
        builder.isConditional = false;
        builder.formatType = TableStyleFormatType.WholeTable;
        builder.rowCellIndex = 0;
        builder.rowFlag = false;

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774079705)), builder.SetTableRowIndex, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006049)), builder.SetTableStyleIndex, ParseContinuation.Continue);
        rules.AddRule(builder.IsTableStyleControl, builder.ReadTableConditionalFormat, ParseContinuation.Continue);
        rules.Ignore(this.HasFlag(RtfRuleFlag.Style));
        rules.AddRule(this.HasFlag(RtfRuleFlag.TableFormat), builder.ApplyTableFormat, ParseContinuation.Continue);
        rules.AddRule(this.HasFlag(RtfRuleFlag.TableRowFormat), builder.ApplyTableRowFormat, ParseContinuation.Continue);
        rules.AddRule(this.HasFlag(RtfRuleFlag.TableCellFormat), builder.ApplyTableCellFormat, ParseContinuation.Continue);
        this.AddParagraphFormatRules(rules);
        this.AddCharacterFormatRules(rules);
        rules.AddRule(this.IsKind(RtfTokenKind.Text), builder.SetTableStyleName, ParseContinuation.Continue);
        rules.AddRule(this.IsKind(RtfTokenKind.Separator), builder.CommitTableStyle, ParseContinuation.Continue);
        rules.OnGroupEnd(builder.AdvanceTableStyle, ParseContinuation.Exit);
        rules.Run();
    }

    /// <summary>
    /// Each list control word reads one list definition and the picture-table word reads the bullet
    /// pictures; closing the group consumes it and ends the read.
    /// </summary>
    private void ReadListTables()
    {
        this.Tokens.Next();

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006027)), this.ReadList, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006038)), this.ReadListPictureTable, ParseContinuation.Continue);
        rules.OnGroupEnd(() => this.Tokens.Next(), ParseContinuation.Exit);
        rules.Run();
    }

    private void ReadListPictureTable()
    {
        this.Tokens.Next();

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        // Pictures are appended in document order, so a picture's position in Pictures is the
        // index SetBulletPicture later looks up.
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(773876994)), () => this.Pictures.Add(this.ReadPicture()), ParseContinuation.Continue);
        rules.OnGroupEnd(() => this.Tokens.Next(), ParseContinuation.Exit);
        rules.Run();
    }

    /// <summary>
    /// Levels fill the list style's level formats in order of appearance from index 0, and the list
    /// id parameter, 0 if never given, keys the finished style in ListStyles when the group closes.
    /// </summary>
    private void ReadList()
    {
        var builder = new ListLevelBuilder();
        builder.reader = this;
        this.Tokens.Next();
        builder.listStyle = new ListStyle();
        builder.levelFormats = builder.listStyle.ListLevelFormats;
        builder.listId = 0;
        builder.levelIndex = 0;

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006120)), builder.ReadListLevelItem, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006136)), builder.SetListStartIndex, ParseContinuation.Continue);
        rules.OnGroupEnd(builder.AddListStyle, ParseContinuation.Exit);
        rules.Ignore(this.HasFlag(RtfRuleFlag.List));
        rules.Ignore(this.IsControlWord(ExceptionMessages.GetString(774006085)));
        rules.Run();
    }

    /// <summary>
    /// Character state is reset so the number's character format holds only what this level
    /// specifies. Positions start at 0 and are written after the rules run; the level text and
    /// placeholder positions are then combined into NumberFormat.
    /// </summary>
    private void ReadListLevel(ListLevelFormat listLevelFormat, int level)
    {
        var builder = new ListLevelFormatBuilder();
        builder.format = listLevelFormat;
        builder.reader = this;
        builder.level = level;
        this.Tokens.Next();
        this.ResetCharacterFormat(false);
        builder.numberPosition = 0d;
        builder.textPosition = 0d;
        builder.levelText = null;
        builder.levelNumbers = null;

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006101), ExceptionMessages.GetString(774005924)), builder.SetNumberStyle, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774005940), ExceptionMessages.GetString(774005890)), builder.SetNumberAlignment, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774005905)), builder.SetStartAt, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774005988)), builder.SetRestartAfterLevel, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006009)), builder.SetTrailingCharacter, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774005963)), builder.SetIsLegal, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774005980)), builder.ReadLevelText, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774005804)), builder.ReadLevelNumbers, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774005823)), builder.SetBulletPicture, ParseContinuation.Continue);
        rules.Ignore(this.IsControlWord(ExceptionMessages.GetString(773939978)));
        rules.AddRule(this.HasFlag(RtfRuleFlag.CharacterFormat), builder.ReadBulletPictureRef, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774058207), ExceptionMessages.GetString(774005778)), builder.SetNumberPosition, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774009302)), builder.SetTextPosition, ParseContinuation.Continue);
        rules.Ignore(this.IsControlWord(ExceptionMessages.GetString(774009536)));
        rules.Ignore(this.HasFlag(RtfRuleFlag.List));
        rules.OnGroupEnd(builder.ApplyNumberCharacterFormat, ParseContinuation.Exit);
        rules.Run();

        // Written unconditionally, so a level with no position control words ends with 0 for both.
        builder.format.NumberPosition = builder.numberPosition;
        builder.format.TextPosition = builder.textPosition;

        // Walks the level text with a running character position; where levelNumbers lists the
        // position, the token must be a control symbol with a parameter and becomes a placeholder
        // formatted with that parameter plus one. Example: positions [0] with tokens symbol 0 then
        // "." give the placeholder for 1 followed by "."; text at position 0 throws.
        if (builder.levelText != null && builder.levelNumbers != null)
        {
            var numberFormat = new StringBuilder();
            int position = 0;

            foreach (RtfToken token in builder.levelText)
            {
                if (builder.levelNumbers.Contains(position))
                {
                    if (token.Kind == RtfTokenKind.ControlSymbol && token.Parameter.HasValue)
                    {
                        numberFormat.Append(string.Format(CultureInfo.InvariantCulture, ExceptionMessages.GetString(774005788), token.Parameter.Value + 1));
                        position++;
                        continue;
                    }
                    throw new InvalidOperationException(ExceptionMessages.GetString(774005863));
                }
                else if (RtfPredicates.IsUnicodeCharacter(token))
                {
                    int code = token.Parameter.Value;
                    // Negative parameters wrap into the unsigned 16-bit range: -3 becomes 65533.
                    numberFormat.Append((char)(code >= 0 ? code : code + 65536));
                    position++;
                }
                else
                {
                    string text = token.Value;
                    numberFormat.Append(text);
                    // Text advances the position by its length, so levelNumbers positions count
                    // characters, not tokens.
                    position += text.Length;
                }
            }

            builder.format.NumberFormat = numberFormat.ToString();
        }
    }

    /// <summary>
    /// The first control symbol gives the declared length and is not kept; later control symbols,
    /// text runs and a specific control word all count against it, and Complete throws if fewer
    /// characters than declared were read. Separators and tokens matched by the cached skip
    /// predicate are ignored.
    /// </summary>
    private RtfToken[] ReadLevelText()
    {
        var collector = new GroupCollector();
        collector.reader = this;
        this.Tokens.Next();
        collector.tokens = new List<RtfToken>();
        collector.remaining = 0;
        collector.lengthRead = false;

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsKind(RtfTokenKind.ControlSymbol), collector.HandleGroupControlSymbol, ParseContinuation.Continue);
        rules.Ignore(this.IsKind(RtfTokenKind.Separator));
        rules.AddRule(this.IsKind(RtfTokenKind.Text), collector.HandleGroupText, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(773940048)), collector.HandleGroupEnd, ParseContinuation.Continue);
        rules.OnGroupEnd(collector.Complete, ParseContinuation.Exit);
        // The delegate is created on first use and stored in a static field, so later calls reuse
        // the same instance.
        rules.Ignore(DelegateCache.LevelTextSkipPredicate ?? (DelegateCache.LevelTextSkipPredicate = DelegateCache.DefaultPredicateCache.IsLevelTextIgnorable));
        rules.Run();

        return collector.tokens.ToArray();
    }

    /// <summary>
    /// Each control symbol parameter minus one is stored, so a parameter of 1 refers to position 0
    /// in the level text.
    /// </summary>
    private List<int> ReadLevelNumbers()
    {
        var collector = new ListOverrideCollector();
        collector.reader = this;
        this.Tokens.Next();
        collector.indexes = new List<int>();

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsKind(RtfTokenKind.ControlSymbol), collector.AddTabIndex, ParseContinuation.Continue);
        rules.Ignore(this.IsKind(RtfTokenKind.Separator));
        rules.OnGroupEnd(collector.FinishTabIndexes, ParseContinuation.Exit);
        rules.Ignore(DelegateCache.LevelNumbersSkipPredicate ?? (DelegateCache.LevelNumbersSkipPredicate = DelegateCache.DefaultPredicateCache.IsLevelNumbersIgnorable));
        rules.Run();

        return collector.indexes;
    }

    /// <summary>
    /// Each override control word reads one entry; closing the group consumes it and ends the read.
    /// </summary>
    private void ReadListOverrideTable()
    {
        this.Tokens.Next();

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007721)), this.ReadListOverride, ParseContinuation.Continue);
        rules.OnGroupEnd(() => this.Tokens.Next(), ParseContinuation.Exit);
        rules.Run();
    }

    /// <summary>
    /// List id and override id stay 0 when their control words are missing or lack parameters; a
    /// particular control word is skipped, and the entry is registered when the group closes.
    /// </summary>
    private void ReadListOverride()
    {
        var builder = new ListOverrideBuilder();
        builder.reader = this;
        this.Tokens.Next();
        builder.listId = 0;
        builder.overrideId = 0;

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774006136)), builder.SetListOverrideId, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774080398)), builder.SetListOverrideLevel, ParseContinuation.Continue);
        rules.Ignore(this.IsControlWord(ExceptionMessages.GetString(774007740)));
        rules.OnGroupEnd(builder.AddListOverride, ParseContinuation.Exit);
        rules.Run();
    }

    /// <summary>
    /// Header groups, destinations, section breaks, headers/footers, content and setting or
    /// formatting control words each have a rule. Content rules call EnsureSection first so blocks
    /// always have a section, and formatting rules update State so the next paragraph picks it up.
    /// </summary>
    private void ReadBody()
    {
        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.HasFlag(RtfRuleFlag.Header), this.ReadDocumentDefaults, ParseContinuation.Continue);
        rules.AddRule(() => RtfPredicates.IsDestination(this.Tokens.Current.Value), () =>
        {
            this.ReadDestination();
            // After the destination reader returns, Skip moves the token source past what remains
            // of it.
            this.Tokens.Skip();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774079723)), () =>
        {
            // The break closes the current section, creating it first if nothing was written yet
            // so an empty section still appears; the next content opens a new one.
            this.EnsureSection();
            this.CloseSection();
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.HasFlag(RtfRuleFlag.HeaderFooter), () =>
        {
            this.EnsureSection();
            this.ReadHeaderFooterGroup();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsContent(), () =>
        {
            // Text that is empty or whitespace only is dropped without opening a section, so
            // whitespace between header groups does not create an empty section.
            if (this.Tokens.Current.Kind == RtfTokenKind.Text && string.IsNullOrEmpty(this.Tokens.Current.Value.Trim()))
            {
                this.Tokens.Next();
                return;
            }
            this.EnsureSection();
            this.ReadBlocks(null, ElementType.Section);
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774080509)), () =>
        {
            // These control words also start block reading with a null block getter and the
            // Section element type.
            this.EnsureSection();
            this.ReadBlocks(null, ElementType.Section);
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774080407), ExceptionMessages.GetString(774080483), ExceptionMessages.GetString(774080494)), () =>
        {
            this.EnsureSection();
            this.ReadBlocks(null, ElementType.Section);
        }, ParseContinuation.Continue);
        this.AddDocumentSettingRules(rules);
        this.AddSectionSettingRules(rules);
        this.AddParagraphFormatRules(rules);
        this.AddCharacterFormatRules(rules);
        rules.Ignore(this.HasFlag(RtfRuleFlag.Ignored));
        rules.Run();

        // The last section has no closing break, so it is closed here to complete its headers and
        // footers and pop its container.
        if (this.currentSection != null)
        {
            this.CloseSection();
        }
    }

    /// <summary>
    /// Most handlers consume one control word and write its parameter into the document or
    /// pageLayout; two read whole groups, an info destination and a background destination. Other
    /// document-setting and unknown tokens are ignored.
    /// </summary>
    private void ReadDocumentSettings()
    {
        var builder = new DocumentSettingsBuilder();
        builder.reader = this;

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007700)), builder.ReadDocumentPropertyCommand, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007711)), builder.SetTopMarginTwips, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007788)), builder.SetBottomMarginTwips, ParseContinuation.Continue);
        rules.AddRule(builder.IsProtectionControl, builder.ReadProtectionDetails, ParseContinuation.Continue);
        rules.AddRule(builder.IsHyphenationControl, builder.SetEditingRestriction, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007801)), builder.SetEnforceEditingRestriction, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007755)), builder.SetEditingRestrictionValue, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007771)), builder.SetLimitFormatting, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007595)), builder.SetEnforceProtection, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007555)), builder.SetDoNotHyphenate, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007571)), builder.ClearDoNotExpandShiftReturn, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(773899302)), builder.ReadHyphenationSection, ParseContinuation.Continue);
        rules.AddRule(builder.IsFootnoteSettingControl, builder.ReadFootnoteSettingsBlock, ParseContinuation.Continue);
        rules.AddRule(builder.IsEndnoteSettingControl, builder.ReadEndnoteSettingsBlock, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007650)), builder.SetAutoHyphenation, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007665)), builder.SetHyphenateCaps, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007616)), builder.SetConsecutiveHyphensLimit, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007633)), builder.SetHyphenationZone, ParseContinuation.Continue);
        rules.Ignore(this.HasFlag(RtfRuleFlag.DocumentSetting));
        rules.IgnoreUnknown();
        rules.Run();
    }

    private void ReadBackground()
    {
        // Enters the destination group before its contents are matched by the rules below.
        this.EnterDestination(ExceptionMessages.GetString(773899302), ExceptionMessages.GetString(774007456), ExceptionMessages.GetString(773899302));

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        // A shape inside the group is read and, if its property table holds the looked-up key as a
        // string that parses to a non-negative integer, that integer becomes the page color in
        // pageLayout.
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774080729)), () =>
        {
            RtfClipboardSource source = this.ReadShape();
            if (source != null)
            {
                var properties = source.GetShape().GetProperties();
                string value = properties.ContainsKey(ExceptionMessages.GetString(774081856)) ? properties[ExceptionMessages.GetString(774081856)] as string : null;
                int color;
                if (value != null && int.TryParse(value, out color) && color >= 0)
                {
                    // The integer is split low byte first: 0x00FF8040 gives 0x40, 0x80 and 0xFF as
                    // the first, second and third Color arguments.
                    this.pageLayout.PageColor = new Color((byte)color, (byte)(color >> 8), (byte)(color >> 16));
                }
            }
        }, ParseContinuation.Continue);
        rules.OnGroupEnd(() => this.Tokens.Next(), ParseContinuation.Exit);
        rules.Run();
    }

    private void ReadInfo()
    {
        this.EnterDestination(ExceptionMessages.GetString(774007700), ExceptionMessages.GetString(774007473), ExceptionMessages.GetString(774007700));

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        // Each info-property control word is read as its own property group; closing the info
        // group consumes it and ends the read.
        rules.AddRule(() => RtfPredicates.IsInfoProperty(this.Tokens.Current.Value), this.ReadInfoProperty, ParseContinuation.Continue);
        rules.OnGroupEnd(() => this.Tokens.Next(), ParseContinuation.Exit);
        rules.Run();
    }

    /// <summary>
    /// The property starts as Author with a null value, and only a non-empty value is stored, so an
    /// empty property group leaves the built-in properties as they were. A specific control word
    /// adds a document comment from the following text instead.
    /// </summary>
    private void ReadInfoProperty()
    {
        var builder = new DocumentPropertyBuilder();
        builder.reader = this;
        builder.property = BuiltInDocumentProperty.Author;
        builder.value = null;

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007484)), builder.ApplyDocumentProperties, ParseContinuation.Continue);
        rules.AddRule(builder.IsDocumentPropertyControl, builder.SetDocumentPropertyValue, ParseContinuation.Continue);
        rules.OnGroupEnd(builder.AdvanceDocumentProperty, ParseContinuation.Exit);
        rules.Run();

        if (!string.IsNullOrEmpty(builder.value))
        {
            this.Document.DocumentProperties.BuiltIn[builder.property] = builder.value;
        }
    }

    /// <summary>
    /// Date parts not given stay 0, and when all six are 0 the method returns null, so an empty
    /// date group sets nothing.
    /// </summary>
    private string ReadDateTime()
    {
        var builder = new DateTimeBuilder();
        builder.reader = this;
        builder.year = 0;
        builder.month = 0;
        builder.day = 0;
        builder.hour = 0;
        builder.minute = 0;
        builder.second = 0;

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(builder.IsDateControl, builder.ReadDateField, ParseContinuation.Continue);
        rules.IgnoreUnknown();
        rules.Run();

        if (builder.year == 0 && builder.month == 0 && builder.day == 0 && builder.hour == 0 && builder.minute == 0 && builder.second == 0)
        {
            return null;
        }

        // Missing year, month and day become 2048, 1 and 1; time parts stay 0. Example: only month
        // 3 and day 5 give 2048-03-05 00:00:00 before conversion.
        if (builder.year == 0)
        {
            builder.year = 2048;
        }
        if (builder.month == 0)
        {
            builder.month = 1;
        }
        if (builder.day == 0)
        {
            builder.day = 1;
        }

        // Parts out of range, such as month 13, make the DateTime constructor throw
        // ArgumentOutOfRangeException. The value has Unspecified kind, which ToUniversalTime
        // treats as local before shifting to UTC, and is then formatted with a fixed pattern and
        // invariant culture.
        var dateTime = new DateTime(builder.year, builder.month, builder.day, builder.hour, builder.minute, builder.second);
        dateTime = dateTime.ToUniversalTime();
        return dateTime.ToString(ExceptionMessages.GetString(773945366), CultureInfo.InvariantCulture);
    }

    private void ReadDocumentMargin()
    {
        // Missing parameters count as 0; a name that matches no branch changes no margin but still
        // runs the page growth below.
        double value = UnitConverter.Convert(this.Tokens.Current.Parameter.GetValueOrDefault(), LengthUnit.Twip);
        string name = this.Tokens.Current.Value;

        if (name == ExceptionMessages.GetString(774007439))
        {
            this.pageLayout.Margins.Left = value;
        }
        else if (name == ExceptionMessages.GetString(774007451))
        {
            this.pageLayout.Margins.Right = value;
        }
        else if (name == ExceptionMessages.GetString(774007527))
        {
            this.pageLayout.Margins.Top = value;
        }
        else if (name == ExceptionMessages.GetString(774007539))
        {
            this.pageLayout.Margins.Bottom = value;
        }
        else if (name == ExceptionMessages.GetString(773867659))
        {
            this.pageLayout.Margins.Gutter = value;
        }

        // Grows the default page to at least 100 units beyond left+right and top+bottom margins:
        // width 80 with margins 50 and 50 becomes 200. The page never shrinks here.
        this.pageLayout.PageWidth = Math.Max(this.pageLayout.PageWidth, this.pageLayout.Margins.Left + this.pageLayout.Margins.Right + 100d);
        this.pageLayout.PageHeight = Math.Max(this.pageLayout.PageHeight, this.pageLayout.Margins.Top + this.pageLayout.Margins.Bottom + 100d);
    }

    private void ReadSectionSettings()
    {
        // Every rule writes to currentSection.PageSetup, so a section is created first if none is
        // open.
        this.EnsureSection();

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007551)), () =>
        {
            // Resets the section to document defaults, discarding section settings read so far.
            this.ResetSectionFormat();
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(() => RtfPredicates.IsSectionBreak(this.Tokens.Current.Value), () =>
        {
            this.currentSection.PageSetup.SectionStart = RtfValueParser.ParseSectionStart(this.Tokens.Current.Value);
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007499)), () =>
        {
            // A starting page number also turns page numbering on in decimal style when no style
            // was chosen, but keeps an explicit style.
            this.currentSection.PageSetup.PageStartingNumber = this.Tokens.Current.Parameter;
            if (this.currentSection.PageSetup.PageNumberStyle == NumberStyle.None)
            {
                this.currentSection.PageSetup.PageNumberStyle = NumberStyle.Decimal;
            }
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(() => RtfPredicates.IsPageNumberFormat(this.Tokens.Current.Value), () =>
        {
            this.currentSection.PageSetup.PageNumberStyle = RtfValueParser.ParseNumberStyle(this.Tokens.Current.Value);
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007515)), () =>
        {
            // Width and height arrive one at a time, each keeping the other dimension, and
            // SetPageSize recomputes orientation from both.
            this.SetPageSize(UnitConverter.Convert(this.Tokens.Current.Parameter.GetValueOrDefault(), LengthUnit.Twip), this.currentSection.PageSetup.PageHeight);
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007336)), () =>
        {
            this.SetPageSize(this.currentSection.PageSetup.PageWidth, UnitConverter.Convert(this.Tokens.Current.Parameter.GetValueOrDefault(), LengthUnit.Twip));
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007349)), () =>
        {
            PageSetup pageSetup = this.currentSection.PageSetup;
            // Orientation is marked landscape only while the page is taller than wide, and the
            // dimensions are not swapped; a later width or height control word recomputes
            // orientation.
            if (pageSetup.PageWidth < pageSetup.PageHeight)
            {
                pageSetup.Orientation = Orientation.Landscape;
            }
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007301)), () =>
        {
            this.currentSection.PageSetup.PageNumberChapterLevel = this.Tokens.Current.Parameter;
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(() => RtfPredicates.IsSectionMargin(this.Tokens.Current.Value), () =>
        {
            this.ReadSectionMargin();
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(() => RtfPredicates.IsPageBorder(this.Tokens.Current.Value), this.ReadPageBorder, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007311)), () =>
        {
            int? parameter = this.Tokens.Current.Parameter;
            // Count defaults to 1 without a parameter and values below 1 are ignored; the first
            // valid value switches restart from None to NewPage.
            int countBy = parameter.HasValue ? parameter.GetValueOrDefault() : 1;
            if (countBy >= 1)
            {
                this.currentSection.PageSetup.LineNumberCountBy = countBy;
                if (this.currentSection.PageSetup.LineNumberRestartSetting == LineNumberRestartSetting.None)
                {
                    this.currentSection.PageSetup.LineNumberRestartSetting = LineNumberRestartSetting.NewPage;
                }
            }
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007325)), () =>
        {
            int? parameter = this.Tokens.Current.Parameter;
            // Without a parameter the distance defaults to 360 twips.
            this.currentSection.PageSetup.LineNumberDistanceFromText = UnitConverter.Convert(parameter.HasValue ? parameter.GetValueOrDefault() : 360, LengthUnit.Twip);
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007401)), () =>
        {
            int? parameter = this.Tokens.Current.Parameter;
            this.currentSection.PageSetup.LineStartingNumber = parameter.HasValue ? parameter.GetValueOrDefault() : 1;
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(() => RtfPredicates.IsLineNumberRestart(this.Tokens.Current.Value), () =>
        {
            this.currentSection.PageSetup.LineNumberRestartSetting = RtfValueParser.ParseLineNumberRestart(this.Tokens.Current.Value);
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        // ReadTextColumns is entered on the column-count control word itself, which its first rule
        // consumes, so the column collection exists before spacing and per-column rules run.
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(773867970)), this.ReadTextColumns, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007418)), () =>
        {
            // Both flags only go to State here and take effect in CloseSection, where they decide
            // whether first-page and even-page headers/footers are kept.
            this.State.DifferentFirstPage = true;
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007368)), () =>
        {
            this.State.DifferentOddEven = true;
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(() => RtfPredicates.IsSectionFootnoteSetting(this.Tokens.Current.Value), () =>
        {
            // Section-level note settings use the same mapping as the document-wide ones.
            ReadNoteSetting(this.currentSection.FootnoteSettings, this.Tokens.Current);
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(() => RtfPredicates.IsSectionEndnoteSetting(this.Tokens.Current.Value), () =>
        {
            ReadNoteSetting(this.currentSection.EndnoteSettings, this.Tokens.Current);
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.Ignore(this.HasFlag(RtfRuleFlag.SectionSetting));
        rules.IgnoreUnknown();
        rules.Run();
    }

    private void ReadPageBorder()
    {
        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        // Each border control word names a side, and the border read right after it is assigned to
        // that side of the section's page borders.
        rules.AddRule(() => RtfPredicates.IsPageBorder(this.Tokens.Current.Value), () =>
        {
            SingleBorderType borderType = RtfValueParser.ParseBorderType(this.Tokens.Current.Value);
            this.Tokens.Next();
            this.currentSection.PageSetup.PageBorders.SetBorder(borderType, this.ReadBorder());
        }, ParseContinuation.Continue);
        rules.IgnoreUnknown();
        rules.Run();
    }

    /// <summary>
    /// Resets State flags and page setup: new-page start, decimal page numbers, pageLayout size and
    /// a clone of its margins, no line numbering, no text columns, no starting page number. The
    /// margins are cloned so later section margin edits leave pageLayout unchanged.
    /// </summary>
    private void ResetSectionFormat()
    {
        this.State.DifferentFirstPage = false;
        this.State.DifferentOddEven = false;

        PageSetup pageSetup = this.currentSection.PageSetup;
        pageSetup.SectionStart = SectionStart.NewPage;
        pageSetup.PageNumberStyle = NumberStyle.Decimal;
        this.SetPageSize(this.pageLayout.PageWidth, this.pageLayout.PageHeight);
        pageSetup.PageMargins = this.pageLayout.Margins.Clone();
        pageSetup.LineNumberDistanceFromText = 0d;
        pageSetup.LineNumberRestartSetting = LineNumberRestartSetting.None;
        pageSetup.LineStartingNumber = 1;
        pageSetup.TextColumns = null;
        pageSetup.PageStartingNumber = null;
    }

    private void SetPageSize(double width, double height)
    {
        PageSetup pageSetup = this.currentSection.PageSetup;
        // Wider than tall gives landscape; square or taller gives portrait. For example 842 by 595
        // is landscape.
        pageSetup.Orientation = width > height ? Orientation.Landscape : Orientation.Portrait;
        pageSetup.PageWidth = width;
        pageSetup.PageHeight = height;
    }

    private void ReadSectionMargin()
    {
        // Sets one margin or header/footer distance of the section; missing parameters count as 0
        // and unknown names change nothing.
        double value = UnitConverter.Convert(this.Tokens.Current.Parameter.GetValueOrDefault(), LengthUnit.Twip);
        string name = this.Tokens.Current.Value;
        PageMargins margins = this.currentSection.PageSetup.PageMargins;

        if (name == ExceptionMessages.GetString(774007382))
        {
            margins.Left = value;
        }
        else if (name == ExceptionMessages.GetString(774007205))
        {
            margins.Right = value;
        }
        else if (name == ExceptionMessages.GetString(774007220))
        {
            margins.Top = value;
        }
        else if (name == ExceptionMessages.GetString(774007171))
        {
            margins.Bottom = value;
        }
        else if (name == ExceptionMessages.GetString(774007186))
        {
            margins.Gutter = value;
        }
        else if (name == ExceptionMessages.GetString(774007266))
        {
            margins.Header = value;
        }
        else if (name == ExceptionMessages.GetString(774007280))
        {
            margins.Footer = value;
        }
    }

    /// <summary>
    /// The count word replaces the column collection, with one column when no parameter is given;
    /// spacing defaults to 720 twips, and a per-column word picks a column by its 1-based number,
    /// marks spacing uneven and reads that column's width and spacing.
    /// </summary>
    private void ReadTextColumns()
    {
        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(773867970)), () =>
        {
            int? parameter = this.Tokens.Current.Parameter;
            this.currentSection.PageSetup.TextColumns = new TextColumnCollection(parameter.HasValue ? parameter.GetValueOrDefault() : 1);
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007294)), () =>
        {
            int? parameter = this.Tokens.Current.Parameter;
            this.currentSection.PageSetup.TextColumns.SpaceAfter = UnitConverter.Convert(parameter.HasValue ? parameter.GetValueOrDefault() : 720, LengthUnit.Twip);
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007242)), () =>
        {
            this.currentSection.PageSetup.TextColumns.LineBetween = true;
            this.Tokens.Next();
        }, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007259)), () =>
        {
            TextColumnCollection columns = this.currentSection.PageSetup.TextColumns;
            int? parameter = this.Tokens.Current.Parameter;
            int columnNumber = parameter.HasValue ? parameter.GetValueOrDefault() : 1;
            // Numbers outside 1..Count throw: with 3 columns, number 2 reads columns[1] and number
            // 4 fails.
            if (columnNumber < 1 || columnNumber > columns.Count)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ExceptionMessages.GetString(774008328), columnNumber));
            }
            this.Tokens.Next();
            columns.EvenlySpaced = false;
            this.ReadTextColumn(columns[columnNumber - 1]);
        }, ParseContinuation.Continue);
        rules.IgnoreUnknown();
        rules.Run();
    }

    /// <summary>
    /// Reads width and space-after for one column; unknown tokens are ignored.
    /// </summary>
    private void ReadTextColumn(TextColumn column)
    {
        var builder = new TextColumnBuilder();
        builder.column = column;
        builder.reader = this;

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007079)), builder.SetColumnWidth, ParseContinuation.Continue);
        rules.AddRule(this.IsControlWord(ExceptionMessages.GetString(774007090)), builder.SetColumnSpaceAfter, ParseContinuation.Continue);
        rules.IgnoreUnknown();
        rules.Run();
    }

    private void EnsureSection()
    {
        // A section opens only when none is current: it is added to the document, its blocks are
        // pushed as the current container, and its page setup is reset from pageLayout before
        // default character formatting applies.
        if (this.currentSection == null)
        {
            this.Document.Sections.Add(this.currentSection = new Section(this.Document));
            this.Containers.Push(this.currentSection.Blocks);
            this.ResetSectionFormat();
            this.ApplyDefaultCharacterFormat();

            // Page color goes only into the document's first section.
            if (this.Document.Sections.Count == 1 && !this.pageLayout.PageColor.IsEmpty)
            {
                this.currentSection.PageSetup.PageColor = this.pageLayout.PageColor;
            }
        }
    }

    private void CloseSection()
    {
        // Completes headers and footers with the current first-page and odd/even flags, pops the
        // container EnsureSection pushed when the stack allows it, and clears currentSection so
        // the next content opens a new section.
        this.CompleteHeadersFooters(this.currentSection.HeadersFooters, this.State.DifferentFirstPage, this.State.DifferentOddEven);
        if (this.Containers.CanPop())
        {
            this.Containers.Pop();
        }
        this.currentSection = null;
    }

    /// <summary>
    /// A header/footer control word creates the object with the type parsed from it, content tokens
    /// are read as blocks into it and ignored tokens are skipped; the closing group ends the read.
    /// Returns null if no header/footer control word appeared.
    /// </summary>
    private HeaderFooter ReadHeaderFooter()
    {
        var builder = new HeaderFooterBuilder();
        builder.reader = this;
        builder.headerFooter = null;

        var rules = new ParseRuleBuilder(this.Tokens, this.State);
        rules.AddRule(this.HasFlag(RtfRuleFlag.HeaderFooter), builder.CreateHeaderFooter, ParseContinuation.Continue);
        rules.OnGroupEnd(builder.SkipHeaderFooterContent, ParseContinuation.Exit);
        rules.Ignore(this.HasFlag(RtfRuleFlag.Ignored));
        rules.AddRule(DelegateCache.HeaderFooterContentPredicate ?? (DelegateCache.HeaderFooterContentPredicate = DelegateCache.DefaultPredicateCache.IsHeaderFooterContent), builder.ReadHeaderFooterBlocks, ParseContinuation.Continue);
        rules.Run();

        return builder.headerFooter;
    }

    /// <summary>
    /// The first-page pair to carry forward is taken before completion: the section's own first
    /// header and footer, each falling back to the carried value, or the carried pair unchanged
    /// when the section defines neither. Default types are always completed, first-page types only
    /// with a different first page, even-page types only with odd/even.
    /// </summary>
    private void CompleteHeadersFooters(HeaderFooterCollection headersFooters, bool differentFirstPage, bool differentOddEven)
    {
        SectionCollection sections = this.Document.Sections;
        HeaderFooter firstHeader = headersFooters[HeaderFooterType.HeaderFirst];
        HeaderFooter firstFooter = headersFooters[HeaderFooterType.FooterFirst];

        Tuple<HeaderFooter, HeaderFooter> firstHeaderFooters;
        if (firstHeader != null || firstFooter != null)
        {
            firstHeaderFooters = Tuple.Create(firstHeader ?? this.sectionHeaderFooters?.Item1, firstFooter ?? this.sectionHeaderFooters?.Item2);
        }
        else
        {
            firstHeaderFooters = this.sectionHeaderFooters;
        }

        this.CompleteHeaderFooter(sections, headersFooters, HeaderFooterType.HeaderFirst, differentFirstPage);
        this.CompleteHeaderFooter(sections, headersFooters, HeaderFooterType.FooterFirst, differentFirstPage);
        this.CompleteHeaderFooter(sections, headersFooters, HeaderFooterType.HeaderEven, differentOddEven);
        this.CompleteHeaderFooter(sections, headersFooters, HeaderFooterType.FooterEven, differentOddEven);
        this.CompleteHeaderFooter(sections, headersFooters, HeaderFooterType.HeaderDefault, true);
        this.CompleteHeaderFooter(sections, headersFooters, HeaderFooterType.FooterDefault, true);

        // Stored only after all six calls, because GetPreviousHeaderFooter reads the field and
        // must still see the pair from earlier sections.
        this.sectionHeaderFooters = firstHeaderFooters;
    }

    private void CompleteHeaderFooter(SectionCollection sections, HeaderFooterCollection headersFooters, HeaderFooterType type, bool isUsed)
    {
        // A used type that is missing gets a copy of the previous one; an unused type has any
        // existing one removed. Used types that already exist are kept.
        if (isUsed)
        {
            if (headersFooters[type] == null)
            {
                HeaderFooter previous = this.GetPreviousHeaderFooter(sections, type);
                // The first header/footer of the first section has nothing to inherit and gets an
                // empty one; in later sections a missing first-page type with no carried value
                // stays missing.
                if (previous != null || (type == HeaderFooterType.HeaderFirst || type == HeaderFooterType.FooterFirst) && sections.Count == 1)
                {
                    this.CopyHeaderFooter(headersFooters, type, previous);
                }
            }
        }
        else
        {
            HeaderFooter existing = headersFooters[type];
            if (existing != null)
            {
                headersFooters.Remove(existing);
            }
        }
    }

    /// <summary>
    /// First-page types come from the carried pair, others from the second-to-last section, the
    /// section being closed having been added last; with three sections the third inherits from the
    /// second, with one nothing is inherited.
    /// </summary>
    private HeaderFooter GetPreviousHeaderFooter(SectionCollection sections, HeaderFooterType type)
    {
        switch (type)
        {
            case HeaderFooterType.HeaderFirst:
                return this.sectionHeaderFooters?.Item1;

            case HeaderFooterType.FooterFirst:
                return this.sectionHeaderFooters?.Item2;

            default:
                if (sections.Count < 2)
                {
                    return null;
                }
                return sections[sections.Count - 2].HeadersFooters[type];
        }
    }

    /// <summary>
    /// Each block of the source is deep-cloned into the new header/footer so sections do not share
    /// blocks; a null source leaves it empty.
    /// </summary>
    private void CopyHeaderFooter(HeaderFooterCollection headersFooters, HeaderFooterType type, HeaderFooter source)
    {
        var headerFooter = new HeaderFooter(this.Document, type);
        headersFooters.Add(headerFooter);

        if (source != null)
        {
            foreach (Block block in source.Blocks)
            {
                headerFooter.Blocks.Add(block.Clone(true));
            }
        }
    }

    /// <summary>
    /// Several spellings map to the same location, numbering or number style; the start-at words
    /// use the parameter only when present, and an unrecognized name changes nothing. Shared by
    /// document-level and section-level reading.
    /// </summary>
    private static void ReadNoteSetting(NoteSettings settings, RtfToken token)
    {
        string name = token.Value;

        if (name == ExceptionMessages.GetString(773879289) || name == ExceptionMessages.GetString(774007102))
        {
            settings.Location = NoteLocation.EndOfSection;
        }
        else if (name == ExceptionMessages.GetString(774007054) || name == ExceptionMessages.GetString(774007067))
        {
            settings.Location = NoteLocation.EndOfDocument;
        }
        else if (name == ExceptionMessages.GetString(774007145) || name == ExceptionMessages.GetString(774007157) || name == ExceptionMessages.GetString(774007106))
        {
            settings.Location = NoteLocation.BelowText;
        }
        else if (name == ExceptionMessages.GetString(774007119) || name == ExceptionMessages.GetString(774007131) || name == ExceptionMessages.GetString(774006952))
        {
            settings.Location = NoteLocation.BottomOfPage;
        }
        else if (name == ExceptionMessages.GetString(774006965) || name == ExceptionMessages.GetString(774006916) || name == ExceptionMessages.GetString(774006932) || name == ExceptionMessages.GetString(774007012))
        {
            if (token.Parameter.HasValue)
            {
                settings.StartAt = token.Parameter.Value;
            }
        }
        else if (name == ExceptionMessages.GetString(774007029) || name == ExceptionMessages.GetString(774006980))
        {
            settings.Numbering = NoteNumbering.RestartEachPage;
        }
        else if (name == ExceptionMessages.GetString(774006996) || name == ExceptionMessages.GetString(774006821) || name == ExceptionMessages.GetString(774006839) || name == ExceptionMessages.GetString(774006793))
        {
            settings.Numbering = NoteNumbering.RestartEachSection;
        }
        else if (name == ExceptionMessages.GetString(774006812) || name == ExceptionMessages.GetString(774006893) || name == ExceptionMessages.GetString(774006911) || name == ExceptionMessages.GetString(774006865))
        {
            settings.Numbering = NoteNumbering.Continuous;
        }
        else if (name == ExceptionMessages.GetString(774008740) || name == ExceptionMessages.GetString(774008753) || name == ExceptionMessages.GetString(774008767) || name == ExceptionMessages.GetString(774008717))
        {
            settings.NumberStyle = NumberStyle.Decimal;
        }
        else if (name == ExceptionMessages.GetString(774008732) || name == ExceptionMessages.GetString(774008810) || name == ExceptionMessages.GetString(774008825) || name == ExceptionMessages.GetString(774008776))
        {
            settings.NumberStyle = NumberStyle.LowerLetter;
        }
        else if (name == ExceptionMessages.GetString(774008792) || name == ExceptionMessages.GetString(774008614) || name == ExceptionMessages.GetString(774008629) || name == ExceptionMessages.GetString(774008580))
        {
            settings.NumberStyle = NumberStyle.UpperLetter;
        }
        else if (name == ExceptionMessages.GetString(774008596) || name == ExceptionMessages.GetString(774008674) || name == ExceptionMessages.GetString(774008689) || name == ExceptionMessages.GetString(774008640))
        {
            settings.NumberStyle = NumberStyle.LowerRoman;
        }
        else if (name == ExceptionMessages.GetString(774008656) || name == ExceptionMessages.GetString(774008670) || name == ExceptionMessages.GetString(774008493) || name == ExceptionMessages.GetString(774008508))
        {
            settings.NumberStyle = NumberStyle.UpperRoman;
        }
        else if (name == ExceptionMessages.GetString(774008460) || name == ExceptionMessages.GetString(774008474) || name == ExceptionMessages.GetString(774008553) || name == ExceptionMessages.GetString(774008568))
        {
            settings.NumberStyle = NumberStyle.Chicago;
        }
        else if (name == ExceptionMessages.GetString(774008520) || name == ExceptionMessages.GetString(774008535) || name == ExceptionMessages.GetString(774008359) || name == ExceptionMessages.GetString(774008375))
        {
            settings.NumberStyle = NumberStyle.Bullet;
        }
    }

    private void AddDocumentSettingRules(ParseRuleBuilder rules)
    {
        // Settings are read before EnsureSection so that, when no section is open yet, the one
        // created here copies the page size and margins those settings just put into pageLayout.
        rules.AddRule(this.HasFlag(RtfRuleFlag.DocumentSetting), () =>
        {
            this.ReadDocumentSettings();
            this.EnsureSection();
        }, ParseContinuation.Continue);
    }

    private void AddSectionSettingRules(ParseRuleBuilder rules)
    {
        // ReadSectionSettings opens a section itself when none is current.
        rules.AddRule(this.HasFlag(RtfRuleFlag.SectionSetting), this.ReadSectionSettings, ParseContinuation.Continue);
    }

    [Serializable]
    private sealed partial class DelegateCache
    {
        /// <summary>
        /// Shared instance whose predicate methods are bound into the static delegate fields below.
        /// </summary>
        internal static readonly DelegateCache DefaultPredicateCache = new DelegateCache();
        /// <summary>
        /// Null until first use; filled lazily by ReadLevelText, ReadLevelNumbers and
        /// ReadHeaderFooter, so each delegate is allocated once per process.
        /// </summary>
        internal static Func<bool> LevelTextSkipPredicate;
        internal static Func<bool> LevelNumbersSkipPredicate;
        internal static Func<bool> HeaderFooterContentPredicate;
    }

    /// <summary>
    /// Holds one table style entry while its tokens are read; the three formats collect table, row
    /// and cell control words, and CommitTableStyle turns them into a style or one of its
    /// conditional formats.
    /// </summary>
    private sealed class TableStyleBuilder
    {
        internal RtfDocumentReader reader;
        internal List<StyleReference> styles;
        internal int styleNumber;
        internal string name;
        /// <summary>
        /// Raw base style parameter, null when absent, resolved to a style only after the whole
        /// stylesheet is read.
        /// </summary>
        internal int? baseStyleIndex;
        internal TableFormat tableFormat;
        internal TableRowFormat rowFormat;
        internal TableCellFormat cellFormat;
        /// <summary>
        /// When set, the entry fills the conditional format of formatType on the style already
        /// registered under styleNumber instead of defining one.
        /// </summary>
        internal bool isConditional;
        internal TableStyleFormatType formatType;
        /// <summary>
        /// Receive the out values of ReadTableRowFormat.
        /// </summary>
        internal int rowCellIndex;
        internal bool rowFlag;

        internal void SetTableRowIndex()
        {
            // A missing parameter gives style number 0.
            this.styleNumber = this.reader.Tokens.Current.Parameter.GetValueOrDefault();
            this.reader.Tokens.Next();
        }

        internal void SetTableStyleIndex()
        {
            this.baseStyleIndex = this.reader.Tokens.Current.Parameter;
            this.reader.Tokens.Next();
        }

        internal bool IsTableStyleControl()
        {
            return RtfPredicates.IsTableConditionalFormat(this.reader.Tokens.Current.Value);
        }

        internal void ReadTableConditionalFormat()
        {
            this.isConditional = true;
            this.formatType = RtfValueParser.ParseTableStyleFormatType(this.reader.Tokens.Current.Value);
            this.reader.Tokens.Next();
        }

        internal void ApplyTableFormat()
        {
            this.reader.ReadTableFormat(this.tableFormat, true);
        }

        internal void ApplyTableRowFormat()
        {
            // Reads row formatting into rowFormat, passing tableFormat and true along with it.
            this.reader.ReadTableRowFormat(this.rowFormat, this.tableFormat, true, out this.rowCellIndex, out this.rowFlag);
        }

        internal void ApplyTableCellFormat()
        {
            this.reader.ReadTableCellFormat(this.cellFormat);
        }

        internal void SetTableStyleName()
        {
            this.name = this.reader.Tokens.Current.Value;
            this.reader.Tokens.Next();
        }

        /// <summary>
        /// An unnamed entry gets a name generated from its style number, incremented until no
        /// document style has it: with names for 5 and 6 taken, entry 5 gets the name for 7. A
        /// conditional entry overwrites a format on its existing style; otherwise the style is
        /// reused by name or created, then registered under its number.
        /// </summary>
        internal void CommitTableStyle()
        {
            StyleCollection documentStyles = this.reader.Document.Styles;

            if (this.name == null)
            {
                int number = this.styleNumber;
                this.name = string.Format(CultureInfo.InvariantCulture, ExceptionMessages.GetString(774004938), number);
                while (documentStyles.Contains(this.name))
                {
                    this.name = string.Format(CultureInfo.InvariantCulture, ExceptionMessages.GetString(774004938), ++number);
                }
            }

            if (this.isConditional)
            {
                TableStyle tableStyle;
                // Conditional entries must come after the definition of their style; a missing or
                // null entry throws.
                if (!this.reader.TableStyles.TryGetValue(this.styleNumber, out tableStyle) || tableStyle == null)
                {
                    throw new InvalidOperationException(ExceptionMessages.GetString(774004768));
                }

                TableStyleFormat conditionalFormat = tableStyle.ConditionalFormats[this.formatType];
                conditionalFormat.TableFormat = this.tableFormat.Clone();
                conditionalFormat.RowFormat = this.rowFormat.Clone();
                conditionalFormat.CellFormat = this.cellFormat.Clone();
                // Paragraph and character formatting come from the reader's State, where the
                // format rules of ReadTableStyle put them.
                conditionalFormat.ParagraphFormat = this.reader.State.ParagraphFormat.Clone();
                conditionalFormat.CharacterFormat = this.reader.State.CharacterFormat.Clone();
            }
            else
            {
                TableStyle tableStyle = null;
                if (documentStyles.Contains(this.name))
                {
                    Style style = documentStyles[this.name];
                    // A name already held by a non-table style cannot be reused and throws.
                    if (style.StyleType != StyleType.Table)
                    {
                        throw new InvalidOperationException(ExceptionMessages.GetString(774005184));
                    }
                    tableStyle = (TableStyle)style;
                }
                else
                {
                    documentStyles.Add(tableStyle = new TableStyle(this.name));
                }

                tableStyle.TableFormat = this.tableFormat.Clone();
                tableStyle.RowFormat = this.rowFormat.Clone();
                tableStyle.CellFormat = this.cellFormat.Clone();
                tableStyle.ParagraphFormat = this.reader.State.ParagraphFormat.Clone();
                tableStyle.CharacterFormat = this.reader.State.CharacterFormat.Clone();
                // The reference lets ResolveStyleReferences set the base style once every table
                // style is known.
                this.styles.Add(new StyleReference(tableStyle, this.baseStyleIndex));

                // A second definition with the same style number throws instead of replacing the
                // first.
                if (!this.reader.TableStyles.ContainsKey(this.styleNumber))
                {
                    this.reader.TableStyles.Add(this.styleNumber, tableStyle);
                }
                else
                {
                    throw new InvalidOperationException(ExceptionMessages.GetString(774004845));
                }
            }

            this.reader.Tokens.Next();
        }

        internal void AdvanceTableStyle()
        {
            this.reader.Tokens.Next();
        }
    }

    private sealed class DocumentPropertyBuilder
    {
        internal RtfDocumentReader reader;
        internal BuiltInDocumentProperty property;
        internal string value;

        /// <summary>
        /// Steps past the control word and adds a document comment whose text is read from what
        /// follows.
        /// </summary>
        internal void ApplyDocumentProperties()
        {
            this.reader.Tokens.Next();
            DocumentModel document = this.reader.Document;
            var comment = new DocumentComment();
            comment.SetText(this.reader.ReadText(true));
            document.AddComment(comment);
        }

        internal bool IsDocumentPropertyControl()
        {
            return RtfPredicates.IsInfoProperty(this.reader.Tokens.Current.Value);
        }

        internal void SetDocumentPropertyValue()
        {
            this.property = RtfValueParser.ParseDocumentProperty(this.reader.Tokens.Current.Value);
            this.reader.Tokens.Next();

            // The three date properties are read from date-part control words through
            // ReadDateTime, so their value may be null; all others read text.
            if (this.property == BuiltInDocumentProperty.DateContentCreated || this.property == BuiltInDocumentProperty.DateLastSaved || this.property == BuiltInDocumentProperty.DateLastPrinted)
            {
                this.value = this.reader.ReadDateTime();
                return;
            }
            this.value = this.reader.ReadText(true);
        }

        internal void AdvanceDocumentProperty()
        {
            this.reader.Tokens.Next();
        }
    }

    private sealed partial class ListGroupState
    {
        internal RtfDocumentReader reader;
        /// <summary>
        /// Group depth recorded by ReadFontTable after stepping past the font-table control word.
        /// </summary>
        internal int groupDepth;
    }

    private sealed class ListLevelBuilder
    {
        internal RtfDocumentReader reader;
        internal ListStyle listStyle;
        internal ListLevelFormatCollection levelFormats;
        internal int listId;
        /// <summary>
        /// Next level slot to fill, so levels are assigned purely by order of appearance.
        /// </summary>
        internal int levelIndex;

        internal void ReadListLevelItem()
        {
            // The index also goes to ReadListLevel, where it decides the restart level.
            this.reader.ReadListLevel(this.levelFormats[this.levelIndex], this.levelIndex);
            this.levelIndex++;
        }

        internal void SetListStartIndex()
        {
            if (this.reader.Tokens.Current.Parameter.HasValue)
            {
                this.listId = this.reader.Tokens.Current.Parameter.Value;
            }
            this.reader.Tokens.Next();
        }

        internal void AddListStyle()
        {
            // Registered under listId, the key list overrides look up later.
            this.reader.ListStyles.Add(this.listId, this.listStyle);
            this.reader.Tokens.Next();
        }
    }

    private sealed class DateTimeBuilder
    {
        internal RtfDocumentReader reader;
        internal int year;
        internal int month;
        internal int day;
        internal int hour;
        internal int minute;
        internal int second;

        internal bool IsDateControl()
        {
            return RtfPredicates.IsDateTimePart(this.reader.Tokens.Current.Value);
        }

        /// <summary>
        /// A missing parameter stores 0, which ReadDateTime treats like an absent part; an
        /// unrecognized name changes nothing but still consumes the token.
        /// </summary>
        internal void ReadDateField()
        {
            int value = this.reader.Tokens.Current.Parameter.GetValueOrDefault();
            string name = this.reader.Tokens.Current.Value;

            if (name == ExceptionMessages.GetString(774006508))
            {
                this.year = value;
            }
            else if (name == ExceptionMessages.GetString(774006517))
            {
                this.month = value;
            }
            else if (name == ExceptionMessages.GetString(773899996))
            {
                this.day = value;
            }
            else if (name == ExceptionMessages.GetString(773906181))
            {
                this.hour = value;
            }
            else if (name == ExceptionMessages.GetString(774006526))
            {
                this.minute = value;
            }
            else if (name == ExceptionMessages.GetString(774006472))
            {
                this.second = value;
            }

            this.reader.Tokens.Next();
        }
    }

    private sealed partial class GroupState
    {
        internal RtfDocumentReader reader;
        /// <summary>
        /// Font index, charset and name of the entry being read; ReadFontEntry starts them at 0, 0
        /// and empty.
        /// </summary>
        internal int fontIndex;
        internal int charset;
        internal string name;
    }

    /// <summary>
    /// Simple properties go straight into the level format, while level text, placeholder positions
    /// and the two positions are kept for ReadListLevel to combine after the group.
    /// </summary>
    private sealed class ListLevelFormatBuilder
    {
        internal ListLevelFormat format;
        internal RtfDocumentReader reader;
        internal int level;
        internal RtfToken[] levelText;
        internal List<int> levelNumbers;
        internal double numberPosition;
        internal double textPosition;

        internal void SetNumberStyle()
        {
            // Missing parameters reach the parsers as 0.
            this.format.NumberStyle = RtfValueParser.ParseListNumberStyle(this.reader.Tokens.Current.Parameter.GetValueOrDefault());
            this.reader.Tokens.Next();
        }

        internal void SetNumberAlignment()
        {
            this.format.Alignment = RtfValueParser.ParseListAlignment(this.reader.Tokens.Current.Parameter.GetValueOrDefault());
            this.reader.Tokens.Next();
        }

        internal void SetStartAt()
        {
            this.format.StartAt = this.reader.Tokens.Current.Parameter.GetValueOrDefault();
            this.reader.Tokens.Next();
        }

        internal void SetRestartAfterLevel()
        {
            // Without a parameter or with 1, numbering restarts after the previous level (level 2
            // after level 1, level 0 after 0); any other value leaves the format unchanged.
            if (!this.reader.Tokens.Current.Parameter.HasValue || this.reader.Tokens.Current.Parameter.Value == 1)
            {
                this.format.RestartAfterLevel = this.level > 0 ? this.level - 1 : 0;
            }
            this.reader.Tokens.Next();
        }

        internal void SetTrailingCharacter()
        {
            this.format.TrailingCharacter = RtfValueParser.ParseTrailingCharacter(this.reader.Tokens.Current.Parameter.GetValueOrDefault());
            this.reader.Tokens.Next();
        }

        internal void SetIsLegal()
        {
            // Only a positive parameter turns it on; 0 or none turns it off.
            this.format.IsLegal = this.reader.Tokens.Current.Parameter.GetValueOrDefault() > 0;
            this.reader.Tokens.Next();
        }

        internal void ReadLevelText()
        {
            this.levelText = this.reader.ReadLevelText();
        }

        internal void ReadLevelNumbers()
        {
            this.levelNumbers = this.reader.ReadLevelNumbers();
        }

        internal void SetBulletPicture()
        {
            if (this.reader.Tokens.Current.Parameter.HasValue)
            {
                // The parameter indexes Pictures in the order the list picture table was read.
                this.format.BulletPicture = this.reader.Pictures[this.reader.Tokens.Current.Parameter.Value];
            }
            this.reader.Tokens.Next();
        }

        internal void ReadBulletPictureRef()
        {
            // Reads character formatting into State, from which ApplyNumberCharacterFormat later
            // copies it.
            this.reader.ReadCharacterFormat(ParseContinuation.Exit);
        }

        internal void SetNumberPosition()
        {
            this.numberPosition = UnitConverter.Convert(this.reader.Tokens.Current.Parameter.GetValueOrDefault(), LengthUnit.Twip);
            this.reader.Tokens.Next();
        }

        internal void SetTextPosition()
        {
            // Stored negated, so 360 twips is kept as the negative of its converted value.
            this.textPosition = UnitConverter.Convert(this.reader.Tokens.Current.Parameter.GetValueOrDefault(), LengthUnit.Twip) * -1d;
            this.reader.Tokens.Next();
        }

        /// <summary>
        /// At the level's closing group the character format collected in State becomes the
        /// number's format with its background cleared; bullet levels without a font id of their
        /// own get a fixed font name.
        /// </summary>
        internal void ApplyNumberCharacterFormat()
        {
            this.format.CharacterFormat = this.reader.State.CharacterFormat.Clone();
            this.format.CharacterFormat.BackgroundColor = Color.Empty;

            if (this.format.NumberStyle == NumberStyle.Bullet)
            {
                if (!this.format.CharacterFormat.GetOwnProperties().GetFontId().HasValue)
                {
                    this.format.CharacterFormat.FontName = ExceptionMessages.GetString(774006712);
                }
            }

            this.reader.Tokens.Next();
        }
    }

    private sealed class TextColumnBuilder
    {
        internal TextColumn column;
        internal RtfDocumentReader reader;

        internal void SetColumnWidth()
        {
            // Converted from twips; a missing parameter counts as 0, as in SetColumnSpaceAfter.
            this.column.Width = UnitConverter.Convert(this.reader.Tokens.Current.Parameter.GetValueOrDefault(), LengthUnit.Twip);
            this.reader.Tokens.Next();
        }

        internal void SetColumnSpaceAfter()
        {
            this.column.SpaceAfter = UnitConverter.Convert(this.reader.Tokens.Current.Parameter.GetValueOrDefault(), LengthUnit.Twip);
            this.reader.Tokens.Next();
        }
    }

    private sealed partial class HeaderStyleState
    {
        internal RtfDocumentReader reader;
        /// <summary>
        /// Per-kind style references filled while the stylesheet is read and passed to
        /// ResolveStyleReferences afterwards.
        /// </summary>
        internal List<StyleReference> paragraphStyles;
        internal List<StyleReference> characterStyles;
        internal List<StyleReference> tableStyles;
    }

    private sealed class ListOverrideCollector
    {
        internal RtfDocumentReader reader;
        internal List<int> indexes;

        internal void AddTabIndex()
        {
            if (this.reader.Tokens.Current.Parameter.HasValue)
            {
                // Parameters are 1-based, positions 0-based: 3 becomes 2. Symbols without a
                // parameter are dropped.
                this.indexes.Add(this.reader.Tokens.Current.Parameter.Value - 1);
            }
            this.reader.Tokens.Next();
        }

        internal void FinishTabIndexes()
        {
            this.reader.Tokens.Next();
        }
    }

    /// <summary>
    /// Pairs a created style with the raw ids read for it, so linking can wait until every style
    /// exists; the two-argument form, used for table styles, has no linked id and no
    /// character-format flag.
    /// </summary>
    private sealed class StyleReference
    {
        private Style style;
        private int? baseStyleId;
        private int? nextStyleId;
        private bool hasCharacterFormat;

        public StyleReference(Style style, int? baseStyleId) : this(style, baseStyleId, null, false)
        {
        }

        public StyleReference(Style style, int? baseStyleId, int? nextStyleId, bool hasCharacterFormat)
        {
            this.SetStyle(style);
            this.SetBaseStyleId(baseStyleId);
            this.SetNextStyleId(nextStyleId);
            this.SetHasCharacterFormat(hasCharacterFormat);
        }

        public Style GetStyle()
        {
            return this.style;
        }

        private void SetStyle(Style value)
        {
            this.style = value;
        }

        public int? GetBaseStyleId()
        {
            return this.baseStyleId;
        }

        private void SetBaseStyleId(int? value)
        {
            this.baseStyleId = value;
        }

        public int? GetNextStyleId()
        {
            return this.nextStyleId;
        }

        private void SetNextStyleId(int? value)
        {
            this.nextStyleId = value;
        }

        public bool GetHasCharacterFormat()
        {
            return this.hasCharacterFormat;
        }

        private void SetHasCharacterFormat(bool value)
        {
            this.hasCharacterFormat = value;
        }
    }

    private sealed partial class ParagraphTabState
    {
        internal RtfDocumentReader reader;
        /// <summary>
        /// Color components of the color table, -1 before a value is read.
        /// </summary>
        internal int red;
        internal int green;
        internal int blue;
    }

    private sealed class GroupCollector
    {
        internal RtfDocumentReader reader;
        internal List<RtfToken> tokens;
        /// <summary>
        /// Counts down from the declared length; lengthRead tells whether the first control symbol,
        /// which carries the length, has been seen.
        /// </summary>
        internal int remaining;
        internal bool lengthRead;

        /// <summary>
        /// The first control symbol only sets the expected length; every later one counts as one
        /// character, and going past the declared length throws.
        /// </summary>
        internal void HandleGroupControlSymbol()
        {
            if (!this.lengthRead)
            {
                this.remaining = this.reader.Tokens.Current.Parameter.GetValueOrDefault();
                this.lengthRead = true;
            }
            else
            {
                this.tokens.Add(this.reader.Tokens.Current);
                this.remaining--;
                if (this.remaining < 0)
                {
                    throw new InvalidOperationException(ExceptionMessages.GetString(774006661));
                }
            }
            this.reader.Tokens.Next();
        }

        /// <summary>
        /// Text before the length symbol throws; each run counts its full length, so declared
        /// length 3 followed by "ab" leaves 1.
        /// </summary>
        internal void HandleGroupText()
        {
            if (!this.lengthRead)
            {
                throw new InvalidOperationException(ExceptionMessages.GetString(774006727));
            }

            this.tokens.Add(this.reader.Tokens.Current);
            this.remaining -= this.reader.Tokens.Current.Value.Length;
            if (this.remaining < 0)
            {
                throw new InvalidOperationException(ExceptionMessages.GetString(774006661));
            }
            this.reader.Tokens.Next();
        }

        /// <summary>
        /// This control word is kept and counts as one character. A following text token is
        /// consumed, and if it was blank or none followed, up to UnicodeSkipCount control symbols
        /// are skipped too.
        /// </summary>
        internal void HandleGroupEnd()
        {
            if (!this.lengthRead)
            {
                throw new InvalidOperationException(ExceptionMessages.GetString(774006727));
            }

            this.tokens.Add(this.reader.Tokens.Current);
            this.remaining--;
            if (this.remaining < 0)
            {
                throw new InvalidOperationException(ExceptionMessages.GetString(774006661));
            }
            this.reader.Tokens.Next();

            bool hasText = false;
            if (this.reader.Tokens.Current.Kind == RtfTokenKind.Text)
            {
                if (!string.IsNullOrEmpty(this.reader.Tokens.Current.Value.TrimStart(' ')))
                {
                    hasText = true;
                }
                this.reader.Tokens.Next();
            }

            int skipCount = this.reader.State.UnicodeSkipCount;
            while (!hasText && this.reader.Tokens.Current.Kind == RtfTokenKind.ControlSymbol && skipCount-- > 0)
            {
                this.reader.Tokens.Next();
            }
        }

        internal void Complete()
        {
            // Fewer characters than declared throws; otherwise the closing group is consumed.
            if (this.remaining > 0)
            {
                throw new InvalidOperationException(ExceptionMessages.GetString(774006559));
            }
            this.reader.Tokens.Next();
        }
    }

    private sealed class HeaderFooterBuilder
    {
        internal RtfDocumentReader reader;
        internal HeaderFooter headerFooter;
        /// <summary>
        /// Created once and reading headerFooter at call time, so blocks go into the object
        /// CreateHeaderFooter made.
        /// </summary>
        private Func<BlockCollection> blocksGetter;

        internal void CreateHeaderFooter()
        {
            this.headerFooter = new HeaderFooter(this.reader.Document, RtfValueParser.ParseHeaderFooterType(this.reader.Tokens.Current.Value));
            this.reader.Tokens.Next();
        }

        internal void SkipHeaderFooterContent()
        {
            this.reader.Tokens.Next();
        }

        internal void ReadHeaderFooterBlocks()
        {
            this.reader.ReadBlocks(this.blocksGetter ?? (this.blocksGetter = this.GetHeaderFooterBlocks), ElementType.HeaderFooter);
        }

        internal BlockCollection GetHeaderFooterBlocks()
        {
            return this.headerFooter.Blocks;
        }
    }

    private sealed partial class ParagraphFrameState
    {
        internal RtfDocumentReader reader;
        /// <summary>
        /// Values of the paragraph style entry; ReadParagraphStyle starts them at number 0, no name
        /// and no base.
        /// </summary>
        internal List<StyleReference> styles;
        internal int styleNumber;
        internal int? baseStyleId;
        internal string name;
    }

    private sealed class ListOverrideBuilder
    {
        internal RtfDocumentReader reader;
        /// <summary>
        /// Both stay 0 unless their control words carry parameters.
        /// </summary>
        internal int listId;
        internal int overrideId;

        internal void SetListOverrideId()
        {
            this.listId = this.reader.Tokens.Current.Parameter.GetValueOrDefault();
            this.reader.Tokens.Next();
        }

        internal void SetListOverrideLevel()
        {
            this.overrideId = this.reader.Tokens.Current.Parameter.GetValueOrDefault();
            this.reader.Tokens.Next();
        }

        internal void AddListOverride()
        {
            // Override ids must be unique; a repeat throws with the id in the message. The list
            // must already be in ListStyles, so the list table has to be read before the override
            // table.
            if (this.reader.ListOverrides.ContainsKey(this.overrideId))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ExceptionMessages.GetString(774006432), this.overrideId.ToString(CultureInfo.InvariantCulture)));
            }

            this.reader.ListOverrides.Add(this.overrideId, new ListOverrideEntry(this.reader.ListStyles[this.listId]));
            this.reader.Tokens.Next();
        }
    }

    private sealed partial class ParagraphBuilder
    {
        internal RtfDocumentReader reader;
        /// <summary>
        /// Values of the character style entry; linkedStyleId and hasCharacterFormat feed
        /// ResolveStyleReferences.
        /// </summary>
        internal List<StyleReference> styles;
        internal int styleNumber;
        internal int? baseStyleId;
        internal int? linkedStyleId;
        internal bool hasCharacterFormat;
        internal string name;
    }

    private sealed class DocumentSettingsBuilder
    {
        internal RtfDocumentReader reader;
        /// <summary>
        /// Last parameter read by the two page-size handlers.
        /// </summary>
        internal int value;

        internal void ReadDocumentPropertyCommand()
        {
            this.reader.ReadInfo();
        }

        internal void SetTopMarginTwips()
        {
            // A positive parameter, converted from twips, becomes the default page width; 0 or
            // none leaves it unchanged.
            if ((this.value = this.reader.Tokens.Current.Parameter.GetValueOrDefault()) > 0)
            {
                this.reader.pageLayout.PageWidth = UnitConverter.Convert(this.value, LengthUnit.Twip);
            }
            this.reader.Tokens.Next();
        }

        internal void SetBottomMarginTwips()
        {
            // A positive parameter, converted from twips, becomes the default page height.
            if ((this.value = this.reader.Tokens.Current.Parameter.GetValueOrDefault()) > 0)
            {
                this.reader.pageLayout.PageHeight = UnitConverter.Convert(this.value, LengthUnit.Twip);
            }
            this.reader.Tokens.Next();
        }

        internal bool IsProtectionControl()
        {
            // Matches document margin control words; ReadProtectionDetails applies the margin and
            // consumes the token.
            return RtfPredicates.IsDocumentMargin(this.reader.Tokens.Current.Value);
        }

        internal void ReadProtectionDetails()
        {
            this.reader.ReadDocumentMargin();
            this.reader.Tokens.Next();
        }

        internal bool IsHyphenationControl()
        {
            // Matches editing-restriction control words, whose name picks the restriction.
            return RtfPredicates.IsEditingRestriction(this.reader.Tokens.Current.Value);
        }

        internal void SetEditingRestriction()
        {
            this.reader.Document.Protection.EditingRestriction = RtfValueParser.ParseEditingRestriction(this.reader.Tokens.Current.Value);
            this.reader.Tokens.Next();
        }

        internal void SetEnforceEditingRestriction()
        {
            // A positive parameter enforces the restriction; 0 or none turns enforcement off.
            this.reader.Document.Protection.EnforceEditingRestriction = this.reader.Tokens.Current.Parameter.GetValueOrDefault() > 0;
            this.reader.Tokens.Next();
        }

        internal void SetEditingRestrictionValue()
        {
            // The restriction is chosen from the parameter, 0 when missing.
            this.reader.Document.Protection.EditingRestriction = RtfValueParser.ParseEditingRestrictionType(this.reader.Tokens.Current.Parameter.GetValueOrDefault());
            this.reader.Tokens.Next();
        }

        internal void SetLimitFormatting()
        {
            this.reader.Document.Protection.LimitFormatting = true;
            this.reader.Tokens.Next();
        }

        internal void SetEnforceProtection()
        {
            // Enforces editing restriction without looking at a parameter.
            this.reader.Document.Protection.EnforceEditingRestriction = true;
            this.reader.Tokens.Next();
        }

        internal void SetDoNotHyphenate()
        {
            this.reader.Document.Settings.SetDoNotHyphenate(true);
            this.reader.Tokens.Next();
        }

        internal void ClearDoNotExpandShiftReturn()
        {
            // Undoes the starting value set in ReadDefaultDocumentInformation.
            this.reader.Document.Settings.DoNotExpandShiftReturn = false;
            this.reader.Tokens.Next();
        }

        internal void ReadHyphenationSection()
        {
            // Reads the background destination, whose shape may set the page color.
            this.reader.ReadBackground();
        }

        internal bool IsFootnoteSettingControl()
        {
            return RtfPredicates.IsFootnoteSetting(this.reader.Tokens.Current.Value);
        }

        internal void ReadFootnoteSettingsBlock()
        {
            // Document-wide footnote settings; sections apply their own in ReadSectionSettings.
            RtfDocumentReader.ReadNoteSetting(this.reader.Document.Settings.Footnote, this.reader.Tokens.Current);
            this.reader.Tokens.Next();
        }

        internal bool IsEndnoteSettingControl()
        {
            return RtfPredicates.IsEndnoteSetting(this.reader.Tokens.Current.Value);
        }

        internal void ReadEndnoteSettingsBlock()
        {
            RtfDocumentReader.ReadNoteSetting(this.reader.Document.Settings.Endnote, this.reader.Tokens.Current);
            this.reader.Tokens.Next();
        }

        internal void SetAutoHyphenation()
        {
            int? parameter = this.reader.Tokens.Current.Parameter;
            // A missing parameter counts as 1, turning it on; 0 turns it off.
            this.reader.pageLayout.Hyphenation.AutoHyphenation = (parameter.HasValue ? parameter.GetValueOrDefault() : 1) > 0;
            this.reader.Tokens.Next();
        }

        internal void SetHyphenateCaps()
        {
            int? parameter = this.reader.Tokens.Current.Parameter;
            this.reader.pageLayout.Hyphenation.HyphenateCaps = (parameter.HasValue ? parameter.GetValueOrDefault() : 1) > 0;
            this.reader.Tokens.Next();
        }

        internal void SetConsecutiveHyphensLimit()
        {
            // A missing parameter gives 0.
            this.reader.pageLayout.Hyphenation.ConsecutiveHyphensLimit = this.reader.Tokens.Current.Parameter.GetValueOrDefault();
            this.reader.Tokens.Next();
        }

        internal void SetHyphenationZone()
        {
            // Converted from twips, 0 when the parameter is missing.
            this.reader.pageLayout.Hyphenation.HyphenationZone = UnitConverter.Convert(this.reader.Tokens.Current.Parameter.GetValueOrDefault(), LengthUnit.Twip);
            this.reader.Tokens.Next();
        }
    }
}
