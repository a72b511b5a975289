/*
 * Gives an AnnotationHost access to a PdfArray, either stored under a descriptor key in a PDF
 * object's dictionary (ObjectWrapper) or held directly (ArrayWrapper), depending on which Create
 * overload is used. The dictionary is created only when a non-null array is written.
 */
using System;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal abstract class ObjectBackedArrayProperty : AnnotationHost
{
    private readonly PdfEntryDescriptor descriptor;

    protected abstract PdfObject GetPdfObject();

    protected ObjectBackedArrayProperty(PdfEntryDescriptor key) => descriptor = key;

    public static AnnotationHost Create(PdfObject
        obj, PdfEntryDescriptor key)
        => new ObjectWrapper(obj, key);

    public static AnnotationHost Create(
        PdfArray arr) => new ArrayWrapper(arr);

    protected virtual PdfDictionary GetDictionary() => GetPdfObject().GetDictionary();

    protected virtual PdfDictionary GetOrCreateDictionary()
    {
        var dict = GetDictionary();
        if (dict == null) dict = PdfObjectExtensions.CreateOwnedDictionary(GetPdfObject());
        return dict;
    }

    public PdfArray Items
    {
        // Null when there is no dictionary or no entry under the descriptor.
        get => (PdfArray)GetDictionary()?.GetEntry(descriptor);
        set
        {
            if (value == null)
            {
                if (GetDictionary() == null) return;

                // A required entry is emptied rather than removed, so it stays present.
                if ((descriptor.GetSecond() & PdfRequirement.Required) != 0)
                {
                    Items?.Clear();

                    return;
                }
            }

            // Reached with a non-null array, or with null for an optional entry, after an existing
            // dictionary is found or a new one is created.
            GetOrCreateDictionary().SetEntry(descriptor, value);
        }
    }

    private sealed class ObjectWrapper : ObjectBackedArrayProperty
    {
        private readonly PdfObject pdfObject;

        public ObjectWrapper(PdfObject o, PdfEntryDescriptor k) : base(k) => pdfObject = o;

        protected override PdfObject GetPdfObject() => pdfObject;
    }

    private sealed class ArrayWrapper : AnnotationHost
    {
        private readonly PdfArray array;

        public ArrayWrapper(PdfArray a) => array = a;

        public PdfArray Items
        {
            get => array;
            set
            {
                // Only clearing is supported; the wrapped array itself cannot be replaced.
                if (value == null)
                {
                    array.Clear();
                    return;
                }

                throw new NotSupportedException();
            }
        }
    }
}
