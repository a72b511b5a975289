/*
 * Stores the optional text formatting of one table part: bold and italic flags, three font slots,
 * a color and a settings object. Each value is kept nullable, so the internal getters can tell a
 * value that was never set apart from an explicit false. The public properties collapse unset
 * values to defaults: false for Bold and Italic, and "+mj-lt" for Font. CloneTextStyle copies each
 * slot through its getter and setter pair.
 */
using System;
using System.Diagnostics;

namespace GemBox.Presentation.Tables
{
    /// <summary>
    /// Represents a text style of a specified <see cref="TablePartStyle">table part</see>.
    /// </summary>
    public sealed class TablePartTextStyle
    {
        #region Private Fields

        /// <summary>
        /// Null means the part leaves bold unspecified. The public Bold getter reports that as
        /// false, but only an explicit set gives GetBoldValue a value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool? bold;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool? italic;

        /// <summary>
        /// Main font slot. The three FontSet slots are independent, and the public Font property
        /// reads and writes only this one.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FontSet? font;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FontSet? fontEastAsian;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FontSet? fontComplexScript;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ColorBase color;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ResourceHolder2 styleSettings;

        #endregion

        #region Constructors

        internal TablePartTextStyle()
        {
        }

        #endregion

        #region  Internal Methods

        internal bool? GetBoldValue()
            => this.bold;

        internal void SetBoldValue(bool? value)
            => this.bold = value;

        internal bool? GetItalicValue()
            => this.italic;

        internal void SetItalicValue(bool? value)
            => this.italic = value;

        internal FontSet? GetFontName()
            => this.font;

        internal void SetFontName(FontSet? value)
            => this.font = value;

        internal FontSet? GetEastAsianFont()
            => this.fontEastAsian;

        internal void SetEastAsianFont(FontSet? value)
            => this.fontEastAsian = value;

        internal FontSet? GetComplexScriptFont()
            => this.fontComplexScript;

        internal void SetComplexScriptFont(FontSet? value)
            => this.fontComplexScript = value;

        internal ColorBase GetColorValue()
            => this.color;

        internal void SetColorValue(ColorBase value)
            => this.color = value;

        internal ResourceHolder2 GetStyleSettings()
            => this.styleSettings;

        internal void SetStyleSettings(ResourceHolder2 value)
            => this.styleSettings = value;

        #endregion

        #region Internal Properties

        internal bool IsEmpty()
            => this.GetBoldValue().HasValue || this.GetItalicValue().HasValue || this.GetFontName().HasValue || this.GetEastAsianFont().HasValue || this.GetComplexScriptFont().HasValue || this.GetColorValue() != null || this.GetStyleSettings() != null;

        /// <summary>
        /// Copies all seven slots, so a new field must also be copied here, or clones will lose it.
        /// </summary>
        internal TablePartTextStyle CloneTextStyle()
        {
            var result = new TablePartTextStyle();

            result.SetBoldValue(this.GetBoldValue());
            result.SetItalicValue(this.GetItalicValue());
            result.SetFontName(this.GetFontName());
            result.SetEastAsianFont(this.GetEastAsianFont());
            result.SetComplexScriptFont(this.GetComplexScriptFont());
            result.SetStyleSettings(this.GetStyleSettings());
            result.SetColorValue(this.GetColorValue());

            return result;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets whether this text style has bold weight.
        /// </summary>
        public bool Bold
        {
            // An unset value reads as false. Setting false stores an explicit false, which
            // GetBoldValue then reports as having a value.
            get => this.GetBoldValue().GetValueOrDefault();
            set => this.SetBoldValue(value);
        }

        /// <summary>
        /// Gets or sets whether this text style has italic style.
        /// </summary>
        public bool Italic
        {
            get => this.GetItalicValue().GetValueOrDefault();
            set => this.SetItalicValue(value);
        }

        /// <summary>
        /// Gets or sets the font of this text style.
        /// </summary>
        public string Font
        {
            // With no font set, or a typeface name of null, the fallback "+mj-lt" passes through
            // NormalizeFont unchanged. A stored name such as "+mn-ea" comes back as "+mn-lt".
            get => TablePartTextStyle.NormalizeFont(this.GetFontName()?.GetTypefaceName() ?? "+mj-lt");

            set
            {
                // Null and empty names throw before a FontSet is built, so this property never
                // stores an empty name.
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentException("The value should be a non-empty string.", nameof(value));

                this.SetFontName(new FontSet(value));
            }
        }

        /// <summary>
        /// Maps null to "+mj-lt" and collapses any name starting with "+mn" or "+mj" to "+mn-lt" or
        /// "+mj-lt"; other names pass through. For example, "+mj-cs" becomes "+mj-lt" and "Serif
        /// Text" stays as it is. The comparison is ordinal, so "+MN-ea" is not recognised.
        /// </summary>
        internal static string NormalizeFont(string symbol)
        {
            if (symbol == null)
                return "+mj-lt";
            else if (symbol.StartsWith("+mn", StringComparison.Ordinal))
                return "+mn-lt";
            else if (symbol.StartsWith("+mj", StringComparison.Ordinal))
                return "+mj-lt";
            else
                return symbol;
        }

        /// <summary>
        /// Gets or sets the text color of this text style.
        /// </summary>
        public Color Color
        {
            // The getter wraps the stored color, which may be null, in a new Color on each call;
            // the setter keeps only the value's ColorValue.
            get => new(this.GetColorValue(), null);
            set => this.SetColorValue(value.ColorValue);
        }

        #endregion
    }
}
