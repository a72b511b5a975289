/*
 * Manages a sticky note's appearance. The icon is stored in the annotation's Name entry, and
 * changing it resizes the bounds to the icon's predefined size. UpdateCore rebuilds the normal
 * form and, when one exists, a rollover form from the predefined icon, tinted with Color (white by
 * default). Both forms are wrapped for transparency when the opacity is not 1.
 */
using System.Diagnostics;
using GemBox.Pdf.Content;

namespace GemBox.Pdf.Annotations;

internal sealed class PdfStickyNoteAppearance : PdfAppearance
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfStickyNoteAnnotation annotation;

    internal PdfStickyNoteAppearance(PdfStickyNoteAnnotation annotation) : base(annotation.Dictionary)
        => this.annotation = annotation;

    public PdfStickyNoteIcon Icon
    {
        get => annotation.Name;
        set
        {
            if (value != Icon)
            {
                annotation.Name = value;

                var bounds = annotation.Bounds;
                var boundsSize = PdfAppearanceNames.GetSize(PdfAppearanceNames.ToName(value));
                // The top-left corner is kept fixed: with top 700 and icon height 20, the new
                // bottom is 680.
                annotation.Bounds = PdfRectangle.Create(bounds.Left, bounds.Top - boundsSize.Height, boundsSize);
                                
                OnChanged();
            }
        }
    }

    public PdfColor? Color { get => ColorCore; set => ColorCore = value; }

    /// <summary>
    /// The getter reads only the stroke opacity, but the setter writes the same value to stroke and
    /// fill.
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

    private protected override void UpdateCore()
    {
        var icon = Icon;
        var document = Document;
        // With no icon or no document, no forms are built and any stored appearance stays as it
        // is.
        if (icon != PdfStickyNoteIcon.None && document != null)
        {
            // Clearing first removes the previous rollover form, so an icon without one does not
            // keep the old icon's rollover.
            Clear();

            var iconName = PdfAppearanceNames.ToName(icon);
            var appearanceColor = Color ?? PdfColors.White;
            var appearance = PdfAppearanceNames.GetAppearance(
                iconName,
                document,
                customColor: appearanceColor,
                PdfAppearanceTrigger.Normal,
                visibleContent: true
            );

            var opacity = Opacity;
            if (opacity != 1)
                appearance = PdfAppearanceNames.ToTransparentAppearance(appearance, opacity);
            Set(appearance);

            appearance = PdfAppearanceNames.GetAppearance(
                iconName,
                document,
                customColor: appearanceColor,
                PdfAppearanceTrigger.Rollover,
                visibleContent: true
            );

            // The rollover lookup can return null for icons that have no rollover form.
            if (appearance != null)
            {
                if (opacity != 1)
                    appearance = PdfAppearanceNames.ToTransparentAppearance(appearance, opacity);
                Set(PdfAppearanceTrigger.Rollover, default, appearance);
            }
        }
    }
}
