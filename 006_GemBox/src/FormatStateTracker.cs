/*
 * Tracks formatting context: the current paragraph, list, character and page settings, outline and
 * numbering levels, table nesting and cell position, a stack of list ids and a section name.
 * SaveState and RestoreState bracket a nested scope by pushing a snapshot of most of this state
 * and popping it later, and the table depth rises by one on each save. GetParagraphFormat and
 * GetCharacterFormat return clones of the current formats set against the provider's paragraph
 * style, with explicit values dropped where they only repeat that style.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;

internal sealed partial class FormatStateTracker {
    /// <summary>
    /// Holds the clones and plain values taken by SaveState; the section name and list ids are not
    /// part of it.
    /// </summary>
    private sealed class SavedState {
        private readonly ParagraphFormat paragraphFormat;
        private readonly ListFormat listFormat;
        private readonly CharacterFormat characterFormat;
        private readonly PageSetup pageSetup;
        private readonly int outlineLevel;
        private readonly bool inTable;
        private readonly int tableDepth;
        private readonly int cellIndex;
        private readonly int numberingLevel;
        private readonly bool spacingSuppressed;
        private readonly bool keepNext;

        public SavedState(ParagraphFormat paragraphFormat, ListFormat listFormat, CharacterFormat characterFormat, PageSetup pageSetup, int outlineLevel, bool inTable, int tableDepth, int cellIndex, int numberingLevel, bool spacingSuppressed, bool keepNext) {
            this.paragraphFormat = paragraphFormat;
            this.listFormat = listFormat;
            this.characterFormat = characterFormat;
            this.pageSetup = pageSetup;
            this.outlineLevel = outlineLevel;
            this.inTable = inTable;
            this.tableDepth = tableDepth;
            this.cellIndex = cellIndex;
            this.numberingLevel = numberingLevel;
            this.spacingSuppressed = spacingSuppressed;
            this.keepNext = keepNext;
        }

        public ParagraphFormat GetParagraphFormat() {
            return paragraphFormat;
        }

        public ListFormat GetListFormat() {
            return listFormat;
        }

        public CharacterFormat GetCharacterFormat() {
            return characterFormat;
        }

        public PageSetup GetPageSetup() {
            return pageSetup;
        }

        public int GetOutlineLevel() {
            return outlineLevel;
        }

        public bool IsInTable() {
            return inTable;
        }

        public int GetTableDepth() {
            return tableDepth;
        }

        public int GetCellIndex() {
            return cellIndex;
        }

        public int GetNumberingLevel() {
            return numberingLevel;
        }

        public bool IsSpacingSuppressed() {
            return spacingSuppressed;
        }

        public bool IsKeepNext() {
            return keepNext;
        }
    }

    /// <summary>
    /// Snapshots for SaveState and RestoreState, newest on top.
    /// </summary>
    private readonly Stack<SavedState> savedStates;

    private ParagraphFormat paragraphFormat;

    private ListFormat listFormat;

    private CharacterFormat characterFormat;

    private PageSetup pageSetup;

    private int outlineLevel;

    private int numberingLevel;

    /// <summary>
    /// List ids in nesting order; currentListId mirrors the top, or 0 when the stack is empty.
    /// </summary>
    private readonly Stack<int> listIdStack;

    private int currentListId;

    private bool inTable;

    private int tableDepth;

    private int cellIndex;

    private bool spacingSuppressed;

    private bool keepNext;

    private string sectionName;

    /// <summary>
    /// Outline and numbering levels start at 1; table depth, cell index and list id start at 0, and
    /// the format fields start null.
    /// </summary>
    public FormatStateTracker(Func<ParagraphStyle> styleProvider) {
        savedStates = new Stack<SavedState>();
        outlineLevel = 1;
        numberingLevel = 1;
        listIdStack = new Stack<int>();
        paragraphStyleProvider = styleProvider;
    }

    public int GetCurrentListId() {
        return currentListId;
    }

    private void SetCurrentListId(int value) {
        currentListId = value;
    }

    public bool IsInTable() {
        return inTable;
    }

    public void SetInTable(bool value) {
        inTable = value;
    }

    public int GetTableDepth() {
        return tableDepth;
    }

    private void SetTableDepth(int value) {
        tableDepth = value;
    }

    public int GetCellIndex() {
        return cellIndex;
    }

    public void SetCellIndex(int value) {
        cellIndex = value;
    }

    public bool IsSpacingSuppressed() {
        return spacingSuppressed;
    }

    public void SetSpacingSuppressed(bool value) {
        spacingSuppressed = value;
    }

    public bool IsKeepNext() {
        return keepNext;
    }

    public void SetKeepNext(bool value) {
        keepNext = value;
    }

    public string GetSectionName() {
        return sectionName;
    }

    public void SetSectionName(string value) {
        sectionName = value;
    }

    public void SetListFormat(ListFormat value) {
        listFormat = value;
    }

    public int GetOutlineLevel() {
        return outlineLevel;
    }

    public void SetOutlineLevel(int value) {
        outlineLevel = value;
    }

    public int GetNumberingLevel() {
        return numberingLevel;
    }

    public void SetNumberingLevel(int value) {
        numberingLevel = value;
    }

    public void SaveState() {
        // Null formats stay null in the snapshot. The depth recorded is the value before the
        // increment below, which is what RestoreState puts back.
        savedStates.Push(new SavedState(paragraphFormat?.Clone(), listFormat?.Clone(false), characterFormat?.Clone(), pageSetup?.Clone(), outlineLevel, IsInTable(), GetTableDepth(), GetCellIndex(), GetNumberingLevel(), IsSpacingSuppressed(), IsKeepNext()));
        int value = GetTableDepth();
        SetTableDepth(value + 1);
    }

    public void RestoreState() {
        // Does nothing on an empty stack. From depth 0, two SaveState calls leave depth 2 with
        // snapshots for depths 0 and 1; the first RestoreState restores every field and depth 1,
        // and the second finds the stack empty after popping, so it resets only the depth to 0 and
        // leaves the other fields as they are.
        if (savedStates.Count > 0) {
            var state = savedStates.Pop();
            if (savedStates.Count > 0) {
                paragraphFormat = state.GetParagraphFormat();
                listFormat = state.GetListFormat();
                characterFormat = state.GetCharacterFormat();
                pageSetup = state.GetPageSetup();
                outlineLevel = state.GetOutlineLevel();
                SetInTable(state.IsInTable());
                SetCellIndex(state.GetCellIndex());
                SetNumberingLevel(state.GetNumberingLevel());
                SetSpacingSuppressed(state.IsSpacingSuppressed());
                SetKeepNext(state.IsKeepNext());
            }
            // The depth is restored whether or not the other fields were.
            SetTableDepth(state.GetTableDepth());
        }
    }

    /// <summary>
    /// The new id is current at once; pushing 4 then 7 makes 7 current, one PopListId returns to 4
    /// and a second to 0.
    /// </summary>
    public void PushListId(int listId) {
        SetCurrentListId(listId);
        listIdStack.Push(listId);
    }

    public void PopListId() {
        // Stack.Pop throws InvalidOperationException when nothing is on the stack, so calls must
        // pair with PushListId.
        listIdStack.Pop();
        SetCurrentListId((listIdStack.Count > 0) ? listIdStack.Peek() : 0);
    }

    /// <summary>
    /// Returns a clone of the current paragraph format; if the provider gives no style, the clone
    /// is returned untouched. Otherwise, for a non-list paragraph whose style is unset or is the
    /// provided style, explicitly set spacing values equal to the style's are cleared, so the
    /// result carries only values that differ.
    /// </summary>
    public ParagraphFormat GetParagraphFormat() {
        ParagraphFormat format = GetCurrentParagraphFormat().Clone();
        ParagraphStyle paragraphStyle = paragraphStyleProvider();
        if (paragraphStyle == null) {
            return format;
        }
        ParagraphStyle style = format.Style;
        if (!GetCurrentListFormat().IsList) {
            if ((style == null || style == paragraphStyle) && paragraphStyle != null) {
                ParagraphProperties properties = format.GetProperties();
                ParagraphFormat styleFormat = paragraphStyle.ParagraphFormat;
                double? number = properties.GetSpaceBefore();
                if (number.HasValue && format.SpaceBefore == styleFormat.SpaceBefore) {
                    properties.SetSpaceBefore(null);
                }
                number = properties.GetSpaceAfter();
                if (number.HasValue && format.SpaceAfter == styleFormat.SpaceAfter) {
                    properties.SetSpaceAfter(null);
                }
                bool? flag = properties.GetSuppressOverlap();
                if (flag.HasValue && format.SpaceBeforeAuto == styleFormat.SpaceBeforeAuto) {
                    properties.SetSuppressOverlap(null);
                }
                flag = properties.GetSuppressLineNumbers();
                if (flag.HasValue && format.SpaceAfterAuto == styleFormat.SpaceAfterAuto) {
                    properties.SetSuppressLineNumbers(null);
                }
                number = properties.GetLineSpacing();
                if (number.HasValue) {
                    LineSpacingRule? lineSpacingRule = properties.GetLineSpacingRule();
                    // Spacing and rule are cleared only as a pair, and only when both match the
                    // style, such as spacing 12 with the same rule as the style; a match on the
                    // amount alone keeps both.
                    if (lineSpacingRule.HasValue && format.LineSpacing == styleFormat.LineSpacing && format.LineSpacingRule == styleFormat.LineSpacingRule) {
                        properties.SetLineSpacing(null);
                        properties.SetLineSpacingRule(null);
                    }
                }
            }
        }
        // This step also runs for list paragraphs, so every result has a style whenever the
        // provider returned one.
        if (format.Style == null) {
            format.Style = paragraphStyle;
        }
        return format;
    }

    /// <summary>
    /// Returns a clone of the current character format trimmed against the provided style's
    /// character format. The clone is returned unchanged when there is no provided style, when the
    /// character format has its own style, or when the current paragraph has a different style.
    /// </summary>
    public CharacterFormat GetCharacterFormat() {
        CharacterFormat format = GetCurrentCharacterFormat().Clone();
        ParagraphStyle paragraphStyle = paragraphStyleProvider();
        if (paragraphStyle == null || format.Style != null) {
            return format;
        }
        ParagraphStyle style = GetCurrentParagraphFormat().Style;
        if (style != null && style != paragraphStyle) {
            return format;
        }
        TextStyle textStyle = format.GetTextStyle();
        CharacterFormat styleFormat = paragraphStyle.CharacterFormat;
        GemBox.Document.StyleImplementation.FontsData? fontsData = textStyle.GetFontSet();
        if (fontsData.HasValue) {
            fontsData = textStyle.GetFontSet();
            var fonts = fontsData.Value;
            // Each font slot is compared with the style's matching font name ignoring case, so a
            // name that differs from the style's only in casing is still cleared as a repeat.
            if (string.Equals(fonts.ASCII, styleFormat.Fonts.FontNameAscii, StringComparison.OrdinalIgnoreCase)) {
                fonts = fonts.SetASCII(null);
            }
            if (string.Equals(fonts.HighANSI, styleFormat.Fonts.FontNameHighAnsi, StringComparison.OrdinalIgnoreCase)) {
                fonts = fonts.SetHighANSI(null);
            }
            if (string.Equals(fonts.EastAsian, styleFormat.Fonts.FontNameEastAsian, StringComparison.OrdinalIgnoreCase)) {
                fonts = fonts.SetEastAsian(null);
            }
            if (string.Equals(fonts.CS, styleFormat.Fonts.FontNameComplexScript, StringComparison.OrdinalIgnoreCase)) {
                fonts = fonts.SetCS(null);
            }
            // When every slot was cleared, the whole font set becomes null rather than an empty
            // set.
            GemBox.Document.StyleImplementation.FontsData? value = ((fonts.IsEmpty ? default(GemBox.Document.StyleImplementation.FontsData?) : fonts));
            textStyle.SetFontSet(value);
        }
        double? number = textStyle.GetFontSize();
        if (number.HasValue && format.Size == styleFormat.Size) {
            textStyle.SetFontSize(null);
        }
        number = textStyle.GetExpansion();
        if (number.HasValue) {
            number = format.GetExpansionValue();
            double? styleNumber = styleFormat.GetExpansionValue();
            // Two missing expansion values count as equal, while a missing one and a present one
            // do not; 0 against none is therefore kept.
            if (number.GetValueOrDefault() == styleNumber.GetValueOrDefault() && number.HasValue == styleNumber.HasValue) {
                textStyle.SetExpansion(null);
            }
        }
        return format;
    }

    /// <summary>
    /// Creates the value with its parameterless constructor only when the referenced slot is null,
    /// then returns what the slot holds.
    /// </summary>
    private static T EnsureCreated<T>(ref T value) where T : new() {
        if (value == null) {
            value = new T();
        }
        return value;
    }
}
