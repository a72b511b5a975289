/*
 * Builds the normal appearance stream of a square or circle annotation. It creates a form sized to
 * the annotation's bounds and, when there is a fill or a visible stroke, adds one rectangle or
 * ellipse path and styles it from the properties. Finally it registers that form as the normal
 * appearance. The properties forward to base-class accessors, and the constructor keeps the
 * annotation and passes its dictionary to the base.
 */
namespace GemBox.Pdf.Annotations;

public sealed class PdfSquareCircleAppearance : PdfAppearance
{
    internal PdfSquareCircleAppearance(PdfSquareCircleAnnotation a)
        : base(a.GetDictionary()) => bkty = a;

    public double StrokeWidth { get => bkma(); set => bkmb(value); }

    public PdfBorderStyle StrokeStyle { get => bkmc(); set => bkmd(value); }

    public GemBox.Pdf.Content.PdfLineDashPattern StrokeDashPattern { get => bkme(); set => bkmf(value); }

    public GemBox.Pdf.Content.PdfColor? StrokeColor { get => bklb(); set => bklc(value); }

    /// <summary>
    /// Setting opacity writes through two calls, while reading it uses a single one.
    /// </summary>
    public double Opacity { get => bklh(); set { bkli(value); bklg(value); } }

    public GemBox.Pdf.Content.PdfColor? FillColor { get => bkld(); set => bkle(value); }

    private protected override void BuildNormalAppearance()
    {
        var newForm = new GemBox.Pdf.Content.PdfForm(bqzk, bkkr().Bounds.bpov());
        var content = newForm.Content;
        // Edits to the content must stay between this call and the EndEdit call at the end.
        content.BeginEdit();

        var fillColor = this.FillColor;
        bool hasFill = fillColor.HasValue;
        double strokeWidth = this.StrokeWidth;
        var strokeColor = this.StrokeColor;
        // A stroke counts only when the width is positive and a color is set, so a zero width or a
        // null color draws no outline.
        bool hasStroke = strokeWidth > 0d && strokeColor.HasValue;

        if (hasFill || hasStroke)
        {
            var path = content.Elements.AddPath(null);

            var pathRect = bkob(PdfSquareCircleAnnotation.bkts, true);
            // For a 100-wide rect and a stroke width of 4, the path shrinks by 2 on each side to
            // 96, so the centered stroke's outer edge stays on the original rect.
            if (hasStroke)
            {
                // Inflate it inwards by half of the stroke width, so
                // the stroke will fit inside the rect.
                pathRect.Inflate(-strokeWidth / 2);
            }

            switch (bkkr().AnnotationType)
            {
                case PdfAnnotationType.Square:
                    path.AddRectangle(
                        new GemBox.Pdf.Content.PdfPoint(pathRect.Left, pathRect.Bottom),
                        new GemBox.Pdf.Content.PdfSize(pathRect.Width, pathRect.Height));
                    break;
                case PdfAnnotationType.Circle:
                    // For a rect spanning 10..110 by 20..70, the center is (60, 45) and the radii
                    // are (50, 25).
                    path.AddEllipse(
                        new GemBox.Pdf.Content.PdfPoint((pathRect.Left + pathRect.Right) / 2,
                            (pathRect.Bottom + pathRect.Top) / 2),
                        new GemBox.Pdf.Content.PdfSize(pathRect.Width / 2, pathRect.Height / 2));
                    break;
            }

            double opacity = this.Opacity;

            if (hasFill)
            {
                path.SetVisible(true);
                path.SetStrokeColor(fillColor.GetValueOrDefault());
                path.SetStrokeOpacity(opacity);
            }

            if (hasStroke)
            {
                path.SetStrokeEnabled(true);
                path.SetLineWidth(strokeWidth);
                path.SetFillColor(strokeColor.GetValueOrDefault());

                // Only the Dashed style gets a dash pattern; other styles leave the line solid.
                if (this.StrokeStyle == PdfBorderStyle.Dashed)
                {
                    path.SetDashPattern(this.StrokeDashPattern);
                }

                path.SetMiterLimit(opacity);
            }
        }

        content.EndEdit(false, false);
        // The form is registered even when no path was added, which gives an empty appearance.
        Set(PdfAppearanceTrigger.Normal, PdfAppearanceState.bkoo, newForm);
    }
}
