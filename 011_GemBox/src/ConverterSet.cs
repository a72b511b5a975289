/// <summary>
/// Holds two lookup collections keyed by PdfString: TableConverter casts stored values to
/// PdfDictionary and returns dictionaries unchanged, while CtoConverter turns each Node value into
/// a PdfObject through a conversion call on that node.
/// </summary>
internal sealed class ConverterSet : ContentSource {
    
    private sealed class TableConverter : LookupCollection<PdfString, PdfDictionary> {
        
        internal TableConverter(bzx collectionType) : base(collectionType) {
        }

        private protected override PdfDictionary ToTable(PdfObject value) => (PdfDictionary)value;

        private protected override PdfObject FromTable(PdfDictionary value) => value;
    }

    private sealed class CtoConverter : LookupCollection<PdfString, Node> {
        
        internal CtoConverter(bzx collectionType) : base(collectionType) {
        }

        private protected override PdfObject FromCto(Node value) => value.__n8126ce0d717d13969e9865d8();
    }
}
