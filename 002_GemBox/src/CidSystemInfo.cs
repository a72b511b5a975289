/*
 * Wraps a PDF dictionary that holds three required entries and gives typed access to them: a
 * registry and an ordering, both ASCII literal strings, and an integer supplement. The static
 * constructor registers a factory so dictionaries of this kind are wrapped on demand, and each
 * wrapper links itself to its dictionary through State. CreateDefault builds a fresh three-entry
 * dictionary, and GetCharacterCollection and Matches compare the stored registry and ordering
 * values.
 */
using System;
using System.Globalization;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

internal sealed partial class CidSystemInfo : PdfObject
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor RegistryEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898150730), PdfObjectType2.String, 276, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor OrderingEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898165486), PdfObjectType2.String, 277, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor SupplementEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898150777), PdfObjectType2.Number, 277, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

    static CidSystemInfo()
    {
        // Registration runs once, before the type is first used, so dictionaries can be turned
        // into CidSystemInfo instances through the shared factory.
        PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<CidSystemInfo>(dictionary => new CidSystemInfo(dictionary)));
    }

    private CidSystemInfo(PdfDictionary dictionary)
    {
        alqz = dictionary;
        alqz.State = this;
    }

    internal sealed override PdfBasicCollection Source => alqz;

    #region  PdfObject

    internal sealed override PdfDictionary GetDictionary()
    {
        return alqz;
    }

    internal static CidSystemInfo CreateDefault(string registry, string ordering, int supplement)
    {
        // The dictionary is created with room for three entries, one per descriptor, and MakeDeep
        // runs only after all three are set.
        CidSystemInfo info = new CidSystemInfo(PdfDictionary.Create(3));
        info.SetRegistry(registry);
        info.SetOrdering(ordering);
        info.SetSupplement(supplement);
        info.alqz.MakeDeep();
        return info;
    }

    #endregion

    #region  CIDSystemInfo

    private void SetRegistryValue(PdfString value)
    {
        alqz.SetEntry(RegistryEntry, value);
    }

    private void SetOrderingValue(PdfString value)
    {
        alqz.SetEntry(OrderingEntry, value);
    }

    private void SetSupplementValue(PdfInteger value)
    {
        alqz.SetEntry(SupplementEntry, value);
    }

    public string GetRegistry()
    {
        return alrb().ToString(PdfEncoding.ASCII);
    }

    private void SetRegistry(string value)
    {
        SetRegistryValue(PdfString.Create(value, PdfEncoding.ASCII, PdfStringForm.Literal));
    }

    public string GetOrdering()
    {
        return alrd().ToString(PdfEncoding.ASCII);
    }

    private void SetOrdering(string value)
    {
        SetOrderingValue(PdfString.Create(value, PdfEncoding.ASCII, PdfStringForm.Literal));
    }

    public int GetSupplement()
    {
        return alrf().Value;
    }

    private void SetSupplement(int value)
    {
        SetSupplementValue(PdfInteger.Create(value));
    }

    #endregion

    internal CidOrdering GetCharacterCollection()
    {
        // Maps only when the registry matches one resolved value and the ordering matches one of
        // four others. Any other registry or ordering, including a matching registry with an
        // unlisted ordering, gives Unknown.
        if (GetRegistry() == ResourceStrings.ResolveString(1898293653))
        {
            string ordering = GetOrdering();
            if (ordering == ResourceStrings.ResolveString(1898150104))
            {
                return CidOrdering.Adobe_GB1_UCS2;
            }
            if (ordering == ResourceStrings.ResolveString(1898150098))
            {
                return CidOrdering.Adobe_CNS1_UCS2;
            }
            if (ordering == ResourceStrings.ResolveString(1898150085))
            {
                return CidOrdering.Adobe_Japan1_UCS2;
            }
            if (ordering == ResourceStrings.ResolveString(1898150138))
            {
                return CidOrdering.Adobe_Korea1_UCS2;
            }
        }
        return CidOrdering.Unknown;
    }

    /// <summary>
    /// Compares the registry values and then the ordering values through alrb and alrd. The
    /// supplement is ignored, so two infos that differ only in supplement match.
    /// </summary>
    internal bool Matches(CidSystemInfo other)
    {
        if (alrb().Equals(other.alrb()))
        {
            return alrd().Equals(other.alrd());
        }
        return false;
    }

    #region  Object

    public override string ToString()
    {
        // Formats with the invariant culture so the supplement's digits do not vary with the
        // current culture.
        return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898150127), GetRegistry(), GetOrdering(), GetSupplement());
    }

    #endregion
}
