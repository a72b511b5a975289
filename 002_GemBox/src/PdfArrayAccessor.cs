/*
 * Reads and writes one array entry of a PDF dictionary for each element type. The entry descriptor
 * and the sort comparer are chosen from T0 when the generic type is first used. Only PdfString and
 * PdfInteger are handled; any other T0 makes the static initializers throw NotSupportedException,
 * which shows up as a TypeInitializationException on first access.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

#nullable disable
internal sealed class PdfArrayAccessor<T0> : PdfArrayAccess
{

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor descriptor = PdfArrayAccessor<T0>.CreateDescriptor();
    internal static readonly IComparer<T0> comparer = PdfArrayAccessor<T0>.CreateComparer();

    private static PdfEntryDescriptor CreateDescriptor()
    {
        Type type = typeof(T0);
        // The two descriptors differ only in resource key and numeric field; both mark the array
        // entry optional from PDF 1.0.
        if (type == typeof(GemBox.Pdf.Objects.PdfString))
            return new PdfEntryDescriptor(ResourceStrings.ResolveString(1898110325), PdfObjectType2.Array, 97, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, new PdfRequirement?());
        if (type == typeof(GemBox.Pdf.Objects.PdfInteger))
            return new PdfEntryDescriptor(ResourceStrings.ResolveString(1898104907), PdfObjectType2.Array, 99, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, new PdfRequirement?());
        throw new NotSupportedException();
    }

    private static IComparer<T0> CreateComparer()
    {
        Type type = typeof(T0);
        if (type == typeof(GemBox.Pdf.Objects.PdfString))
            return (IComparer<T0>)(object)new PdfArrayAccess.PdfStringComparer();
        if (type == typeof(GemBox.Pdf.Objects.PdfInteger))
            return (IComparer<T0>)(object)new PdfArrayAccess.PdfIntegerComparer();
        throw new NotSupportedException();
    }

    internal static GemBox.Pdf.Objects.PdfArray GetArray(GemBox.Pdf.Objects.PdfDictionary a)
    {
        return (GemBox.Pdf.Objects.PdfArray)a.GetEntry(PdfArrayAccessor<T0>.descriptor);
    }

    internal static void SetArray(GemBox.Pdf.Objects.PdfDictionary a, GemBox.Pdf.Objects.PdfArray b)
    {
        // A null array passes null to SetEntry; otherwise the array's GetWritable(false) result is
        // stored, not the array itself.
        a.SetEntry(PdfArrayAccessor<T0>.descriptor, b?.GetWritable(false));
    }
}
