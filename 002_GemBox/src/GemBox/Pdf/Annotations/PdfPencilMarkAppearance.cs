using System;
using System.Collections.Generic;
using System.Numerics;
using GemBox.Pdf.Content;

namespace GemBox.Pdf.Annotations
{
    /// <summary>
    /// Represents an appearance of a pencil-mark annotation.
    /// </summary>
    public sealed partial class PdfPencilMarkAppearance : PdfAppearance
    {
        /// <summary>
        /// Gets or sets the thickness, in points, of the stroking path.
        /// <para>The default value is 1 point. To ensure correct positioning of a line, it's recommended to specify a value that is an even number of points.</para>
        /// </summary>
        /// <exception cref="ArgumentException">The specified value isn't greater than zero.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The specified value is less than zero.</exception>
        public double Thickness
        {
            get
            {
                return this.GetThickness();
            }
            set
            {
                this.SetThickness(value);
                // The cached device stroke path depends on the thickness, so it is dropped here.
                this.deviceStrokePath = null;
            }
        }
        
        /// <summary>
        /// Gets or sets the stroking color.
        /// The default value is the <c>black</c> color.
        /// </summary>
        public PdfColor? Color
        {
            get
            {
                return this.GetStrokingColor();
            }
            set
            {
                this.SetStrokingColor(value);
            }
        }

        /// <summary>
        /// Gets or sets the stroking opacity.
        /// A opacity of 0 corresponds to fully transparent, an opacity of 1 represents fully opaque.
        /// The default value is 1.0.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The specified value is less than 0 or greater than 1.</exception>
        public double Opacity
        {
            get
            {
                return this.GetStrokeAlpha();
            }
            set
            {
                this.SetStrokeAlpha(value);
                // The opacity is applied both to the stroke and to the appearance as a whole.
                this.SetAppearanceAlpha(value);
            }
        }

        private protected override void BuildAppearance()
        {
            var needsRecalculateBounds = false;

            var currThickness = this.Thickness;
            // NaN marks the first build, which always computes the bounds.
            if (double.IsNaN(lastThickness) || lastThickness != currThickness)
            {
                needsRecalculateBounds = true;
                lastThickness = currThickness;
            }
            
            // Returns true when the subpath arrays were rewritten, so the geometry may have
            // changed.
            if (owner.UpdateAppearance(false))
                needsRecalculateBounds = true;

            var subpaths = owner.Subpaths;
            PathGeometry4 strokePath = null;
            List<PdfSubpath> flattenedSubpaths;
            if (subpaths.Count == 0)
            {
                // With no subpaths there is nothing to draw or measure, and the existing bounds
                // are kept.
                needsRecalculateBounds = false;
                flattenedSubpaths = null;
            }
            else
            {
                var transform = Matrix3x2.Identity;
                // With a Subpaths entry the path is used as it is, and it is built only when the
                // bounds need it. Without one, the outline is inflated by half the thickness. For
                // example, thickness 4 inflates by 2 on each axis, and a non-positive thickness is
                // treated as 1, giving 0.5.
                if (owner.HasSubpathsEntry())
                {
                    if (needsRecalculateBounds)
                        strokePath = subpaths.BuildPath(in transform, false);

                    flattenedSubpaths = subpaths.CloneSubpaths();
                }
                else
                {
                    var infaltAmount = (float)(currThickness > 0 ? currThickness : 1) / 2;
                    strokePath = subpaths.BuildPath(in transform, false).NormalizeAndInflate(true, infaltAmount, infaltAmount);
                    flattenedSubpaths = PdfConversionExtensions.ToSubpaths(strokePath);
                }
            }

            if (needsRecalculateBounds)
            {
                BeginInit();
                var stroke = new Stroke(PresetColors.Black, currThickness > 0 ? currThickness : 1, StrokeCap.Round, StrokeJoin.Miter, 10, default(DashPattern));
                // The bounds include the stroke width with round caps, flattened at a tolerance of
                // 0.25.
                var bounds = strokePath.GetDeviceBounds(in stroke, true, 0.25);
                owner.SetBounds(bounds.GetLeft(), bounds.GetBottom(), bounds.GetRight(), bounds.GetTop());
                EndInit(false);
            }

            // Create an appearance stream
            var pdfBounds = owner.Bounds;
            // The form's box is in page coordinates, and the translation moves its lower-left
            // corner to the origin. For example, bounds starting at (100, 200) give a translation
            // of (-100, -200).
            var form = new PdfForm(ownerDocument, pdfBounds.Clone())
            {
                // Set form position to origin offset.
                Transform = PdfMatrix.CreateTranslation(-pdfBounds.Left, -pdfBounds.Bottom)
            };

            if (flattenedSubpaths != null)
            {
                var content = form.Content;

                content.BeginEdit();
                
                var pathContent = content.Elements.AddPath(flattenedSubpaths, TextAppearance.Default, PathPaintMode.Stroke, PdfFillRule.NonzeroWindingNumber, PdfFillRule.NonzeroWindingNumber);
                pathContent.SetLineWidth(currThickness);
                var color = Color;
                pathContent.SetFillColor(color ?? PdfColors.Black);
                pathContent.SetMiterLimit(Opacity);
                pathContent.SetLineCap(PdfLineCap.Round);

                content.EndEdit(false, false);
            }

            this.Set(PdfAppearanceTrigger.Normal, PdfAppearanceState.NormalState, form);
        }
    }
}
