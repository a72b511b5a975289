/*
 * Lets COM callers open, save and enumerate PDF documents. Documents arrive typed as object and
 * are cast back to PdfDocument inside each method.
 */
using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// Supports interaction with COM client code.
/// </summary>
[ComVisible(true)]
internal sealed class ComBridge {
    public ComBridge() { }

    public PdfDocument CreateField(string fileName) {
        return PdfDocument.OpenFile(fileName);
    }

    public PdfDocument CreateFieldWithValue(string fileName, object options) {
        // options must be a LoadOptions instance, or the cast throws InvalidCastException.
        return PdfDocument.OpenFileWith(fileName, (LoadOptions)options);
    }

    public void SetFieldValue(object document, string fileName) {
        // Rejects a null document before the cast. The argument name reported comes from
        // StringTable.
        Guard2.NotNull(document, StringTable.bvwc(-1060851075));
        ((PdfDocument)document).SaveAs(fileName);
    }

    public ArrayList EnumerateFieldItems(object document) {
        Guard2.NotNull(document, StringTable.bvwc(-1060851075));
        ArrayList items = new ArrayList();
        // Walks the form's annotation tree and copies each FieldSnapshot into an untyped
        // ArrayList. The using block disposes the enumerator even if a MoveNext call throws.
        using (AnnotationCollection2.AnnotationTreeEnumerator enumerator = ((PdfDocument)document).GetAcroForm().afxs().CreateAnnotationEnumerator()) {
            while (enumerator.MoveNext()) {
                FieldSnapshot item = enumerator.Current;
                items.Add(item);
            }
        }
        return items;
    }
}
