/*
 * Appearance for unrecognized fields; UpdateCore always throws NotSupportedException, so no
 * appearance is generated for them.
 */
using System;

namespace GemBox.Pdf.Forms
{
    internal sealed class PdfUnknownFieldAppearance : PdfFieldAppearance
    {
        #region Constructors

        public PdfUnknownFieldAppearance(PdfUnknownField field) : base(field)
        {
        }

        #endregion Constructors

        #region Methods

        private protected override void UpdateCore()
        {
            throw new NotSupportedException();
        }

        #endregion Methods
    }
}
