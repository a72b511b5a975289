/*
 * Reads an RTF token stream into a document model. ReadContent checks the opening group and first
 * control word, applies compatibility settings, resets formatting and then hands control to
 * ReadBody. ReadBody dispatches tokens through rule builders: header tables (fonts, colours, style
 * sheet, list and list override tables) fill lookup tables on the base reader, which later body
 * parsing uses; document and section format groups fill `defaults` and the format state's page
 * setup. Sections are opened lazily by EnsureSection and finished by CloseSection, which copies
 * the page setup and reconciles headers and footers with earlier sections through
 * `firstPageHeadersFooters`. Every reader shares the token source's current and previous token and
 * the format state's group depth, so each must leave the source on the first token it did not
 * consume.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class RtfDocumentLoader : DocumentReaderBase
{
    /// <summary>
    /// Document-level page size, margins, page colour and hyphenation gathered from the document
    /// format group; ResetSectionFormat copies the page values into the format state each time a
    /// section starts from defaults.
    /// </summary>
    private readonly DocumentDefaults defaults;
    /// <summary>
    /// Section that receives parsed blocks; it is null between CloseSection and the next
    /// EnsureSection, and EnsureSection creates one only when it is null.
    /// </summary>
    private Section currentSection;
    /// <summary>
    /// First-page header (Item1) and footer (Item2) carried forward from earlier sections;
    /// UpdateHeadersFooters replaces it on every CloseSection and GetPreviousHeaderFooter reads it
    /// for the first-page types.
    /// </summary>
    private Tuple<HeaderFooter, HeaderFooter> firstPageHeadersFooters;
    /// <summary>
    /// Created on first need by GetListStyle and then shared by every list override whose list id
    /// has no registered definition.
    /// </summary>
    private ListStyle defaultListStyle;

    /// <summary>
    /// Only the defaults holder is created here; all readers, tables and format state come from the
    /// base class.
    /// </summary>
    public RtfDocumentLoader(RtfReader reader, DocumentModel model, RtfLoadOptions loadOptions)
        : base(reader, model, loadOptions)
    {
        this.defaults = new DocumentDefaults();
    }

    /// <summary>
    /// The order matters: ReadHeader consumes the opening brace and pushes the first group,
    /// SetDocumentDefaults runs before the body so document format keywords read later can
    /// overwrite those settings, and ResetFormatting gives the body a known starting format.
    /// </summary>
    public override void ReadContent()
    {
        this.ReadHeader();
        this.SetDocumentDefaults();
        this.ResetFormatting();
        this.ReadBody();

        // A depth above zero after the whole body was read means at least one group was opened and
        // never closed, so the input is rejected instead of returning a partial document.
        if (this.GetFormatState().GetGroupDepth() > 0)
            throw new InvalidOperationException(ResourceStrings.GetString(-1864906251));
    }

    /// <summary>
    /// Requires a group start followed by one specific control word from the string table; either
    /// check failing throws the same exception, so an empty or non-RTF input stops here.
    /// </summary>
    private void ReadHeader()
    {
        RtfToken token = this.GetSource().Advance();
        if (token.GetKind() != RtfTokenKind.GroupStart)
            throw new InvalidOperationException(ResourceStrings.GetString(-1864906300));

        // Pushes the outer group so group depth counts from one while the body is read and must
        // return to zero by the end.
        this.GetFormatState().PushGroup();

        token = this.GetSource().Advance();
        if ((token.GetKind() != RtfTokenKind.ControlWord)
            || (token.GetText() != ResourceStrings.GetString(-1864906729)))
            throw new InvalidOperationException(ResourceStrings.GetString(-1864906300));

        // Steps past the required control word, ignoring any parameter it carries, so ReadBody
        // starts at the next token.
        this.GetSource().Advance();
    }

    /// <summary>
    /// Sets compatibility flags to true and the compatibility mode to Word 2010; ReadDocumentFormat
    /// can later switch DoNotExpandShiftReturn and both compatibility flags back when the matching
    /// keywords appear.
    /// </summary>
    private void SetDocumentDefaults()
    {
        this.GetDocumentModel().Settings.DoNotExpandShiftReturn = true;
        this.GetDocumentModel().Settings.SetCompatibilityFlag(true);
        this.GetDocumentModel().Settings.SetAlignmentCompatibilityFlag(true);
        this.GetDocumentModel().Settings.CompatibilityMode = GemBox.Document.CompatibilityMode.Word2010;
    }

    /// <summary>
    /// Hook called by the base reader when a destination changes; for these four destinations the
    /// current token must also pass its own check before the matching reader runs, and every other
    /// destination is left to the base implementation.
    /// </summary>
    protected override void OnFormatChanged(RtfDestination destination)
    {
        switch (destination)
        {
            case RtfDestination.HeaderTables:
                // Only keywords accepted by IsHeaderFooterWord go to ReadHeaderGroup, which then
                // chooses among the five header tables and throws on any other keyword.
                if (RtfKeywordHelpers.IsHeaderFooterWord(this.GetSource().GetCurrentToken().GetText()))
                    this.ReadHeaderGroup();
                break;
            case RtfDestination.HeadersAndFooters:
                if (RtfKeywordHelpers.HasTokenFlag(this.GetSource().GetCurrentToken(), RtfDestination.HeadersAndFooters))
                    this.ReadHeaderFooterGroup();
                break;
            case RtfDestination.DocumentFormat:
                if (RtfKeywordHelpers.HasTokenFlag(this.GetSource().GetCurrentToken(), RtfDestination.DocumentFormat))
                    this.ReadDocumentFormat();
                break;
            case RtfDestination.SectionFormat:
                if (RtfKeywordHelpers.HasTokenFlag(this.GetSource().GetCurrentToken(), RtfDestination.SectionFormat))
                    this.ReadSectionFormat();
                break;
            default:
                base.OnFormatChanged(destination);
                break;
        }
    }

    /// <summary>
    /// Restores paragraph, list and character formats before body parsing; ApplyCharacterDefaults
    /// gets true here, while ReadListLevel passes false.
    /// </summary>
    private void ResetFormatting()
    {
        this.ResetParagraphFormat();
        this.ResetListFormat();
        this.ApplyCharacterDefaults(true);
    }

    /// <summary>
    /// Fills in the default font and language on the current character format; the font is set only
    /// when no font name is present yet and the default font id read from the header resolves in
    /// the font table.
    /// </summary>
    private void ApplyDefaultFont()
    {
        CharacterFormat characterFormat = this.GetFormatState().GetCharacterFormat();
        // The default font is applied when legacy styles are read, or when no paragraph style with
        // id 0 was defined; otherwise a style with id 0 is left to supply the font.
        if (this.ReadsLegacyStyles() || !this.GetParagraphStyles().ContainsKey(0))
        {
            FontInfo2 font;
            if (string.IsNullOrEmpty(characterFormat.FontName)
                && (this.GetDefaultFontId() >= 0)
                && this.TryGetFont(this.GetDefaultFontId(), out font))
            {
                characterFormat.FontName = font.GetName();
                // Also records the font's charset on the format state, so later single-byte
                // characters are decoded with that font's code page.
                this.GetFormatState().SetFontCharset(font.GetCharset());
            }
        }

        // Language is set only for a positive id, so a document without a language keyword keeps
        // whatever the character format already had.
        if (this.GetLanguageId() > 0)
            characterFormat.Language = LanguageMapper.GetCulture(this.GetLanguageId());
    }

    /// <summary>
    /// Parses an RTF string into a throwaway document and returns its content as elements: the
    /// blocks of the only section when there is one section without headers or footers, otherwise
    /// the sections themselves.
    /// </summary>
    public static IList<Element> LoadElements(string rtfContent, RtfLoadOptions loadOptions)
    {
        var document = new DocumentModel();

        // The memory stream is disposed in the finally block even when parsing throws; the writer
        // is only flushed, not disposed.
        var stream = new System.IO.MemoryStream();
        try
        {
            // A StreamWriter created without an encoding writes UTF-8, while the RtfReader decodes
            // with loadOptions.Encoding, so text beyond plain ASCII in the string depends on those
            // two agreeing.
            var streamWriter = new System.IO.StreamWriter(stream);
            streamWriter.Write(rtfContent);
            // Flush must come before rewinding, otherwise buffered characters may not yet be in
            // the stream when the reader starts.
            streamWriter.Flush();
            // Rewinds so the reader starts at the first byte written.
            stream.Position = 0;

            new RtfDocumentLoader(new RtfReader(stream, loadOptions.Encoding), document, loadOptions).ReadContent();
        }
        finally
        {
            stream.Dispose();
        }

        var elements = new List<Element>();
        // Example: one section with no headers or footers returns its blocks so they can be
        // inserted inline; two sections, or one with a header, returns the Section objects
        // instead.
        if ((document.Sections.Count == 1) && (document.Sections[0].HeadersFooters.Count == 0))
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
    /// Loops over header information keywords until a token matches no rule; three keywords are
    /// handled (code page, default font id, language id) and each ignores a missing parameter but
    /// still consumes the token.
    /// </summary>
    private void ReadHeaderInformation()
    {
        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864906723)), () =>
        {
            if (this.GetSource().GetCurrentToken().GetParameter().HasValue)
            {
                // The code page keyword switches the source encoding immediately, so text tokens
                // read after it are decoded with that page; an unknown code page number makes
                // Encoding.GetEncoding throw.
                this.SetCodePage(this.GetSource().GetCurrentToken().GetParameter().Value);
                this.GetSource().SetEncoding(Encoding.GetEncoding(this.GetCodePage()));
            }

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864906737)), () =>
        {
            if (this.GetSource().GetCurrentToken().GetParameter().HasValue)
                this.SetDefaultFontId(this.GetSource().GetCurrentToken().GetParameter().Value);

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864906636)), () =>
        {
            if (this.GetSource().GetCurrentToken().GetParameter().HasValue)
                this.SetLanguageId(this.GetSource().GetCurrentToken().GetParameter().Value);

            this.GetSource().Advance();
        }, LoopControl.Continue);
        // Any other header information keyword is skipped without effect.
        rules.AddSkipRule(this.MatchFormat(RtfDestination.HeaderInformation));
        // BreakOnUnmatched returns control to ReadBody at the first token no rule claims, leaving
        // that token unconsumed.
        rules.BreakOnUnmatched();
        rules.Run();
    }

    /// <summary>
    /// Chooses the header table reader by comparing the current keyword with five keywords from the
    /// string table; each reader consumes its own group, and an unrecognised keyword throws.
    /// </summary>
    private void ReadHeaderGroup()
    {
        string keyword = this.GetSource().GetCurrentToken().GetText();
        if (keyword == ResourceStrings.GetString(-1864906650))
            this.ReadFontTable();
        else if (keyword == ResourceStrings.GetString(-1864906648))
            this.ReadColorTable();
        else if (keyword == ResourceStrings.GetString(-1864906663))
            this.ReadStyleSheet();
        else if (keyword == ResourceStrings.GetString(-1864906680))
            this.ReadListTable();
        else if (keyword == ResourceStrings.GetString(-1864906568))
            this.ReadListOverrideTable();
        else
            throw new InvalidOperationException(ResourceStrings.GetString(-1864906608));
    }

    /// <summary>
    /// Reads font entries until the table's group ends; the depth recorded after stepping past the
    /// table keyword tells ReadFontEntry whether an entry sits in its own nested group or directly
    /// in the table group.
    /// </summary>
    private void ReadFontTable()
    {
        this.GetSource().Advance();
        int groupDepth = this.GetFormatState().GetGroupDepth();

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865223057)), () =>
        {
            // Example: if the table group sits at depth 2, an entry wrapped in braces raises the
            // depth to 3, so the entry is read as nested and ends at its own group end.
            this.ReadFontEntry(this.GetFormatState().GetGroupDepth() > groupDepth);
        }, LoopControl.Continue);
        // A keyword accepted by IsCompatibilityWord also starts an entry, read the same way as the
        // font keyword.
        rules.AddRule(() => RtfKeywordHelpers.IsCompatibilityWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            this.ReadFontEntry(this.GetFormatState().GetGroupDepth() > groupDepth);
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsHeaderFooterWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            // A header table group found inside the font table is read recursively, and the
            // source's plain text is cleared afterwards.
            this.ReadHeaderGroup();
            this.GetSource().ClearPlainText();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchToken(RtfTokenKind.Text));
        rules.AddSkipRule(this.MatchToken(RtfTokenKind.Separator));
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);

        // One leading separator or whitespace-only text token is consumed before the loop so it
        // does not reach the skip rules first.
        if (this.GetSource().GetCurrentToken().GetKind() == RtfTokenKind.Separator
            || (this.GetSource().GetCurrentToken().GetKind() == RtfTokenKind.Text
                && string.IsNullOrEmpty(this.GetSource().GetCurrentToken().GetText().Trim())))
            this.GetSource().Advance();

        rules.Run();
    }

    /// <summary>
    /// Collects the id, charset and name of one font; a missing id or charset parameter gives 0,
    /// and the first definition of an id wins because later duplicates are not added.
    /// </summary>
    private void ReadFontEntry(bool isNestedGroup)
    {
        int fontId = 0;
        int charset = 0;
        string fontName = string.Empty;

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865223057)), () =>
        {
            fontId = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864906507)), () =>
        {
            charset = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchFormat(RtfDestination.FontTable));
        // In a nested entry a separator is only stepped over and the entry ends at its closing
        // brace; in a flat entry the separator itself ends the entry.
        if (isNestedGroup)
        {
            rules.AddRule(this.MatchToken(RtfTokenKind.Separator), () => this.GetSource().Advance(), LoopControl.Continue);
            rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        }
        else
        {
            rules.AddRule(this.MatchToken(RtfTokenKind.Separator), () => this.GetSource().Advance(), LoopControl.Break);
        }
        rules.AddRule(() => RtfKeywordHelpers.IsTextToken(this.GetSource().GetCurrentToken()), () =>
        {
            // ReadText(false) reads the run of text as the font name; a later text run in the same
            // entry replaces it.
            fontName = this.ReadText(false);
        }, LoopControl.Continue);
        rules.Run();

        // A duplicate font id leaves the earlier entry untouched.
        if (!this.GetFontTable().ContainsKey(fontId))
        {
            // For a charset other than 0 or 238 the last space-separated word is dropped, e.g.
            // "Times New Roman Greek" becomes "Times New Roman"; a name without a space is kept
            // whole.
            if (charset != 0 && charset != 238)
            {
                int index;
                if ((index = fontName.LastIndexOf(' ')) != -1)
                    fontName = fontName.Substring(0, index).Trim();
            }

            this.GetFontTable().Add(fontId, new FontInfo2(charset, fontName));
        }
    }

    /// <summary>
    /// Builds the colour table: each separator adds one entry at index equal to the table's current
    /// count, from the three components gathered since the last separator; -1 means a component was
    /// not seen, and an entry with any component missing becomes AutoColor.
    /// </summary>
    private void ReadColorTable()
    {
        int red = -1;
        int green = -1;
        int blue = -1;
        int pendingDigits = -1;

        this.GetSource().Advance();

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        // A component keyword without a parameter leaves that component unchanged; with one, the
        // parameter replaces the component.
        rules.AddRule(this.MatchTextTriple(ResourceStrings.GetString(-1865292003), ResourceStrings.GetString(-1865293677), ResourceStrings.GetString(-1865293277)), () =>
        {
            if (this.GetSource().GetCurrentToken().GetParameter().HasValue)
            {
                string keyword = this.GetSource().GetCurrentToken().GetText();
                if (keyword == ResourceStrings.GetString(-1865292003))
                    red = this.GetSource().GetCurrentToken().GetParameter().Value;
                else if (keyword == ResourceStrings.GetString(-1865293677))
                    green = this.GetSource().GetCurrentToken().GetParameter().Value;
                else if (keyword == ResourceStrings.GetString(-1865293277))
                    blue = this.GetSource().GetCurrentToken().GetParameter().Value;
            }

            this.GetSource().Advance();
        }, LoopControl.Continue);
        // Handles a component value whose digits were split: a text token right after a component
        // keyword that parses as an integer is appended to the component's digits, e.g. parameter
        // 12 followed by text "8" gives 128.
        rules.AddRule(() =>
        {
            string previous = this.GetSource().GetPreviousToken().GetText();
            if (previous == ResourceStrings.GetString(-1865292003)
                || previous == ResourceStrings.GetString(-1865293677)
                || previous == ResourceStrings.GetString(-1865293277))
            {
                if (this.GetSource().GetCurrentToken().GetKind() == RtfTokenKind.Text)
                    return int.TryParse(this.GetSource().GetCurrentToken().GetText(), out pendingDigits);
            }

            return false;
        }, () =>
        {
            string previous = this.GetSource().GetPreviousToken().GetText();
            if (previous == ResourceStrings.GetString(-1865292003))
                red = int.Parse(string.Concat(red.ToString(CultureInfo.InvariantCulture), pendingDigits.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            else if (previous == ResourceStrings.GetString(-1865293677))
                green = int.Parse(string.Concat(green.ToString(CultureInfo.InvariantCulture), pendingDigits.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            else if (previous == ResourceStrings.GetString(-1865293277))
                blue = int.Parse(string.Concat(blue.ToString(CultureInfo.InvariantCulture), pendingDigits.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);

            pendingDigits = -1;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        // Whitespace-only text right after a separator is skipped so it is not read as digits or
        // as another entry.
        rules.AddSkipRule(() =>
            this.GetSource().GetPreviousToken().GetKind() == RtfTokenKind.Separator
            && this.GetSource().GetCurrentToken().GetKind() == RtfTokenKind.Text
            && string.IsNullOrEmpty(this.GetSource().GetCurrentToken().GetText().Trim()));
        rules.AddRule(this.MatchToken(RtfTokenKind.Separator), () =>
        {
            if (red >= 0 && green >= 0 && blue >= 0)
                this.GetColorTable().Add(this.GetColorTable().Count, new Color(Convert.ToByte(red), Convert.ToByte(green), Convert.ToByte(blue)));
            else
                this.GetColorTable().Add(this.GetColorTable().Count, Color.AutoColor);

            // Components reset after every entry, so an entry with no component keywords, such as
            // one before the first separator, becomes AutoColor.
            red = -1;
            green = -1;
            blue = -1;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchToken(RtfTokenKind.Text));
        rules.AddSkipRule(this.MatchToken(RtfTokenKind.Separator));
        rules.Run();
    }

    /// <summary>
    /// Reads all style definitions, then links base and linked styles; formatting is suppressed for
    /// the whole read and restored in finally even if a style throws.
    /// </summary>
    private void ReadStyleSheet()
    {
        var paragraphEntries = new List<StyleEntry>();
        var characterEntries = new List<StyleEntry>();
        var tableEntries = new List<StyleEntry>();

        this.SetFormattingSuppressed(true);
        try
        {
            this.GetSource().Advance();

            var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
            rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865225688)), () => this.ReadParagraphStyle(paragraphEntries), LoopControl.Continue);
            rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865397095)), () => this.ReadCharacterStyle(characterEntries), LoopControl.Continue);
            rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865327700)), () => this.ReadTableStyle(tableEntries), LoopControl.Continue);
            // A formatting keyword or plain text without a preceding style keyword is read as a
            // paragraph style, whose id then stays 0.
            rules.AddRule(this.MatchFormat(RtfDestination.ParagraphOrCharacterFormat), () => this.ReadParagraphStyle(paragraphEntries), LoopControl.Continue);
            rules.AddRule(this.MatchToken(RtfTokenKind.Text), () => this.ReadParagraphStyle(paragraphEntries), LoopControl.Continue);
            // A nested style sheet destination group is skipped to its end.
            rules.AddRule(this.MatchFormat(RtfDestination.StyleSheet), () => RtfKeywordHelpers.SkipToGroupEnd(this.GetSource(), this.GetFormatState()), LoopControl.Continue);
            // A text token that parses as an integer causes its group to be skipped to the end.
            rules.AddRule(() =>
            {
                int value;
                return int.TryParse(this.GetSource().GetCurrentToken().GetText(), out value);
            }, () => RtfKeywordHelpers.SkipToGroupEnd(this.GetSource(), this.GetFormatState()), LoopControl.Continue);
            rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
            rules.Run();

            // Linking happens only after all entries are read, because a base or linked id may
            // refer to a style defined later in the sheet.
            this.LinkStyles(paragraphEntries, characterEntries, tableEntries);
        }
        finally
        {
            this.SetFormattingSuppressed(false);
        }
    }

    /// <summary>
    /// Resolves the ids stored in each entry against the id maps filled while reading; an id with
    /// no mapped style, or a null mapping, is ignored.
    /// </summary>
    private void LinkStyles(List<StyleEntry> paragraphEntries, List<StyleEntry> characterEntries, List<StyleEntry> tableEntries)
    {
        foreach (StyleEntry entry in paragraphEntries)
        {
            if (entry.GetBaseStyleId().HasValue)
            {
                ParagraphStyle baseStyle;
                if (this.GetParagraphStyles().TryGetValue(entry.GetBaseStyleId().Value, out baseStyle) && baseStyle != null)
                    ((ParagraphStyle)entry.GetStyle()).BaseStyle = baseStyle;
            }
        }

        foreach (StyleEntry entry in characterEntries)
        {
            if (entry.GetBaseStyleId().HasValue)
            {
                CharacterStyle baseStyle;
                if (this.GetCharacterStyles().TryGetValue(entry.GetBaseStyleId().Value, out baseStyle) && baseStyle != null)
                    ((CharacterStyle)entry.GetStyle()).BaseStyle = baseStyle;
            }

            // For a character style the stored next id names a paragraph style; when found, the
            // two styles record each other's names as linked.
            if (entry.GetNextStyleId().HasValue)
            {
                ParagraphStyle linkedStyle;
                if (this.GetParagraphStyles().TryGetValue(entry.GetNextStyleId().Value, out linkedStyle) && linkedStyle != null)
                {
                    // Only a primary character style takes a clone of the linked paragraph style's
                    // character format, so later edits to either do not affect the other.
                    if (entry.IsPrimaryStyle())
                        ((CharacterStyle)entry.GetStyle()).CharacterFormat = linkedStyle.CharacterFormat.Clone();

                    linkedStyle.SetLinkedStyleName(((CharacterStyle)entry.GetStyle()).Name);
                    ((CharacterStyle)entry.GetStyle()).SetLinkedStyleName(linkedStyle.Name);
                }
            }
        }

        foreach (StyleEntry entry in tableEntries)
        {
            if (entry.GetBaseStyleId().HasValue)
            {
                TableStyle baseStyle;
                if (this.GetTableStyles().TryGetValue(entry.GetBaseStyleId().Value, out baseStyle) && baseStyle != null)
                    ((TableStyle)entry.GetStyle()).BaseStyle = baseStyle;
            }
        }
    }

    /// <summary>
    /// Reads one paragraph style: the paragraph format is reset, then formatting keywords change
    /// the shared format state until the separator, where the state is cloned into the style.
    /// </summary>
    private void ReadParagraphStyle(List<StyleEntry> entries)
    {
        int styleId = 0;
        // Null marks that no name text was seen; string concatenation treats null as empty, so the
        // first text piece simply becomes the name.
        string styleName = null;
        int? baseStyleId = null;

        this.ResetParagraphFormat();

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865225688)), () =>
        {
            styleId = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864906522)), () =>
        {
            baseStyleId = this.GetSource().GetCurrentToken().GetParameter();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchFormat(RtfDestination.StyleSheet));
        // Skips a keyword from the string table that is otherwise matched by the body reader.
        rules.AddSkipRule(this.MatchText(ResourceStrings.GetString(-1864897905)));
        // Formatting rules come from the shared parsers and write into the format state that the
        // separator rule later snapshots.
        this.ParseParagraphFormat(rules);
        this.ParseCharacterFormatBlock(rules);
        rules.AddRule(this.MatchToken(RtfTokenKind.Text), () =>
        {
            styleName += this.GetSource().GetCurrentToken().GetText();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsNonBreakingSpace(this.GetSource().GetCurrentToken()), () =>
        {
            this.ReadTextRun(text => styleName += text);
        }, LoopControl.Continue);
        rules.AddRule(this.MatchToken(RtfTokenKind.ControlSymbol), () =>
        {
            // A control symbol with a parameter is one byte decoded with the code page mapped from
            // the current font charset and appended to the name; without a parameter the symbol is
            // dropped.
            if (this.GetSource().GetCurrentToken().GetParameter().HasValue)
                styleName += Encoding.GetEncoding(RtfKeywordHelpers.MapCharsetToCodePage(this.GetFormatState().GetFontCharset()))
                    .GetString(new byte[] { (byte)this.GetSource().GetCurrentToken().GetParameter().Value });

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchToken(RtfTokenKind.Separator), () =>
        {
            StyleCollection styles = this.GetDocumentModel().Styles;
            // A style without a name gets a generated one from a format string and its id; if
            // taken, the number rises until free, e.g. id 5 with the generated name for 5 already
            // present tries 6, then 7.
            if (styleName == null)
            {
                int number = styleId;
                styleName = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864905860), number);
                while (styles.Contains(styleName))
                    styleName = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864905860), ++number);
            }

            ParagraphStyle style = null;
            // A style with the same name is reused and overwritten, but throws if it exists with a
            // different style type.
            if (styles.Contains(styleName))
            {
                Style existingStyle = styles[styleName];
                if (existingStyle.StyleType != StyleType.Paragraph)
                    throw new InvalidOperationException(ResourceStrings.GetString(-1864905902));
                style = (ParagraphStyle)existingStyle;
            }
            else
            {
                styles.Add(style = new ParagraphStyle(styleName));
            }

            style.ParagraphFormat = this.GetFormatState().GetParagraphFormat().Clone();
            style.CharacterFormat = this.GetFormatState().GetCharacterFormat().Clone();
            entries.Add(new StyleEntry(style, baseStyleId));
            // The id map is assigned rather than added, so a later definition with the same id
            // replaces the earlier mapping.
            this.GetParagraphStyles()[styleId] = style;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        rules.Run();
    }

    /// <summary>
    /// Reads one character style the same way as a paragraph style, but starts from default
    /// character formatting, parses no paragraph format, and also records the linked id and primary
    /// flag for LinkStyles.
    /// </summary>
    private void ReadCharacterStyle(List<StyleEntry> entries)
    {
        int styleId = 0;
        string styleName = null;
        int? baseStyleId = null;
        int? linkedStyleId = null;
        bool isPrimaryStyle = false;

        this.ApplyCharacterDefaults(true);

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865397095)), () =>
        {
            styleId = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864906522)), () =>
        {
            baseStyleId = this.GetSource().GetCurrentToken().GetParameter();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864906537)), () =>
        {
            // This id is later looked up among paragraph styles in LinkStyles.
            linkedStyleId = this.GetSource().GetCurrentToken().GetParameter();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864906533)), () =>
        {
            isPrimaryStyle = true;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchFormat(RtfDestination.StyleSheet));
        this.ParseCharacterFormatBlock(rules);
        rules.AddRule(this.MatchToken(RtfTokenKind.Text), () =>
        {
            styleName += this.GetSource().GetCurrentToken().GetText();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsNonBreakingSpace(this.GetSource().GetCurrentToken()), () =>
        {
            this.ReadTextRun(text => styleName += text);
        }, LoopControl.Continue);
        rules.AddRule(this.MatchToken(RtfTokenKind.ControlSymbol), () =>
        {
            if (this.GetSource().GetCurrentToken().GetParameter().HasValue)
                styleName += Encoding.GetEncoding(RtfKeywordHelpers.MapCharsetToCodePage(this.GetFormatState().GetFontCharset()))
                    .GetString(new byte[] { (byte)this.GetSource().GetCurrentToken().GetParameter().Value });

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchToken(RtfTokenKind.Separator), () =>
        {
            StyleCollection styles = this.GetDocumentModel().Styles;
            if (styleName == null)
            {
                int number = styleId;
                styleName = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864905856), number);
                while (styles.Contains(styleName))
                    styleName = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864905856), ++number);
            }

            CharacterStyle style = null;
            if (styles.Contains(styleName))
            {
                Style existingStyle = styles[styleName];
                if (existingStyle.StyleType != StyleType.Character)
                    throw new InvalidOperationException(ResourceStrings.GetString(-1864905902));
                style = (CharacterStyle)existingStyle;
            }
            else
            {
                styles.Add(style = new CharacterStyle(styleName));
            }

            style.CharacterFormat = this.GetFormatState().GetCharacterFormat().Clone();
            entries.Add(new StyleEntry(style, baseStyleId, linkedStyleId, isPrimaryStyle));
            this.GetCharacterStyles()[styleId] = style;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        rules.Run();
    }

    /// <summary>
    /// Reads one table style; table, row and cell formats are collected in locals, while paragraph
    /// and character formatting go to the shared format state and are cloned at the separator.
    /// </summary>
    private void ReadTableStyle(List<StyleEntry> entries)
    {
        int styleId = 0;
        string styleName = null;
        int? baseStyleId = null;
        var tableFormat = new TableFormat();
        var rowFormat = new TableRowFormat();
        var cellFormat = new TableCellFormat();
        bool isConditional = false;
        TableStyleFormatType conditionalType = TableStyleFormatType.WholeTable;
        int parsedCount = 0;
        bool parsedFlag = false;

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865327700)), () =>
        {
            styleId = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864906522)), () =>
        {
            baseStyleId = this.GetSource().GetCurrentToken().GetParameter();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        // A keyword accepted by IsFieldInstructionWord marks the entry as conditional and chooses
        // which conditional format of the table style it fills.
        rules.AddRule(() => RtfKeywordHelpers.IsFieldInstructionWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            isConditional = true;
            conditionalType = DocumentEnumMappings.ParseTableStyleFormatType(this.GetSource().GetCurrentToken().GetText());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchFormat(RtfDestination.StyleSheet));
        rules.AddRule(this.MatchFormat(RtfDestination.TableFormatOrPositioning), () =>
        {
            this.ParseTableFormat(tableFormat, true);
        }, LoopControl.Continue);
        rules.AddRule(this.MatchFormat(RtfDestination.TableRowFormat), () =>
        {
            // The count and flag returned by the row format parser are not used here.
            this.ParseTableRowFormat(rowFormat, tableFormat, true, out parsedCount, out parsedFlag);
        }, LoopControl.Continue);
        rules.AddRule(this.MatchFormat(RtfDestination.TableCellFormat), () =>
        {
            this.ParseCellWidthGroup(cellFormat);
        }, LoopControl.Continue);
        this.ParseParagraphFormat(rules);
        this.ParseCharacterFormatBlock(rules);
        rules.AddRule(this.MatchToken(RtfTokenKind.Text), () =>
        {
            styleName += this.GetSource().GetCurrentToken().GetText();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsNonBreakingSpace(this.GetSource().GetCurrentToken()), () =>
        {
            this.ReadTextRun(text => styleName += text);
        }, LoopControl.Continue);
        rules.AddRule(this.MatchToken(RtfTokenKind.ControlSymbol), () =>
        {
            if (this.GetSource().GetCurrentToken().GetParameter().HasValue)
                styleName += Encoding.GetEncoding(RtfKeywordHelpers.MapCharsetToCodePage(this.GetFormatState().GetFontCharset()))
                    .GetString(new byte[] { (byte)this.GetSource().GetCurrentToken().GetParameter().Value });

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchToken(RtfTokenKind.Separator), () =>
        {
            StyleCollection styles = this.GetDocumentModel().Styles;
            if (styleName == null)
            {
                int number = styleId;
                styleName = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864905754), number);
                while (styles.Contains(styleName))
                    styleName = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864905754), ++number);
            }

            // A conditional entry must follow the plain definition with the same id; if no table
            // style is mapped to that id, it throws.
            if (isConditional)
            {
                TableStyle tableStyle;
                if (!this.GetTableStyles().TryGetValue(styleId, out tableStyle) || tableStyle == null)
                    throw new InvalidOperationException(ResourceStrings.GetString(-1864905776));

                // The chosen conditional format receives clones, so the locals and format state
                // can keep changing without altering it.
                TableStyleFormat conditionalFormat = tableStyle.ConditionalFormats[conditionalType];
                conditionalFormat.TableFormat = tableFormat.Clone();
                conditionalFormat.RowFormat = rowFormat.Clone();
                conditionalFormat.CellFormat = cellFormat.Clone();
                conditionalFormat.ParagraphFormat = this.GetFormatState().GetParagraphFormat().Clone();
                conditionalFormat.CharacterFormat = this.GetFormatState().GetCharacterFormat().Clone();
            }
            else
            {
                TableStyle tableStyle = null;
                if (styles.Contains(styleName))
                {
                    Style existingStyle = styles[styleName];
                    if (existingStyle.StyleType != StyleType.Table)
                        throw new InvalidOperationException(ResourceStrings.GetString(-1864905902));
                    tableStyle = (TableStyle)existingStyle;
                }
                else
                {
                    styles.Add(tableStyle = new TableStyle(styleName));
                }

                tableStyle.TableFormat = tableFormat.Clone();
                tableStyle.RowFormat = rowFormat.Clone();
                tableStyle.CellFormat = cellFormat.Clone();
                tableStyle.ParagraphFormat = this.GetFormatState().GetParagraphFormat().Clone();
                tableStyle.CharacterFormat = this.GetFormatState().GetCharacterFormat().Clone();
                entries.Add(new StyleEntry(tableStyle, baseStyleId));

                // Unlike paragraph and character styles, a second plain table style with an id
                // already in the map throws.
                if (!StringExtensions.TryAdd(this.GetTableStyles(), styleId, tableStyle))
                    throw new InvalidOperationException(ResourceStrings.GetString(-1864906237));
            }

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        rules.Run();
    }

    /// <summary>
    /// Reads list definitions and the list picture group until the table's group ends.
    /// </summary>
    private void ReadListTable()
    {
        this.GetSource().Advance();

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865304010)), () =>
        {
            this.ReadListDefinition();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864906548)), () =>
        {
            this.ReadListPictures();
        }, LoopControl.Continue);
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        rules.Run();
    }

    /// <summary>
    /// Appends pictures in file order, so a level's picture parameter is the zero-based position in
    /// this list.
    /// </summary>
    private void ReadListPictures()
    {
        this.GetSource().Advance();

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865398761)), () =>
        {
            this.GetPictures().Add(this.ParsePicture());
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864899773)), () =>
        {
            Picture picture = this.ParseShapePicture();
            this.GetPictures().Add(picture);
        }, LoopControl.Continue);
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        rules.Run();
    }

    /// <summary>
    /// Builds one list style: each level keyword fills the next level format in order, starting at
    /// 0, and the list id read is used at group end to register the style.
    /// </summary>
    private void ReadListDefinition()
    {
        this.GetSource().Advance();

        var listStyle = new ListStyle();
        var levelFormats = listStyle.ListLevelFormats;
        int listId = 0;
        int levelIndex = 0;

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904902)), () =>
        {
            this.ReadListLevel(levelFormats[levelIndex], levelIndex);
            levelIndex++;
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904918)), () =>
        {
            if (this.GetSource().GetCurrentToken().GetParameter().HasValue)
                listId = this.GetSource().GetCurrentToken().GetParameter().Value;

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.OnGroupEnd(() =>
        {
            // TryAdd's result is ignored, so a second definition with an existing list id is
            // dropped and the first stays.
            StringExtensions.TryAdd(this.GetListStyles(), listId, listStyle);
            this.GetSource().Advance();
        }, LoopControl.Break);
        rules.AddSkipRule(this.MatchFormat(RtfDestination.ListTable));
        rules.AddSkipRule(this.MatchText(ResourceStrings.GetString(-1864904931)));
        rules.Run();
    }

    /// <summary>
    /// Reads one list level into the given format; positions and level text are held in locals and
    /// applied after the loop, and the number format is built from the level text and level numbers
    /// once both are read.
    /// </summary>
    private void ReadListLevel(ListLevelFormat levelFormat, int levelIndex)
    {
        this.GetSource().Advance();
        // Starts the level's character format from defaults, passing false where ResetFormatting
        // passes true.
        this.ApplyCharacterDefaults(false);

        double numberPosition = 0d;
        double textPosition = 0d;
        double rightIndentation = 0d;
        RtfToken[] levelText = null;
        List<int> levelNumbers = null;

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchTextPair(ResourceStrings.GetString(-1864904947), ResourceStrings.GetString(-1864904834)), () =>
        {
            levelFormat.NumberStyle = DocumentEnumMappings.IntToNumberStyle(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchTextPair(ResourceStrings.GetString(-1864904850), ResourceStrings.GetString(-1864904880)), () =>
        {
            levelFormat.Alignment = DocumentEnumMappings.IntToHorizontalAlignment(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904895)), () =>
        {
            levelFormat.StartAt = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904770)), () =>
        {
            // With no parameter or a parameter of 1, numbering restarts after the previous level,
            // e.g. level index 2 sets 1; level 0 sets 0.
            if (!this.GetSource().GetCurrentToken().GetParameter().HasValue
                || this.GetSource().GetCurrentToken().GetParameter().Value == 1)
                levelFormat.RestartAfterLevel = levelIndex > 0 ? levelIndex - 1 : 0;

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904791)), () =>
        {
            levelFormat.TrailingCharacter = DocumentEnumMappings.IntToListTrailingCharacter(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904825)), () =>
        {
            levelFormat.IsLegal = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault() > 0;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904714)), () =>
        {
            levelText = this.ReadLevelText();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904730)), () =>
        {
            levelNumbers = this.ReadLevelNumbers();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904749)), () =>
        {
            if (this.GetSource().GetCurrentToken().GetParameter().HasValue)
                levelFormat.BulletPicture = this.GetPictures()[this.GetSource().GetCurrentToken().GetParameter().Value];

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchText(ResourceStrings.GetString(-1865225688)));
        rules.AddRule(this.MatchFormat(RtfDestination.CharacterFormat), () =>
        {
            this.ParseCharacterFormatGroup(LoopControl.Break);
        }, LoopControl.Continue);
        rules.AddRule(this.MatchTextPair(ResourceStrings.GetString(-1865319199), ResourceStrings.GetString(-1865005909)), () =>
        {
            numberPosition = UnitConverter.Convert(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(), MeasureUnit2.Twips);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchTextPair(ResourceStrings.GetString(-1864899361), ResourceStrings.GetString(-1864904768)), () =>
        {
            rightIndentation = UnitConverter.Convert(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(), MeasureUnit2.Twips);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865266305)), () =>
        {
            // The value is converted from twips and its sign flipped, so a negative first-line
            // value becomes a positive text position.
            textPosition = UnitConverter.Convert(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(), MeasureUnit2.Twips) * -1d;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchText(ResourceStrings.GetString(-1865005534)));
        rules.AddSkipRule(this.MatchFormat(RtfDestination.ListTable));
        rules.OnGroupEnd(() =>
        {
            // At group end the level keeps a clone of the character format with the background
            // cleared; a bullet level without an ASCII font id gets a fixed font name from the
            // string table.
            levelFormat.CharacterFormat = this.GetFormatState().GetCharacterFormat().Clone();
            levelFormat.CharacterFormat.BackgroundColor = Color.Empty;
            if (levelFormat.NumberStyle == NumberStyle.Bullet)
            {
                if (!levelFormat.CharacterFormat.GetFonts().GetAsciiFontId().HasValue)
                    levelFormat.CharacterFormat.FontName = ResourceStrings.GetString(-1865350456);
            }

            this.GetSource().Advance();
        }, LoopControl.Break);
        rules.Run();

        // Values not found in the group stay 0.
        levelFormat.NumberPosition = numberPosition;
        levelFormat.TextPosition = textPosition;
        levelFormat.ParagraphFormat.RightIndentation = rightIndentation;

        // Walks the level text with a running character position; positions listed in levelNumbers
        // must be control symbols with a parameter and become a placeholder showing level
        // parameter + 1. Example: a symbol with parameter 0 followed by text "." and level numbers
        // [0] gives the placeholder for level 1, then ".".
        if (levelText != null && levelNumbers != null)
        {
            var builder = new StringBuilder();
            int position = 0;

            foreach (RtfToken token in levelText)
            {
                if (levelNumbers.Contains(position))
                {
                    if (token.GetKind() == RtfTokenKind.ControlSymbol && token.GetParameter().HasValue)
                    {
                        builder.Append(string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864905162), token.GetParameter().Value + 1));
                        position++;
                        continue;
                    }

                    // A listed position holding anything other than a parameterised control symbol
                    // throws, since the placeholder position would not line up.
                    throw new InvalidOperationException(ResourceStrings.GetString(-1864905157));
                }
                else if (RtfKeywordHelpers.IsNonBreakingSpace(token))
                {
                    // The parameter is used as a character code; a negative value has 65536 added,
                    // e.g. -4064 becomes 61472.
                    int code = token.GetParameter().Value;
                    builder.Append((char)(code >= 0 ? code : code + 65536));
                    position++;
                }
                else
                {
                    string text = token.GetText();
                    builder.Append(text);
                    // Text advances the position by its length so later placeholder positions stay
                    // aligned with the declared character offsets.
                    position += text.Length;
                }
            }

            levelFormat.NumberFormat = builder.ToString();
        }
    }

    /// <summary>
    /// Collects level text tokens: the first control symbol gives the declared length, and every
    /// later symbol, text character or unicode keyword counts against it; going over throws, and
    /// ending the group with characters still owed also throws.
    /// </summary>
    private RtfToken[] ReadLevelText()
    {
        this.GetSource().Advance();

        var tokens = new List<RtfToken>();
        int remaining = 0;
        bool hasLength = false;

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchToken(RtfTokenKind.ControlSymbol), () =>
        {
            if (!hasLength)
            {
                remaining = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
                hasLength = true;
            }
            else
            {
                tokens.Add(this.GetSource().GetCurrentToken());
                remaining--;
                if (remaining < 0)
                    throw new InvalidOperationException(ResourceStrings.GetString(-1864906168));
            }

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchToken(RtfTokenKind.Separator));
        rules.AddRule(this.MatchToken(RtfTokenKind.Text), () =>
        {
            // Text before the length symbol throws, because there is no count to check it against.
            if (!hasLength)
                throw new InvalidOperationException(ResourceStrings.GetString(-1864905994));

            tokens.Add(this.GetSource().GetCurrentToken());
            remaining -= this.GetSource().GetCurrentToken().GetText().Length;
            if (remaining < 0)
                throw new InvalidOperationException(ResourceStrings.GetString(-1864906168));

            this.GetSource().Advance();
        }, LoopControl.Continue);
        // A unicode keyword counts as one character, then its fallback is skipped: a non-blank
        // text token right after it is consumed as fallback, otherwise up to the format state's
        // skip count of control symbols are stepped over.
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865225646)), () =>
        {
            if (!hasLength)
                throw new InvalidOperationException(ResourceStrings.GetString(-1864905994));

            tokens.Add(this.GetSource().GetCurrentToken());
            remaining--;
            if (remaining < 0)
                throw new InvalidOperationException(ResourceStrings.GetString(-1864906168));

            this.GetSource().Advance();

            bool hasFallbackText = false;
            if (this.GetSource().GetCurrentToken().GetKind() == RtfTokenKind.Text)
            {
                if (!string.IsNullOrEmpty(this.GetSource().GetCurrentToken().GetText().TrimStart(' ')))
                    hasFallbackText = true;

                this.GetSource().Advance();
            }

            int skipCount = this.GetFormatState().GetUnicodeSkipCount();
            // Example: with skip count 1 and no fallback text, one following control symbol is
            // consumed; with fallback text, none are.
            while (!hasFallbackText && this.GetSource().GetCurrentToken().GetKind() == RtfTokenKind.ControlSymbol && skipCount-- > 0)
                this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.OnGroupEnd(() =>
        {
            if (remaining > 0)
                throw new InvalidOperationException(ResourceStrings.GetString(-1864906450));

            this.GetSource().Advance();
        }, LoopControl.Break);
        // A catch-all skip rule, registered after the others, consumes any other token in the
        // group.
        rules.AddSkipRule(() => true);
        rules.Run();

        return tokens.ToArray();
    }

    /// <summary>
    /// Converts each parameterised control symbol to a zero-based position in the level text, e.g.
    /// parameter 1 gives 0; symbols without a parameter are ignored.
    /// </summary>
    private List<int> ReadLevelNumbers()
    {
        this.GetSource().Advance();

        var numbers = new List<int>();

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchToken(RtfTokenKind.ControlSymbol), () =>
        {
            if (this.GetSource().GetCurrentToken().GetParameter().HasValue)
                numbers.Add(this.GetSource().GetCurrentToken().GetParameter().Value - 1);

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchToken(RtfTokenKind.Separator));
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        rules.AddSkipRule(() => true);
        rules.Run();

        return numbers;
    }

    /// <summary>
    /// Reads each list override group until the table's group ends.
    /// </summary>
    private void ReadListOverrideTable()
    {
        this.GetSource().Advance();

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905095)), () =>
        {
            this.ReadListOverride();
        }, LoopControl.Continue);
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        rules.Run();
    }

    /// <summary>
    /// Reads one override: the list id and override id, then level overrides created on first use
    /// from the referenced list style; at group end the override is registered under its id, even
    /// when it has no level overrides.
    /// </summary>
    private void ReadListOverride()
    {
        this.GetSource().Advance();

        int listId = 0;
        int overrideId = 0;
        int levelIndex = 0;
        ListStyleOverrides overrides = null;

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904918)), () =>
        {
            listId = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864897896)), () =>
        {
            overrideId = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchText(ResourceStrings.GetString(-1864905130)));
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905138)), () =>
        {
            if (overrides == null)
                overrides = new ListStyleOverrides(this.GetListStyle(listId));

            // Post-increment gives the first level override index 0, the next 1, and so on.
            this.ReadListOverrideLevel(overrides, levelIndex++);
        }, LoopControl.Continue);
        rules.OnGroupEnd(() =>
        {
            // A second override with an id already in the list table throws.
            if (this.GetListTable().ContainsKey(overrideId))
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864906387), overrideId.ToString(CultureInfo.InvariantCulture)));

            if (overrides == null)
                overrides = new ListStyleOverrides(this.GetListStyle(listId));

            this.GetListTable().Add(overrideId, overrides);
            this.GetSource().Advance();
        }, LoopControl.Break);
        rules.Run();
    }

    /// <summary>
    /// Returns the list style registered under the id, or the shared default style when none is, so
    /// an override always has a style to wrap.
    /// </summary>
    private ListStyle GetListStyle(int listId)
    {
        ListStyle listStyle;
        if (!this.GetListStyles().TryGetValue(listId, out listStyle))
        {
            if (this.defaultListStyle == null)
                this.defaultListStyle = new ListStyle(ListTemplateType.NumberWithDot);

            listStyle = this.defaultListStyle;
        }

        return listStyle;
    }

    /// <summary>
    /// Reads one level override; an index past the style's level count skips the whole group, so
    /// extra level overrides are ignored.
    /// </summary>
    private void ReadListOverrideLevel(ListStyleOverrides overrides, int levelIndex)
    {
        this.GetSource().Advance();

        if (levelIndex >= overrides.GetLevelFormats().Count)
        {
            RtfKeywordHelpers.SkipToGroupEnd(this.GetSource(), this.GetFormatState());
            return;
        }

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904902)), () =>
        {
            this.ReadListLevel(overrides.GetLevelFormats()[levelIndex], levelIndex);
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904895)), () =>
        {
            overrides.GetLevelFormats()[levelIndex].StartAt = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchFormat(RtfDestination.ListOverrideTable));
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        rules.Run();
    }

    /// <summary>
    /// Main body loop: every content rule calls EnsureSection first so parsed elements always have
    /// a section to go into, and the last open section is closed after the loop.
    /// </summary>
    private void ReadBody()
    {
        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchFormat(RtfDestination.HeaderInformation), () =>
        {
            this.ReadHeaderInformation();
        }, LoopControl.Continue);
        // Header tables may also appear in the body; the source's plain text is cleared after
        // each.
        rules.AddRule(() => RtfKeywordHelpers.IsHeaderFooterWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            this.ReadHeaderGroup();
            this.GetSource().ClearPlainText();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864898083)), () =>
        {
            // EnsureSection before CloseSection means a section break with no content yet still
            // produces a section, e.g. two breaks in a row give two sections.
            this.EnsureSection();
            this.CloseSection();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchFormat(RtfDestination.HeadersAndFooters), () =>
        {
            this.EnsureSection();
            this.ReadHeaderFooterGroup();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchInlineObject(), () =>
        {
            // Whitespace-only text is consumed without opening a section, so blank text between
            // header groups does not create an empty section.
            if (this.GetSource().GetCurrentToken().GetKind() == RtfTokenKind.Text
                && string.IsNullOrEmpty(this.GetSource().GetCurrentToken().GetText().Trim()))
            {
                this.GetSource().Advance();
                return;
            }

            this.EnsureSection();
            this.ParseElement(null, ElementType.Section);
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864897905)), () =>
        {
            this.EnsureSection();
            this.ParseElement(null, ElementType.Section);
        }, LoopControl.Continue);
        rules.AddRule(this.MatchTextTriple(ResourceStrings.GetString(-1864897888), ResourceStrings.GetString(-1864897818), ResourceStrings.GetString(-1864897803)), () =>
        {
            this.EnsureSection();
            this.ParseElement(null, ElementType.Section);
        }, LoopControl.Continue);
        // Document and section format rules are registered after the specific content rules and
        // before the general paragraph and character formatting rules.
        this.AddDocumentFormatRule(rules);
        this.AddSectionFormatRule(rules);
        this.ParseParagraphFormat(rules);
        this.ParseCharacterFormatBlock(rules);
        // Shape destinations in the body are skipped.
        rules.AddSkipRule(this.MatchFormat(RtfDestination.Shapes));
        rules.Run();

        if (this.currentSection != null)
            this.CloseSection();
    }

    /// <summary>
    /// Reads document-wide settings until a token matches no rule; page size, margins and
    /// hyphenation go into `defaults`, protection and settings go straight into the document model.
    /// </summary>
    private void ReadDocumentFormat()
    {
        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865292860)), () =>
        {
            this.ReadInfo();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905025)), () =>
        {
            int pageWidth = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            // Zero or missing page sizes are ignored, keeping the earlier default.
            if (pageWidth > 0)
                this.defaults.SetPageWidth(UnitConverter.Convert(pageWidth, MeasureUnit2.Twips));

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905054)), () =>
        {
            int pageHeight = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            if (pageHeight > 0)
                this.defaults.SetPageHeight(UnitConverter.Convert(pageHeight, MeasureUnit2.Twips));

            this.GetSource().Advance();
        }, LoopControl.Continue);
        // Keywords accepted by IsListWord are read as document margins.
        rules.AddRule(() => RtfKeywordHelpers.IsListWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            this.ReadDocumentMargin();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsSectionBreakWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            // Keywords accepted by IsSectionBreakWord set the editing restriction from the keyword
            // text.
            this.GetDocumentModel().Protection.EditingRestriction = DocumentEnumMappings.ParseEditingRestrictionType(this.GetSource().GetCurrentToken().GetText());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905067)), () =>
        {
            this.GetDocumentModel().Protection.EnforceEditingRestriction = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault() > 0;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905085)), () =>
        {
            this.GetDocumentModel().Protection.EditingRestriction = DocumentEnumMappings.IntToEditingRestrictionType(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904973)), () =>
        {
            this.GetDocumentModel().Protection.LimitFormatting = true;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904989)), () =>
        {
            this.GetDocumentModel().Protection.EnforceEditingRestriction = true;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864904997)), () =>
        {
            this.GetDocumentModel().Settings.SetSettingsFlag(true);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905013)), () =>
        {
            this.GetDocumentModel().Settings.DoNotExpandShiftReturn = false;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905412)), () =>
        {
            this.GetDocumentModel().Settings.SetCompatibilityFlag(false);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905430)), () =>
        {
            // A missing parameter counts as 1 and clears the flag; only an explicit 0 sets it.
            this.GetDocumentModel().Settings.SetAlignmentCompatibilityFlag(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(1) == 0);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865343571)), () =>
        {
            this.ReadBackground();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsTableCellWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            // Keywords accepted by IsTableCellWord change the document footnote settings, and
            // those accepted by IsTableRowWord the endnote settings.
            RtfDocumentLoader.ApplyNoteSetting(this.GetDocumentModel().Settings.Footnote, this.GetSource().GetCurrentToken());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsTableRowWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            RtfDocumentLoader.ApplyNoteSetting(this.GetDocumentModel().Settings.Endnote, this.GetSource().GetCurrentToken());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905446)), () =>
        {
            // A missing parameter counts as 1, so the bare keyword turns the option on.
            this.defaults.GetHyphenation().AutoHyphenation = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(1) > 0;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905461)), () =>
        {
            this.defaults.GetHyphenation().HyphenateCaps = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(1) > 0;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905348)), () =>
        {
            this.defaults.GetHyphenation().ConsecutiveHyphensLimit = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905365)), () =>
        {
            this.defaults.GetHyphenation().HyphenationZone = UnitConverter.Convert(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(), MeasureUnit2.Twips);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchFormat(RtfDestination.DocumentFormat));
        rules.BreakOnUnmatched();
        rules.Run();
    }

    /// <summary>
    /// Reads the background group; a shape property from the string table, when it parses to a
    /// non-negative integer, becomes the default page colour with the low byte as red, e.g. 255
    /// gives (255, 0, 0) and 65280 gives (0, 255, 0).
    /// </summary>
    private void ReadBackground()
    {
        this.ExpectKeyword(ResourceStrings.GetString(-1865343571), ResourceStrings.GetString(-1864905380), ResourceStrings.GetString(-1865343571));

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864899656)), () =>
        {
            ColorSource shape = this.ParseShape();
            if (shape != null)
            {
                string value = shape.GetProperties().GetValues().ContainsKey(ResourceStrings.GetString(-1864900355))
                    ? shape.GetProperties().GetValues()[ResourceStrings.GetString(-1864900355)] as string
                    : null;
                int color;
                if (value != null && int.TryParse(value, out color) && color >= 0)
                    this.defaults.SetPageColor(new Color((byte)color, (byte)(color >> 8), (byte)(color >> 16)));
            }
        }, LoopControl.Continue);
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        rules.Run();
    }

    /// <summary>
    /// Reads the information group, handing each keyword accepted by IsDocumentPropertyWord to
    /// ReadInfoProperty until the group ends.
    /// </summary>
    private void ReadInfo()
    {
        this.ExpectKeyword(ResourceStrings.GetString(-1865292860), ResourceStrings.GetString(-1864905397), ResourceStrings.GetString(-1865292860));

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(() => RtfKeywordHelpers.IsDocumentPropertyWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            this.ReadInfoProperty();
        }, LoopControl.Continue);
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        rules.Run();
    }

    /// <summary>
    /// Reads one information property; whether a group start came just before it decides if this
    /// method consumes the closing brace, and only a non-empty value is stored in the built-in
    /// properties.
    /// </summary>
    private void ReadInfoProperty()
    {
        BuiltInDocumentProperty property = BuiltInDocumentProperty.Author;
        string value = null;
        bool isGroup = this.GetSource().GetPreviousToken().GetKind() == RtfTokenKind.GroupStart;

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905296)), () =>
        {
            // One keyword adds a label whose text is read right after it.
            this.GetSource().Advance();
            DocumentModel document = this.GetDocumentModel();
            var label = new Label2();
            label.SetText(this.ReadText(true));
            document.AddLabel(label);
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsDocumentPropertyWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            string keyword = this.GetSource().GetCurrentToken().GetText();
            property = DocumentEnumMappings.ParseBuiltInDocumentProperty(keyword);
            this.GetSource().Advance();

            if (keyword == ResourceStrings.GetString(-1865390548))
            {
                // For one keyword the content is parsed as elements into a new text box, and the
                // rule returns without setting a value.
                var textBox = new TextBox(this.GetDocumentModel());
                this.ParseElement(() => textBox.Blocks, ElementType.TextBox);
                return;
            }

            // The three date properties are read through ReadDate, which returns null when no date
            // parts were present.
            if (property == BuiltInDocumentProperty.DateContentCreated
                || property == BuiltInDocumentProperty.DateLastSaved
                || property == BuiltInDocumentProperty.DateLastPrinted)
            {
                value = this.ReadDate();
                return;
            }

            value = this.ReadText(true);
        }, LoopControl.Continue);
        rules.OnGroupEnd(() =>
        {
            if (isGroup)
                this.GetSource().Advance();
        }, LoopControl.Break);
        rules.Run();

        // When several properties appear before the group end, only the last keyword and value
        // read are stored.
        if (!string.IsNullOrEmpty(value))
            this.GetDocumentModel().DocumentProperties.BuiltIn[property] = value;
    }

    /// <summary>
    /// Collects date parts from keywords accepted by IsPageSetupWord until an unmatched token; a
    /// missing parameter gives 0, and all parts zero returns null.
    /// </summary>
    private string ReadDate()
    {
        int year = 0, month = 0, day = 0, hour = 0, minute = 0, second = 0;

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(() => RtfKeywordHelpers.IsPageSetupWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            int value = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault();
            string keyword = this.GetSource().GetCurrentToken().GetText();
            if (keyword == ResourceStrings.GetString(-1864906351))
                year = value;
            else if (keyword == ResourceStrings.GetString(-1864906344))
                month = value;
            else if (keyword == ResourceStrings.GetString(-1865290821))
                day = value;
            else if (keyword == ResourceStrings.GetString(-1865286437))
                hour = value;
            else if (keyword == ResourceStrings.GetString(-1865156478))
                minute = value;
            else if (keyword == ResourceStrings.GetString(-1864906353))
                second = value;

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.BreakOnUnmatched();
        rules.Run();

        if (year == 0 && month == 0 && day == 0 && hour == 0 && minute == 0 && second == 0)
            return null;

        // A missing year falls back to 2048, and a missing month or day falls back to 1, so that a
        // date with only some parts can still be built.
        if (year == 0)
            year = 2048;

        if (month == 0)
            month = 1;

        if (day == 0)
            day = 1;

        // The date is built as local time and then converted to UTC, so the stored string depends
        // on the machine's time zone. An out-of-range month or day (for example month 13) makes the
        // DateTime constructor throw.
        var timestamp = new DateTime(year, month, day, hour, minute, second);
        timestamp = timestamp.ToUniversalTime();
        // The UTC time is written with a format string from the string table and the invariant
        // culture.
        return timestamp.ToString(ResourceStrings.GetString(-1865222372), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Sets one default margin from a keyword, then widens the default page so it is at least both
    /// margins plus 100 in converted units, e.g. width 600 with left and right margins of 300
    /// becomes 700.
    /// </summary>
    private void ReadDocumentMargin()
    {
        double margin = UnitConverter.Convert(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(), MeasureUnit2.Twips);

        string keyword = this.GetSource().GetCurrentToken().GetText();
        if (keyword == ResourceStrings.GetString(-1864905299))
            this.defaults.GetPageMargins().Left = margin;
        else if (keyword == ResourceStrings.GetString(-1864905327))
            this.defaults.GetPageMargins().Right = margin;
        else if (keyword == ResourceStrings.GetString(-1864905339))
            this.defaults.GetPageMargins().Top = margin;
        else if (keyword == ResourceStrings.GetString(-1864905335))
            this.defaults.GetPageMargins().Bottom = margin;
        else if (keyword == ResourceStrings.GetString(-1865407906))
            this.defaults.GetPageMargins().Gutter = margin;

        this.defaults.SetPageWidth(Math.Max(this.defaults.GetPageWidth(), this.defaults.GetPageMargins().Left + this.defaults.GetPageMargins().Right + 100d));
        this.defaults.SetPageHeight(Math.Max(this.defaults.GetPageHeight(), this.defaults.GetPageMargins().Top + this.defaults.GetPageMargins().Bottom + 100d));
    }

    /// <summary>
    /// Reads section keywords into the format state's page setup until an unmatched token;
    /// EnsureSection runs first so the note setting rules have a current section, and CloseSection
    /// later copies the page setup into the section.
    /// </summary>
    private void ReadSectionFormat()
    {
        this.EnsureSection();

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905219)), () =>
        {
            // The reset keyword restores the section from document defaults before the keywords
            // that follow.
            this.ResetSectionFormat();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsBreakWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            this.GetFormatState().GetPageSetup().SectionStart = DocumentEnumMappings.ParseSectionStart(this.GetSource().GetCurrentToken().GetText());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905247)), () =>
        {
            this.GetFormatState().GetPageSetup().PageStartingNumber = this.GetSource().GetCurrentToken().GetParameter();
            // Setting a starting page number also sets decimal numbering when no number style is
            // set.
            if (this.GetFormatState().GetPageSetup().PageNumberStyle == NumberStyle.None)
                this.GetFormatState().GetPageSetup().PageNumberStyle = NumberStyle.Decimal;

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsTabWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            this.GetFormatState().GetPageSetup().PageNumberStyle = DocumentEnumMappings.ParseNumberStyle(this.GetSource().GetCurrentToken().GetText());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905263)), () =>
        {
            // Width and height go through SetPageSize, which also recalculates orientation from
            // the two values.
            this.SetPageSize(UnitConverter.Convert(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(), MeasureUnit2.Twips), this.GetFormatState().GetPageSetup().PageHeight);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905276)), () =>
        {
            this.SetPageSize(this.GetFormatState().GetPageSetup().PageWidth, UnitConverter.Convert(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(), MeasureUnit2.Twips));
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905673)), () =>
        {
            PageSetup pageSetup = this.GetFormatState().GetPageSetup();
            // Landscape is set only when the width is smaller than the height.
            if (pageSetup.PageWidth < pageSetup.PageHeight)
                pageSetup.Orientation = Orientation.Landscape;

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905689)), () =>
        {
            this.GetFormatState().GetPageSetup().PaperBin = this.GetSource().GetCurrentToken().GetParameter();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsShadingWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            // Keywords accepted by IsShadingWord are read as section margins.
            this.ReadSectionMargin();
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsLineWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            this.ReadPageBorders();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905683)), () =>
        {
            // A missing parameter counts as 1 and values below 1 are ignored; the first valid
            // count also sets restart to NewPage when no restart setting exists.
            int countBy = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(1);
            if (countBy >= 1)
            {
                this.GetFormatState().GetPageSetup().LineNumberCountBy = countBy;
                if (this.GetFormatState().GetPageSetup().LineNumberRestartSetting == LineNumberRestartSetting.None)
                    this.GetFormatState().GetPageSetup().LineNumberRestartSetting = LineNumberRestartSetting.NewPage;
            }

            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905697)), () =>
        {
            // A missing parameter gives 360 twips.
            this.GetFormatState().GetPageSetup().LineNumberDistanceFromText = UnitConverter.Convert(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(360), MeasureUnit2.Twips);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905725)), () =>
        {
            this.GetFormatState().GetPageSetup().LineStartingNumber = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(1);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsFieldWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            this.GetFormatState().GetPageSetup().LineNumberRestartSetting = DocumentEnumMappings.ParseLineNumberRestartSetting(this.GetSource().GetCurrentToken().GetText());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865407593)), () =>
        {
            this.ReadColumns();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905614)), () =>
        {
            this.GetFormatState().SetTitlePage(true);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905628)), () =>
        {
            this.GetFormatState().SetFacingPages(true);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsTableBorderWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            // Keywords accepted by IsTableBorderWord go to the section's footnote settings and
            // those accepted by IsFrameWord to its endnote settings.
            RtfDocumentLoader.ApplyNoteSetting(this.currentSection.FootnoteSettings, this.GetSource().GetCurrentToken());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(() => RtfKeywordHelpers.IsFrameWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            RtfDocumentLoader.ApplyNoteSetting(this.currentSection.EndnoteSettings, this.GetSource().GetCurrentToken());
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddSkipRule(this.MatchFormat(RtfDestination.SectionFormat));
        rules.BreakOnUnmatched();
        rules.Run();
    }

    /// <summary>
    /// Each keyword accepted by IsLineWord selects a border side, and ParseBorder then reads the
    /// following border properties for it.
    /// </summary>
    private void ReadPageBorders()
    {
        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(() => RtfKeywordHelpers.IsLineWord(this.GetSource().GetCurrentToken().GetText()), () =>
        {
            SingleBorderType borderType = DocumentEnumMappings.ParseSingleBorderType(this.GetSource().GetCurrentToken().GetText());
            this.GetSource().Advance();
            this.GetFormatState().GetPageSetup().PageBorders.SetBorder(borderType, this.ParseBorder());
        }, LoopControl.Continue);
        rules.BreakOnUnmatched();
        rules.Run();
    }

    /// <summary>
    /// Restores section formatting from defaults: title page off, new-page start, decimal
    /// numbering, default size, margins, page colour, and no borders, columns or line numbering.
    /// </summary>
    private void ResetSectionFormat()
    {
        this.GetFormatState().SetTitlePage(false);

        PageSetup pageSetup = this.GetFormatState().GetPageSetup();
        pageSetup.SectionStart = SectionStart.NewPage;
        pageSetup.RightToLeft = false;
        pageSetup.PageNumberStyle = NumberStyle.Decimal;
        this.SetPageSize(this.defaults.GetPageWidth(), this.defaults.GetPageHeight());
        // Margins are cloned so later section margin keywords do not change the shared defaults.
        pageSetup.PageMargins = this.defaults.GetPageMargins().Clone();
        pageSetup.PageBorders.ClearBorders();
        pageSetup.LineNumberDistanceFromText = 0d;
        pageSetup.LineNumberRestartSetting = LineNumberRestartSetting.None;
        pageSetup.LineStartingNumber = 1;
        pageSetup.TextColumns = null;
        pageSetup.PageStartingNumber = null;
        pageSetup.PageColor = this.defaults.GetPageColor();
    }

    /// <summary>
    /// Orientation follows the two values: wider than tall gives Landscape, and equal values give
    /// Portrait.
    /// </summary>
    private void SetPageSize(double pageWidth, double pageHeight)
    {
        PageSetup pageSetup = this.GetFormatState().GetPageSetup();

        pageSetup.Orientation = (pageWidth > pageHeight) ? Orientation.Landscape : Orientation.Portrait;
        pageSetup.PageWidth = pageWidth;
        pageSetup.PageHeight = pageHeight;
    }

    /// <summary>
    /// Sets one section margin from the keyword; a keyword matching none of the seven leaves the
    /// margins unchanged.
    /// </summary>
    private void ReadSectionMargin()
    {
        double margin = UnitConverter.Convert(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(), MeasureUnit2.Twips);
        string keyword = this.GetSource().GetCurrentToken().GetText();

        if (keyword == ResourceStrings.GetString(-1864905642))
            this.GetFormatState().GetPageSetup().PageMargins.Left = margin;
        else if (keyword == ResourceStrings.GetString(-1864905657))
            this.GetFormatState().GetPageSetup().PageMargins.Right = margin;
        else if (keyword == ResourceStrings.GetString(-1864905656))
            this.GetFormatState().GetPageSetup().PageMargins.Top = margin;
        else if (keyword == ResourceStrings.GetString(-1864905543))
            this.GetFormatState().GetPageSetup().PageMargins.Bottom = margin;
        else if (keyword == ResourceStrings.GetString(-1864905558))
            this.GetFormatState().GetPageSetup().PageMargins.Gutter = margin;
        else if (keyword == ResourceStrings.GetString(-1864905574))
            this.GetFormatState().GetPageSetup().PageMargins.Header = margin;
        else if (keyword == ResourceStrings.GetString(-1864905588))
            this.GetFormatState().GetPageSetup().PageMargins.Footer = margin;
    }

    /// <summary>
    /// Reads column keywords until an unmatched token; the count keyword replaces the column
    /// collection (one column when no parameter), and spacing defaults to 720 twips when no
    /// parameter is given.
    /// </summary>
    private void ReadColumns()
    {
        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1865407593)), () =>
        {
            this.GetFormatState().GetPageSetup().TextColumns = new TextColumnCollection(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(1));
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905474)), () =>
        {
            this.GetFormatState().GetPageSetup().TextColumns.SpaceAfter = UnitConverter.Convert(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(720), MeasureUnit2.Twips);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905502)), () =>
        {
            this.GetFormatState().GetPageSetup().TextColumns.LineBetween = true;
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905519)), () =>
        {
            TextColumnCollection textColumns = this.GetFormatState().GetPageSetup().TextColumns;
            // Column numbers are one-based; a number below 1 or above the column count throws, and
            // any individual column makes the collection not evenly spaced.
            int columnIndex = this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(1);
            if ((columnIndex < 1) || (columnIndex > textColumns.Count))
                throw new InvalidOperationException(
                    string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864908764), columnIndex));
            this.GetSource().Advance();

            textColumns.EvenlySpaced = false;
            this.ReadColumn(textColumns[columnIndex - 1]);
        }, LoopControl.Continue);
        rules.BreakOnUnmatched();
        rules.Run();
    }

    /// <summary>
    /// Reads width and spacing for one column until an unmatched token; missing parameters give 0.
    /// </summary>
    private void ReadColumn(TextColumn textColumn)
    {
        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905531)), () =>
        {
            textColumn.Width = UnitConverter.Convert(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(), MeasureUnit2.Twips);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.AddRule(this.MatchText(ResourceStrings.GetString(-1864905526)), () =>
        {
            textColumn.SpaceAfter = UnitConverter.Convert(this.GetSource().GetCurrentToken().GetParameter().GetValueOrDefault(), MeasureUnit2.Twips);
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.BreakOnUnmatched();
        rules.Run();
    }

    /// <summary>
    /// Opens a section if none is current: the first section starts from defaults, and later
    /// sections are cloned from the last section with false passed to Clone, so page settings carry
    /// over from the previous section.
    /// </summary>
    private void EnsureSection()
    {
        if (this.currentSection != null)
            return;

        if (this.GetDocumentModel().Sections.Count == 0)
        {
            this.currentSection = new Section(this.GetDocumentModel());
            this.ResetSectionFormat();
        }
        else
        {
            this.currentSection = this.GetDocumentModel().Sections[this.GetDocumentModel().Sections.Count - 1].Clone(false);
        }

        this.GetDocumentModel().Sections.Add(this.currentSection);
        // Pushing the section's blocks makes it the target for parsed elements until CloseSection
        // pops it.
        this.GetContentBuffer().PushBlockCollection(this.currentSection.Blocks);
        // The default font is applied again for every new section.
        this.ApplyDefaultFont();
        // A default page colour from the background group is applied only when opening the first
        // section.
        if (this.GetDocumentModel().Sections.Count == 1)
        {
            if (!this.defaults.GetPageColor().IsEmpty)
                this.GetFormatState().GetPageSetup().PageColor = this.defaults.GetPageColor();
        }
    }

    /// <summary>
    /// Finishes the current section: it gets a clone of the page setup so later section keywords do
    /// not change it, its headers and footers are reconciled, and its block collection is popped.
    /// </summary>
    private void CloseSection()
    {
        this.currentSection.PageSetup = this.GetFormatState().GetPageSetup().Clone();
        this.UpdateHeadersFooters(this.currentSection.HeadersFooters,
            this.GetFormatState().GetTitlePage(),
            this.GetFormatState().GetFacingPages());

        if (this.GetContentBuffer().HasBlockCollection())
            this.GetContentBuffer().PopBlockCollection();

        this.currentSection = null;
    }

    /// <summary>
    /// Reads one header or footer group; the type comes from the keyword, and every other token
    /// except skipped shapes is parsed as elements into its blocks.
    /// </summary>
    private HeaderFooter ReadHeaderFooter()
    {
        HeaderFooter headerFooter = null;

        var rules = new RtfRuleBuilder(this.GetSource(), this.GetFormatState());
        rules.AddRule(this.MatchFormat(RtfDestination.HeadersAndFooters), () =>
        {
            headerFooter = new HeaderFooter(this.GetDocumentModel(),
                DocumentEnumMappings.ParseHeaderFooterType(this.GetSource().GetCurrentToken().GetText()));
            this.GetSource().Advance();
        }, LoopControl.Continue);
        rules.OnGroupEnd(() => this.GetSource().Advance(), LoopControl.Break);
        rules.AddSkipRule(this.MatchFormat(RtfDestination.Shapes));
        rules.AddRule(() => true, () =>
        {
            this.ParseElement(() => headerFooter.Blocks, ElementType.HeaderFooter);
        }, LoopControl.Continue);
        rules.Run();

        return headerFooter;
    }

    /// <summary>
    /// Reconciles a closing section's headers and footers with earlier sections and stores the
    /// first-page pair carried to the next section.
    /// </summary>
    private void UpdateHeadersFooters(
        HeaderFooterCollection headerFooters,
        bool isTitlePage, bool evenPagesHaveDifferentHeaderAndFooter)
    {
        SectionCollection sectionCollection = this.GetDocumentModel().Sections;

        HeaderFooter firstHeader = headerFooters[HeaderFooterType.HeaderFirst];
        HeaderFooter firstFooter = headerFooters[HeaderFooterType.FooterFirst];

        // The carried pair prefers this section's own first header and footer item by item, e.g. a
        // section with only a first footer carries its footer with the earlier header; with
        // neither, the earlier pair stays.
        Tuple<HeaderFooter, HeaderFooter> initialHeaderFooter = firstHeader != null || firstFooter != null
            ? Tuple.Create(firstHeader ?? this.firstPageHeadersFooters?.Item1, firstFooter ?? this.firstPageHeadersFooters?.Item2)
            : this.firstPageHeadersFooters;

        // First-page types are kept or inherited only when the title page is on, and removed
        // otherwise.
        this.UpdateHeaderFooter(sectionCollection, headerFooters, HeaderFooterType.HeaderFirst, isTitlePage);
        this.UpdateHeaderFooter(sectionCollection, headerFooters, HeaderFooterType.FooterFirst, isTitlePage);

        this.UpdateHeaderFooter(sectionCollection, headerFooters, HeaderFooterType.HeaderEven, evenPagesHaveDifferentHeaderAndFooter);
        this.UpdateHeaderFooter(sectionCollection, headerFooters, HeaderFooterType.FooterEven, evenPagesHaveDifferentHeaderAndFooter);

        // With facing pages, even header and footer exist after this, empty when nothing was
        // inherited.
        if (evenPagesHaveDifferentHeaderAndFooter)
        {
            if (headerFooters[HeaderFooterType.HeaderEven] == null)
                headerFooters.Add(new HeaderFooter(this.GetDocumentModel(), HeaderFooterType.HeaderEven));
            if (headerFooters[HeaderFooterType.FooterEven] == null)
                headerFooters.Add(new HeaderFooter(this.GetDocumentModel(), HeaderFooterType.FooterEven));
        }

        // Default header and footer are always enabled, so a missing one is copied from the
        // previous section when it has one.
        this.UpdateHeaderFooter(sectionCollection, headerFooters, HeaderFooterType.HeaderDefault, true);
        this.UpdateHeaderFooter(sectionCollection, headerFooters, HeaderFooterType.FooterDefault, true);

        this.firstPageHeadersFooters = initialHeaderFooter;
    }

    /// <summary>
    /// When enabled and missing, the type is copied from the previous header or footer; first-page
    /// types in the first section are created empty even without a source. When disabled, any
    /// existing one is removed.
    /// </summary>
    private void UpdateHeaderFooter(
        SectionCollection sectionCollection,
        HeaderFooterCollection sectionHeaderFooters,
        HeaderFooterType headerOrFooterType, bool isEnabled)
    {
        if (isEnabled)
        {
            if (sectionHeaderFooters[headerOrFooterType] == null)
            {
                HeaderFooter previous = this.GetPreviousHeaderFooter(sectionCollection, headerOrFooterType);
                if (previous != null ||
                    (headerOrFooterType == HeaderFooterType.HeaderFirst || headerOrFooterType == HeaderFooterType.FooterFirst) && sectionCollection.Count == 1)
                    this.AddHeaderFooter(sectionHeaderFooters, headerOrFooterType, previous);
            }
        }
        else
        {
            HeaderFooter headerFooter = sectionHeaderFooters[headerOrFooterType];
            if (headerFooter != null)
                sectionHeaderFooters.Remove(headerFooter);
        }
    }

    private HeaderFooter GetPreviousHeaderFooter(
        SectionCollection sectionCollection,
        HeaderFooterType headerOrFooterType)
    {
        switch (headerOrFooterType)
        {
            // First-page types come from the carried pair rather than the previous section, so
            // they survive through sections without a title page.
            case HeaderFooterType.HeaderFirst: return this.firstPageHeadersFooters?.Item1;
            case HeaderFooterType.FooterFirst: return this.firstPageHeadersFooters?.Item2;
            default:
                // Count - 2 is the section before the current one, because EnsureSection already
                // added the current section as the last item.
                return sectionCollection.Count >= 2
                    ? sectionCollection[sectionCollection.Count - 2].HeadersFooters[headerOrFooterType]
                    : null;
        }
    }

    /// <summary>
    /// Adds a new header or footer of the type and fills it with deep clones of the source's
    /// blocks, so sections do not share block objects.
    /// </summary>
    private void AddHeaderFooter(
        HeaderFooterCollection headerFooters,
        HeaderFooterType headerOrFooterType,
        HeaderFooter source)
    {
        var sectionHeaderFooter = new HeaderFooter(this.GetDocumentModel(), headerOrFooterType);
        headerFooters.Add(sectionHeaderFooter);

        if (source != null)
        {
            foreach (Block block in source.Blocks)
                sectionHeaderFooter.Blocks.Add(block.Clone(true));
        }
    }

    /// <summary>
    /// Changes one note setting from a keyword: location, starting number, restart rule or number
    /// style; the same keyword sets serve footnote and endnote settings, and a keyword in no set
    /// leaves them unchanged.
    /// </summary>
    private static void ApplyNoteSetting(NoteSettings noteSettings, RtfToken token)
    {
        string keyword = token.GetText();

        if (keyword == ResourceStrings.GetString(-1865395401)
            || keyword == ResourceStrings.GetString(-1864907970))
        {
            noteSettings.Location = NoteLocation.EndOfSection;
        }
        else if (keyword == ResourceStrings.GetString(-1864907986)
            || keyword == ResourceStrings.GetString(-1864908015))
        {
            noteSettings.Location = NoteLocation.EndOfDocument;
        }
        else if (keyword == ResourceStrings.GetString(-1864908029)
            || keyword == ResourceStrings.GetString(-1864907913)
            || keyword == ResourceStrings.GetString(-1864907910))
        {
            noteSettings.Location = NoteLocation.BelowText;
        }
        else if (keyword == ResourceStrings.GetString(-1864907923)
            || keyword == ResourceStrings.GetString(-1864907951)
            || keyword == ResourceStrings.GetString(-1864907964))
        {
            noteSettings.Location = NoteLocation.BottomOfPage;
        }
        else if (keyword == ResourceStrings.GetString(-1864907849)
            || keyword == ResourceStrings.GetString(-1864907848)
            || keyword == ResourceStrings.GetString(-1864907864)
            || keyword == ResourceStrings.GetString(-1864907880))
        {
            // The starting number changes only when the keyword has a parameter.
            if (token.GetParameter().HasValue)
                noteSettings.StartAt = token.GetParameter().Value;
        }
        else if (keyword == ResourceStrings.GetString(-1864907785)
            || keyword == ResourceStrings.GetString(-1864907784))
        {
            noteSettings.Numbering = NoteNumbering.RestartEachPage;
        }
        else if (keyword == ResourceStrings.GetString(-1864907800)
            || keyword == ResourceStrings.GetString(-1864907833)
            || keyword == ResourceStrings.GetString(-1864908235)
            || keyword == ResourceStrings.GetString(-1864908253))
        {
            noteSettings.Numbering = NoteNumbering.RestartEachSection;
        }
        else if (keyword == ResourceStrings.GetString(-1864908272)
            || keyword == ResourceStrings.GetString(-1864908273)
            || keyword == ResourceStrings.GetString(-1864908163)
            || keyword == ResourceStrings.GetString(-1864908181))
        {
            noteSettings.Numbering = NoteNumbering.Continuous;
        }
        else if (keyword == ResourceStrings.GetString(-1864908200)
            || keyword == ResourceStrings.GetString(-1864908213)
            || keyword == ResourceStrings.GetString(-1864908099)
            || keyword == ResourceStrings.GetString(-1864908113))
        {
            noteSettings.NumberStyle = NumberStyle.Decimal;
        }
        else if (keyword == ResourceStrings.GetString(-1864908144)
            || keyword == ResourceStrings.GetString(-1864908158)
            || keyword == ResourceStrings.GetString(-1864908045)
            || keyword == ResourceStrings.GetString(-1864908060))
        {
            noteSettings.NumberStyle = NumberStyle.LowerLetter;
        }
        else if (keyword == ResourceStrings.GetString(-1864908076)
            || keyword == ResourceStrings.GetString(-1864908090)
            || keyword == ResourceStrings.GetString(-1864908489)
            || keyword == ResourceStrings.GetString(-1864908488))
        {
            noteSettings.NumberStyle = NumberStyle.UpperLetter;
        }
        else if (keyword == ResourceStrings.GetString(-1864908504)
            || keyword == ResourceStrings.GetString(-1864908518)
            || keyword == ResourceStrings.GetString(-1864908533)
            || keyword == ResourceStrings.GetString(-1864908420))
        {
            noteSettings.NumberStyle = NumberStyle.LowerRoman;
        }
        else if (keyword == ResourceStrings.GetString(-1864908436)
            || keyword == ResourceStrings.GetString(-1864908450)
            || keyword == ResourceStrings.GetString(-1864908465)
            || keyword == ResourceStrings.GetString(-1864908368))
        {
            noteSettings.NumberStyle = NumberStyle.UpperRoman;
        }
        else if (keyword == ResourceStrings.GetString(-1864908384)
            || keyword == ResourceStrings.GetString(-1864908398)
            || keyword == ResourceStrings.GetString(-1864908413)
            || keyword == ResourceStrings.GetString(-1864908300))
        {
            noteSettings.NumberStyle = NumberStyle.Chicago;
        }
        else if (keyword == ResourceStrings.GetString(-1864908316)
            || keyword == ResourceStrings.GetString(-1864908331)
            || keyword == ResourceStrings.GetString(-1864908347)
            || keyword == ResourceStrings.GetString(-1864908747))
        {
            noteSettings.NumberStyle = NumberStyle.Bullet;
        }
    }

    /// <summary>
    /// EnsureSection after ReadDocumentFormat means that when no section exists yet,
    /// ResetSectionFormat starts the first section from the page size and margins just read.
    /// </summary>
    private void AddDocumentFormatRule(RtfRuleBuilder rules)
    {
        rules.AddRule(this.MatchFormat(RtfDestination.DocumentFormat), () =>
        {
            this.ReadDocumentFormat();
            this.EnsureSection();
        }, LoopControl.Continue);
    }

    /// <summary>
    /// Section format groups in the body go to ReadSectionFormat, which opens a section itself when
    /// needed.
    /// </summary>
    private void AddSectionFormatRule(RtfRuleBuilder rules)
    {
        rules.AddRule(this.MatchFormat(RtfDestination.SectionFormat), () => this.ReadSectionFormat(), LoopControl.Continue);
    }

    /// <summary>
    /// Pairs a style with ids that cannot be resolved while the style sheet is still being read;
    /// LinkStyles resolves them afterwards.
    /// </summary>
    private sealed class StyleEntry
    {
        private readonly Style style;
        private readonly int? baseStyleId;
        /// <summary>
        /// For character entries this holds the linked paragraph style id; for other entries it is
        /// null.
        /// </summary>
        private readonly int? nextStyleId;
        /// <summary>
        /// Only a primary character entry copies its linked paragraph style's character format in
        /// LinkStyles.
        /// </summary>
        private readonly bool isPrimaryStyle;

        /// <summary>
        /// Paragraph and table entries use this constructor, with no next id and not primary.
        /// </summary>
        public StyleEntry(Style style, int? baseStyleId)
            : this(style, baseStyleId, null, false)
        {
        }

        public StyleEntry(Style style, int? baseStyleId, int? nextStyleId, bool isPrimaryStyle)
        {
            this.style = style;
            this.baseStyleId = baseStyleId;
            this.nextStyleId = nextStyleId;
            this.isPrimaryStyle = isPrimaryStyle;
        }

        public Style GetStyle()
        {
            return this.style;
        }

        public int? GetBaseStyleId()
        {
            return this.baseStyleId;
        }

        public int? GetNextStyleId()
        {
            return this.nextStyleId;
        }

        public bool IsPrimaryStyle()
        {
            return this.isPrimaryStyle;
        }
    }
}
