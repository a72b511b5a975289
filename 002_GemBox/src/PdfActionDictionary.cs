/*
 * Reads and writes one slot of a container dictionary that sits under ContainerKey in a parent PDF
 * dictionary. The entryKey given to the constructor chooses which slot this instance manages; the
 * static descriptors are the available slot keys, all optional dictionaries. The setter creates
 * the container on the first non-null write. The setter and ClearNestedEntry both remove the
 * container from the parent once its last entry is cleared, so neither leaves an empty container
 * behind.
 */
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed partial class PdfActionDictionary : IPdfActionHolder
{
	private readonly PdfEntryDescriptor entryKey;

	internal PdfActionDictionary(PdfDictionary dictionary, PdfEntryDescriptor entryKey)
	{
		this.dictionary = dictionary;
		this.entryKey = entryKey;
	}

	private static readonly PdfEntryDescriptor ContainerKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898153493), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);
	internal static readonly PdfEntryDescriptor PrimaryKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417169), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);
	internal static readonly PdfEntryDescriptor SecondaryKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417289), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);
	internal static readonly PdfEntryDescriptor TertiaryKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417177), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);
	internal static readonly PdfEntryDescriptor NestedKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417249), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);
	internal static readonly PdfEntryDescriptor AlternateKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898153486), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);
	internal static readonly PdfEntryDescriptor FallbackKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898153479), PdfObjectType2.Dictionary, 423, PdfVersion.PDF_1_2, PdfRequirement.Optional, null);

	public PdfDictionary NestedDictionary
	{
		get
		{
			// When the container is absent, the null-conditional yields null without creating the
			// container.
			return (PdfDictionary)((PdfDictionary)dictionary.GetEntry(ContainerKey))?.GetEntry(entryKey);
		}
		set
		{
			PdfDictionary container = (PdfDictionary)dictionary.GetEntry(ContainerKey);
			if (value != null)
			{
				if (container == null)
					dictionary.SetEntry(ContainerKey, container = PdfDictionary.Create());

				// The stored value is the result of boku(false) applied to the value, not the
				// value as passed.
				container.SetEntry(entryKey, value.boku(false));
				return;
			}

			if (container != null)
			{
				// Setting null clears the slot; the Count check that follows then decides whether
				// the container itself is dropped.
				container.SetEntry(entryKey, null);
				if (container.Count == 0)
					dictionary.SetEntry(ContainerKey, null);
			}
		}
	}

	/// <summary>
	/// Static counterpart of the setter's null branch, fixed to NestedKey, for use on a dictionary
	/// that has no wrapper instance.
	/// </summary>
	public static void ClearNestedEntry(PdfDictionary target)
	{
		PdfDictionary container = (PdfDictionary)target.GetEntry(ContainerKey);
		if (container != null)
		{
			container.SetEntry(NestedKey, null);
			if (container.Count == 0)
				target.SetEntry(ContainerKey, null);
		}
	}
}
