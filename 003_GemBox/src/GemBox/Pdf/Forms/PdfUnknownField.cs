/*
 * Wraps a field dictionary whose type is not recognized. A static constructor registers its
 * factory, and the appearance object is created lazily on first access. CreateClone returns null,
 * so such fields are never cloned.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Annotations;

namespace GemBox.Pdf.Forms
{
    internal sealed class PdfUnknownField : PdfField
    {
        #region Constructors

        static PdfUnknownField()
        {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfUnknownField(dictionary)));
        }

        internal PdfUnknownField(PdfDictionary dictionary) : base(dictionary)
        { }

        #endregion Constructors

        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfUnknownFieldAppearance? appearance;

        #endregion Fields

        #region Properties

        public override PdfFieldType FieldType => PdfFieldType.Unknown;

        /// <summary>
        /// Created on first access and reused afterward.
        /// </summary>
        private protected override PdfAppearance AppearanceCore => this.appearance ??= new PdfUnknownFieldAppearance(this);

        #endregion Properties

        #region Methods

        internal override PdfAnnotation? CreateClone(PdfRectangle bounds)
        {
            return null;
        }

        #endregion Methods
    }
}
