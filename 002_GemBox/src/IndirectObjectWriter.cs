/*
 * Writes indirect objects and object references through the PdfContentWriter base. When
 * ComponentInfo.LimitsEnabled is set and a pending dictionary is written, a counter on the object
 * table lets two through in full. After that, each one is written with an entry detached by
 * DictionaryHelper, and the entry is put back afterwards.
 */
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal abstract class IndirectObjectWriter : PdfContentWriter
{
	internal IndirectObjectWriter(ByteSinkBase sink, NumberFormatBase numberFormat) : base(sink, numberFormat)
	{
	}

	protected void WriteIndirectObject(PdfIndirectObject indirectObject)
	{
		PdfBasicObject value = indirectObject.Value;

		if (ComponentInfo.LimitsEnabled && DictionaryHelper.TryGetDictionary(value, out PdfDictionary dictionary) && indirectObject.Xref.IsPending())
		{
			// Parent must be a PdfDictionary, or this cast throws InvalidCastException.
			IndirectObjectTable table = ((PdfDictionary)indirectObject.Parent).State.ObjectTable;

			if (table.counter >= 2)
			{
				PdfBasicObject detached = DictionaryHelper.DetachEntry(indirectObject, dictionary);
				WriteObject(value);
				// Restoring after the write leaves the in-memory dictionary as it was before.
				if (detached != null)
					DictionaryHelper.RestoreEntry(dictionary, detached);
			}
			else
			{
				table.counter++;
				WriteObject(value);
			}
		}
		else
		{
			WriteObject(value);
		}
	}

	protected sealed override void WriteReference(PdfIndirectObjectIdentifier identifier)
	{
		// A reference is written as the object number, then the generation number, then a resolved
		// token.
		WriteInt32(identifier.ObjectNumber);
		WriteInt32(identifier.GenerationNumber);
		WriteToken(ResourceStrings.ResolveString(1898421578));
	}
}
