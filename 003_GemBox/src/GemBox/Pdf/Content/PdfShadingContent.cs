using System;
using System.Diagnostics;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Resources;
using GemBox.Pdf.Serialization;


namespace GemBox.Pdf.Content
{
    /// <summary>
    /// Element that paints a shading over an area, with its on-page extent taken from the shading's
    /// own bounding box.
    /// </summary>
    internal sealed class PdfShadingContent : PdfVisualContentElement
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfShading shading;


        internal PdfShadingContent(PdfContentElementCollection collection, PdfContentFormatData formatData, PdfShading shading) : base(collection, formatData)
        {
            this.shading = shading;
        }


        /// <summary>
        /// Gets the type of the content element.
        /// </summary>
        /// <returns>Always returns Shading.</returns>
        public override PdfContentElementType ElementType => PdfContentElementType.Shading;

        /// <summary>
        /// Gets the element's bounding box.
        /// For unbound shading will return empty quad.
        /// </summary>
        /// <returns>Element's bounding box.</returns>
        public override PdfQuad Bounds
        {
            get
            {
                // A shading with no bounding box is unbounded, so an empty quad is returned in
                // place of an area covering the whole page.
                var boundingBox = shading.BoundingBox;
                if (boundingBox == null)
                    return new PdfQuad();

                double left = boundingBox.Left;
                double bottom = boundingBox.Bottom;
                double right = boundingBox.Right;
                double top = boundingBox.Top;

                // P3----P2
                // |     |
                // |     |
                // |     |
                // P0----P1
                var quad = new PdfQuad(new PdfPoint(left, bottom), new PdfPoint(right, bottom), new PdfPoint(right, top), new PdfPoint(left, top));
                // The corners are built in the element's own space and then mapped through its
                // transform, so a rotated element yields a quad that is no longer axis-aligned.
                transform.Transform(ref quad);
                return quad;
            }
        }

        /// <summary>
        /// Gets the format types that apply to this element.
        /// </summary>
        /// <returns>Opacity, device-independent and device-dependent format types.</returns>
        internal override PdfContentFormatTypes FormatTypes => PdfContentFormatTypes.Opacity | PdfContentFormatTypes.DeviceIndependent | PdfContentFormatTypes.DeviceDependent;


        /// <summary>
        /// Gets or sets the shading that is drawn.
        /// </summary>
        /// <returns>Shading that is drawn.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        public PdfShading Shading
        {
            get { return shading; }
            set
            {
                if (shading != value)
                {
                    if (value == null)
                        throw new ArgumentNullException("value");

                    // The shading is cloned into this content's document when needed, so the
                    // element never refers to a shading owned by another document.
                    shading = value.CloneIfNeeded(content.document);
                    OnChanged();
                }
            }
        }


        /// <summary>
        /// Clones an element to property of some content.
        /// </summary>
        /// <param name="collection">The collection to which the element belongs.</param>
        /// <param name="context">The context used for validation or cloning.</param>
        /// <returns>Cloned element.</returns>
        private protected override PdfContentElement CloneCore(PdfContentElementCollection collection, PdfCloneContext context)
        {
            return Clone(collection, context);
        }

        internal PdfShadingContent Clone(PdfContentElementCollection collection, PdfCloneContext context)
        {
            // With no clone context the clone shares the same shading instance; with one, the
            // shading is cloned into the destination document.
            var clone = new PdfShadingContent(collection, PdfContentFormatData.Initial, context == null ? shading : shading.CloneIfNeeded(context.DestinationDocument));

            clone.CloneMembers(this, context);

            return clone;
        }
    }
}
