/*
 * Exposes one entry of a dictionary's AA sub-dictionary as the head of an action chain, so that a
 * PdfActionCollection can read and replace it through IPdfActionProvider. The entry info passed in
 * selects the entry. The AA dictionary is created on the first non-null assignment and removed
 * again once clearing leaves it empty. The static entry infos name the keys callers can select.
 */
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Actions;

internal sealed class PdfAdditionalActions : IPdfActionProvider
{
    private readonly PdfDictionary dictionary;
    private readonly PdfDictionaryEntryInfo entryInfo;

    internal PdfAdditionalActions(PdfDictionary dictionary, PdfDictionaryEntryInfo entryInfo)
    {
        this.dictionary = dictionary;
        this.entryInfo = entryInfo;
    }

    public PdfDictionary First
    {
        // Returns null when the AA dictionary is absent or lacks the selected entry.
        get => (PdfDictionary)((PdfDictionary)dictionary[AAEntryInfo])?[entryInfo];
        set
        {
            // A non-null head creates the AA dictionary when needed and then stores the head in
            // it.
            if (value != null)
                (((PdfDictionary)dictionary[AAEntryInfo]) ?? (PdfDictionary)(dictionary[AAEntryInfo] = PdfDictionary.Create()))[entryInfo] = value.AsSettable(false);
            else if (((PdfDictionary)dictionary[AAEntryInfo]) is { } aaDictionary)
            {
                aaDictionary[entryInfo] = null;
                // Removing an emptied AA dictionary means no empty AA entry is left behind.
                if (aaDictionary.Count == 0)
                    dictionary[AAEntryInfo] = null;
            }
        }
    }

    internal static readonly PdfDictionaryEntryInfo EEntryInfo = new("E", PdfValueTypes.Dictionary, 423, PdfVersion.PDF_1_2);
    internal static readonly PdfDictionaryEntryInfo XEntryInfo = new("X", PdfValueTypes.Dictionary, 423, PdfVersion.PDF_1_2);
    internal static readonly PdfDictionaryEntryInfo DEntryInfo = new("D", PdfValueTypes.Dictionary, 423, PdfVersion.PDF_1_2);
    internal static readonly PdfDictionaryEntryInfo UEntryInfo = new("U", PdfValueTypes.Dictionary, 423, PdfVersion.PDF_1_2);

    internal static readonly PdfDictionaryEntryInfo FoEntryInfo = new("Fo", PdfValueTypes.Dictionary, 423, PdfVersion.PDF_1_2);
    internal static readonly PdfDictionaryEntryInfo BlEntryInfo = new("Bl", PdfValueTypes.Dictionary, 423, PdfVersion.PDF_1_2);

    private static readonly PdfDictionaryEntryInfo AAEntryInfo = new("AA", PdfValueTypes.Dictionary, 423, PdfVersion.PDF_1_2);

    /// <summary>
    /// Clears only the U entry and drops the AA dictionary if that leaves it empty, the same
    /// cleanup the First setter does.
    /// </summary>
    public static void RemoveMouseUp(PdfDictionary dictionary)
    {
        if (((PdfDictionary)dictionary[AAEntryInfo]) is { } aaDictionary)
        {
            aaDictionary[UEntryInfo] = null;
            if (aaDictionary.Count == 0)
                dictionary[AAEntryInfo] = null;
        }
    }
}
