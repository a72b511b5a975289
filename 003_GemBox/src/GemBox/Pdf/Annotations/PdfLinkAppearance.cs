/*
 * Link appearance that maps its border properties onto the base appearance members. When it is
 * updated and the annotation has quads, the annotation's bounds are reset to the bounding box of
 * those quads; with no quads, the bounds are left unchanged.
 */
using GemBox.Pdf.Content;

namespace GemBox.Pdf.Annotations
{
    sealed class PdfLinkAppearance : PdfAppearance
    {
        readonly PdfLinkAnnotation annotation;

        internal PdfLinkAppearance(PdfLinkAnnotation annotation) : base(annotation.Dictionary) => this.annotation = annotation;

        public double BorderWidth { get => BorderWidthCore; set => BorderWidthCore = value; }
        public PdfBorderStyle BorderStyle { get => BorderStyleCore; set => BorderStyleCore = value; }
        public PdfLineDashPattern BorderDashPattern { get => BorderDashPatternCore; set => BorderDashPatternCore = value; }
        public PdfColor? BorderColor { get => ColorCore; set => ColorCore = value; }

        private protected override void UpdateCore()
        {
            if (annotation.Quads.Count <= 0)
                return;

            // The bounds change is made between BeginInit and EndInit.
            BeginInit();
            annotation.Bounds = (PdfRectangle)annotation.QuadsBounds;
            EndInit(false);
        }
    }
}
