/*
 * Binds a generic element type to one PDF dictionary key and one element comparer, both chosen
 * once per closed generic type by type switches in the static initializers. Only ByteSequence and
 * CachedNumber are supported. For any other T the switches throw NotSupportedException, which
 * reaches the caller wrapped in a TypeInitializationException on first use of the type. GetArray
 * and SetArray read and write that key through the dictionary's inheritable-value accessors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ArrayEntryInfo<T> : ilz
{
    public ArrayEntryInfo() {}

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfKeyDescriptor KeyDescriptor = CreateKeyDescriptor();
    internal static readonly IComparer<T> ElementComparer = CreateComparer();

    static PdfKeyDescriptor CreateKeyDescriptor()
    {
        // The switch uses only its when guards. The two branches differ in the key name and in the
        // integer argument (97 or 99), and both describe an optional array at PDF 1.0.
        switch (typeof(T))
        {
            case var _ when typeof(T) == typeof(ByteSequence):
                PdfObjectType2 valueType = PdfObjectType2.Array;
                PdfVersion maxVersion = PdfVersion.PDF_1_0;
                PdfRequirement mvOp = PdfRequirement.Optional;
                Nullable<PdfRequirement> mv = default;
                return new PdfKeyDescriptor(ResourceStrings.GetString(-1864735265), valueType, 97, maxVersion, mvOp, mv);
            case var _ when typeof(T) == typeof(CachedNumber):
                valueType = PdfObjectType2.Array;
                maxVersion = PdfVersion.PDF_1_0;
                mvOp = PdfRequirement.Optional;
                mv = default;
                return new PdfKeyDescriptor(ResourceStrings.GetString(-1864740247), valueType, 99, maxVersion, mvOp, mv);
            default:
                throw new NotSupportedException();
        }
    }

    static IComparer<T> CreateComparer()
    {
        switch (typeof(T))
        {
            case var _ when typeof(T) == typeof(ByteSequence):
                // The cast goes through object because a concrete comparer cannot be converted to
                // IComparer<T> for an open T; it succeeds at run time because this branch has
                // already matched T.
                return (IComparer<T>)(object)new ilz.imb();
            case var _ when typeof(T) == typeof(CachedNumber):
                return (IComparer<T>)(object)new ilz.ima();
            default:
                throw new NotSupportedException();
        }
    }

    internal static PdfArray GetArray(PdfDictionary a) => (PdfArray)(object)a.GetInheritableValue(KeyDescriptor);
    /// <summary>
    /// A null array is passed through as null by the ?. operator; otherwise the value stored is
    /// whatever cpuf(false) returns for the array.
    /// </summary>
    internal static void SetArray(PdfDictionary a, PdfArray b) => a.SetInheritableValue(KeyDescriptor, b?.cpuf(false));
}
