/*
 * Wraps an AcroFormField as a square or circle annotation and renders its normal appearance. Its
 * public getters and setters map onto the base class border and color properties, and SetOpacity
 * writes one value to both fill and stroke opacity. Paint builds a form XObject and draws a single
 * path whose shape depends on the page's annotation kind. It fills the path with the interior
 * color, strokes it with the GetColor value, and stores the form as the normal appearance.
 */
using System;

internal sealed partial class ShapeAnnotation : AnnotationBase2
{
    internal ShapeAnnotation(AcroFormField field) : base(field.GetSourceOwner())
    {
        uvz = field;
    }

    public double GetLineWidth()
    {
        return this.GetBorderThickness();
    }

    public void SetLineWidth(double value)
    {
        this.SetBorderThickness(value);
    }

    public BorderDashStyle GetDashStyle()
    {
        return this.GetBorderDashStyle();
    }

    public void SetDashStyle(BorderDashStyle value)
    {
        this.SetBorderDashStyle(value);
    }

    public Weights GetDashPattern()
    {
        return this.GetBorderCap();
    }

    public void SetDashPattern(Weights value)
    {
        this.SetBorderCap(value);
    }

    public Nullable<ColorValue4> GetFillColor2()
    {
        return this.GetColor();
    }

    public void SetFillColor(Nullable<ColorValue4> value)
    {
        this.SetColor(value);
    }

    public double GetOpacity()
    {
        return this.bezw();
    }

    public void SetOpacity(double value)
    {
        this.SetFillOpacity(value);
        this.SetStrokeOpacity(value);
    }

    public Nullable<ColorValue4> GetStrokeColor()
    {
        return this.GetInteriorColor();
    }

    public void SetStrokeColor(Nullable<ColorValue4> value)
    {
        this.SetInteriorColor(value);
    }

    /// <summary>
    /// When neither color applies nothing is drawn, but the empty form is still stored as the
    /// appearance.
    /// </summary>
    private protected override void Paint()
    {
        FormXObject form = new FormXObject(this.PageContext, this.GetPage().ccym().aiar());
        ContentStream2 content = form.Annotations;

        content.bttg();
        // The interior color, read through GetStrokeColor, decides whether the shape is filled;
        // the GetColor value, read through GetFillColor2, together with a line width above zero
        // decides whether it is stroked.
        bool hasFill = this.GetStrokeColor() != null;
        double lineWidth = this.GetLineWidth();
        bool hasStroke = this.GetFillColor2() != null && lineWidth > 0;
        if (hasFill || hasStroke)
        {
            ShapePath path = content.csks().cpxl(null);

            DoubleRect bounds = this.bfcw(AcroFormField.defaultDefinition, true);
            // When stroking, bfmh is called with minus half the line width, for example -1 for a
            // width of 2.
            if (hasStroke)
                bounds.bfmh(-lineWidth / 2);

            AnnotationFlagKind kind = this.GetPage().__n9cedaf476ab082294e24ed55();
            // Kinds other than Square and Circle add no geometry to the path.
            switch (kind)
            {
                case AnnotationFlagKind.Square:
                    path.AddRectangle(new Point2D(bounds.GetLeft(), bounds.GetTop()), new PageDimensions(bounds.GetWidth(), bounds.GetHeight()));
                    break;
                case AnnotationFlagKind.Circle:
                    // The center is the box midpoint and the radii are half its size: a box from 0
                    // to 100 across and 0 to 50 down gives center (50, 25) and radii 50 and 25.
                    path.AddEllipse(new Point2D((bounds.GetLeft() + bounds.GetRight()) / 2, (bounds.GetTop() + bounds.GetBottom()) / 2), new PageDimensions(bounds.GetWidth() / 2, bounds.GetHeight() / 2));
                    break;
            }

            // The same opacity value is used for both fill and stroke.
            double opacity = this.GetOpacity();
            if (hasFill)
            {
                path.SetFilled(true);
                path.__nf100a2ae282dbca22ff81fea(this.GetStrokeColor().GetValueOrDefault());
                path.__n4198783e723b10acbc59ecb4(opacity);
            }
            if (hasStroke)
            {
                path.SetStroked(true);
                path.__nba4a50b4b3fca90f2e700d09(lineWidth);
                path.__n272f545a7aa5cb2dff4f8e7f(this.GetFillColor2().GetValueOrDefault());
                // A dash pattern is set only for the Dashed style; with other styles none is set.
                if (this.GetDashStyle() == BorderDashStyle.Dashed)
                    path.__ncb1b03e7b99a7714edc94ed7(this.GetDashPattern());
                path.__nc257badc2d22471ad893fbb1(opacity);
            }
        }

        content.btth(false, false);

        this.SetAppearance(AppearanceState.Normal, Appearance.aaax, form);
    }
}
