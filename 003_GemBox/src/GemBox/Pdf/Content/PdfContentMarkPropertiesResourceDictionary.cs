/*
 * Exposes the Properties entry of a resources dictionary as a collection of marked-content
 * property lists, each backed by a dictionary or an array. An item is written back as its own
 * source object. Get accepts either a resource name, resolved through the base lookup, or an
 * inline dictionary converted on the spot.
 */
using System;
using System.Diagnostics.Contracts;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

sealed class PdfContentMarkPropertiesResourceDictionary : PdfContentResourceDictionary<PdfContentMarkProperties>
{
	internal PdfContentMarkPropertiesResourceDictionary(PdfContentResources resources)
		: base(resources, PdfContentResources.PropertiesEntryInfo)
	{
	}

	protected override PdfDictionaryEntryInfo EntryInfo => PdfContentResources.PropertiesEntryInfo;

	protected override string GetNamePrefix(PdfContentMarkProperties item)
		=> item.source.ObjectType == PdfBasicObjectType.Dictionary ? "MC" : "AF";

	private protected override PdfContentMarkProperties ConvertItem(PdfBasicObject value)
		=> PdfContentMarkProperties.FromDictionaryOrArray((PdfBasicCollection) value);

	private protected override PdfBasicObject ConvertBackItem(PdfContentMarkProperties item)
		=> item.source;

	protected override string ValidateItemSource(PdfBasicObject value, int operandIndex)
	{
		switch (value.ObjectType)
		{
			case PdfBasicObjectType.Dictionary:
			case PdfBasicObjectType.Array:
				break;

			default:
				return Messages.InvalidOperandResourceType(operandIndex,
					this.EntryInfo.Key,
					value.ObjectType.ToPdfString(),
					PdfBasicObjectType.Dictionary.ToPdfString() + " or " + PdfBasicObjectType.Array.ToPdfString());
		}

		return null;
	}

	internal PdfContentMarkProperties Get(PdfBasicObject dictionaryOrName, int operandIndex, out string message)
	{
		switch (dictionaryOrName.ObjectType)
		{
			case PdfBasicObjectType.Name:
				return base.Get((PdfName) dictionaryOrName, operandIndex, out message);

			case PdfBasicObjectType.Dictionary:
				// An inline dictionary bypasses the resource dictionary and validation entirely.
				message = null;
				return PdfContentMarkProperties.FromDictionaryOrArray((PdfDictionary) dictionaryOrName);
		}

		// Any other operand type yields null with no message, so callers cannot tell it from a
		// valid absence.
		message = null;
		return null;
	}
}
