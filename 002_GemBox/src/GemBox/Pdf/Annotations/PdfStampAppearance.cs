using System;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Forms;

namespace GemBox.Pdf.Annotations
{
    /// <summary>
    /// Specifies the appearance of a rubber stamp annotation.
    /// (<b>PdfStampAppearance</b> inherits from <b>PdfAppearance</b>)
    /// </summary>
    public sealed class PdfStampAppearance : PdfAppearance
    {
        internal PdfStampAppearance(PdfStampAnnotation a)
            : base(a.GetDictionary())
        {
            this.stampAnnotation = a;
        }

        /// <summary>
        /// Gets a value that specifies the meaning of a rubber stamp annotation.
        /// </summary>
        /// <value>
        /// A value that specifies the meaning of a rubber stamp annotation.
        /// </value>
        public PdfStampIcon Icon
        {
            get
            {
                return this.stampAnnotation.GetIcon();
            }
        }

        internal void SetIcon(PdfStampIcon value)
        {
            // Returns early on the same icon, so the subject, bounds and regeneration flag stay
            // unchanged.
            if (value == this.Icon) return;

            // Set Icon.
            this.stampAnnotation.SetIcon(value);

            // Update Subject.
            this.stampAnnotation.Subject = PdfStampAnnotation.GetIconDisplayName(value);

            // Update Bounds.
            var bounds = this.stampAnnotation.Bounds;
            double left = bounds.Left, bottom = bounds.Bottom, width = bounds.Width, height = bounds.Height;
            // Left and bottom are passed by reference so the icon sizing can move the origin as
            // well as resize the bounds.
            var imageSize = PdfStampAnnotation.CalculateIconSize(ref left, ref bottom, width, height, value);
            this.stampAnnotation.Bounds = PdfRectangle.Create(left, bottom, imageSize);

            // Recreate appearance form.
            this.needsRegeneration = true;
            this.SetFormDirty();
        }

        internal PdfColor? GetColor()
        {
            return this.GetColorCore();
        }

        internal void SetColor(PdfColor? value)
        {
            var colorNew = value;
            var colorOld = this.GetColorCore();
            if (colorNew != colorOld)
            {
                this.needsRegeneration = true;
                this.SetColorCore(value);
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the opacity at which the stamp appearance is painted.
        /// </summary>
        /// <value>
        /// A value that specifies the opacity at which the stamp appearance is painted.
        /// </value>
        public double Opacity
        {
            get
            {
                return this.GetOpacity();
            }
            set
            {
                if (value != this.GetOpacity())
                {
                    this.needsRegeneration = true;
                    this.SetOpacity(value);
                    this.OnOpacityChanged(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies a date which is used in a dynamic rubber stamp annotation.
        /// </summary>
        /// <value>
        /// A value that specifies a date which is used in a dynamic rubber stamp annotation. The default value is <b>null</b>.
        /// </value>
        public DateTimeOffset? Date
        {
            get
            {
                return this.date;
            }

            set
            {
                var old = this.date;
                var @new = value;
                if (old != @new)
                {
                    switch (this.Icon)
                    {
                        case PdfStampIcon.DynamicRevised:
                        case PdfStampIcon.DynamicReviewed:
                        case PdfStampIcon.DynamicReceived:
                        case PdfStampIcon.DynamicApproved:
                            this.SetFormDirty();
                            break;
                    }

                    this.date = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the format of a value specified by the <see cref="Date"/> property which is used in a dynamic rubber stamp annotation.
        /// </summary>
        /// <value>
        /// A value that specifies the format of a value specified by the <see cref="Date"/> property which is used in a dynamic rubber stamp annotation. The default value is <b>null</b>.
        /// </value>
        public string DateFormat
        {
            get
            {
                return this.dateFormat;
            }

            set
            {
                if (this.dateFormat != value)
                {
                    switch (this.Icon)
                    {
                        case PdfStampIcon.DynamicRevised:
                        case PdfStampIcon.DynamicReviewed:
                        case PdfStampIcon.DynamicReceived:
                        case PdfStampIcon.DynamicApproved:
                            this.SetFormDirty();
                            break;
                    }

                    this.dateFormat = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the format provider of a value specified by the <see cref="Date"/> property which is used in a dynamic rubber stamp annotation.
        /// </summary>
        /// <value>
        /// A value that specifies the format provider of a value specified by the <see cref="Date"/> property which is used in a dynamic rubber stamp annotation. The default value is <b>null</b>.
        /// </value>
        public IFormatProvider DateFormatProvider
        {
            get
            {
                return this.dateFormatProvider;
            }

            set
            {
                if (this.dateFormatProvider != value)
                {
                    switch (this.Icon)
                    {
                        case PdfStampIcon.DynamicRevised:
                        case PdfStampIcon.DynamicReviewed:
                        case PdfStampIcon.DynamicReceived:
                        case PdfStampIcon.DynamicApproved:
                            this.SetFormDirty();
                            break;
                    }

                    this.dateFormatProvider = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the name of a signatory which is used in a dynamic rubber stamp annotation.
        /// </summary>
        /// <value>
        /// A value that specifies the name of a signatory which is used in a dynamic rubber stamp annotation. The default value is <b>null</b>.
        /// </value>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (this.name != value)
                {
                    switch (this.Icon)
                    {
                        // DynamicRevised is left out here because its text is the date alone and
                        // never shows the name.
                        case PdfStampIcon.DynamicReviewed:
                        case PdfStampIcon.DynamicReceived:
                        case PdfStampIcon.DynamicApproved:
                            this.SetFormDirty();
                            break;
                    }

                    this.name = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the format of a zero, one or two indexed string which is used in a dynamic rubber stamp annotation to combine the string specified by the <see cref="Name"/> property at index 0 and a string which corresponds to a date specified by the <see cref="Date"/> property at index 1 into a single label string.
        /// </summary>
        /// <value>
        /// A value that specifies the format of a zero, one or two indexed string which is used in a dynamic rubber stamp annotation to combine the string specified by the <see cref="Name"/> property at index 0 and a string which corresponds to a date specified by the <see cref="Date"/> property at index 1 into a single label string. The default value is <b>null</b>.
        /// </value>
        public string NameAndDateLabelFormat
        {
            get
            {
                return this.nameAndDateLabelFormat;
            }

            set
            {
                if (this.nameAndDateLabelFormat != value)
                {
                    switch (this.Icon)
                    {
                        // Only the icons that render the name and date label are marked dirty when
                        // the label format changes.
                        case PdfStampIcon.DynamicReviewed:
                        case PdfStampIcon.DynamicReceived:
                        case PdfStampIcon.DynamicApproved:
                            this.SetFormDirty();
                            break;
                    }

                    this.nameAndDateLabelFormat = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the name of an organization which is used in a dynamic confidential rubber stamp annotation.
        /// </summary>
        /// <value>
        /// A value that specifies the name of an organization which is used in a dynamic confidential rubber stamp annotation. The default value is <b>null</b>.
        /// </value>
        public string OrganizationName
        {
            get
            {
                return this.organizationName;
            }

            set
            {
                if (this.organizationName != value)
                {
                    if (this.Icon == PdfStampIcon.DynamicConfidential)
                        this.SetFormDirty();

                    this.organizationName = value;
                }
            }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DateString
        {
            get
            {
                // A null Date means the current time is used at every rebuild, and a null
                // DateFormat falls back to the short date pattern "d".
                return (this.date ?? DateTimeOffset.Now).ToString(this.dateFormat ?? "d", this.dateFormatProvider);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string NameAndDateLabel
        {
            get
            {
                // Index 0 is the signer name (empty when null) and index 1 is the date string, so
                // the default "{0} {1}" gives for example "Jane 3/4/2024" with an en-US provider.
                return string.Format(this.dateFormatProvider, this.nameAndDateLabelFormat ?? "{0} {1}", this.name ?? string.Empty, this.DateString);
            }
        }


        private protected override void BuildAppearance()
        {
            var icon = this.Icon;
            PdfDocument document;

            if (icon != PdfStampIcon.Custom && (document = this.pdfDocument) != null)
            {
                if (this.needsRegeneration)
                {
                    // A pending regeneration discards the existing form before rebuilding;
                    // otherwise regeneration is still needed when no form is stored yet.
                    this.Dispose();
                }
                else
                {
                    this.needsRegeneration = this.Get() == null;
                }

                PdfForm form = null;
                var imageKind = AppearanceBuilder.GetStampImageKind(icon);

                // Only image kinds backed by a form get the dynamic text redrawn, and that form is
                // expected to hold exactly one external object, because Single throws otherwise.
                if (AppearanceBuilder.IsStampImageFormOrNull(imageKind))
                {
                    form = this.Get();
                    // Below full opacity the stored form is the opacity group wrapper, not the stamp
                    // form, so the stamp form is created again and wrapped again.
                    if (form == null || this.Opacity != 1)
                    {
                        form = AppearanceBuilder.CreateStampForm(imageKind, document, null, PdfAppearanceTrigger.Normal, false);
                        this.needsRegeneration = true;
                    }

                    this.UpdateDynamicStampAppearance((PdfForm)form.Resources.GetExternalObjects().Single<PdfExternalObject>());
                }
                else
                {
                    // All other kinds get a freshly created form on every build.
                    form = AppearanceBuilder.CreateStampForm(imageKind, document, null, PdfAppearanceTrigger.Normal, true);
                }

                // The opacity group wrapping and Set happen only when regeneration was requested
                // or no form existed, so a reused form keeps its earlier wrapping.
                if (this.needsRegeneration)
                {
                    var opacity = this.Opacity;
                    // Full opacity skips the group form, so an opaque stamp adds no extra nesting.
                    if (opacity != 1)
                    {
                        form = AppearanceBuilder.CreateGroupForm(form, opacity, null, null);
                    }

                    this.Set(form);
                    this.needsRegeneration = false;
                }
            }
        }


        /// <summary>
        /// Rewrites the inner form's content as a marked artifact group that holds an optional
        /// inset rectangle and the scaled stamp text.
        /// </summary>
        private void UpdateDynamicStampAppearance(PdfForm form)
        {
            var content = form.Content;
            content.BeginEdit();
            content.Elements.Clear();
            PdfContentGroup group;
            const PdfContentMarkType start = PdfContentMarkType.Start;
            // The start and end mark tags surround the group, so everything drawn into the group
            // lands inside the artifact marking.
            content.Elements.AddMarkTag(start).Tag = new PdfContentMarkTag(PdfVariableTextAppearance.ArtifactPropertyListTag);
            group = content.Elements.AddGroup();
            const PdfContentMarkType end = PdfContentMarkType.End;
            content.Elements.AddMarkTag(end);

            double x, y, cx, cy;
            var bb = form.BoundingBox;
            x = bb.Left;
            y = bb.Bottom;
            cx = bb.Width;
            cy = bb.Height;
            // The 1-unit inset on each side needs more than 2 units of width and height; a 100 by
            // 40 box becomes 98 by 38 at (left+1, bottom+1). Smaller boxes keep their full size.
            if (cx > 2 && cy > 2)
            {
                x += 1;
                y += 1;
                cx -= 2;
                cy -= 2;

                @group.Elements.AddPath(null).AddRectangle(x, y, cx, cy).SetTextFlagEnabled(true);
            }

            using (var formattedText = this.CreateDynamicStampFormattedText())
            {
                if (formattedText != null)
                {
                    // Scales uniformly to fit the tighter dimension; for example a 98 by 38 box
                    // with 196 by 19 text gives min(0.5, 2) = 0.5. A zero text dimension or a
                    // non-positive box uses a scale of 1.
                    var scale = cx > 0 && cy > 0 ? Math.Min(formattedText.Width != 0 ? cx / formattedText.Width : 1, formattedText.Height != 0 ? cy / formattedText.Height : 1) : 1;
                    @group.DrawText(formattedText, new PdfMatrix(scale, 0, 0, scale, x, y));
                }
            }

            content.EndEdit(false, false);
        }

        /// <summary>
        /// Returns null when the icon has no dynamic text or the resolved text is empty, so the
        /// caller then draws no text.
        /// </summary>
        private PdfFormattedText CreateDynamicStampFormattedText()
        {
            var icon = this.Icon;
            var color = default(PdfColor);
            string text;
            switch (icon)
            {
                case PdfStampIcon.DynamicRevised:
                    color = PdfColor.FromRgb(0.089996, 0.149994, 0.389999);
                    text = this.DateString;
                    break;
                case PdfStampIcon.DynamicReviewed:
                    color = PdfColor.FromRgb(0.089996, 0.149994, 0.389999);
                    text = this.NameAndDateLabel;
                    break;
                case PdfStampIcon.DynamicReceived:
                    color = PdfColor.FromRgb(0.089996, 0.149994, 0.389999);
                    text = this.NameAndDateLabel;
                    break;
                case PdfStampIcon.DynamicApproved:
                    color = PdfColor.FromRgb(0.25, 0.410004, 0.110001);
                    text = this.NameAndDateLabel;
                    break;
                case PdfStampIcon.DynamicConfidential:
                    color = PdfColor.FromRgb(0.570007, 0.059998, 0.020004);
                    text = this.organizationName ?? string.Empty;
                    break;
                default:
                    text = null;
                    break;
            }

            if (!string.IsNullOrEmpty(text))
            {
                var formattedText = new PdfFormattedText
                {
                    FontFace = new PdfFontFace(new PdfFontFamily("Verdana"), PdfFontStyle.Oblique, PdfFontWeight.Bold, PdfFontStretch.Normal),
                    Color = color
                };
                formattedText.Append(text);
                return formattedText;
            }

            return null;
        }


        private readonly PdfStampAnnotation stampAnnotation;
        private DateTimeOffset? date;
        private IFormatProvider dateFormatProvider;
        private string dateFormat;
        private string name;
        private string nameAndDateLabelFormat;
        private string organizationName;
        private bool needsRegeneration;
    }
}
