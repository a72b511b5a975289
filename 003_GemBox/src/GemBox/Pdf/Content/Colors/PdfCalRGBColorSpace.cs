/*
 * Wraps a PDF CalRGB color-space array and converts its three colorants to RGB. The array's second
 * element holds the parameter dictionary. On the first conversion the array is made deeply
 * read-only. A CalRGB-to-sRGB converter is then built from WhitePoint, BlackPoint, Gamma and
 * Matrix, and it is cached. Each conversion clamps the input vector and passes it through that one
 * converter.
 */
using System;
using System.Diagnostics;
using GemBox.Drawing.ColorConversion;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Colors
{
    internal sealed class PdfCalRGBColorSpace : PdfColorSpace
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo WhitePointEntryInfo = new
            PdfDictionaryEntryInfo("WhitePoint", PdfValueTypes.Array, 154, PdfVersion.PDF_1_0, PdfValueOptions.Required);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo BlackPointEntryInfo = new
            PdfDictionaryEntryInfo("BlackPoint", PdfValueTypes.Array, 154, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo GammaEntryInfo = new
            PdfDictionaryEntryInfo("Gamma", PdfValueTypes.Array, 154, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo MatrixEntryInfo = new
            PdfDictionaryEntryInfo("Matrix", PdfValueTypes.Array, 154, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfArray array;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CalRGBTosRGBColorConverter converter;

        public override PdfColorSpaceFamily Family => PdfColorSpaceFamily.CalRGB;

        public override int ColorantCount => 3;

        internal override PdfColorValue InitialValue => PdfColorValueInitial.Colorants3;

        internal override PdfBasicObject NameOrArray => array;

        internal override PdfBasicCollection Source => array;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfDictionary Parameters => (PdfDictionary)array[1, DictionaryItemInfo];

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CalRGBTosRGBColorConverter Converter
        {
            get
            {
                // The converter is created lazily on first use. Freezing the array first keeps the
                // cached converter consistent with the parameters it read.
                if (converter == null)
                {
                    array.SetDeepReadOnly();

                    var parameters = Parameters;

                    // Only the required WhitePoint goes through the ColorVector constructor. The
                    // optional BlackPoint, Gamma and Matrix go through the Create factories, which
                    // receive whatever GetParameter returns for an absent entry.
                    converter = new CalRGBTosRGBColorConverter(
                        new ColorVector(GetParameter(parameters, WhitePointEntryInfo)),
                        ColorVector.Create(GetParameter(parameters, BlackPointEntryInfo)),
                        ColorVector.Create(GetParameter(parameters, GammaEntryInfo)),
                        ColorMatrix.Create(GetParameter(parameters, MatrixEntryInfo))
                    );
                }

                return converter;
            }
        }

        internal PdfCalRGBColorSpace(PdfArray array)
        {
            this.array = array;
            this.array.AttachedObject = this;
        }

        internal override bool TryConvertToRgb(PdfColorValue value, out double red, out double green, out double blue)
        {
            // The three components are read in order as red, green and blue. They are clamped
            // before conversion, and the converter's X, Y and Z come back as the output red, green
            // and blue.
            var temporaryColorVector = new ColorVector(value[0], value[1], value[2]);
            temporaryColorVector.Clamp();

            var colorVector = Converter.Convert(temporaryColorVector);

            red = colorVector.X;
            green = colorVector.Y;
            blue = colorVector.Z;

            // There is no failure path, so this always reports success.
            return true;
        }

        /// <summary>
        /// Maps indices 0, 1 and 2 to the calibrated red, green and blue names. Any other index,
        /// including a negative one, yields an empty string rather than an exception.
        /// </summary>
        internal override string GetColorantName(int colorantIndex)
        {
            switch (colorantIndex)
            {
                case 0:
                    return "Calibrated Red";

                case 1:
                    return "Calibrated Green";

                case 2:
                    return "Calibrated Blue";

                default:
                    return String.Empty;
            }
        }
    }
}
