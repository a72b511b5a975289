/*
 * Base for wrappers over a PDF data source that implements ConvertedValue by forwarding its
 * explicit members to protected virtual ones. By default the wrapper is not compressed or
 * encrypted and has no access flags, the flag setters throw NotSupportedException, and Initialize,
 * Load and Flush do nothing. Subclasses supply Source and override what they need.
 */
using System;
using System.Diagnostics;
using System.IO;

#nullable disable
internal abstract class CidSystemInfoBase : ConvertedValue
{
    internal abstract DataSource2 Source { get; }

    private protected CidSystemInfoBase()
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor LengthKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864737511), PdfObjectType2.Stream, 557, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);

    internal virtual PdfDictionary AsDictionary()
    {
        // Null when Source is not a PdfDictionary.
        return Source as PdfDictionary;
    }

    private protected virtual Boolean IsCompressed()
    {
        return false;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal virtual PdfDocument ParentDictionary => Source?.czfk?.cyty?.Content;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal virtual ElementNode ParentGroup => null;

    private protected virtual Boolean IsEncrypted()
    {
        return false;
    }

    internal virtual AccessFlags GetFlags()
    {
        return AccessFlags.None;
    }

    internal virtual void SetFlags(AccessFlags flags)
    {
        throw new NotSupportedException();
    }

    internal virtual AccessFlags GetExtraFlags()
    {
        return AccessFlags.None;
    }

    internal virtual void SetExtraFlags(AccessFlags flags)
    {
        throw new NotSupportedException();
    }

    public virtual fog ResolvedReference
    {
        get
        {
            // Returns null when there is no dictionary. Otherwise it reads the inheritable value
            // as a DecodeContext2. If a wrapper is already linked through cwbu().cyty, that
            // wrapper is cast to fog; if not, a new fog over a StreamAccessor for this object and
            // key is built on every call, with no caching here.
            PdfDictionary dictionary = AsDictionary();

            if (dictionary == null)
                return null;

            ConvertedValue value = ((DecodeContext2)dictionary.GetInheritableValue(LengthKey))?.cwbu().cyty;

            if (value == null)
                return new fog(StreamAccessor.Create(this, LengthKey));

            return (fog)value;
        }
    }

    internal virtual void Initialize()
    {
    }

    private protected virtual void Load(Stream stream)
    {
    }

    private protected virtual void Flush()
    {
    }

    internal virtual Boolean IsReadOnly()
    {
        // False when there is no Source.
        return Source?.IsReadOnly ?? false;
    }

    internal virtual void Flush2()
    {
        Source?.cpts();
    }

    #region ConvertedValue interface

    DataSource2 ConvertedValue.Source => Source;

    Boolean ConvertedValue.IsCompressed()
    {
        return IsCompressed();
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    PdfDocument ConvertedValue.Content => ParentDictionary;

    Boolean ConvertedValue.IsEncrypted()
    {
        return IsEncrypted();
    }

    void ConvertedValue.Load(Stream stream)
    {
        Load(stream);
    }

    void ConvertedValue.Flush()
    {
        Flush();
    }
    #endregion
}
