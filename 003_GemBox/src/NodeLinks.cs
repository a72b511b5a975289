/// <summary>
/// Static accessors for two optional array entries of a PDF dictionary, each key described once by
/// a ValueDescriptor, plus two comparers open to derived classes for sorting.
/// </summary>
internal abstract class NodeLinks {

    #region Constructors

    protected NodeLinks() {
    }

    #endregion


    #region Static methods

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor FirstArrayKey = new ValueDescriptor(StringTable.GetLabel(-535437613), ObjectType.Array, 97, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor SecondArrayKey = new ValueDescriptor(StringTable.GetLabel(-535543351), ObjectType.Array, 97, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);

    internal static PdfArray2 ReadFirstArray(PdfDictionary2 dictionary) {
        // A stored value that is not a PdfArray2 makes this cast throw; a null result stays null.
        return (PdfArray2)dictionary.aray(FirstArrayKey);
    }

    internal static void WriteFirstArray(PdfDictionary2 dictionary, PdfArray2 value) {
        // A null value is passed on as null instead of going through czfz.
        dictionary.araz(FirstArrayKey, value?.czfz(false));
    }

    internal static PdfArray2 ReadSecondArray(PdfDictionary2 dictionary) {
        return (PdfArray2)dictionary.aray(SecondArrayKey);
    }

    internal static void WriteSecondArray(PdfDictionary2 dictionary, PdfArray2 value) {
        dictionary.araz(SecondArrayKey, value?.czfz(false));
    }
    #endregion

    #region Nested types

    private protected sealed class KeyComparer : System.Collections.Generic.IComparer<GlyphKey> {

        #region Constructors

        public KeyComparer() {
        }

        #endregion


        #region Methods

        /// <summary>
        /// Compares segments element by element up to the smaller of the two zqb() counts, and the
        /// first difference decides, so [1,2,3] against [1,2,5] gives -2; an equal prefix falls
        /// back to the GetLength() difference.
        /// </summary>
        public int Compare(GlyphKey x, GlyphKey y) {
            int result = 0;
            int i;

            var keyA = x.GetSegment();
            var keyB = y.GetSegment();

            for (i = 0; i < System.Math.Min(keyA.zqb(), keyB.zqb()); i++) {
                result = keyA[i] - keyB[i];
                if (result != 0) break;
            }

            if (result == 0)
                result = x.GetLength() - y.GetLength();

            return result;
        }

        #endregion
    }

    private protected sealed class OrderComparer : System.Collections.Generic.IComparer<CachedNumber> {

        #region Constructors

        public OrderComparer() {
        }

        #endregion


        #region Methods

        public int Compare(CachedNumber x, CachedNumber y) {
            // Ascending by GetInt(): 3 against 7 gives -4, so 3 sorts first.
            return x.GetInt() - y.GetInt();
        }

        #endregion
    }
    #endregion
}
