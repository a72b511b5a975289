using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
    /// <summary>
    /// Thin view over a format provider; every property reads or writes the provider, so this
    /// object holds no stroke state of its own.
    /// </summary>
    internal sealed class PdfStrokeFormat
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IPdfContentFormatProvider provider;


        internal PdfStrokeFormat(IPdfContentFormatProvider provider)
        {
            this.provider = provider;
        }


        /// <summary>
        /// Gets or sets a value indicating whether stroke color is applied to paths and texts with stroke rendering mode.
        /// </summary>
        /// <returns><c>true</c> if stroke color is applied to paths and texts with stroke rendering mode; otherwise, <c>false</c>.</returns>
        public bool IsApplied
        {
            get { return provider.StrokeIsApplied; }
            set { provider.StrokeIsApplied = value; }
        }

        /// <summary>
        /// Gets or sets the color of stroke.
        /// </summary>
        /// <returns>Color of stroke.</returns>
        public PdfColor Color
        {
            get { return provider.StrokeColor; }
            set { provider.StrokeColor = value.CloneIfNeeded(provider); }
        }

        /// <summary>
        /// Gets or sets the opacity of stroke.
        /// </summary>
        /// <returns>Opacity of stroke between 0 (transparent) and 1 (opaque).</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is set to a value outside [0,1].</exception>
        public double Opacity
        {
            get { return provider.StrokeOpacity; }
            set
            {
                var provider = this.provider;
                // Written as a negated range test so that NaN also fails and is rejected.
                if (!(value >= 0 && value <= 1))
                    throw new ArgumentOutOfRangeException("value", value, GemBox.Messages.ArgumentOutOfRange(0, 1));
                provider.StrokeOpacity = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of stroke.
        /// </summary>
        /// <returns>Line width.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is set to a negative value.</exception>
        public double Width
        {
            get { return provider.StrokeWidth; }
            set
            {
                var provider = this.provider;
                // The negated comparison rejects NaN as well as negative widths; zero is allowed.
                if (!(PdfNumber.Verify(value) >= 0))
                    throw new ArgumentOutOfRangeException("value", value, "Argument is less than zero.");
                provider.StrokeWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the line cap to be used when stroking lines.
        /// </summary>
        /// <returns>Line cap.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is set to a value outside defined <see cref="PdfLineCap"/> values.</exception>
        public PdfLineCap LineCap
        {
            get { return provider.StrokeLineCap; }
            set
            {
                var provider = this.provider;
                // Only the defined enum range from Butt to Square is accepted, since an enum can
                // hold any integer cast to it.
                if (!(value >= PdfLineCap.Butt && value <= PdfLineCap.Square))
                    throw new ArgumentOutOfRangeException("value", value, GemBox.Messages.ArgumentOutOfRange(PdfLineCap.Butt, PdfLineCap.Square));
                provider.StrokeLineCap = value;
            }
        }

        /// <summary>
        /// Gets or sets the line join to be used when stroking lines.
        /// </summary>
        /// <returns>Line join.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is set to a value outside defined <see cref="PdfLineJoin"/> values.</exception>
        public PdfLineJoin LineJoin
        {
            get { return provider.StrokeLineJoin; }
            set
            {
                var provider = this.provider;
                // Only the defined enum range from Miter to Bevel is accepted.
                if (!(value >= PdfLineJoin.Miter && value <= PdfLineJoin.Bevel))
                    throw new ArgumentOutOfRangeException("value", value, GemBox.Messages.ArgumentOutOfRange(PdfLineJoin.Miter, PdfLineJoin.Bevel));
                provider.StrokeLineJoin = value;
            }
        }

        /// <summary>
        /// Gets or sets the limit used when stroking lines, specifying how long miter at a corner can be before applying it instead of <see cref="PdfLineJoin.Bevel" />.
        /// </summary>
        /// <returns>Miter limit. The default value is <c>10</c>.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is set to a value that is less than <c>1</c>.</exception>
        public double MiterLimit
        {
            get { return provider.StrokeMiterLimit; }
            set
            {
                var provider = this.provider;
                // Values below 1 and NaN are rejected; exactly 1 is allowed.
                if (!(PdfNumber.Verify(value) >= 1))
                    throw new ArgumentOutOfRangeException("value", value, GemBox.Messages.ArgumentLessThan(1));
                provider.StrokeMiterLimit = value;
            }
        }

        /// <summary>
        /// Gets or sets the dash pattern used for stroking.
        /// </summary>
        /// <returns>Dash pattern.</returns>
        public PdfLineDashPattern DashPattern
        {
            get { return provider.StrokeDashPattern; }
            set { provider.StrokeDashPattern = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether adjustment is applied to stroke with width of <c>0</c>.
        /// </summary>
        /// <returns><c>true</c> if adjustment is applied to stroke with width of <c>0</c>; otherwise, <c>false</c>.</returns>
        public bool IsAdjusted
        {
            get { return provider.StrokeIsAdjusted; }
            set { provider.StrokeIsAdjusted = value; }
        }


        /// <summary>
        /// Copies stroke settings from one provider to another, or resets them to the initial
        /// values when the source is null.
        /// </summary>
        internal static void SetData(IPdfContentFormatProvider provider, IPdfContentFormatProvider strokeFormatProvider)
        {
            PdfStrokeFormatData pdfStrokeFormatData;

            if (strokeFormatProvider != null)
            {
                provider.StrokeIsApplied = strokeFormatProvider.StrokeIsApplied;
                var providerDocument = provider.Document;
                var strokeFormatProviderDocument = strokeFormatProvider.Document;
                // Data from another document is cloned through a clone context, while within one
                // document a cached instance may be shared.
                if (providerDocument != strokeFormatProviderDocument)
                    pdfStrokeFormatData = strokeFormatProvider.FormatData.Stroke.Clone(providerDocument.BeginClone(strokeFormatProviderDocument));
                else
                    pdfStrokeFormatData = PdfFormatHelper.GetCachedStrokeFormatData(strokeFormatProvider);
                // When the source's alpha is flagged as an alpha source, the stroke alpha is
                // inverted; for example 0.25 becomes 0.75.
                if (strokeFormatProvider.FormatData.DeviceIndependent.AlphaSource)
                {
                    // Shared data may be sealed, so a private copy is taken before it is changed,
                    // leaving the cached instance untouched.
                    if (pdfStrokeFormatData.IsSealed)
                        pdfStrokeFormatData = pdfStrokeFormatData.Clone(null);
                    pdfStrokeFormatData.Alpha = 1 - pdfStrokeFormatData.Alpha;
                }
            }
            else
                pdfStrokeFormatData = PdfStrokeFormatData.Initial;

            provider.StrokeData = pdfStrokeFormatData;
        }

        internal static void SetData(IPdfContentFormatProvider provider, PdfStrokeFormat strokeFormat)
        {
            SetData(provider, strokeFormat == null ? null : strokeFormat.provider);
        }
    } 
}
