/// <summary>
/// Wraps a PDF array as a collection of PdfSignatureLock items, whose elements the static
/// ArrayElementInfo describes as required dictionaries. The static constructor registers a factory
/// with PdfBasicCollection, so that a PdfArray can be given this wrapper through Factory.Create.
/// The private constructor keeps the array and sets its State to the new wrapper.
/// </summary>
internal sealed class SignatureLockCollection : GemBox.Pdf.PdfCollection<GemBox.Pdf.Forms.PdfSignatureLock> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ArrayElementInfo ElementInfo;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GemBox.Pdf.Objects.PdfArray array;
    static SignatureLockCollection() {
        ElementInfo = new ArrayElementInfo(PdfObjectType2.Dictionary, 476, PdfRequirement.Required, default(System.Nullable<PdfRequirement>));
        GemBox.Pdf.Objects.PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForArray<SignatureLockCollection>(new System.Func<GemBox.Pdf.Objects.PdfArray, SignatureLockCollection>(SignatureLockCollection.Factory.Instance.Create)));
    }
    private SignatureLockCollection(GemBox.Pdf.Objects.PdfArray pdfArray) : base(ElementInfo) {
        array = pdfArray;
        array.State = this;
    }
    internal override GemBox.Pdf.Objects.PdfBasicCollection Source {
        get {
            return array;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override GemBox.Pdf.Objects.PdfArray GetPdfArray() {
        return array;
    }
    /// <summary>
    /// Each lock is stored in the array as its own dictionary.
    /// </summary>
    private protected override GemBox.Pdf.Objects.PdfBasicObject ToBasicObject(GemBox.Pdf.Forms.PdfSignatureLock signatureLock) {
        return signatureLock.GetDictionary();
    }
    [System.Serializable]
    private sealed class Factory {
        public static readonly SignatureLockCollection.Factory Instance = new SignatureLockCollection.Factory();
        public Factory() {
        }
        internal SignatureLockCollection Create(GemBox.Pdf.Objects.PdfArray pdfArray) {
            return new SignatureLockCollection(pdfArray);
        }
    }
}
