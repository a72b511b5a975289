/*
 * Builds the normal appearance form for square and circle annotations from stroke and fill
 * settings. The public properties pass straight through to the base class's Core accessors, which
 * read and write the annotation dictionary. UpdateCore reads those values back, draws one
 * rectangle or ellipse path into a new form the size of the annotation bounds, and stores that
 * form as the normal appearance.
 */
using GemBox.Pdf.Content;

namespace GemBox.Pdf.Annotations;

internal sealed class PdfSquareCircleAppearance : PdfAppearance
{
    private readonly PdfSquareCircleAnnotation annotation;

    internal PdfSquareCircleAppearance(PdfSquareCircleAnnotation annotation) : base(annotation.Dictionary)
        => this.annotation = annotation;

    public double StrokeWidth { get => BorderWidthCore; set => BorderWidthCore = value; }

    public PdfBorderStyle StrokeStyle { get => BorderStyleCore; set => BorderStyleCore = value; }

    public PdfLineDashPattern StrokeDashPattern { get => BorderDashPatternCore; set => BorderDashPatternCore = value; }

    public PdfColor? StrokeColor { get => ColorCore; set => ColorCore = value; }

    /// <summary>
    /// The getter reads only the stroke opacity, but the setter writes the same value to stroke and
    /// fill, so both parts of the shape are drawn with one opacity.
    /// </summary>
    public double Opacity
    {
        get => StrokeOpacityCore;
        set
        {
            StrokeOpacityCore = value;
            FillOpacityCore = value;
        }
    }

    public PdfColor? FillColor { get => InteriorColorCore; set => InteriorColorCore = value; }

    private protected override void UpdateCore()
    {
        // A new form is built on every update, so nothing from the previously stored appearance
        // carries over.
        var appearance = new PdfForm(Document, Annotation.Bounds.Size);
        var content = appearance.Content;
        content.BeginEdit();

        var fillIsApplied = FillColor != null;
        // An outline needs both a positive width and a color; a color with width 0 draws no
        // outline.
        var strokeIsApplied = StrokeWidth > 0 && StrokeColor != null;
        // When there is neither fill nor outline, the form stays empty but is still stored below.
        if (fillIsApplied || strokeIsApplied)
        {
            var path = content.Elements.AddPath();
            var bounds = GetContentBounds(PdfSquareCircleAnnotation.RDEntryInfo, true);
            // Shrinking by half the line width keeps the whole stroke inside the box: with width
            // 4, Inflate(-2) pulls each side in by 2.
            if (strokeIsApplied)
                bounds.Inflate(-StrokeWidth / 2);

            // Any other annotation type adds no segment, so the path stays empty.
            switch (Annotation.AnnotationType)
            {
                case PdfAnnotationType.Square:
                    path.AddRectangle(new(bounds.Left, bounds.Bottom), new(bounds.Width, bounds.Height));
                    break;
                case PdfAnnotationType.Circle:
                    // The ellipse is centered in the box with half its size as radii: a 96 by 46
                    // box at the origin gives center (48, 23) and radii (48, 23).
                    path.AddEllipse(new((bounds.Left + bounds.Right) / 2, (bounds.Bottom + bounds.Top) / 2), new(bounds.Width / 2, bounds.Height / 2));
                    break;
            }

            var opacity = Opacity;

            if (fillIsApplied)
            {
                path.FillIsApplied = true;
                path.FillColor = FillColor!.Value;
                path.FillOpacity = opacity;
            }

            if (strokeIsApplied)
            {
                path.StrokeIsApplied = true;
                path.StrokeWidth = StrokeWidth;
                path.StrokeColor = StrokeColor!.Value;
                // The dash pattern is used only for the Dashed style; any other style draws a
                // solid line.
                if (StrokeStyle == PdfBorderStyle.Dashed)
                    path.StrokeDashPattern = StrokeDashPattern;
                path.StrokeOpacity = opacity;
            }
        }

        content.EndEdit(false);

        // The form is stored under the normal trigger with the empty state, so it replaces the
        // previous normal appearance.
        Set(PdfAppearanceTrigger.Normal, PdfAppearanceState.Empty, appearance);
    }
}
