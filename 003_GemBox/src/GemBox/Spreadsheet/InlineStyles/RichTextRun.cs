/*
 * Holds one piece of rich text together with its own FontData, which may be null. Font wraps a
 * private handler in an ExcelFont; that handler reads and changes the run's FontData directly, so
 * edits made through Font land in the data this run holds. HasFont tells whether any font data is
 * present.
 */
using System;
using System.Diagnostics;

using GemBox.Spreadsheet.Styles;

namespace GemBox.Spreadsheet.InlineStyles;

internal sealed class RichTextRun
{
    #region Constructor

    public RichTextRun(ExcelFile excelFile, string text, FontData fontData)
    {
        this.Text = text;
        this.handler = new RichTextFontHandler(excelFile, fontData);
    }

    #endregion

    #region Instance Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ExcelFont font;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly RichTextFontHandler handler;

    #endregion

    #region Instance Properties

    public string Text { get; private set; }

    /// <summary>
    /// Created on first use and cached; every call returns the same ExcelFont over the same
    /// handler.
    /// </summary>
    public ExcelFont Font =>
        this.font ?? (this.font = new ExcelFont(this.handler));

    /// <summary>
    /// False when the run was built with null font data.
    /// </summary>
    public bool HasFont => this.handler.Get() != null;

    #endregion

    #region Type: RichTextFontHandler

    /// <summary>
    /// Unlike CharacterRangeFormatHandler, this handler supports whole-value Get and Set, since a
    /// run owns exactly one FontData.
    /// </summary>
    private sealed class RichTextFontHandler : IFormatHandler<FontData>
    {
        #region Constructor

        public RichTextFontHandler(ExcelFile excelFile, FontData fontData)
        {
            this.excelFile = excelFile;
            this.fontData = fontData;
        }

        #endregion

        #region Instance Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ExcelFile excelFile;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FontData fontData;

        #endregion

        #region Instance Methods

        public FontData Get() => this.fontData;

        public void Set(FontData value) => this.fontData = value;

        public TValue Get<TValue>(Converter<FontData, TValue> selector)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            return selector(this.fontData);
        }

        public void Set(Action<FontData> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            // The action changes the current FontData object in place rather than replacing it.
            action(this.fontData);
        }

        #endregion

        #region Properties

        bool IFormatHandler.IsDifferential => false;

        /// <summary>
        /// Colours come from the styles of the workbook passed to the run's constructor.
        /// </summary>
        ColorScheme IFormatHandler.Colors => this.excelFile.Styles.Colors;

        #endregion
    }

    #endregion
}
