/*
 * Pairs a pattern with an underlying color value. The component count and each component come from
 * the base color, while GetPattern exposes the pattern. Resolving for another document or copy
 * context rebuilds the wrapper around the resolved pattern and keeps the same base color object.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Fonts;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Shadings;
using GemBox.Pdf.Objects;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
internal sealed class PatternColor : ColorValue4 {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ColorValue4 baseColor;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly GemBox.Pdf.Content.Patterns.PdfPattern pattern;
    internal PatternColor(ColorValue4 baseColor, GemBox.Pdf.Content.Patterns.PdfPattern pattern) {
        this.baseColor = baseColor;
        this.pattern = pattern;
    }
    [SpecialName]
    public override GemBox.Pdf.Content.Patterns.PdfPattern GetPattern() {
        return pattern;
    }
    [SpecialName]
    public override int GetCount() {
        return baseColor.GetCount();
    }
    protected override double GetComponent(int index) {
        return baseColor[index];
    }
    /// <summary>
    /// Returns this instance when the resolved pattern is the same object, so no new wrapper is
    /// made. ResolveForContext below always creates one.
    /// </summary>
    internal override ColorValue4 ResolveForDocument(PdfDocument document) {
        GemBox.Pdf.Content.Patterns.PdfPattern resolved = pattern.ResolveForDocument(document);
        if ((object)resolved != (object)pattern) {
            return new PatternColor(baseColor, resolved);
        }
        return this;
    }
    internal override ColorValue4 ResolveForContext(PdfDocumentCopier copier) {
        return new PatternColor(baseColor, pattern.ResolveForContext(copier));
    }
}
