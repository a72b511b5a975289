/*
 * Gathers the character codes of one run of text into a shared byte buffer and turns pending
 * horizontal displacements into a leading offset or into numbers between string pieces. Callers
 * interleave AppendDisplacement and Append, then call EndContentString. It yields one string when
 * no inner displacement occurred, or an array of strings and numbers otherwise, optionally
 * reversed, and resets the per-string state.
 */
using GemBox.Binary;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Text.Formatting
{
    internal sealed class PdfContentStringBuilder
    {
        /// <summary>
        /// Shared buffer; EndSegment closes the bytes added since the last segment, so each string
        /// piece is a slice of it.
        /// </summary>
        private readonly ByteArrayRefBuilder stringBuffer;

        private PdfArray array;
        /// <summary>
        /// Pending displacement in font units, summed from AppendDisplacement calls and consumed by
        /// the next Append.
        /// </summary>
        private int displacement;
        /// <summary>
        /// Displacement seen before the first character, negated and returned as offsetX instead of
        /// being written into the string.
        /// </summary>
        private int startOffset;
        private double unitFactor;
        private PdfStringForm stringForm;

        internal PdfContentStringBuilder(ByteArrayRefBuilder stringBuffer)
        {
            this.stringBuffer = stringBuffer;
        }

        internal void SetUnitFactor(double value)
        {
            this.unitFactor = value;
        }

        internal void SetStringForm(PdfStringForm value)
        {
            this.stringForm = value;
        }

        public void AppendDisplacement(int value)
        {
            this.displacement += value;
        }

        public void Append(byte? characterCodeHigh, byte characterCode)
        {
            if (this.displacement != 0)
            {
                bool isArrayNull = this.array == null;
                bool isStringBufferEmpty = this.stringBuffer.NextOffset == this.stringBuffer.Offset;

                // A displacement before the first byte is not stored in the string; for example
                // AppendDisplacement(-30) followed by the first Append gives startOffset 30.
                if (isArrayNull && isStringBufferEmpty)
                {
                    this.startOffset = -this.displacement;
                }
                else
                {
                    // The first inner displacement switches to array form: the bytes gathered so
                    // far become a string element, followed by the number.
                    if (isArrayNull)
                        this.array = PdfArray.Create(3);

                    if (!isStringBufferEmpty)
                        this.array.Add(PdfString.Create(this.stringForm, this.stringBuffer.EndSegment()));

                    // Numbers are scaled by the unit factor, so with factor 1 a displacement of
                    // -20 is added as -20.
                    this.array.Add(PdfNumber.Create(this.displacement * this.unitFactor));
                }

                this.displacement = 0;
            }

            if (characterCodeHigh != null)
                this.stringBuffer.Add(characterCodeHigh.GetValueOrDefault());

            this.stringBuffer.Add(characterCode);
        }

        /// <summary>
        /// A displacement still pending after the last character is dropped, since it is reset here
        /// without being written.
        /// </summary>
        internal PdfEncodedContentString EndContentString(bool reverse, out int offsetX)
        {
            PdfEncodedContentString result;
            var array = this.array;

            if (array != null)
            {
                var stringBuffer = this.stringBuffer;

                // Bytes after the last number become the final string element; when there are
                // none, no empty string is appended.
                if (stringBuffer.NextOffset > stringBuffer.Offset)
                    array.Add(PdfString.Create(this.stringForm, stringBuffer.EndSegment()));

                if (reverse)
                    Reverse(array);

                result = new PdfEncodedContentString(array);
                this.array = null;
            }
            else
            {
                var value = PdfString.Create(this.stringForm, this.stringBuffer.EndSegment());

                if (reverse)
                    value.Reverse();

                result = new PdfEncodedContentString(value);
            }

            offsetX = this.startOffset;

            this.displacement = 0;
            this.startOffset = 0;

            return result;
        }

        /// <summary>
        /// Reverses element order and the bytes of each string element, so [S1, 20, S2] becomes
        /// [reversed S2, 20, reversed S1]; numbers move but are unchanged.
        /// </summary>
        private static void Reverse(PdfArray array)
        {
            int halfCount = array.Count / 2;
            int i = 0, j = array.Count - 1;

            while (i < halfCount)
            {
                var value1 = array[i];
                var value2 = array[j];

                if (value1.ObjectType == PdfBasicObjectType.String)
                    ((PdfString)value1).Reverse();

                if (value2.ObjectType == PdfBasicObjectType.String)
                    ((PdfString)value2).Reverse();

                array[i] = value2;
                array[j] = value1;

                i++;
                j--;
            }

            int midIndex = array.Count / 2;

            // With an odd count the middle element stays in place, but if it is a string its bytes
            // still need reversing.
            if (array.Count % 2 == 1)
            {
                var value = array[midIndex];

                if (value.ObjectType == PdfBasicObjectType.String)
                    ((PdfString)value).Reverse();
            }
        }
    }
}
