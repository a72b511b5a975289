internal sealed partial class CharacterStyleSet : PropertyBagBase<CharacterStyleSet> {
    /// <summary>
    /// Starts with nothing set; Clone, FromCharacterFormat and MergeFrom fill a new or existing set
    /// through the setters below.
    /// </summary>
    public CharacterStyleSet() {
    }

    public GemBox.Document.CharacterStyle CharacterStyle() {
        return characterStyle;
    }

    /// <summary>
    /// Like most setters here, this calls arfs() before storing the value; the string setters and
    /// SetNoProofing further down store directly without that call.
    /// </summary>
    public void SetCharacterStyle(GemBox.Document.CharacterStyle value) {
        arfs();
        characterStyle = value;
    }

    /// <summary>
    /// Gives the base class the character style; SetStyle below is the matching write path.
    /// </summary>
    protected override GemBox.Document.Style GetCharacterStyle() {
        return CharacterStyle();
    }

    /// <summary>
    /// The explicit cast throws InvalidCastException for a Style that is not a CharacterStyle,
    /// while null passes through and clears the style.
    /// </summary>
    protected override void SetStyle(GemBox.Document.Style value) {
        SetCharacterStyle((GemBox.Document.CharacterStyle)value);
    }

    public System.Nullable<double> FontSize() {
        return fontSize;
    }

    public void SetFontSize(System.Nullable<double> value) {
        arfs();
        fontSize = value;
    }

    /// <summary>
    /// Null means no fonts are set here; MergeFrom treats this value both as a whole and part by
    /// part, filling each null font part from its source.
    /// </summary>
    public System.Nullable<GemBox.Document.StyleImplementation.FontsData> Fonts() {
        return fonts;
    }

    public void SetFonts(System.Nullable<GemBox.Document.StyleImplementation.FontsData> value) {
        arfs();
        fonts = value;
    }

    public System.Nullable<GemBox.Document.UnderlineType> UnderlineType() {
        return underlineType;
    }

    public void SetUnderlineType(System.Nullable<GemBox.Document.UnderlineType> value) {
        arfs();
        underlineType = value;
    }

    public System.Nullable<GemBox.Document.Color> FontColor() {
        return fontColor;
    }

    public void SetFontColor(System.Nullable<GemBox.Document.Color> value) {
        arfs();
        fontColor = value;
    }

    public System.Nullable<GemBox.Document.Color> HighlightColor() {
        return highlightColor;
    }

    public void SetHighlightColor(System.Nullable<GemBox.Document.Color> value) {
        arfs();
        highlightColor = value;
    }

    public System.Nullable<GemBox.Document.Color> UnderlineColor() {
        return underlineColor;
    }

    public void SetUnderlineColor(System.Nullable<GemBox.Document.Color> value) {
        arfs();
        underlineColor = value;
    }

    public System.Nullable<double> Kerning() {
        return kerning;
    }

    public void SetKerning(System.Nullable<double> value) {
        arfs();
        kerning = value;
    }

    public System.Nullable<double> Spacing() {
        return spacing;
    }

    public void SetSpacing(System.Nullable<double> value) {
        arfs();
        spacing = value;
    }

    public System.Nullable<double> Position() {
        return position;
    }

    public void SetPosition(System.Nullable<double> value) {
        arfs();
        position = value;
    }

    public System.Nullable<int> Scaling() {
        return scaling;
    }

    public void SetScaling(System.Nullable<int> value) {
        arfs();
        scaling = value;
    }

    /// <summary>
    /// Flag0 to Flag11 are not separate fields: each reads its own index of the shared flagBits
    /// value through GetFlag.
    /// </summary>
    public System.Nullable<bool> Flag0() {
        return GetFlag(0);
    }

    public void SetFlag0(System.Nullable<bool> value) {
        SetFlag(value, 0);
    }

    public System.Nullable<bool> Flag1() {
        return GetFlag(1);
    }

    public void SetFlag1(System.Nullable<bool> value) {
        SetFlag(value, 1);
    }

    public System.Nullable<bool> Flag2() {
        return GetFlag(2);
    }

    public void SetFlag2(System.Nullable<bool> value) {
        SetFlag(value, 2);
    }

    public System.Nullable<bool> Flag3() {
        return GetFlag(3);
    }

    public void SetFlag3(System.Nullable<bool> value) {
        SetFlag(value, 3);
    }

    public System.Nullable<bool> Flag4() {
        return GetFlag(4);
    }

    public void SetFlag4(System.Nullable<bool> value) {
        SetFlag(value, 4);
    }

    public System.Nullable<bool> Flag5() {
        return GetFlag(5);
    }

    public void SetFlag5(System.Nullable<bool> value) {
        SetFlag(value, 5);
    }

    public System.Nullable<bool> Flag6() {
        return GetFlag(6);
    }

    public void SetFlag6(System.Nullable<bool> value) {
        SetFlag(value, 6);
    }

    public System.Nullable<bool> Flag7() {
        return GetFlag(7);
    }

    public void SetFlag7(System.Nullable<bool> value) {
        SetFlag(value, 7);
    }

    public System.Nullable<bool> Flag8() {
        return GetFlag(8);
    }

    public void SetFlag8(System.Nullable<bool> value) {
        SetFlag(value, 8);
    }

    public System.Nullable<bool> Flag9() {
        return GetFlag(9);
    }

    public void SetFlag9(System.Nullable<bool> value) {
        SetFlag(value, 9);
    }

    public System.Nullable<bool> Flag10() {
        return GetFlag(10);
    }

    public void SetFlag10(System.Nullable<bool> value) {
        SetFlag(value, 10);
    }

    public System.Nullable<GemBox.Document.SingleBorder> Border() {
        return border;
    }

    public void SetBorder(System.Nullable<GemBox.Document.SingleBorder> value) {
        arfs();
        border = value;
    }

    /// <summary>
    /// HasEqualProperties compares the culture by reference, so two distinct CultureInfo objects
    /// for the same culture make sets unequal.
    /// </summary>
    public System.Globalization.CultureInfo Culture() {
        return culture;
    }

    public void SetCulture(System.Globalization.CultureInfo value) {
        arfs();
        culture = value;
    }

    public System.Nullable<ScriptType> ScriptType() {
        return scriptType;
    }

    public void SetScriptType(System.Nullable<ScriptType> value) {
        arfs();
        scriptType = value;
    }

    public GemBox.Document.Tracking.Revision Revision() {
        return revision;
    }

    public void SetRevision(GemBox.Document.Tracking.Revision value) {
        arfs();
        revision = value;
    }

    /// <summary>
    /// Hidden from debugger variable windows; its setter still calls arfs() like the other setters.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public GemBox.Document.Tracking.CharacterFormatRevision CharacterFormatRevision {
        get {
            return characterFormatRevision;
        }
        set {
            arfs();
            characterFormatRevision = value;
        }
    }

    /// <summary>
    /// Declared apart from Flag0 to Flag10 but stored in the same flagBits value, so it takes part
    /// in equality and hashing through flagBits.
    /// </summary>
    public System.Nullable<bool> Flag11() {
        return GetFlag(11);
    }

    public void SetFlag11(System.Nullable<bool> value) {
        SetFlag(value, 11);
    }

    /// <summary>
    /// The font name, locale, alias, tag and language strings are stored as given, without arfs();
    /// null means unset for MergeFrom.
    /// </summary>
    public string AsciiFontName() {
        return asciiFontName;
    }

    public void SetAsciiFontName(string value) {
        asciiFontName = value;
    }

    public string HighAnsiFontName() {
        return highAnsiFontName;
    }

    public void SetHighAnsiFontName(string value) {
        highAnsiFontName = value;
    }

    public string EastAsianFontName() {
        return eastAsianFontName;
    }

    public void SetEastAsianFontName(string value) {
        eastAsianFontName = value;
    }

    public string ComplexScriptFontName() {
        return complexScriptFontName;
    }

    public void SetComplexScriptFontName(string value) {
        complexScriptFontName = value;
    }

    public string LocaleName() {
        return localeName;
    }

    public void SetLocaleName(string value) {
        localeName = value;
    }

    public string NameAlias() {
        return nameAlias;
    }

    public void SetNameAlias(string value) {
        nameAlias = value;
    }

    public string LanguageTag() {
        return languageTag;
    }

    public void SetLanguageTag(string value) {
        languageTag = value;
    }

    public string Tag() {
        return tag;
    }

    public void SetTag(string value) {
        tag = value;
    }

    public System.Nullable<bool> NoProofing() {
        return noProofing;
    }

    public void SetNoProofing(System.Nullable<bool> value) {
        noProofing = value;
    }

    /// <summary>
    /// Reaches the collection through rqd().bbfi().axmd(); when rqd() returns null this throws
    /// NullReferenceException.
    /// </summary>
    protected override ElementCollection<CharacterStyleSet> __n648ceac6b97457ce7ec1f7a1() {
        return rqd().bbfi().axmd();
    }

    /// <summary>
    /// The nullable result lets a flag index report no value as well as true or false, and all
    /// twelve flags share flagBits, so copying or comparing flagBits covers every flag at once.
    /// </summary>
    private System.Nullable<bool> GetFlag(int index) {
        return FlagHelper.aetn(flagBits, index);
    }

    /// <summary>
    /// Calls arfs() and then replaces flagBits as a whole with the value FlagHelper.aetn builds for
    /// this index.
    /// </summary>
    private void SetFlag(System.Nullable<bool> value, int index) {
        arfs();
        flagBits = FlagHelper.aetn(flagBits, value, index);
    }

    /// <summary>
    /// Equal sets need the same values and the same rqd() object by reference, which matches
    /// GetHashCode folding in the document's hash when one is present.
    /// </summary>
    public override bool Equals(CharacterStyleSet other) {
        return HasSameValues(other) && (object)rqd() == (object)other.rqd();
    }

    /// <summary>
    /// Adds reference identity of the character style and of CharacterFormatRevision to the value
    /// comparison; HasEqualProperties alone leaves the style out.
    /// </summary>
    internal bool HasSameValues(CharacterStyleSet other) {
        return HasEqualProperties(other) && (object)CharacterStyle() == (object)other.CharacterStyle() && (object)CharacterFormatRevision == (object)other.CharacterFormatRevision;
    }

    /// <summary>
    /// Looser than HasSameValues on the style: two different style objects still match when
    /// __na44806b9aac093fab985bfca says so, but a null style here matches only a null style there.
    /// </summary>
    internal bool IsSameStyle(CharacterStyleSet other) {
        if (HasEqualProperties(other)) {
            if ((object)characterStyle == (object)other.characterStyle || characterStyle != null && characterStyle.__na44806b9aac093fab985bfca(other.characterStyle)) {
                return (object)CharacterFormatRevision == (object)other.CharacterFormatRevision;
            }
        }

        return false;
    }

    /// <summary>
    /// A null other gives false. Nullable values use lifted ==, so two unset values are equal and
    /// one unset against one set is unequal; strings compare by value, Culture by reference,
    /// revisions through object.Equals.
    /// </summary>
    private bool HasEqualProperties(CharacterStyleSet other) {
        return other != null
            && FontSize() == other.FontSize()
            && Fonts() == other.Fonts()
            && UnderlineType() == other.UnderlineType()
            && FontColor() == other.FontColor()
            && HighlightColor() == other.HighlightColor()
            && ScriptType() == other.ScriptType()
            && UnderlineColor() == other.UnderlineColor()
            && Kerning() == other.Kerning()
            && Spacing() == other.Spacing()
            && Position() == other.Position()
            && Scaling() == other.Scaling()
            && flagBits == other.flagBits
            && Border() == other.Border()
            && (object)Culture() == (object)other.Culture()
            && object.Equals(revision, other.revision)
            && object.Equals(characterFormatRevision, other.characterFormatRevision)
            && AsciiFontName() == other.AsciiFontName()
            && HighAnsiFontName() == other.HighAnsiFontName()
            && EastAsianFontName() == other.EastAsianFontName()
            && ComplexScriptFontName() == other.ComplexScriptFontName()
            && LocaleName() == other.LocaleName()
            && NameAlias() == other.NameAlias()
            && Tag() == other.Tag()
            && LanguageTag() == other.LanguageTag()
            && NoProofing() == other.NoProofing();
    }

    /// <summary>
    /// Each nullable part hashes as 0 when unset, and the parts are combined with XOR.
    /// </summary>
    public override int GetHashCode() {
        int hash = (CharacterStyle()?.GetHashCode() ?? 0)
            ^ (FontSize()?.GetHashCode() ?? 0)
            ^ (Fonts()?.GetHashCode() ?? 0)
            ^ (UnderlineType()?.GetHashCode() ?? 0)
            ^ (FontColor()?.GetHashCode() ?? 0)
            ^ (HighlightColor()?.GetHashCode() ?? 0)
            ^ (ScriptType()?.GetHashCode() ?? 0)
            ^ (UnderlineColor()?.GetHashCode() ?? 0)
            ^ (Kerning()?.GetHashCode() ?? 0)
            ^ (Spacing()?.GetHashCode() ?? 0)
            ^ (Position()?.GetHashCode() ?? 0)
            ^ (Scaling()?.GetHashCode() ?? 0)
            ^ flagBits.GetHashCode()
            ^ (Border()?.GetHashCode() ?? 0);

        // When rqd() returns a document, the result is the formatting hash XOR that document's
        // hash, in line with Equals requiring the same document.
        GemBox.Document.DocumentModel document = rqd();

        if (document != null) {
            return hash ^ document.GetHashCode();
        }

        return (Culture()?.GetHashCode() ?? 0)
            ^ (AsciiFontName()?.GetHashCode() ?? 0)
            ^ (HighAnsiFontName()?.GetHashCode() ?? 0)
            ^ (EastAsianFontName()?.GetHashCode() ?? 0)
            ^ (ComplexScriptFontName()?.GetHashCode() ?? 0)
            ^ (LocaleName()?.GetHashCode() ?? 0)
            ^ (NameAlias()?.GetHashCode() ?? 0)
            ^ (Tag()?.GetHashCode() ?? 0)
            ^ (LanguageTag()?.GetHashCode() ?? 0)
            ^ (revision?.GetHashCode() ?? 0)
            ^ (characterFormatRevision?.GetHashCode() ?? 0)
            ^ (NoProofing()?.GetHashCode() ?? 0);
    }

    /// <summary>
    /// With useFormat false the format is not read and a plain clone is returned; with true, format
    /// must be non-null because its members are read directly.
    /// </summary>
    public CharacterStyleSet FromCharacterFormat(bool useFormat, GemBox.Document.CharacterFormat format) {
        if (!useFormat) {
            return Clone();
        }

        CharacterStyleSet result = new CharacterStyleSet();

        // Formatting values such as size, colors, spacing, border and language come from format,
        // wrapped as set values even if format holds defaults.
        result.SetFontSize(new System.Nullable<double>(format.Size));
        result.SetUnderlineType(new System.Nullable<GemBox.Document.UnderlineType>(format.UnderlineStyle));
        result.SetFontColor(new System.Nullable<GemBox.Document.Color>(format.FontColor));
        result.SetHighlightColor(new System.Nullable<GemBox.Document.Color>(format.HighlightColor));
        result.SetUnderlineColor(new System.Nullable<GemBox.Document.Color>(format.UnderlineColor));
        result.SetKerning(new System.Nullable<double>(format.Kerning));
        result.SetSpacing(new System.Nullable<double>(format.Spacing));
        result.SetPosition(new System.Nullable<double>(format.Position));
        result.SetScaling(new System.Nullable<int>(format.Scaling));
        result.SetBorder(new System.Nullable<GemBox.Document.SingleBorder>(format.Border));
        result.SetCulture(format.Language);
        // Revisions from format are passed through bdro() and bdsn(); a null source revision
        // leaves the result's revision null.
        result.CharacterFormatRevision = format.beoe?.bdro();
        result.SetRevision(format.baqx()?.bdsn());
        // Style, document, flags, script type and the string values are kept from this set rather
        // than read from format.
        result.SetCharacterStyle(CharacterStyle());
        result.rqe(rqd());
        // flagBits is assigned straight to the field, so no arfs() call runs for it.
        result.flagBits = flagBits;
        // Fonts are rebuilt as one FontsData from the four font names in format.Fonts plus the
        // hint from bapv().
        result.SetFonts(new System.Nullable<GemBox.Document.StyleImplementation.FontsData>(new GemBox.Document.StyleImplementation.FontsData(new System.Nullable<FontHint>(format.Fonts.bapv()), format.Fonts.FontNameAscii, format.Fonts.FontNameHighAnsi, format.Fonts.FontNameEastAsian, format.Fonts.FontNameComplexScript)));
        result.SetScriptType(ScriptType());
        result.revision = revision?.bdsn();
        result.SetAsciiFontName(AsciiFontName());
        result.SetHighAnsiFontName(HighAnsiFontName());
        result.SetEastAsianFontName(EastAsianFontName());
        result.SetComplexScriptFontName(ComplexScriptFontName());
        result.SetLocaleName(LocaleName());
        result.SetNameAlias(NameAlias());
        result.SetTag(Tag());
        result.SetLanguageTag(LanguageTag());
        result.SetNoProofing(NoProofing());

        return result;
    }

    /// <summary>
    /// Copies every value through the setters, except flagBits and revision, which are assigned to
    /// the fields directly.
    /// </summary>
    public override CharacterStyleSet Clone() {
        CharacterStyleSet copy = new CharacterStyleSet();

        copy.SetCharacterStyle(CharacterStyle());
        copy.SetFontSize(FontSize());
        copy.SetFonts(Fonts());
        copy.SetUnderlineType(UnderlineType());
        copy.SetFontColor(FontColor());
        copy.SetHighlightColor(HighlightColor());
        copy.SetScriptType(ScriptType());
        copy.SetUnderlineColor(UnderlineColor());
        copy.SetKerning(Kerning());
        copy.SetSpacing(Spacing());
        copy.SetPosition(Position());
        copy.SetScaling(Scaling());
        copy.flagBits = flagBits;
        copy.SetBorder(Border());
        copy.rqe(rqd());
        copy.SetCulture(Culture());
        copy.revision = revision;
        copy.SetAsciiFontName(AsciiFontName());
        copy.SetHighAnsiFontName(HighAnsiFontName());
        copy.SetEastAsianFontName(EastAsianFontName());
        copy.SetComplexScriptFontName(ComplexScriptFontName());
        copy.SetLocaleName(LocaleName());
        copy.SetNameAlias(NameAlias());
        copy.SetTag(Tag());
        copy.SetLanguageTag(LanguageTag());
        copy.SetNoProofing(NoProofing());
        // Both revision objects go through bdro() and bdsn() instead of being shared with the
        // original; null revisions stay null.
        copy.CharacterFormatRevision = CharacterFormatRevision?.bdro();
        copy.SetRevision(Revision()?.bdsn());

        return copy;
    }

    /// <summary>
    /// Fills this set from source; source must be non-null, since its flag bits are read before any
    /// check.
    /// </summary>
    internal void MergeFrom(CharacterStyleSet source) {
        // When arfq() is true the set is left unchanged.
        if (arfq()) {
            return;
        }

        // Flag bits are combined with the source's through FlagHelper.aetn before anything else,
        // whatever the current flags hold.
        flagBits = FlagHelper.aetn(flagBits, source.flagBits, 15);

        // From here each value is taken from source only if it is unset here; set values win.
        // Example: FontSize 12 here and 10 in source stays 12, while unset here and 10 in source
        // becomes 10.
        if (CharacterStyle() == null) {
            SetCharacterStyle(source.CharacterStyle());
        }

        if (!FontSize().HasValue) {
            SetFontSize(source.FontSize());
        }

        if (!Fonts().HasValue) {
            SetFonts(source.Fonts());
        }

        if (!UnderlineType().HasValue) {
            SetUnderlineType(source.UnderlineType());
        }

        if (!FontColor().HasValue) {
            SetFontColor(source.FontColor());
        }

        if (!HighlightColor().HasValue) {
            SetHighlightColor(source.HighlightColor());
        }

        if (!ScriptType().HasValue) {
            SetScriptType(source.ScriptType());
        }

        if (!UnderlineColor().HasValue) {
            SetUnderlineColor(source.UnderlineColor());
        }

        if (!Kerning().HasValue) {
            SetKerning(source.Kerning());
        }

        if (!Spacing().HasValue) {
            SetSpacing(source.Spacing());
        }

        if (!Position().HasValue) {
            SetPosition(source.Position());
        }

        if (!Scaling().HasValue) {
            SetScaling(source.Scaling());
        }

        if (!Border().HasValue) {
            SetBorder(source.Border());
        }

        // The document reference is filled the same way, so a set with no rqd() takes the
        // source's.
        if (rqd() == null) {
            rqe(source.rqd());
        }

        if (Culture() == null) {
            SetCulture(source.Culture());
        }

        // Written to the field directly, so this step skips arfs().
        if (revision == null) {
            revision = source.revision;
        }

        if (AsciiFontName() == null) {
            SetAsciiFontName(source.AsciiFontName());
        }

        if (HighAnsiFontName() == null) {
            SetHighAnsiFontName(source.HighAnsiFontName());
        }

        if (EastAsianFontName() == null) {
            SetEastAsianFontName(source.EastAsianFontName());
        }

        if (ComplexScriptFontName() == null) {
            SetComplexScriptFontName(source.ComplexScriptFontName());
        }

        if (LocaleName() == null) {
            SetLocaleName(source.LocaleName());
        }

        if (NameAlias() == null) {
            SetNameAlias(source.NameAlias());
        }

        if (Tag() == null) {
            SetTag(source.Tag());
        }

        if (LanguageTag() == null) {
            SetLanguageTag(source.LanguageTag());
        }

        if (!NoProofing().HasValue) {
            SetNoProofing(source.NoProofing());
        }

        // An inherited format revision goes through bdro() instead of being shared with source.
        if (CharacterFormatRevision == null) {
            CharacterFormatRevision = source.CharacterFormatRevision?.bdro();
        }

        if (Revision() == null) {
            SetRevision(source.Revision()?.bdsn());
        }

        // Runs after the whole-value fill above, so each null font part here is taken from source.
        // Example: ASCII set here with EastAsian null, and EastAsian set in source, gives this
        // set's ASCII plus the source's EastAsian.
        if (source.Fonts().HasValue) {
            System.Nullable<GemBox.Document.StyleImplementation.FontsData> current = Fonts();
            GemBox.Document.StyleImplementation.FontsData inherited = source.Fonts().Value;

            SetFonts(new System.Nullable<GemBox.Document.StyleImplementation.FontsData>(new GemBox.Document.StyleImplementation.FontsData(
                current?.Hint ?? inherited.Hint,
                current?.ASCII ?? inherited.ASCII,
                current?.HighANSI ?? inherited.HighANSI,
                current?.EastAsian ?? inherited.EastAsian,
                current?.CS ?? inherited.CS)));
        }
    }

    /// <summary>
    /// A null CharacterFormatRevision gives null; otherwise it is cast to
    /// ParentWrapper&lt;CharacterStyleSet&gt; and its result returned.
    /// </summary>
    public override CharacterStyleSet __na1797fd5fc8a35790ffaabe8() {
        return ((ParentWrapper<CharacterStyleSet>)CharacterFormatRevision)?.__nfa2fced152c73f1858289be9();
    }
}
