/*
 * Caches PdfStreamObject instances by object number for one document. The indexer creates an
 * object through CreateObject on first request and keeps the result, even when it is null, so each
 * number is resolved at most once. AddObject registers objects built elsewhere under the number
 * taken from their own reference.
 */
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<PdfStreamObject>))]
internal sealed class PdfObjectCache : IEnumerable<PdfStreamObject> {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly DataNode document;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly Dictionary<int, PdfStreamObject> objects = new Dictionary<int, PdfStreamObject>();

    internal PdfObjectCache(DataNode document) => this.document = document;

    public DataNode GetDocument() => document;
    public int Count => objects.Count;

    internal void AddObject(PdfStreamObject value) {
        // Dictionary.Add throws if that number is already cached, including a number the indexer
        // cached earlier.
        objects.Add(value.GetDocumentRef().bikd().GetParentObject().cfba.prg(), value);
    }

    [System.Runtime.CompilerServices.IndexerName("Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfStreamObject this[int number] {
        get {
            if (!objects.TryGetValue(number, out var value))
                objects.Add(number, value = CreateObject(number));

            return value;
        }
    }

    PdfStreamObject CreateObject(int number) {
        IndexEntry entry = GetDocument().FindEntry(number);
        if (entry != null) {
            // An entry owned by another document is resolved through that document's stream cursor
            // instead of this cache.
            if (!ReferenceEquals(entry.cfbo, GetDocument())) {
                return entry.cfbo.GetStreamCursor()[number];
            }
            else if (GetDocument().Context().uym().bxec().bcsc) {
                // The object is looked up with generation 0; when the bcsc flag is set, only a
                // stream whose dictionary reports the ObjStm type is accepted, and anything else
                // gives null.
                PdfValue value = GetDocument().DescriptorView.__n71698b74ab4dbf1f2525fb35()[new bvc(number, 0)].oas();
                if (value.GetObjectKind() == ValueKind.Stream) {
                    PdfDictionary dictionary = ((PdfStream)value).GetDictionary();
                    if (PdfObjectHelper.aolx(dictionary, true, false, PdfObjectType2.ObjStm).GetValueOrDefault() == PdfObjectType2.ObjStm) {
                        return new PdfStreamObject(dictionary);
                    }
                }
                return null;
            }
            else {
                return new PdfStreamObject(((PdfStream)GetDocument().DescriptorView.__n71698b74ab4dbf1f2525fb35()[new bvc(number, 0)].oas()).GetDictionary());
            }
        }

        return null;
    }

    public IEnumerator<PdfStreamObject> GetEnumerator() => objects.Values.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}
