/*
 * Binds each closed type NodeCache<T> to a PDF dictionary entry descriptor and a comparer chosen
 * by T, both set once in the static constructor. Only GlyphKey and CachedNumber are supported.
 * ReadValue and WriteValue get and set the PdfArray2 stored under that descriptor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;


internal sealed class NodeCache<T> : NodeLinks
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor descriptor;

    internal static readonly IComparer<T> comparer;

    public NodeCache()
    {
    }

    private static ValueDescriptor CreateDescriptor()
    {
        Type type = typeof(T);
        // Both supported types use an optional array entry from PDF 1.0; they differ only in the
        // key label and the number (97 or 99).
        if (type == typeof(GlyphKey))
        {
            return new ValueDescriptor(StringTable.GetLabel(-535546642), ObjectType.Array, 97, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        }
        if (type == typeof(CachedNumber))
        {
            return new ValueDescriptor(StringTable.GetLabel(-535543354), ObjectType.Array, 99, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        }
        throw new NotSupportedException();
    }

    private static IComparer<T> CreateComparer()
    {
        Type type = typeof(T);
        if (type == typeof(GlyphKey))
        {
            // The cast through object is needed because the compiler cannot convert a concrete
            // comparer straight to IComparer<T>.
            return (IComparer<T>)(object)new NodeLinks.KeyComparer();
        }
        if (type == typeof(CachedNumber))
        {
            return (IComparer<T>)(object)new NodeLinks.OrderComparer();
        }
        throw new NotSupportedException();
    }

    internal static PdfArray2 ReadValue(PdfDictionary2 dictionary)
    {
        return (PdfArray2)dictionary.GetValue(descriptor);
    }

    internal static void WriteValue(PdfDictionary2 dictionary, PdfArray2 value)
    {
        // Stores the result of Clone(false), or null when value is null.
        dictionary.SetValue(descriptor, value?.Clone(false));
    }

    static NodeCache()
    {
        // For any other T these calls throw, so the first use of that closed type fails with a
        // TypeInitializationException.
        descriptor = CreateDescriptor();
        comparer = CreateComparer();
    }
}
