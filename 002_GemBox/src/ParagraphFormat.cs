/*
 * Holds paragraph-level text settings, a RunFormat plus flow direction, alignment, indent and line
 * height, and turns them into WPF TextParagraphProperties for the text formatter. The WPF object
 * is built lazily and cached in paragraphProperties. Every private setter clears that cache, so
 * the next CreateParagraphProperties call rebuilds it from current values. Outside the class,
 * settings change only through Update or the TrySet methods, and equality and hashing cover the
 * RunFormat and all four scalar settings.
 */
using System;
using System.Windows;
using System.Windows.Media.TextFormatting;

internal sealed class ParagraphFormat : IEquatable<ParagraphFormat>
{
    /// <summary>
    /// A readonly reference: the same RunFormat is kept for the object's lifetime and changed in
    /// place through Update.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly RunFormat runFormat;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private BidiDirection flowDirection;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TextAlign alignment;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double indent;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double lineHeight;

    /// <summary>
    /// Cache of the built WPF properties, where null means it must be rebuilt. Only the setters and
    /// Update clear it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ParagraphFormat.ParagraphProperties paragraphProperties;

    internal ParagraphFormat()
    {
        // This constructor leaves direction, alignment, indent and line height at their default
        // values and the cache null.
        runFormat = new RunFormat();
    }

    internal ParagraphFormat(RunFormat runFormat, BidiDirection flowDirection, TextAlign alignment, double indent, double lineHeight)
    {
        this.runFormat = runFormat;
        SetFlowDirection(flowDirection);
        SetAlignment(alignment);
        SetIndent(indent);
        SetLineHeight(lineHeight);
    }

    public RunFormat GetRunInfo()
    {
        return runFormat;
    }

    public BidiDirection GetFlowDirection()
    {
        return flowDirection;
    }

    private void SetFlowDirection(BidiDirection value)
    {
        flowDirection = value;
        paragraphProperties = null;
    }

    public TextAlign GetAlignment()
    {
        return alignment;
    }

    private void SetAlignment(TextAlign value)
    {
        alignment = value;
        paragraphProperties = null;
    }

    public double GetIndent()
    {
        return indent;
    }

    private void SetIndent(double value)
    {
        indent = value;
        paragraphProperties = null;
    }

    public double GetLineHeight()
    {
        return lineHeight;
    }

    private void SetLineHeight(double value)
    {
        lineHeight = value;
        paragraphProperties = null;
    }

    /// <summary>
    /// Replaces run and paragraph settings together. The cached paragraphProperties is cleared
    /// here.
    /// </summary>
    internal void Update(Element2 element, double fontSize, LanguageTag language, Brush4 brush, FontCategory2 category, DecorationLine underline, DecorationLine strikethrough, BidiDirection flowDirection, TextAlign alignment, double indent, double lineHeight)
    {
        // The run part goes to rmn on the shared RunFormat, and each paragraph setter that follows
        // clears the cache again.
        GetRunInfo().rmn(element, fontSize, language, brush, category, underline, strikethrough);
        paragraphProperties = null;
        SetFlowDirection(flowDirection);
        SetAlignment(alignment);
        SetIndent(indent);
        SetLineHeight(lineHeight);
    }

    /// <summary>
    /// Returns true only when the value actually changes, so callers can detect a change. The
    /// cached properties are rebuilt on next use.
    /// </summary>
    internal bool TrySetFlowDirection(BidiDirection value)
    {
        if (GetFlowDirection() != value)
        {
            SetFlowDirection(value);
            return true;
        }

        return false;
    }

    internal bool TrySetAlignment(TextAlign value)
    {
        if (GetAlignment() != value)
        {
            SetAlignment(value);
            return true;
        }

        return false;
    }

    internal bool TrySetIndent(double value)
    {
        // Doubles compare with !=, so a NaN indent never equals itself and always counts as a
        // change. TrySetLineHeight behaves the same way.
        if (GetIndent() != value)
        {
            SetIndent(value);
            return true;
        }

        return false;
    }

    internal bool TrySetLineHeight(double value)
    {
        if (GetLineHeight() != value)
        {
            SetLineHeight(value);
            return true;
        }

        return false;
    }

    #region Object

    public override bool Equals(object obj)
    {
        // Any object that is not a ParagraphFormat, including null, gives false.
        ParagraphFormat other = obj as ParagraphFormat;
        if (other == null)
        {
            return false;
        }
        return Equals(other);
    }

    public bool Equals(ParagraphFormat other)
    {
        // Compares the RunFormat first and then the four settings with exact equality. For
        // example, indents of 0.1 + 0.2 and 0.3 differ.
        if (GetRunInfo().Equals(other.GetRunInfo()) && GetFlowDirection() == other.GetFlowDirection() && GetAlignment() == other.GetAlignment() && GetIndent() == other.GetIndent())
        {
            return GetLineHeight() == other.GetLineHeight();
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Folds the run hash and each setting in the order Equals checks them, passing each step
        // through arkl before arkm finishes it, so equal formats hash alike.
        return HashHelper2.arkm(HashHelper2.arkl(HashHelper2.arkl(HashHelper2.arkl(HashHelper2.arkl(GetRunInfo().GetHashCode()) + (int)GetFlowDirection()) + (int)GetAlignment()) + GetIndent().GetHashCode()) + GetLineHeight().GetHashCode());
    }

    #endregion

    /// <summary>
    /// Built on first call and then cached. Later calls ignore their content and fontSize arguments
    /// until a setting changes.
    /// </summary>
    public TextParagraphProperties CreateParagraphProperties(TextContent2 content, double fontSize)
    {
        if (paragraphProperties == null)
        {
            // The run's default properties come from rmw, using the content and font size of this
            // first call.
            paragraphProperties = new ParagraphFormat.ParagraphProperties(GetRunInfo().rmw(content, fontSize), GetFlowDirection(), GetAlignment(), GetIndent(), GetLineHeight());
        }
        return paragraphProperties;
    }

    /// <summary>
    /// Immutable snapshot handed to the WPF formatter. It copies the five values given at
    /// construction and answers the remaining members with fixed values.
    /// </summary>
    private sealed class ParagraphProperties : TextParagraphProperties
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly TextRunProperties defaultTextRunProperties;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly FlowDirection flowDirection;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly TextAlignment textAlignment;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly double indent;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly double lineHeight;

        internal ParagraphProperties(TextRunProperties defaultTextRunProperties, FlowDirection flowDirection, TextAlignment textAlignment, double indent, double lineHeight)
        {
            this.defaultTextRunProperties = defaultTextRunProperties;
            this.flowDirection = flowDirection;
            this.textAlignment = textAlignment;
            this.indent = indent;
            this.lineHeight = lineHeight;
        }

        public override TextRunProperties DefaultTextRunProperties
        {
            get
            {
                return defaultTextRunProperties;
            }
        }

        public override FlowDirection FlowDirection
        {
            get
            {
                return flowDirection;
            }
        }

        public override TextAlignment TextAlignment
        {
            get
            {
                return textAlignment;
            }
        }

        public override double Indent
        {
            get
            {
                return indent;
            }
        }

        public override double LineHeight
        {
            get
            {
                return lineHeight;
            }
        }

        /// <summary>
        /// No list marker is supplied for any paragraph.
        /// </summary>
        public override TextMarkerProperties TextMarkerProperties
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Every line is reported as not the first line of its paragraph.
        /// </summary>
        public override bool FirstLineInParagraph
        {
            get
            {
                return false;
            }
        }

        public override TextWrapping TextWrapping
        {
            get
            {
                // Text always wraps, and there is no setting to turn wrapping off.
                return TextWrapping.Wrap;
            }
        }
    }
}
