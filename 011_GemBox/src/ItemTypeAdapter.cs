/// <summary>
/// Adapts the XObject entries of a resource dictionary to a list of ParameterSet items. A stream is
/// read through its dictionary and any other value is used as a dictionary, and an item is stored
/// back as the object returned by bike.
/// </summary>
internal sealed class ItemTypeAdapter : ResourceListBase<ParameterSet>
{
	internal ItemTypeAdapter(PdfResourceDictionary resources)
		: base(resources, PdfResourceDictionary.XObjectKey)
	{
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	protected override VersionedName GetDefaultName()
	{
		return PdfResourceDictionary.XObjectKey;
	}

	protected override string GetBaseName(ParameterSet item)
	{
		// Every item gets the same base name, whatever it holds.
		return StringTable.bvwc(-1060729930);
	}

	private protected override ParameterSet ToItem(PdfValue value)
	{
		return ParameterSet.bwfd((value.__nf4a2788f9aeacdc340dc7741() == ValueKind.Stream) ? ((PdfStream)(object)value).GetDictionary() : ((PdfDictionary)(object)value));
	}

	private protected override PdfValue ToElement(ParameterSet item)
	{
		return item.__n134d211ec1f5141df25a11ca().bike();
	}

	/// <summary>
	/// Returns null for a value that needs no message and a formatted message otherwise. Kinds 6
	/// and 7, the two cast below, pass when their detected type is 0 or Pattern. Every other kind
	/// gets a message naming its kind.
	/// </summary>
	protected override string GetNameForIndex(PdfValue value, int index)
	{
		ValueKind kind = value.__nf4a2788f9aeacdc340dc7741();
		if ((uint)(kind - 6) <= 1u)
		{
			// The detection is asked with Pattern as the expected type. When no type is found the
			// value falls through to the tagged message.
			PdfObjectType2? objectType = PdfObjectHelper.aolx((value.__nf4a2788f9aeacdc340dc7741() == ValueKind.Stream) ? ((PdfStream)(object)value).GetDictionary() : ((PdfDictionary)(object)value), false, false, PdfObjectType2.Pattern);
			if (objectType.HasValue)
			{
				PdfObjectType2 valueOrDefault = objectType.GetValueOrDefault();
				if ((int)valueOrDefault == 0 || valueOrDefault == PdfObjectType2.Pattern)
				{
					return null;
				}
			}
			return MessageFormatter.FormatTagged(index, GetDefaultName().GetName(), PdfObjectType2.Pattern);
		}
		return MessageFormatter.FormatQuadLabeled(index, GetDefaultName().GetName(), ValueTypeNames.GetFlagName(value.__nf4a2788f9aeacdc340dc7741()), ValueTypeNames.GetKindName((PdfObjectType)192));
	}
}
