/*
 * Wraps a PDF CalGray color-space array and converts its single gray colorant to RGB. The array's
 * second element is read as the parameter dictionary. On the first conversion the array is made
 * deeply read-only. A CalGray-to-sRGB converter is then built from the required WhitePoint, the
 * optional BlackPoint and the optional Gamma, and it is cached for every later call.
 */
using System.Diagnostics;
using GemBox.Drawing.ColorConversion;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Colors
{
    internal sealed class PdfCalGrayColorSpace : PdfColorSpace
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo WhitePointEntryInfo = new
            PdfDictionaryEntryInfo("WhitePoint", PdfValueTypes.Array, 153, PdfVersion.PDF_1_0, PdfValueOptions.Required);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo BlackPointEntryInfo = new
            PdfDictionaryEntryInfo("BlackPoint", PdfValueTypes.Array, 153, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo GammaEntryInfo = new
            PdfDictionaryEntryInfo("Gamma", PdfValueTypes.Number, 153, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfArray array;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CalGrayTosRGBColorConverter converter;

        public override PdfColorSpaceFamily Family => PdfColorSpaceFamily.CalGray;

        public override int ColorantCount => 1;

        internal override PdfColorValue InitialValue => PdfColorValueInitial.Colorants1;

        internal override PdfBasicObject NameOrArray => array;

        internal override PdfBasicCollection Source => array;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfDictionary Parameters => (PdfDictionary)array[1, DictionaryItemInfo];

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CalGrayTosRGBColorConverter Converter
        {
            get
            {
                // The converter is built once and reused. The array is frozen before its
                // parameters are read, so the cached converter keeps matching the values it was
                // built from.
                if (converter == null)
                {
                    array.SetDeepReadOnly();

                    var parameters = Parameters;

                    // Gamma is passed as a nullable number: when the entry is absent, the `?.`
                    // yields null and the converter receives no gamma.
                    converter = new CalGrayTosRGBColorConverter(
                        new ColorVector(GetParameter(parameters, WhitePointEntryInfo)),
                        ColorVector.Create(GetParameter(parameters, BlackPointEntryInfo)),
                        parameters.GetValue<PdfNumber>(GammaEntryInfo)?.Value
                    );
                }

                return converter;
            }
        }

        internal PdfCalGrayColorSpace(PdfArray array)
        {
            this.array = array;
            // Links the array back to this wrapper through AttachedObject.
            this.array.AttachedObject = this;
        }

        internal override bool TryConvertToRgb(PdfColorValue value, out double red, out double green, out double blue)
        {
            // The one gray value fills all three vector components, so 0.4 becomes (0.4, 0.4,
            // 0.4). The vector is clamped before conversion. The converter's X, Y and Z are then
            // reported as red, green and blue.
            var temporaryColorVector = new ColorVector(value[0], value[0], value[0]);
            temporaryColorVector.Clamp();

            var colorVector = Converter.Convert(temporaryColorVector);

            red = colorVector.X;
            green = colorVector.Y;
            blue = colorVector.Z;

            // There is no failure path here, so conversion is always reported as successful.
            return true;
        }

        /// <summary>
        /// There is only one colorant, so every index returns the same name.
        /// </summary>
        internal override string GetColorantName(int colorantIndex) => "Calibrated Gray";
    }
}
