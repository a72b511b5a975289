/*
 * Represents a Crypt filter that reads and writes its decode parameters and Name entry through the
 * objects returned by azgl() and azgm(). It hands stream opening to FilterBase.azgq only when
 * azgj() returns 0. OpenDecodedStream and CanDecode use the same test, so checking CanDecode first
 * avoids the exception.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed partial class CryptFilter : FilterBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfKeyDescriptor NameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864922572), PdfObjectType2.Name, 46, PdfVersion.PDF_1_0, PdfRequirement.Optional);

    internal CryptFilter(DocumentContext context, int level)
        : base(context, level)
    {
    }

    public override FilterName FilterType { get { return FilterName.Crypt; } }

    internal AccessFlags GetDecodeParms()
    {
        return AnnotationExtensions.TryGetFlagValue(azgl(), false, true, AccessFlags.CryptFilterDecodeParms).Value;
    }

    internal void SetDecodeParms(AccessFlags value)
    {
        AnnotationExtensions.SetFlagValue(azgm(), value, false, AccessFlags.CryptFilterDecodeParms);
    }

    void SetNameEntry(Utf8Sequence value)
    {
        azgm().bxsl(NameKey, value);
    }

    public string GetStringValue()
    {
        return GetNameEntry()?.ToString();
    }

    public void SetStringValue(string value)
    {
        // A null value or the one resource string both clear the Name entry; any other string is
        // stored as UTF-8.
        SetNameEntry(value == null || value == ResourceStrings.GetString(-1865141140) ? null : Utf8Sequence.FromString(value));
    }

    public void SetNameValue(CryptFilterMethod value)
    {
        // Identity is stored as a null entry, which removes the Name; other methods are converted
        // with EnumConverter.aqzf.
        azgm().bxsl(NameKey, value == CryptFilterMethod.Identity ? null : EnumConverter.aqzf<CryptFilterMethod>(value));
    }

    internal override Stream OpenDecodedStream(FileAccessMode mode, Stream stream, DecodeContext2 context)
    {
        // Decoding is refused under exactly the condition for which CanDecode returns false.
        if (azgj() != 0)
            throw new InvalidOperationException(ResourceStrings.GetString(-1864712577));

        return FilterBase.azgq(mode, stream);
    }

    internal override bool CanDecode(FileAccessMode mode)
    {
        return azgj() == 0;
    }
}
