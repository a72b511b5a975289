/*
 * Manages a stamp annotation's appearance. Icon, color and opacity live in the annotation
 * dictionary, while the date, name and organization text used by dynamic stamps are held only in
 * memory. Setters call OnChanged only when the current icon actually draws the changed value. The
 * entireAppearanceChanged flag records whether the whole stored form must be replaced, rather than
 * only having its dynamic text rewritten. UpdateCore gets the predefined icon form, fills in the
 * text for dynamic stamps, and wraps the form for transparency when the opacity is not 1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Forms;

namespace GemBox.Pdf.Annotations;

internal sealed class PdfStampAppearance : PdfAppearance
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private const string defaultDateFormat = "h:mm tt, MMM dd, yyyy";
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private const string defaultNameAndDateLabelFormat = "By {0} at {1}";

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfStampAnnotation annotation;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DateTimeOffset? date;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IFormatProvider? dateFormatProvider;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? dateFormat;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? name;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? nameAndDateLabelFormat;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? organizationName;

    /// <summary>
    /// Set by the Icon, Color and Opacity setters, and by UpdateCore when nothing is stored yet. It
    /// is cleared once a new form has been stored.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool entireAppearanceChanged;

    internal PdfStampAppearance(PdfStampAnnotation annotation) : base(annotation.Dictionary)
        => this.annotation = annotation;

    public PdfStampIcon Icon
    {
        get => annotation.Name;
        // Changing the icon also rewrites Subject and resizes the bounds through GetSize, which
        // may move left or bottom to center the icon. Switching to None throws unless the current
        // bounds have positive width and height.
        internal set
        {
            if (value != Icon)
            {
                annotation.Name = value;
                annotation.Subject = PdfStampAnnotation.GetSubject(value);

                var bounds = annotation.Bounds;
                var left = bounds.Left;
                var bottom = bounds.Bottom;
                var width = bounds.Width;
                var height = bounds.Height;

                var boundsSize = PdfStampAnnotation.GetSize(ref left, ref bottom, width, height, value);
                annotation.Bounds = PdfRectangle.Create(left, bottom, boundsSize);

                entireAppearanceChanged = true;
                OnChanged();
            }
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfColor? Color
    {
        get => ColorCore;
        set
        {
            if (value != ColorCore)
            {
                entireAppearanceChanged = true;
                ColorCore = value;
            }
        }
    }

    public double Opacity
    {
        get => StrokeOpacityCore;
        // Writes the same value to stroke and fill opacity. A change forces a full rebuild,
        // because a different opacity needs a different transparency wrapper.
        set
        {
            if (value != StrokeOpacityCore)
            {
                entireAppearanceChanged = true;
                StrokeOpacityCore = value;
                FillOpacityCore = value;
            }
        }
    }

    public DateTimeOffset? Date
    {
        get => date;
        set
        {
            if (value != date)
            {
                // Only the four dynamic icons that print a date react here. The value is stored
                // either way, so it is used if the icon changes later.
                switch (Icon)
                {
                    case PdfStampIcon.DynamicRevised:
                    case PdfStampIcon.DynamicReviewed:
                    case PdfStampIcon.DynamicReceived:
                    case PdfStampIcon.DynamicApproved:
                        OnChanged();
                        break;
                }

                date = value;
            }
        }
    }

    public string? DateFormat
    {
        get => dateFormat;
        set
        {
            if (value != dateFormat)
            {
                switch (Icon)
                {
                    case PdfStampIcon.DynamicRevised:
                    case PdfStampIcon.DynamicReviewed:
                    case PdfStampIcon.DynamicReceived:
                    case PdfStampIcon.DynamicApproved:
                        OnChanged();
                        break;
                }

                dateFormat = value;
            }
        }
    }

    public IFormatProvider? DateFormatProvider
    {
        get => dateFormatProvider;
        set
        {
            if (value != dateFormatProvider)
            {
                switch (Icon)
                {
                    case PdfStampIcon.DynamicRevised:
                    case PdfStampIcon.DynamicReviewed:
                    case PdfStampIcon.DynamicReceived:
                    case PdfStampIcon.DynamicApproved:
                        OnChanged();
                        break;
                }

                dateFormatProvider = value;
            }
        }
    }

    public string? Name
    {
        get => name;
        set
        {
            if (value != name)
            {
                // Revised is left out because its text is the date alone, without the name.
                switch (Icon)
                {
                    case PdfStampIcon.DynamicReviewed:
                    case PdfStampIcon.DynamicReceived:
                    case PdfStampIcon.DynamicApproved:
                        OnChanged();
                        break;
                }

                name = value;
            }
        }
    }

    public string? NameAndDateLabelFormat
    {
        get => nameAndDateLabelFormat;
        set
        {
            if (value != nameAndDateLabelFormat)
            {
                switch (Icon)
                {
                    case PdfStampIcon.DynamicReviewed:
                    case PdfStampIcon.DynamicReceived:
                    case PdfStampIcon.DynamicApproved:
                        OnChanged();
                        break;
                }

                nameAndDateLabelFormat = value;
            }
        }
    }

    public string? OrganizationName
    {
        get => organizationName;
        set
        {
            if (value != organizationName)
            {
                // Only the Confidential stamp prints the organization name.
                switch (Icon)
                {
                    case PdfStampIcon.DynamicConfidential:
                        OnChanged();
                        break;
                }

                organizationName = value;
            }
        }
    }

    /// <summary>
    /// With no date set, the current time is used at each render, so separate updates can show
    /// different times. A null provider uses the current culture.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string DateString => (date ?? DateTimeOffset.Now).ToString(dateFormat ?? defaultDateFormat, dateFormatProvider);

    /// <summary>
    /// With the default format and name "QA", the label reads "By QA at " followed by DateString. A
    /// null name leaves an empty slot in the label.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string NameAndDateLabelString => string.Format(
        dateFormatProvider,
        nameAndDateLabelFormat ?? defaultNameAndDateLabelFormat,
        name ?? string.Empty,
        DateString
    );

    private protected override void UpdateCore()
    {
        var icon = Icon;
        var document = Document;
        // With no icon or no document, nothing is drawn and any stored appearance stays as it is.
        if (icon != PdfStampIcon.None && document != null)
        {
            // A pending full change drops the stored forms first. Otherwise, a missing stored form
            // is treated as a full change so that one gets stored below.
            if (entireAppearanceChanged)
                Clear();
            else
                entireAppearanceChanged = Get() == null;

            PdfForm? appearance = null;
            var iconName = PdfAppearanceNames.ToName(icon);
            // Dynamic stamps reuse the stored form so that only its inner text form is rewritten.
            // Single() requires the form's resources to hold exactly one external object.
            if (PdfAppearanceNames.IsDynamicStamp(iconName))
            {
                appearance = Get();
                // Below full opacity the stored appearance is the transparency wrapper, not the
                // stamp form, so the stamp form is created again and wrapped again.
                if (appearance == null || Opacity != 1)
                {
                    entireAppearanceChanged = true;
                    appearance = PdfAppearanceNames.GetAppearance(
                        iconName,
                        document,
                        customColor: null,
                        PdfAppearanceTrigger.Normal,
                        visibleContent: false
                    );
                }
                SetDynamicContent((PdfForm)appearance.Resources.ExternalObjects.Single());
            }
            else
            {
                // Static icons are fetched again every time, but the result is stored only when
                // the flag below is set.
                appearance = PdfAppearanceNames.GetAppearance(
                    iconName,
                    document,
                    customColor: null,
                    PdfAppearanceTrigger.Normal,
                    visibleContent: true
                );
            }

            // Without a full change, the dynamic text was already edited in place in the stored
            // form, so nothing needs to be set.
            if (entireAppearanceChanged)
            {
                var opacity = Opacity;
                if (opacity != 1)
                    appearance = PdfAppearanceNames.ToTransparentAppearance(appearance, opacity);
                    
                Set(appearance);
                entireAppearanceChanged = false;
            }
        }
    }

    /// <summary>
    /// Replaces the form's content with a Tx-marked group, clips it to the bounding box inset by 1
    /// unit on each side, and draws the text scaled to fit. For a box of 100 by 30 at the origin,
    /// the clip is 98 by 28 at (1, 1). Text measuring 196 by 14 then gets scale min(0.5, 2) = 0.5.
    /// </summary>
    private void SetDynamicContent(PdfForm form)
    {
        var content = form.Content;
        content.BeginEdit();
        content.Elements.Clear();

        // Always mark as tx to move appearance into the text area.
        content.Elements.AddMark(PdfContentMarkType.Start).tag = new PdfContentMarkTag(PdfVariableTextAppearance.TxMarkedContentTag);
        var group = content.Elements.AddGroup();
        content.Elements.AddMark(PdfContentMarkType.End);

        var boundingBox = form.BoundingBox;
        double x = boundingBox.Left,
            y = boundingBox.Bottom,
            width = boundingBox.Width,
            height = boundingBox.Height;

        // Boxes 2 units or smaller on either side get no inset and no clip.
        if (width > 2 && height > 2)
        {
            ++x;
            ++y;
            width -= 2;
            height -= 2;

            var path = group.Elements.AddPath();
            path.AddRectangle(x, y, width, height);
            path.ClipIsApplied = true;
        }

        using (var formattedText = CreateDynamicFormattedText())
        {
            if (formattedText != null)
            {
                // A zero text dimension counts as ratio 1, and an empty box leaves the text
                // unscaled. The smaller ratio keeps the whole text inside the box.
                var scaleFactor = width > 0 && height > 0
                    ? Math.Min(
                        formattedText.Width == 0 ? 1 : width / formattedText.Width,
                        formattedText.Height == 0 ? 1 : height / formattedText.Height
                    ) : 1;
                group.DrawText(formattedText, new PdfMatrix(scaleFactor, 0, 0, scaleFactor, x, y));
            }
        }

        content.EndEdit(false);
    }

    /// <summary>
    /// Picks the text color and text for the current icon. It returns null for non-dynamic icons
    /// and for empty text; the caller's using block accepts the null.
    /// </summary>
    private PdfFormattedText? CreateDynamicFormattedText()
    {
        PdfColor color;
        string? text;
        switch (Icon)
        {
            case PdfStampIcon.DynamicRevised:
                color = PdfColor.FromRgb(0.089996, 0.149994, 0.389999);
                text = DateString;
                break;
            case PdfStampIcon.DynamicReviewed:
                color = PdfColor.FromRgb(0.089996, 0.149994, 0.389999);
                text = NameAndDateLabelString;
                break;
            case PdfStampIcon.DynamicReceived:
                color = PdfColor.FromRgb(0.089996, 0.149994, 0.389999);
                text = NameAndDateLabelString;
                break;
            case PdfStampIcon.DynamicApproved:
                color = PdfColor.FromRgb(0.25, 0.410004, 0.110001);
                text = NameAndDateLabelString;
                break;
            case PdfStampIcon.DynamicConfidential:
                color = PdfColor.FromRgb(0.570007, 0.059998, 0.020004);
                text = organizationName ?? string.Empty;
                break;
            default:
                color = default;
                text = null;
                break;
        }

        if (!string.IsNullOrEmpty(text))
        {
            // The text is drawn in bold oblique Helvetica in the icon's color.
            var formattedText = new PdfFormattedText
            {
                FontFace = new PdfFontFace(new PdfFontFamily("Helvetica"), PdfFontStyle.Oblique, PdfFontWeight.Bold, PdfFontStretch.Normal),
                Color = color,
            };
            formattedText.Append(text);

            return formattedText;
        }

        return null;
    }
}
