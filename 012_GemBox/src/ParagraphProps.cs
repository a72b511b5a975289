/*
 * Holds a paragraph's formatting values (a TextRunStyle plus alignment, flow direction, indent and
 * line height) and turns them into a WPF TextParagraphProperties. GetParagraphProperties builds
 * that object lazily and caches it, and every private setter drops the cache so the next call
 * rebuilds it. The TrySet methods change a value only when it differs and report whether they did.
 * Update rewrites the run style and all four values at once. Equality and hashing cover the run
 * style and the four values together.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media.TextFormatting;

/// <summary>
/// The run style reference is fixed at construction, but its contents and the four values can
/// change.
/// </summary>
internal sealed class ParagraphProps : IEquatable<ParagraphProps> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TextRunStyle runStyle;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Paint alignment;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TabStop flowDirection;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double indent;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double lineHeight;
    /// <summary>
    /// Null until first requested, and again after any setter runs.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedParagraphProperties? cachedProperties;

    /// <summary>
    /// Starts with a new run style, default alignment and flow direction, zero indent and zero line
    /// height.
    /// </summary>
    internal ParagraphProps() {
        this.runStyle = new TextRunStyle();
    }

    internal ParagraphProps(TextRunStyle runStyle, Paint alignment, TabStop flowDirection, double indent, double lineHeight) {
        this.runStyle = runStyle;
        this.SetAlignment(alignment);
        this.SetFlowDirection(flowDirection);
        this.SetIndent(indent);
        this.SetLineHeight(lineHeight);
    }

    public TextRunStyle GetOptions() {
        return this.runStyle;
    }

    public Paint GetAlignment() {
        return this.alignment;
    }

    private void SetAlignment(Paint value) {
        this.alignment = value;
        this.cachedProperties = null;
    }

    public TabStop GetFlowDirection() {
        return this.flowDirection;
    }

    private void SetFlowDirection(TabStop value) {
        this.flowDirection = value;
        this.cachedProperties = null;
    }

    public double GetIndent() {
        return this.indent;
    }

    private void SetIndent(double value) {
        this.indent = value;
        this.cachedProperties = null;
    }

    public double GetLineHeight() {
        return this.lineHeight;
    }

    private void SetLineHeight(double value) {
        this.lineHeight = value;
        this.cachedProperties = null;
    }

    internal void Update(FontFamily2 fontFamily, double fontSize, ColorSpec color, PaletteEntry background, FontStyle fontStyle, LineStyle underline, LineStyle strikethrough, Paint alignment, TabStop flowDirection, double indent, double lineHeight) {
        // The run style is updated in place first. Each of the four setters that follow clears the
        // cache, so the next GetParagraphProperties also picks up the new run properties.
        this.GetOptions().Update(fontFamily, fontSize, color, background, fontStyle, underline, strikethrough);
        this.SetAlignment(alignment);
        this.SetFlowDirection(flowDirection);
        this.SetIndent(indent);
        this.SetLineHeight(lineHeight);
    }

    /// <summary>
    /// Returns true and clears the cache only when the value differs from the current one; an equal
    /// value leaves the cache intact.
    /// </summary>
    internal bool TrySetAlignment(Paint value) {
        if (this.GetAlignment() != value) {
            this.SetAlignment(value);
            return true;
        }
        return false;
    }

    internal bool TrySetFlowDirection(TabStop value) {
        if (this.GetFlowDirection() != value) {
            this.SetFlowDirection(value);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares with ==, so NaN never matches: TrySetIndent(double.NaN) returns true and clears the
    /// cache on every call, even when NaN is already stored.
    /// </summary>
    internal bool TrySetIndent(double value) {
        if (this.GetIndent() != value) {
            this.SetIndent(value);
            return true;
        }
        return false;
    }

    internal bool TrySetLineHeight(double value) {
        if (this.GetLineHeight() != value) {
            this.SetLineHeight(value);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Null and objects of other types give false; ParagraphProps instances go to the typed
    /// overload.
    /// </summary>
    public override bool Equals(object? obj) {
        ParagraphProps? other = obj as ParagraphProps;
        return other != null && this.Equals(other);
    }

    /// <summary>
    /// Run styles compare with their Equals, and the enums and doubles with ==. A NaN indent or
    /// line height makes an instance unequal to itself.
    /// </summary>
    public bool Equals(ParagraphProps? other) {
        return other != null && this.GetOptions().Equals(other.GetOptions()) && this.GetAlignment() == other.GetAlignment() && this.GetFlowDirection() == other.GetFlowDirection() && this.GetIndent() == other.GetIndent() && this.GetLineHeight() == other.GetLineHeight();
    }

    public override int GetHashCode() {
        // Each field's hash is added to the running value, which Mix transforms before the next
        // addition, and Finish runs once on the total. The enums are added as their integer
        // values.
        return HashCombiner.Finish(HashCombiner.Mix(HashCombiner.Mix(HashCombiner.Mix(HashCombiner.Mix(this.GetOptions().GetHashCode()) + (int)this.GetAlignment()) + (int)this.GetFlowDirection()) + this.GetIndent().GetHashCode()) + this.GetLineHeight().GetHashCode());
    }

    /// <summary>
    /// Built on the first call and kept until a setter changes a value. Later calls return that
    /// same object and ignore their context and scale arguments.
    /// </summary>
    public TextParagraphProperties GetParagraphProperties(FormatContext context, double scale) {
        if (this.cachedProperties == null) {
            // The stored alignment is cast into the FlowDirection position and the stored flow
            // direction into the TextAlignment position.
            this.cachedProperties = new CachedParagraphProperties(this.GetOptions().CreateRunProperties(context, scale), (FlowDirection)this.GetAlignment(), (TextAlignment)this.GetFlowDirection(), this.GetIndent(), this.GetLineHeight());
        }
        return this.cachedProperties;
    }

    /// <summary>
    /// Snapshot handed to WPF; its enum and double values are fixed when it is built, and the
    /// parent replaces it rather than changing it.
    /// </summary>
    private sealed class CachedParagraphProperties : TextParagraphProperties {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TextRunProperties runProperties;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly FlowDirection flowDirection;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TextAlignment textAlignment;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double indent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double lineHeight;

        internal CachedParagraphProperties(TextRunProperties runProperties, FlowDirection flowDirection, TextAlignment textAlignment, double indent, double lineHeight) {
            this.runProperties = runProperties;
            this.flowDirection = flowDirection;
            this.textAlignment = textAlignment;
            this.indent = indent;
            this.lineHeight = lineHeight;
        }

        public override TextRunProperties DefaultTextRunProperties {
            get {
                return this.runProperties;
            }
        }

        public override FlowDirection FlowDirection {
            get {
                return this.flowDirection;
            }
        }

        public override TextAlignment TextAlignment {
            get {
                return this.textAlignment;
            }
        }

        public override double Indent {
            get {
                return this.indent;
            }
        }

        public override double LineHeight {
            get {
                return this.lineHeight;
            }
        }

        /// <summary>
        /// Fixed answers: every line is reported as not the first in its paragraph, text wraps, and
        /// no marker properties are supplied.
        /// </summary>
        public override bool FirstLineInParagraph {
            get {
                return false;
            }
        }

        public override TextWrapping TextWrapping {
            get {
                return TextWrapping.Wrap;
            }
        }

        public override TextMarkerProperties? TextMarkerProperties {
            get {
                return null;
            }
        }
    }
}
