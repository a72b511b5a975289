/*
 * Exposes font formatting for one span of characters, from StartIndex for Length characters, in
 * the text held by an IFormattedStringProvider, whether that text is a plain string or a rich text
 * string. Reads give the provider's default font data for plain strings and ask the rich text
 * string for the span's format otherwise. A write first replaces a plain string with a rich text
 * string built from it, applies the action to the span, then passes the provider to
 * RichTextString.TryConvertFormattedValueToString. Only the selector and action overloads work;
 * the whole-value Get and Set throw.
 */
using System;
using System.Diagnostics;

using GemBox.Spreadsheet.Styles;

namespace GemBox.Spreadsheet.InlineStyles
{
    /// <summary>
    /// Format handler for a range of characters.
    /// </summary>
    internal sealed class CharacterRangeFormatHandler : IFormatHandler<FontData>
    {
        #region Constructor

        /// <summary>
        /// Initialize a new instance of the CharacterRangeFormatHandler.
        /// </summary>
        /// <param name="stringProvider">The string provider used to change the string properties.</param>
        /// <param name="startIndex">The zero-based index of the first character in the character range.</param>
        /// <param name="length">Length of the character range.</param>
        public CharacterRangeFormatHandler(IFormattedStringProvider stringProvider, int startIndex, int length)
        {
            // Neither index is checked here; an out-of-range span only shows up when it is used,
            // such as CharacterRangeText returning null.
            this.stringProvider = stringProvider;
            this.StartIndex = startIndex;
            this.Length = length;
        }

        #region Instance Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IFormattedStringProvider stringProvider;

        #endregion

        #region Instance Properties

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int StartIndex { get; private set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int Length { get; private set; }
        
        #endregion

        #endregion

        #region Instance Properties

        /// <summary>
        /// Gets the text of character range.
        /// </summary>
        /// <value>The text of character range.</value>
        /// <exception cref="System.InvalidOperationException">Thrown when used on a cell with no string value.</exception>
        internal string CharacterRangeText
        {
            get
            {
                string text = null;

                if (this.stringProvider.StringValue != null)
                    text = this.stringProvider.StringValue;

                // Read after StringValue, so when both are set the rich text's Text wins.
                if (this.stringProvider.RichTextStringValue != null)
                    text = this.stringProvider.RichTextStringValue.Text;

                if (text == null)
                    throw new InvalidOperationException("This method only works on comments or cells with string value.");

                // With text "Hello", StartIndex 1 and Length 2 give "el"; StartIndex 3 and Length
                // 4 run past the end (7 > 5), so the tail "lo" is returned; StartIndex 5 or more
                // gives null.
                return this.StartIndex < text.Length
                    ? this.StartIndex + this.Length > text.Length
                        ? text.Substring(this.StartIndex)
                        : text.Substring(this.StartIndex, this.Length)
                    : null;
            }
        }

        #endregion

        #region IFormatHandler<FontData> Members

        /// <summary>
        /// Callers must read through the selector overload, because a span has no single FontData
        /// object to return.
        /// </summary>
        FontData IFormatHandler<FontData>.Get()
        {
            throw new NotSupportedException();
        }

        void IFormatHandler<FontData>.Set(FontData value)
        {
            throw new NotSupportedException();
        }

        TValue IFormatHandler<FontData>.Get<TValue>(Converter<FontData, TValue> selector)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            // A plain string has no per-character formatting, so every span reports the provider's
            // default font.
            if (this.stringProvider.StringValue != null)
                return selector(this.stringProvider.DefaultFont.Data);

            // For rich text, the span's format is worked out by the rich text string, given the
            // default font data along with the selector.
            if (this.stringProvider.RichTextStringValue != null)
                return this.stringProvider.RichTextStringValue.GetRichTextFormat(this.StartIndex, this.Length, this.stringProvider.DefaultFont.Data, selector);

            // Reached only when the provider holds neither kind of string value.
            throw new InvalidOperationException("This method only works on comments or cells with string value.");
        }

        void IFormatHandler<FontData>.Set(Action<FontData> action)
        {
            var str = this.stringProvider.StringValue;

            if (str != null)
            {
                // A plain string is turned into a rich text string of the worksheet's workbook, so
                // the span can carry its own format; RichTextStringValue is read again below to
                // pick up this new value.
                this.stringProvider.RichTextStringValue = new RichTextString(this.stringProvider.Worksheet.Parent, str);
            }
            
            var richTextStr = this.stringProvider.RichTextStringValue;

            if (richTextStr != null)
            {
                richTextStr.SetRichTextFormat(this.StartIndex, this.Length, this.stringProvider.DefaultFont.Data, action);
                // Runs after every formatting change, handing the provider back for possible
                // conversion of its formatted value.
                RichTextString.TryConvertFormattedValueToString(this.stringProvider);
            }
            else
            {
                throw new InvalidOperationException("This method only works on comments or cells with string value.");
            }
        }

        bool IFormatHandler.IsDifferential
        {
            get { return false; }
        }

        /// <summary>
        /// Colours come from the styles of the workbook that owns the provider's worksheet.
        /// </summary>
        ColorScheme IFormatHandler.Colors
        {
            get { return this.stringProvider.Worksheet.Parent.Styles.Colors; }
        }

        #endregion
    }
}
