/*
 * Pairs a name with a character format and builds an ExcelFont over that format on demand, and
 * keeps a small set of values for a report step. FontSpec gives the font a FontHolder rather than
 * the format itself; the holder exposes the format through IHolder and supplies the workbook's
 * color scheme. ReportState is a plain holder whose emptiness depends only on its list of names.
 */
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class FontSpec
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ExcelFont font;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontHolder holder;
    private string name;

    public FontSpec(ExcelFile workbook, string name, CharacterFormat format)
    {
        this.SetName(name);
        this.holder = new FontHolder(workbook, format);
    }

    public string GetName()
    {
        return this.name;
    }

    private void SetName(string value)
    {
        this.name = value;
    }

    /// <summary>
    /// Builds the ExcelFont on the first call and returns the same instance after that.
    /// </summary>
    public ExcelFont GetFont()
    {
        ExcelFont result = this.font;
        if (this.font == null)
        {
            result = this.font = new ExcelFont(this.holder);
        }
        return result;
    }

    /// <summary>
    /// True when the holder currently has a format; a FontSpec built with a null format, such as a
    /// plain-text run, reports false.
    /// </summary>
    public bool HasFont()
    {
        return (((IHolder<CharacterFormat>)this.holder).GetValue() != null);
    }

    /// <summary>
    /// SetValue(CharacterFormat) replaces the held format, while SetValue(Action) runs the action
    /// on the current format.
    /// </summary>
    private sealed class FontHolder : IHolder<CharacterFormat>, IAnnotationHolder
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ExcelFile workbook;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CharacterFormat format;

        public FontHolder(ExcelFile workbook, CharacterFormat format)
        {
            this.workbook = workbook;
            this.format = format;
        }

        CharacterFormat IHolder<CharacterFormat>.GetValue()
        {
            return this.format;
        }

        void IHolder<CharacterFormat>.SetValue(CharacterFormat value)
        {
            this.format = value;
        }

        TValue IHolder<CharacterFormat>.GetConverted<TValue>(Converter<CharacterFormat, TValue> converter)
        {
            // Both delegate overloads reject a null delegate but still pass the format on when the
            // format itself is null.
            ArgumentGuard.ThrowIfNull(converter, StringTable.GetLabel(-535511974));
            return converter(this.format);
        }

        void IHolder<CharacterFormat>.SetValue(Action<CharacterFormat> action)
        {
            ArgumentGuard.ThrowIfNull(action, StringTable.GetLabel(-535511991));
            action(this.format);
        }

        /// <summary>
        /// Always reports unlocked.
        /// </summary>
        bool IAnnotationHolder.IsLocked()
        {
            return false;
        }

        SpreadsheetColorScheme IAnnotationHolder.GetAppearance()
        {
            return this.workbook.Styles.GetColorScheme();
        }
    }
}

internal sealed class ReportState
{
    private DrawingTarget relations;
    private string contentType;
    private DrawingScope target;
    private readonly List<string> names = new List<string>();

    public ReportState()
    {
    }

    /// <summary>
    /// Checks only the names list; the other fields can be set while the state still counts as
    /// empty.
    /// </summary>
    public bool IsEmpty()
    {
        return (this.GetNames().Count == 0);
    }

    public List<string> GetNames()
    {
        return this.names;
    }

    public DrawingTarget GetRelations()
    {
        return this.relations;
    }

    public void SetRelations(DrawingTarget value)
    {
        this.relations = value;
    }

    public string GetContentType()
    {
        return this.contentType;
    }

    public void SetContentType(string value)
    {
        this.contentType = value;
    }

    public DrawingScope GetTarget()
    {
        return this.target;
    }

    public void SetTarget(DrawingScope value)
    {
        this.target = value;
    }
}
