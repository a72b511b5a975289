/*
 * Detects dictionaries whose type entry is the OBJSTM name and keeps one object under a private
 * key on such a dictionary for later one-time retrieval. StashObject stores the value and
 * UnstashObject returns and removes it, so a second unstash gives null.
 */
using GemBox.Pdf;
using GemBox.Pdf.Objects;

static class PdfObjectHelpers
{
	private static readonly PdfName objectStreamType = PdfName.Create("OBJSTM");
	private static readonly PdfName stashKey = PdfName.Create("GemBoxDecodedStream");

	public static bool TryGetDictionaryOfType(PdfBasicObject obj, out PdfDictionary streamDictionary)
	{
		if (obj.ObjectType == PdfBasicObjectType.Dictionary)
		{
			PdfDictionary dictionary = obj as PdfDictionary;
			if (dictionary != null && dictionary.TryGetValue(PdfDictionary.TypeRule.GetName(), out var value) && objectStreamType.Equals(value.ResolveDirect()))
			{
				streamDictionary = dictionary;
				return true;
			}
		}

		streamDictionary = null;
		return false;
	}

	public static PdfBasicObject UnstashObject(PdfIndirectObject referenceId, PdfDictionary streamDictionary)
	{
		// The lookup runs only when the free-limit action of the document owning referenceId is
		// Stop; any other action throws FreeLimitReachedException.
		if (ComponentInfo.GetFreeLimitReachedAction((PdfDocument)((PdfDictionary)referenceId.Parent).State) == FreeLimitReachedAction.Stop)
		{
			PdfBasicObject result;
			if (streamDictionary.TryGetValue(stashKey, out result))
			{
				using (PdfBasicContainer.UpdateScope scope = streamDictionary.BeginUpdate())
				{
					streamDictionary.Remove(stashKey);
				}
				return result;
			}

			return null;
		}

		throw new FreeLimitReachedException();
	}

	public static void StashObject(PdfDictionary streamDictionary, PdfBasicObject data)
	{
		using (PdfBasicContainer.UpdateScope scope = streamDictionary.BeginUpdate())
		{
			streamDictionary.Add(stashKey, data);
		}
	}
}
