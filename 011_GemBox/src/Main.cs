/// <summary>
/// Lazily turns a serialized record into a cached group of named items and hands them out either as
/// byte segments or as integer indices, depending on a flag on the group's fill. A parser reads
/// style-sheet text through a character cursor and a shared StringBuilder, building selectors,
/// declarations and nested rule groups; the buffer carries text from one step to the next, and the
/// cursor field is briefly swapped to re-read buffered text. Smaller types cover a text-operator
/// handler, link and metric holders, a strided span view, a byte payload with value equality, a
/// slide visitor, a circular list node and a reader-driven item array.
/// </summary>
internal sealed class DocumentCache : RecordBase2 {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedValue<NamedItemGroup2> cachedGroup;
    public DocumentCache() {
    }
    internal static BinaryRecord Create() {
        return new DocumentCache();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override uint __n3908a7880dbac16f1a4dca73() {
        return 1128678944u;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override bool __nd64b7d58e8dd77208ccad098() {
        return true;
    }
    /// <summary>
    /// GetPageCount, TryGetSegments and TryGetIndices all reach the group through here.
    /// </summary>
    private NamedItemGroup2 GetGroup() {
        if (!cachedGroup.bkcx()) {
            CachedValue<NamedItemGroup2> loaded;
            cachedGroup = loaded = (CachedValue<NamedItemGroup2>)LoadGroup();
            return loaded.bkcy();
        }
        return cachedGroup.bkcy();
    }
    /// <summary>
    /// Writes the record into a memory stream through a ValueSlot, then reads it back. Only a
    /// stream whose first header byte is 1 is parsed into a group; any other value, and any
    /// non-fatal exception, gives null.
    /// </summary>
    private NamedItemGroup2 LoadGroup() {
        try {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
                using (ValueSlot slot = ValueSlot.tvg()) {
                    slot.tvm();
                    System.Nullable<uint> checksum;
                    __n4566adbcecd4dc6d93a4fb75(new SlotAccessor(slot), out checksum);
                    // The slot is written into the stream here, so the stream holds the bytes only
                    // after the slot block ends.
                    slot.tvi(0);
                    slot.tvy(stream, slot.tvj());
                }
                // Rewinds to the start; without this the reader would begin at the end of the
                // written data and read nothing.
                stream.Position = 0L;
                using (BinaryStreamReader reader = new BinaryStreamReader(stream, true)) {
                    byte majorVersion = reader.bkps();
                    // The other three header bytes are read and dropped so that the table parser
                    // starts right after the four-byte header.
                    reader.bkps();
                    reader.bkps();
                    reader.bkps();
                    if (majorVersion == 1) {
                        return new TableParser().ayom(reader, 0L);
                    }
                    return null;
                }
            }
        } catch (System.Exception exception) {
            // Fatal exceptions propagate; every other one is swallowed and turned into null, which
            // callers treat as having no group.
            if (ExceptionExtensions.IsFatal(exception)) {
                throw;
            }
            return null;
        }
    }
    internal System.Nullable<int> GetPageCount() {
        // Null when there is no group, otherwise the number of items.
        return GetGroup()?.GetItems().Length;
    }
    internal ushort GetMaxDepth() {
        return 1000;
    }
    /// <summary>
    /// Used only when the fill's aklz() flag is false. Each item's name is copied into one shared
    /// byte array, back to back, and each segment points at its item's slice. Example: names "ab",
    /// null, "cde" give a 5-byte buffer with segments (0,2), default, (2,3). The segments array
    /// always has one slot per item, so a null name leaves a default segment at that position.
    /// </summary>
    internal bool TryGetSegments(out System.ArraySegment<byte>[] segments) {
        NamedItemGroup2 group = GetGroup();
        // The aklz() flag chooses between this method and TryGetIndices, so for a given group at
        // most one of the two returns data.
        if (group != null && !group.GetFill().cfot.aklz()) {
            Element4[] items = group.GetItems();
            int totalLength = 0;
            for (int i = 0; i < items.Length; i++) {
                string name = items[i].cfdy;
                if (name != null) {
                    totalLength += name.Length;
                }
            }
            byte[] buffer = new byte[totalLength];
            segments = new System.ArraySegment<byte>[items.Length];
            int offset = 0;
            for (int i = 0; i < items.Length; i++) {
                string name = items[i].cfdy;
                if (name != null) {
                    for (int j = 0; j < name.Length; j++) {
                        // The cast keeps only the low 8 bits of each char, so characters above 255
                        // lose their high byte.
                        buffer[offset + j] = (byte)name[j];
                    }
                    segments[i] = new System.ArraySegment<byte>(buffer, offset, name.Length);
                    offset += name.Length;
                }
            }
        } else {
            segments = System.Array.Empty<System.ArraySegment<byte>>();
        }
        // True whenever the group has any items, even if every name was null.
        return segments.Length != 0;
    }
    /// <summary>
    /// Used only when the fill's aklz() flag is true; an item whose yda() has no value is stored as
    /// -1.
    /// </summary>
    internal bool TryGetIndices(out int[] indices) {
        NamedItemGroup2 group = GetGroup();
        if (group != null && group.GetFill().cfot.aklz()) {
            Element4[] items = group.GetItems();
            indices = new int[items.Length];
            for (int i = 0; i < indices.Length; i++) {
                indices[i] = items[i].yda().GetValueOrDefault(-1);
            }
        } else {
            indices = System.Array.Empty<int>();
        }
        return indices.Length != 0;
    }
}
internal sealed class FieldFormatter : ColorFunctionBase {
    public FieldFormatter() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace5 GetKind() {
        return ColorSpace5.Tf;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public GraphicsState GetState() {
        return GraphicsState.TextState;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int __n6bcef0eff565d4a5ecd1c1fc() {
        return 252;
    }
    /// <summary>
    /// Operand 0 must be a BinarySequence and operand 1 a NumericValue; any other type throws
    /// InvalidCastException from the casts.
    /// </summary>
    public void WriteValue(ContentOperandList operands, OperandSink sink) {
        sink.__n8201278b2b03a17c5b759ec3((BinarySequence)operands[0], ((NumericValue)operands[1]).GetDouble());
    }
    public ErrorInfo CreateField(ContentOperandList operands) {
        // The expected kinds are passed as Name then Number, matching the order in which
        // WriteValue casts the operands.
        return OperatorFactory.alpn(this, operands, ValueKind.Name, ValueKind.Number);
    }
}
/// <summary>
/// Holds a parent reference and four style slots; the setters store values as given, with no
/// checks.
/// </summary>
internal sealed class NodeLinks : ParseSource {
    private EquatableBase parent;
    private StyleBase first;
    private StyleBase second;
    private StyleBase third;
    private StyleBase fourth;
    public NodeLinks() {
    }
    public EquatableBase GetParent() {
        return parent;
    }
    public void SetParent(EquatableBase value) {
        parent = value;
    }
    public StyleBase GetFirst() {
        return first;
    }
    public void SetFirst(StyleBase value) {
        first = value;
    }
    public StyleBase GetSecond() {
        return second;
    }
    public void SetSecond(StyleBase value) {
        second = value;
    }
    public StyleBase GetThird() {
        return third;
    }
    public void SetThird(StyleBase value) {
        third = value;
    }
    public StyleBase GetFourth() {
        return fourth;
    }
    public void SetFourth(StyleBase value) {
        fourth = value;
    }
}
/// <summary>
/// Reads character by character: the current code is taken from argq() (where -1 marks end of
/// input) and argt() advances, returning false once input runs out. Text gathered in the buffer is
/// later re-read by ReadSelectorList and ReadDeclarations, which point the cursor field at a new
/// CharCursor and then restore it.
/// </summary>
internal sealed class StyleSheetParser {
    /// <summary>
    /// Shared scratch text for every read method, each of which starts by calling qtt on it.
    /// </summary>
    private readonly System.Text.StringBuilder buffer;
    private CursorBase cursor;
    public StyleSheetParser(CursorBase source) {
        cursor = source;
        buffer = new System.Text.StringBuilder();
    }
    /// <summary>
    /// Returned for a lone ';'. ReadDeclarations drops it by reference comparison, so this exact
    /// instance must be the one returned.
    /// </summary>
    private static readonly NormalizedName EmptyDeclaration = new NormalizedName(string.Empty, string.Empty);
    /// <summary>
    /// True for whitespace (9, 10, 13, 32) and for '#', '*', '+', ',', '.', ':', '&gt;', '[', '{'
    /// and '~', the characters that end a simple selector token.
    /// </summary>
    private bool IsSelectorDelimiter() {
        switch (cursor.argq()) {
        case 9:
        case 10:
        case 13:
        case 32:
        case 35:
        case 42:
        case 43:
        case 44:
        case 46:
        case 58:
        case 62:
        case 91:
        case 123:
        case 126:
            return true;
        default:
            return false;
        }
    }
    /// <summary>
    /// Called when '*' follows a '/' already in the buffer. It first removes that '/' from the
    /// buffer, then advances until a '/' comes right after a '*'. The cursor is left on the closing
    /// '/', so callers must advance past it. If input ends first, it returns at the end.
    /// </summary>
    private void SkipComment() {
        buffer.Length--;
        int previous = cursor.argq();
        while (cursor.argt()) {
            if (cursor.argq() == 47 && previous == 42) {
                return;
            }
            previous = cursor.argq();
        }
    }
    private bool EndsWithSlash() {
        return buffer.Length > 0 && buffer[buffer.Length - 1] == '/';
    }
    /// <summary>
    /// Gathers characters up to ':' and returns them as the name. A ';' gives the empty string, and
    /// '}' or end of input gives null, which stops ReadDeclarations. Whitespace is dropped
    /// anywhere, so "font size:" becomes "fontsize".
    /// </summary>
    private string ReadPropertyName() {
        TextExtractor.qtt(buffer);
        do {
            int ch = cursor.argq();
            switch (ch) {
            case -1:
                return null;
            case 9:
            case 10:
            case 13:
            case 32:
                // In a do-while, continue jumps to the argt() condition, so the whitespace is
                // consumed without being appended.
                continue;
            case 42:
                // A '*' that does not open a comment also reaches continue and is never appended.
                if (EndsWithSlash()) {
                    SkipComment();
                }
                continue;
            case 58:
                // Consumes the ':' so the value is read from the next character.
                cursor.argt();
                return buffer.ToString();
            case 59:
                cursor.argt();
                return string.Empty;
            case 125:
                cursor.argt();
                return null;
            default:
                buffer.Append((char)cursor.argq());
                break;
            }
        } while (cursor.argt());
        return null;
    }
    /// <summary>
    /// Appends the current '(' and then every following character until a ')' ends the group,
    /// recursing when another '(' appears. The cursor is left on that ')'.
    /// </summary>
    private void ReadParenthesized() {
        buffer.Append((char)cursor.argq());
        while (cursor.argt()) {
            buffer.Append((char)cursor.argq());
            switch (cursor.argq()) {
            case 40:
                ReadParenthesized();
                break;
            case 41:
                return;
            }
        }
    }
    /// <summary>
    /// A value that begins with a single quote is copied up to the closing quote, without the
    /// quotes. After that, characters are gathered until ';', which is consumed, or '}' or end of
    /// input, which end the value as well.
    /// </summary>
    private string ReadPropertyValue() {
        TextExtractor.qtt(buffer);
        if (cursor.argq() == 39) {
            while (cursor.argt()) {
                if (cursor.argq() == 39) {
                    cursor.argt();
                    break;
                }
                buffer.Append((char)cursor.argq());
            }
        }
        do {
            int ch = cursor.argq();
            switch (ch) {
            case -1:
                continue;
            case 40:
                // Only when the buffer matches the table string (ignoring case) is the whole
                // parenthesized group read through ReadParenthesized; otherwise only the '(' is
                // appended.
                if (TextExtractor.qtn(buffer, StringTable.bvwc(-1060879006), System.StringComparison.OrdinalIgnoreCase)) {
                    ReadParenthesized();
                } else {
                    buffer.Append((char)cursor.argq());
                }
                // Continue advances past the character just handled, as the loop condition calls
                // argt().
                continue;
            case 59:
                cursor.argt();
                return buffer.ToString();
            case 125:
                // The '}' is not consumed, so the next ReadPropertyName sees it and returns null,
                // which ends the declaration list.
                return buffer.ToString();
            default:
                buffer.Append((char)cursor.argq());
                break;
            }
        } while (cursor.argt());
        return buffer.ToString();
    }
    /// <summary>
    /// Example: "color : red ;" gives name "color" and value "red". A null name ends the list, and
    /// an empty name yields the shared EmptyDeclaration sentinel.
    /// </summary>
    private NormalizedName ReadDeclaration() {
        string name = ReadPropertyName();
        if (name == null) {
            return null;
        }
        if (name.Length == 0) {
            return EmptyDeclaration;
        }
        TextExtractor.qts(cursor, false);
        string value = ReadPropertyValue().TrimEnd(HtmlCodec.WhitespaceChars);
        bool important = false;
        // When the trimmed value ends with the table marker, the last ten characters and any
        // whitespace before them are cut, and the declaration is flagged as important.
        if (value.EndsWith(StringTable.bvwc(-1060917573), System.StringComparison.OrdinalIgnoreCase)) {
            value = value.Substring(0, value.Length - 10).TrimEnd(HtmlCodec.WhitespaceChars);
            important = true;
        }
        return new NormalizedName(name, value, important);
    }
    /// <summary>
    /// Converts the buffered name into a name selector and resets the buffer. It returns null when
    /// nothing is buffered, which is what the "?? TakeNameSelector()" calls pass on when no name
    /// precedes a '.', '#', ':' or '['.
    /// </summary>
    private NodeSelector TakeNameSelector() {
        if (buffer.Length == 0) {
            return null;
        }
        string name = buffer.ToString();
        TextExtractor.qtt(buffer);
        return NodeSelector.ByName(name);
    }
    /// <summary>
    /// Entered with the cursor on '.'; the loop advances first, so the dot itself is not collected.
    /// With a preceding selector, as in "div.x", the two are joined in a CompositeMatcher.
    /// </summary>
    private IRuleMatcher ReadClassSelector(IRuleMatcher previous) {
        while (cursor.argt() && !IsSelectorDelimiter()) {
            buffer.Append((char)cursor.argq());
        }
        IRuleMatcher selector = NodeSelector.ByTag(buffer.ToString());
        TextExtractor.qtt(buffer);
        if (previous != null) {
            IRuleMatcher combined = new CompositeMatcher(previous, selector);
            return combined;
        }
        return selector;
    }
    /// <summary>
    /// Same pattern as ReadClassSelector, entered on '#' and built with NodeSelector.ByValue.
    /// </summary>
    private IRuleMatcher ReadIdSelector(IRuleMatcher previous) {
        while (cursor.argt() && !IsSelectorDelimiter()) {
            buffer.Append((char)cursor.argq());
        }
        IRuleMatcher selector = NodeSelector.ByValue(buffer.ToString());
        TextExtractor.qtt(buffer);
        if (previous != null) {
            IRuleMatcher combined = new CompositeMatcher(previous, selector);
            return combined;
        }
        return selector;
    }
    /// <summary>
    /// Skips '[' and lets qtw split the contents into a name and an optional value. Failure throws
    /// FormatException, which ReadAllRules catches, stopping all further parsing. The closing ']'
    /// is consumed only if present.
    /// </summary>
    private IRuleMatcher ReadAttributeSelector(IRuleMatcher previous) {
        cursor.argt();
        string attributeName, attributeValue;
        if (!TextExtractor.qtw(cursor, buffer, out attributeName, out attributeValue)) {
            throw new System.FormatException();
        }
        if (cursor.argq() == 93) {
            cursor.argt();
        }
        // A missing value picks the one-argument bmuu overload.
        IRuleMatcher selector = attributeValue == null ? hgw.bmuu(attributeName) : hgw.bmuu(attributeName, attributeValue);
        TextExtractor.qtt(buffer);
        if (previous != null) {
            IRuleMatcher combined = new CompositeMatcher(previous, selector);
            return combined;
        }
        return selector;
    }
    /// <summary>
    /// Unlike ReadParenthesized, this writes '(' and ')' itself and consumes the closing ')' before
    /// returning.
    /// </summary>
    private void AppendParenthesized() {
        buffer.Append('(');
        while (cursor.argt()) {
            switch (cursor.argq()) {
            case 40:
                AppendParenthesized();
                break;
            case 41:
                buffer.Append(')');
                cursor.argt();
                return;
            default:
                buffer.Append((char)cursor.argq());
                break;
            }
        }
    }
    /// <summary>
    /// Skips any run of colons, so ":x" and "::x" give the same name. Characters are then gathered
    /// until a selector delimiter, or until a '(' whose whole group is appended before stopping.
    /// </summary>
    private string ReadPseudoName() {
        while (cursor.argq() == 58) {
            cursor.argt();
        }
        TextExtractor.qtt(buffer);
        do {
            if (IsSelectorDelimiter()) {
                break;
            }
            if (cursor.argq() == 40) {
                AppendParenthesized();
                break;
            }
            buffer.Append((char)cursor.argq());
        } while (cursor.argt());
        return buffer.ToString();
    }
    private IRuleMatcher ReadPseudoSelector(IRuleMatcher previous) {
        IRuleMatcher selector = PathFilters.arpw(ReadPseudoName(), previous);
        TextExtractor.qtt(buffer);
        if (previous != null) {
            IRuleMatcher combined = new CompositeMatcher(previous, selector);
            return combined;
        }
        return selector;
    }
    /// <summary>
    /// Called after whitespace or on a combinator character. '+', '&gt;' and '~' are consumed and
    /// the right-hand side comes from a recursive ReadSelector. A ',' is consumed and the selector
    /// is returned so the list loop reads the next one. '{' and end of input are left in place. Any
    /// other character begins a further selector, passed to xu.puo without consuming anything.
    /// </summary>
    private IRuleMatcher ReadCombinator(IRuleMatcher selector) {
        TextExtractor.qts(cursor, false);
        int ch = cursor.argq();
        switch (ch) {
        case -1:
            return selector;
        case 43:
            cursor.argt();
            return xu.pus(selector, ReadSelector());
        case 44:
            cursor.argt();
            return selector;
        case 62:
            cursor.argt();
            return xu.puq(selector, ReadSelector());
        case 126:
            cursor.argt();
            return xu.puu(selector, ReadSelector());
        case 123:
            return selector;
        default:
            return xu.puo(selector, ReadSelector());
        }
    }
    /// <summary>
    /// Only a NodeSelector whose text equals one of the two table strings counts. Such a selector
    /// stops combinator reading and ends ReadSelectorList.
    /// </summary>
    private static bool IsTerminalSelector(IRuleMatcher selector) {
        if (selector is NodeSelector) {
            string text = selector.ToString();
            if (text == StringTable.bvwc(-1060917628) || text == StringTable.bvwc(-1060917606)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Plain characters pile up in the buffer as a name until a delimiter decides what they were.
    /// Example "div.a &gt; p": "div" is buffered; '.' builds a composite with class "a"; the space
    /// hands over to ReadCombinator, which consumes '&gt;' and joins the result of reading "p". A
    /// '{' or end of input returns without consuming.
    /// </summary>
    internal IRuleMatcher ReadSelector() {
        TextExtractor.qts(cursor, false);
        TextExtractor.qtt(buffer);
        IRuleMatcher selector = null;
        while (true) {
            int ch = cursor.argq();
            switch (ch) {
            case -1:
            case 123:
                return selector ?? TakeNameSelector();
            case 9:
            case 10:
            case 13:
            case 32:
                if (selector == null) {
                    selector = TakeNameSelector();
                }
                if (IsTerminalSelector(selector)) {
                    return selector;
                }
                return ReadCombinator(selector);
            case 35:
                selector = ReadIdSelector(selector ?? TakeNameSelector());
                continue;
            case 42:
                if (EndsWithSlash()) {
                    // The comment is skipped, then the cursor moves past its closing '/'.
                    SkipComment();
                    cursor.argt();
                    TextExtractor.qts(cursor, false);
                    continue;
                }
                // A '*' that does not open a comment sets the selector to AllNodes.
                selector = NodeSelector.AllNodes;
                cursor.argt();
                continue;
            case 46:
                selector = ReadClassSelector(selector ?? TakeNameSelector());
                continue;
            case 58:
                selector = ReadPseudoSelector(selector ?? TakeNameSelector());
                continue;
            case 91:
                selector = ReadAttributeSelector(selector ?? TakeNameSelector());
                continue;
            case 43:
            case 62:
            case 126:
                return ReadCombinator(selector ?? TakeNameSelector());
            case 44:
                cursor.argt();
                return selector ?? TakeNameSelector();
            default:
                buffer.Append((char)cursor.argq());
                cursor.argt();
                break;
            }
        }
    }
    /// <summary>
    /// Re-reads buffered selector text by pointing the cursor at source, then restores the previous
    /// cursor. Zero selectors give AllNodes, one is returned as is, and several are wrapped in icv.
    /// </summary>
    private IRuleMatcher ReadSelectorList(CursorBase source) {
        IRuleMatcher selector = null;
        System.Collections.Generic.List<IRuleMatcher> selectors = new System.Collections.Generic.List<IRuleMatcher>();
        CursorBase saved = cursor;
        cursor = source;
        // ReadSelector returns null once input ends with nothing buffered, which ends this loop.
        while ((selector = ReadSelector()) != null) {
            selectors.Add(selector);
            if (IsTerminalSelector(selector)) {
                break;
            }
        }
        cursor = saved;
        switch (selectors.Count) {
        case 0:
            return NodeSelector.AllNodes;
        case 1:
            return selectors[0];
        default:
            return new icv(selectors);
        }
    }
    /// <summary>
    /// Uses the same cursor swap as ReadSelectorList, keeping every declaration except the
    /// EmptyDeclaration sentinel.
    /// </summary>
    private System.Collections.Generic.List<NormalizedName> ReadDeclarations(CursorBase source) {
        NormalizedName declaration;
        System.Collections.Generic.List<NormalizedName> declarations = new System.Collections.Generic.List<NormalizedName>();
        CursorBase saved = cursor;
        cursor = source;
        while ((declaration = ReadDeclaration()) != null) {
            if ((object)declaration != (object)EmptyDeclaration) {
                declarations.Add(declaration);
            }
        }
        cursor = saved;
        return declarations;
    }
    /// <summary>
    /// Handles text ended by ';' before any '{'. The leading part is parsed as a selector list, and
    /// the text from the temporary cursor's position argo() onward is kept raw in the rule.
    /// </summary>
    private SimpleRule ReadSimpleRule() {
        string text = buffer.ToString();
        CharCursor source = new CharCursor(buffer.ToString());
        IRuleMatcher selector = ReadSelectorList(source);
        TextExtractor.qts(source, true);
        return new SimpleRule(selector, text.Substring(source.argo()));
    }
    /// <summary>
    /// First gathers prelude text until '{', which is parsed as the selector, or ';', which returns
    /// a single simple rule. It then gathers the block body, recursing at each nested '{' with
    /// resetBuffer false, so that the text buffered so far becomes the nested rule's selector. It
    /// returns null when no '{' appears before the end, or when nothing was collected and input has
    /// ended.
    /// </summary>
    private System.Collections.Generic.List<RuleNode> ReadRules(bool resetBuffer) {
        if (resetBuffer) {
            TextExtractor.qts(cursor, false);
            TextExtractor.qtt(buffer);
        }
        int ch;
        IRuleMatcher selector = null;
        bool done, inAtRule;
        System.Text.StringBuilder atRuleText;
        System.Collections.Generic.List<RuleNode> result;
        bool skipWhitespace = false;
        do {
            if (skipWhitespace) {
                TextExtractor.qts(cursor, false);
                skipWhitespace = false;
            }
            ch = cursor.argq();
            switch (ch) {
            case 42:
                if (EndsWithSlash()) {
                    SkipComment();
                    skipWhitespace = true;
                } else {
                    buffer.Append((char)cursor.argq());
                }
                break;
            case 123:
                // The loop condition calls argt() before it tests selector, so the '{' is consumed
                // on the way out.
                selector = ReadSelectorList(new CharCursor(buffer.ToString()));
                break;
            // Double-quoted text is copied through qtv and wrapped in quotes again.
            case 34:
                buffer.Append('"');
                TextExtractor.qtv(cursor, buffer, false);
                buffer.Append('"');
                break;
            case 59:
                cursor.argt();
                return new System.Collections.Generic.List<RuleNode>(){ReadSimpleRule()};
            default:
                buffer.Append((char)cursor.argq());
                break;
            }
        } while (cursor.argt() && selector == null);
        // Input ended without any '{'.
        if (selector == null) {
            return null;
        }
        TextExtractor.qts(cursor, false);
        TextExtractor.qtt(buffer);
        done = false;
        inAtRule = false;
        System.Collections.Generic.List<RuleNode> children = new System.Collections.Generic.List<RuleNode>();
        atRuleText = new System.Text.StringBuilder();
        while (!done) {
            ch = cursor.argq();
            switch (ch) {
            case 123: {
                // Nested rules are appended in order. When an '@' came before this block, the
                // outer text saved in atRuleText is handed back to the buffer afterwards.
                System.Collections.Generic.List<RuleNode> nested = ReadRules(false);
                if (nested != null) {
                    children.AddRange(nested);
                }
                if (!inAtRule) {
                    break;
                }
                TextExtractor.qtu(buffer, atRuleText.ToString());
                TextExtractor.qtt(atRuleText);
                inAtRule = false;
                break;
            }
            // Moves the text gathered so far into atRuleText and starts the buffer again with '@'.
            // If '@' is the last character, done is set instead and no text is moved.
            case 64:
                done = !cursor.argt();
                if (!done) {
                    atRuleText.Append(buffer);
                    TextExtractor.qtt(buffer);
                    inAtRule = true;
                }
                buffer.Append('@');
                break;
            default:
                // The '}' ends this block and is consumed. In an at-rule with no nested block, the
                // saved text is handed back to the buffer first.
                if (ch == 125) {
                    if (inAtRule) {
                        TextExtractor.qtu(buffer, atRuleText.ToString());
                    }
                    cursor.argt();
                    done = true;
                } else {
                    buffer.Append((char)cursor.argq());
                    done = !cursor.argt();
                }
                break;
            }
        }
        result = new System.Collections.Generic.List<RuleNode>();
        // A blank body adds no Rule. When both declarations and nested children exist, the Rule
        // comes first and a RuleGroup with the same selector follows.
        if (buffer.ToString().Trim().Length > 0) {
            result.Add(new Rule(selector, buffer.Length > 0 ? ReadDeclarations(new CharCursor(buffer.ToString())) : null));
        }
        if (children.Count > 0) {
            result.Add(new RuleGroup(selector, children));
        }
        // This null is what ends the ReadAllRules loop at end of input.
        if (result.Count == 0 && cursor.argq() == -1) {
            return null;
        }
        return result;
    }
    /// <summary>
    /// Reads declarations straight from the constructor's cursor until a '}' or end of input.
    /// </summary>
    public System.Collections.Generic.IList<NormalizedName> ReadAllDeclarations() {
        return ReadDeclarations(cursor);
    }
    public System.Collections.Generic.IList<RuleNode> ReadAllRules() {
        System.Collections.Generic.List<RuleNode> rules = new System.Collections.Generic.List<RuleNode>();
        try {
            System.Collections.Generic.List<RuleNode> batch;
            // Any exception ends the loop and is swallowed. The rules from earlier batches are
            // returned, and the batch that failed is lost.
            while ((batch = ReadRules(true)) != null) {
                rules.AddRange(batch);
            }
        } catch {
        }
        return rules;
    }
}
/// <summary>
/// Both accessors index their span through a stride taken from the matrix, using Unsafe.Add with no
/// bounds check, so index times stride must stay within the span's length. Example: a row stride of
/// 3 makes RowRef(2) return a reference to rows[6].
/// </summary>
internal readonly ref struct MatrixView {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Span<int> rows;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Span<int> columns;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int rowStride;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int columnStride;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ckl accessor;
    public MatrixView(in Matrix2D<float> matrix, ScratchBuffers buffers) {
        accessor = new ckl(matrix);
        rowStride = matrix.akhz;
        columnStride = matrix.akhy;
        rows = buffers.cawn();
        columns = buffers.cawo();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ckl GetAccessor() {
        return accessor;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref int RowRef(int index) {
        return ref System.Runtime.CompilerServices.Unsafe.Add<int>(ref System.Runtime.InteropServices.MemoryMarshal.GetReference<int>(rows), index * rowStride);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref int ColumnRef(int index) {
        return ref System.Runtime.CompilerServices.Unsafe.Add<int>(ref System.Runtime.InteropServices.MemoryMarshal.GetReference<int>(columns), index * columnStride);
    }
}
internal sealed class BinaryPayload : DataBase, System.IEquatable<BinaryPayload> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] data;
    /// <summary>
    /// The one-argument form uses ColorSpaceKind2.Unknown.
    /// </summary>
    public BinaryPayload(byte[] data) : this(data, ColorSpaceKind2.Unknown) {
    }
    public BinaryPayload(byte[] data, ColorSpaceKind2 kind) : base(DataKind.Unknown, kind) {
        this.data = data ?? throw new System.ArgumentNullException(StringTable.bvwc(-1060753989));
    }
    /// <summary>
    /// Returns the stored array itself, so changes made through it alter the results of Equals and
    /// GetHashCode.
    /// </summary>
    public byte[] GetData() {
        return data;
    }
    public override bool Equals(DataBase other) {
        BinaryPayload payload = other as BinaryPayload;
        return payload != null && Equals(payload);
    }
    public bool Equals(BinaryPayload other) {
        if (other == null) {
            return false;
        }
        if ((object)this == (object)other) {
            return true;
        }
        // Payloads are equal only when the base comparison agrees and the bytes match element by
        // element; the reference check skips that work when both are the same object.
        return base.Equals((DataBase)other) && System.MemoryExtensions.SequenceEqual<byte>(System.MemoryExtensions.AsSpan<byte>(GetData()), other.GetData());
    }
    public override bool Equals(object obj) {
        BinaryPayload payload = obj as BinaryPayload;
        return payload != null && Equals(payload);
    }
    public override int GetHashCode() {
        // Mixes bbzg() with every byte of the data, so payloads with equal bytes and equal bbzg()
        // hash alike.
        System.HashCode hash = new System.HashCode();
        hash.Add(bbzg());
        hash.AddBytes(GetData());
        return hash.ToHashCode();
    }
}
internal sealed class SlideFinder<T> : hnl {
    private readonly System.Func<SlideAction, T> selector;
    private T result;
    private bool found;
    private SlideFinder(System.Func<SlideAction, T> selector) {
        this.selector = selector;
    }
    /// <summary>
    /// Stops the visit (returns false) once the selector yields a value from this slide's action;
    /// otherwise returns true.
    /// </summary>
    protected override bool VisitSlide(GemBox.Presentation.Slide slide) {
        T value;
        if (SlideFinder<T>.AsSource<GemBox.Presentation.Slide>(slide).__ne5dbe3327e50541fc2e5fd72().__naf97115dbd74a4d96abde81f<T>(selector, out value)) {
            result = value;
            found = true;
            return false;
        }
        return true;
    }
    protected override bool VisitLayoutSlide(GemBox.Presentation.LayoutSlide slide) {
        T value;
        if (SlideFinder<T>.AsSource<GemBox.Presentation.LayoutSlide>(slide).__ne5dbe3327e50541fc2e5fd72().__naf97115dbd74a4d96abde81f<T>(selector, out value)) {
            result = value;
            found = true;
            return false;
        }
        return true;
    }
    protected override bool VisitMasterSlide(GemBox.Presentation.MasterSlide slide) {
        SlideAction action = SlideFinder<T>.AsSource<GemBox.Presentation.MasterSlide>(slide).__ne5dbe3327e50541fc2e5fd72();
        T value;
        // Unlike slides and layouts, a master always records found = true, storing default(T) when
        // the selector gives nothing, so Find reports true for any visit that reaches a master.
        result = action.__naf97115dbd74a4d96abde81f<T>(selector, out value) ? value : default(T);
        found = true;
        return false;
    }
    protected override bool VisitNotesSlide(GemBox.Presentation.NotesSlide slide) {
        // Notes slides and master notes are not supported; visiting either throws
        // NotSupportedException.
        throw new System.NotSupportedException();
    }
    protected override bool VisitMasterNotesSlide(GemBox.Presentation.MasterNotesSlide slide) {
        throw new System.NotSupportedException();
    }
    /// <summary>
    /// Creates a finder for this one search, hands it to the slide object, and reads the finder's
    /// result and found flag afterwards.
    /// </summary>
    public static bool Find<U>(GemBox.Presentation.SlideObject slideObject, System.Func<SlideAction, U> selector, out U value) {
        SlideFinder<U> finder = new SlideFinder<U>(selector);
        slideObject.__nf5649e565b7a5f1c64352252(finder);
        value = finder.result;
        return finder.found;
    }
    /// <summary>
    /// Only upcasts, so both slide kinds can share the same chain of calls.
    /// </summary>
    private static ObservableBase<SlideAction> AsSource<U>(U item) where U : ObservableBase<SlideAction> {
        return item;
    }
}
internal sealed class ListNode {
    public BrushValue value;
    public ListNode next;
    public ListNode previous;
    public PathData owner;
    public ine tag;
    /// <summary>
    /// A new node points to itself both ways, forming a one-element circular list that code
    /// elsewhere must relink to insert it.
    /// </summary>
    public ListNode(BrushValue value, PathData owner) {
        this.value = value;
        this.owner = owner;
        next = this;
        previous = this;
        tag = null;
    }
}
internal sealed class FontMetrics {
    public jkk Header;
    public jkk Footer;
    public jkk Body;
    private int ascent;
    private int descent;
    private int lineGap;
    private int baseline;
    private int maxWidth;
    private long length;
    private int depth;
    private int weight;
    private int height;
    private int ordinal;
    private int offset;
    private int stride;
    public FontMetrics() {
    }
    public int GetAscent() {
        return ascent;
    }
    public void SetAscent(int value) {
        ascent = value;
    }
    public int GetDescent() {
        return descent;
    }
    public void SetDescent(int value) {
        descent = value;
    }
    public int GetLineGap() {
        return lineGap;
    }
    public void SetLineGap(int value) {
        lineGap = value;
    }
    public int GetBaseline() {
        return baseline;
    }
    public void SetBaseline(int value) {
        baseline = value;
    }
    public int GetMaxWidth() {
        return maxWidth;
    }
    public void SetMaxWidth(int value) {
        maxWidth = value;
    }
    public long GetLength() {
        return length;
    }
    public void SetLength(long value) {
        length = value;
    }
    public int GetDepth() {
        return depth;
    }
    public void SetDepth(int value) {
        depth = value;
    }
    public int GetWeight() {
        return weight;
    }
    public void SetWeight(int value) {
        weight = value;
    }
    public int GetHeight() {
        return height;
    }
    public void SetHeight(int value) {
        height = value;
    }
    public int GetOrdinal() {
        return ordinal;
    }
    public void SetOrdinal(int value) {
        ordinal = value;
    }
    public int GetOffset() {
        return offset;
    }
    public void SetOffset(int value) {
        offset = value;
    }
    public int GetStride() {
        return stride;
    }
    public void SetStride(int value) {
        stride = value;
    }
    /// <summary>
    /// Takes the largest absolute value among elements 1, 2 and 4 and only ever raises the stored
    /// maximum. Example: {0, -7, 3, 9, 5} gives 7, since element 3 is ignored. The span needs at
    /// least five elements, or indexing throws.
    /// </summary>
    public void UpdateMaxWidth(System.Span<short> values) {
        int first = System.Math.Abs((int)values[1]);
        int second = System.Math.Abs((int)values[2]);
        int fourth = System.Math.Abs((int)values[4]);
        int widest = second > first ? second : first;
        widest = fourth > widest ? fourth : widest;
        if (widest > GetMaxWidth()) {
            SetMaxWidth(widest);
        }
    }
}
internal sealed class ItemArray {
    private readonly ClassPairValues[] items;
    private ItemArray(ClassPairValues[] items) {
        this.items = items;
    }
    public ClassPairValues[] GetItems() {
        return items;
    }
    /// <summary>
    /// Reads count entries in stream order, each with the same two formats; a count of 0 gives an
    /// empty array, and a negative count throws OverflowException.
    /// </summary>
    public static ItemArray Create(BinaryStreamReader reader, int count, ValueFormat firstFormat, ValueFormat secondFormat) {
        ClassPairValues[] values = new ClassPairValues[count];
        for (int i = 0; i < values.Length; i++) {
            values[i] = new ClassPairValues(reader, firstFormat, secondFormat);
        }
        return new ItemArray(values);
    }
}
