/*
 * Builds the painted appearance of highlight, underline, squiggly and strike-out annotations from
 * the owning annotation's quads, color and opacity. Color and opacity are stored through
 * base-class helpers, and IsUnderlineSquiggly switches the annotation between the underline and
 * squiggly subtypes. BuildAppearance first reconciles the bounds with the quads and drops the
 * previous form. If a color is set, it creates a form whose origin is the lower-left corner of the
 * bounds and hands it to one drawing routine chosen by subtype. Highlight fills the quads and
 * wraps them in a group form. Underline and strike-out draw one straight line per quad, and
 * squiggly draws one zigzag per quad.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using static System.Math;

namespace GemBox.Pdf.Annotations
{
    /// <summary>
    /// Specifies the appearance of a text markup annotation.
    /// (<b>PdfTextMarkupAppearance</b> inherits from <b>PdfAppearance</b>)
    /// </summary>
    public sealed class PdfTextMarkupAppearance : PdfAppearance
    {
        /// <summary>
        /// Shares the annotation dictionary with the base class and keeps the annotation, which
        /// supplies subtype, quads, bounds and document.
        /// </summary>
        internal PdfTextMarkupAppearance(PdfTextMarkupAnnotation a)
            : base(a.GetDictionary())
        {
            this.annotation = a;
        }

        /// <summary>
        /// Gets or sets a value that specifies the color that is used in a text highlight, underline, squiggly or strikeout annotation.
        /// </summary>
        /// <value>
        /// A value that specifies the color that is used in a text highlight, underline, squiggly or strikeout annotation. When it is <b>null</b>, no appearance is painted.
        /// </value>
        public PdfColor? Color
        {
            get
            {
                return this.GetColorCore();
            }
            set
            {
                this.SetColorCore(value);
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the opacity at which the annotation appearance is painted.
        /// </summary>
        /// <value>
        /// A value that specifies the opacity at which the annotation appearance is painted.
        /// </value>
        public double Opacity
        {
            get
            {
                return this.GetOpacity();
            }
            set
            {
                // There is no equality check, so every assignment stores the value and raises the
                // opacity notification, even when the value is unchanged.
                this.SetOpacity(value);
                this.OnOpacityChanged(value);
            }
        }

        /// <summary>
        /// Gets or sets a value that determines if an annotation appearance paints a squiggly line under the text instead of a straight one.
        /// </summary>
        /// <value>
        /// A value that determines if an annotation appearance paints a squiggly line under the text instead of a straight one. If it is an underline annotation, the value is <b>false</b>, if it a squiggly one, the value is <b>true</b>; otherwise, the value is <b>null</b>.
        /// </value>
        public bool? IsUnderlineSquiggly
        {
            get
            {
                // Highlight and strike-out annotations have no underline style, so they fall
                // through to null.
                switch (this.annotation.AnnotationType)
                {
                    case PdfAnnotationType.Underline:
                        return false;
                    case PdfAnnotationType.Squiggly:
                        return true;
                }

                return null;
            }
            set
            {
                // This only toggles between the underline and squiggly subtypes. Assigning the
                // current value or null is a no-op for those subtypes, while any non-null value on
                // other subtypes throws.
                switch (this.annotation.AnnotationType)
                {
                    case PdfAnnotationType.Underline:
                        if (value == true)
                        {
                            this.annotation.SetAnnotationType(PdfAnnotationType.Squiggly);
                            // Underline is the only intent that IsIntentSupported accepts for both
                            // subtypes, so the intent is re-applied after the subtype changes.
                            this.annotation.Intent = PdfMarkupAnnotationIntent.Underline;
                            this.SetFormDirty();
                        }
                        return;
                    case PdfAnnotationType.Squiggly:
                        if (value == false)
                        {
                            this.annotation.SetAnnotationType(PdfAnnotationType.Underline);
                            this.annotation.Intent = PdfMarkupAnnotationIntent.Underline;
                            this.SetFormDirty();
                        }
                        return;
                    default:
                        if (value != null)
                        {
                            throw new ArgumentException(PdfFormatter.FormatToken(Errors.ValueMustBeApplicableToAnnotation));
                        }
                        return;
                }
            }
        }


        private protected override void BuildAppearance()
        {
            this.BeginInit();

            // Set Bounds.
            if (this.annotation.Quads.Count > 0)
            {
                this.annotation.Bounds = (PdfRectangle)this.annotation.GetQuadsBounds();
            }
            else
            {
                this.annotation.Quads.Add(new PdfQuad((PdfRect)this.annotation.Bounds));
            }

            this.DisposeNSet(false);

            var color = this.Color;
            // The old form is already dropped at this point, so a null color leaves the annotation
            // without a painted appearance.
            if (color == null) return;

            var bounds = this.annotation.Bounds;

            // The translation moves the bounds to the origin. For example, bounds from (100,200)
            // to (300,220) give a translation of (-100,-200), so the quads, which are in page
            // space, land inside a box from (0,0) to (200,20).
            var form = new PdfForm(this.annotation.pdfDocument, this.annotation.Bounds.Clone())
            {
                // Set Transform to translate by negative Left and Bottom.
                Transform = PdfMatrix.CreateTranslation(-bounds.Left, -bounds.Bottom)
            };

            // The ratios are fractions of the quad height measured from the bottom edge. The
            // underline sits at 0.142857 of the height and the strike-out at 0.428571, both with a
            // line width of 0.0625 of the height. The squiggly uses a step of 0.1526 and a width
            // of 0.0207 of the height.
            switch (this.annotation.AnnotationType)
            {
                case PdfAnnotationType.Highlight:
                    form = CreateHighlightFormCore(form, this.annotation.Quads, color.GetValueOrDefault(), this.Opacity);
                    break;
                case PdfAnnotationType.Underline:
                    form = CreateUnderlineFormCore(form, this.annotation.Quads, color.GetValueOrDefault(), this.Opacity, 0.142857, 0.0625);
                    break;
                case PdfAnnotationType.Squiggly:
                    form = CreateSquigglyFormCore(form, this.annotation.Quads, color.GetValueOrDefault(), this.Opacity, 0.142857, 0.1526, 0.0207);
                    break;
                case PdfAnnotationType.StrikeOut:
                    form = CreateUnderlineFormCore(form, this.annotation.Quads, color.GetValueOrDefault(), this.Opacity, 0.428571, 0.0625);
                    break;
                default:
                    throw new NotSupportedException();
            }

            this.Set(form);
        }

        private static PdfForm CreateHighlightFormCore(PdfForm form, IList<PdfQuad> quads, PdfColor color, double opacity)
        {
            var content = form.Content;

            content.BeginEdit();
            content.CreateStrokedPath(quads, PathPaintMode.Fill).SetFillColor(color);
            content.EndEdit(false, false);

            // An opacity of exactly 1 is passed as null, so a fully opaque highlight gets no
            // opacity setting.
            return AppearanceBuilder.CreateGroupForm(form, opacity != 1 ? (double?)opacity : null, false, OpacityStateName);
        }

        private static PdfForm CreateUnderlineFormCore(PdfForm form, IList<PdfQuad> quads, PdfColor color, double opacity, double bottomRatio, double linewidthRatio)
        {
            var content = form.Content;

            content.BeginEdit();
            for (int i = 0, l = quads.Count; i < l; i++)
            {
                var quad = quads[i];
                // The line joins the points at bottomRatio along the left edge (Corner0 to
                // Corner3) and the right edge (Corner1 to Corner2). For a quad 14 high, an
                // underline lies 2 above the bottom with a width of 0.875, using the shorter of
                // the two edges.
                var path = content.CreateLinePath(PdfPoint.Interpolate(quad.Corner0, quad.Corner3, bottomRatio), PdfPoint.Interpolate(quad.Corner1, quad.Corner2, bottomRatio));
                path.SetLineWidth(linewidthRatio * Min(PdfPoint.DistanceBetween(quad.Corner0, quad.Corner3), PdfPoint.DistanceBetween(quad.Corner1, quad.Corner2)));
                path.SetStrokeColor(color);
                if (opacity != 1)
                {
                    path.SetMiterLimit(opacity);
                    path.SetObjectFlag(false);
                }
            }
            content.EndEdit(false, false);

            return form;
        }

        private static PdfForm CreateSquigglyFormCore(PdfForm form, IList<PdfQuad> quads, PdfColor color, double opacity, double bottomRatio, double stepRatio, double linewidthRatio)
        {
            var content = form.Content;

            content.BeginEdit();

            var points = new List<PdfPoint>(10);
            for (int i = 0, l = quads.Count; i < l; i++)
            {
                points.Clear();
                var quad = quads[i];

                var start = PdfPoint.Interpolate(quad.Corner0, quad.Corner3, bottomRatio);
                var end = PdfPoint.Interpolate(quad.Corner1, quad.Corner2, bottomRatio);
                // The shorter side edge is the base for both the zigzag step and the stroke width,
                // so a slanted or uneven quad gets the smaller size.
                var linewidthBase = Min(PdfPoint.DistanceBetween(quad.Corner0, quad.Corner3), PdfPoint.DistanceBetween(quad.Corner1, quad.Corner2));

                var length = PdfPoint.DistanceBetween(end, start);
                double distance = 0;
                var step = stepRatio * linewidthBase;
                // The zigzag is built in a local frame where x runs along the baseline. It starts
                // half a step below the baseline, and each point advances one step in x and
                // alternates y by +step (even j) and -step (odd j). With a base of 14, the step is
                // about 2.14, and points are added until the covered distance reaches the baseline
                // length, so the last point can overshoot by less than one step.
                var startPoint = new PdfPoint(0, -step / 2);
                var p = startPoint;
                for (int j = 0; distance < length; j++)
                {
                    points.Add(p = new PdfPoint(p.X + step, p.Y + (step * (-(2 * (j & 1)) + 1))));
                    distance += step;
                }

                PdfMatrix ctm;
                // A horizontal baseline needs only a translation. Otherwise the matrix rotates the
                // local x axis onto the normalized baseline direction and moves the origin to the
                // start point.
                if (start.Y == end.Y)
                {
                    ctm = PdfMatrix.CreateTranslation(start.X, start.Y);
                }
                else
                {
                    var direction = Vector2.Normalize(end.ToVector2() - start.ToVector2());
                    ctm = new PdfMatrix(direction.X, direction.Y, -direction.Y, direction.X, start.X, start.Y);
                }

                // The start point and every zigzag point are mapped into form space before the
                // path is created.
                startPoint = ctm.Transform(startPoint);
                for (int j = 0; j < points.Count; j++)
                {
                    points[j] = ctm.Transform(points[j]);
                }

                var path = content.Elements.AddPath(new List<PdfSubpath>(1) { new PdfSubpath(startPoint, false, points) }, PathPaintMode.Stroke);
                path.SetLineWidth(linewidthRatio * linewidthBase);
                path.SetStrokeColor(color);
                // Round caps and joins, together with a solid dash pattern, give the zigzag smooth
                // peaks whatever stroke state is otherwise in effect.
                path.SetLineCap(PdfLineCap.Round);
                path.SetLineJoin(PdfLineJoin.Round);
                path.SetDashPattern(PdfLineDashPatterns.Solid);
                if (opacity != 1)
                {
                    path.SetMiterLimit(opacity);
                    path.SetObjectFlag(false);
                }
            }

            content.EndEdit(false, false);

            return form;
        }


        private readonly PdfTextMarkupAnnotation annotation;
        /// <summary>
        /// Name passed to CreateGroupForm when a highlight form is wrapped.
        /// </summary>
        private static readonly PdfName OpacityStateName = PdfName.Create("DocumentFragment");
    }
}
