/*
 * Exposes the ColorSpace entry of a resources dictionary as a typed collection of color spaces.
 * Stored names or arrays are converted through PdfColorSpaces, and NameOrArray converts them back.
 * Lookup by name first tries names that PdfColorSpaces resolves on its own and only then falls
 * back to the resource dictionary, whose entries are validated before conversion.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

sealed class PdfColorSpaceResourceDictionary : PdfContentResourceDictionary<PdfColorSpace>
{
	internal PdfColorSpaceResourceDictionary(PdfContentResources resources)
		: base(resources, PdfContentResources.ColorSpaceEntryInfo)
	{
	}

	protected override PdfDictionaryEntryInfo EntryInfo => PdfContentResources.ColorSpaceEntryInfo;

	/// <summary>
	/// Generated keys are "CS" plus the collection's running counter, for example CS0, CS1.
	/// </summary>
	protected override string GetNamePrefix(PdfColorSpace item) => "CS";

	private protected override PdfColorSpace ConvertItem(PdfBasicObject value)
		=> PdfColorSpaces.FromNameOrArray(value);

	private protected override PdfBasicObject ConvertBackItem(PdfColorSpace item)
		=> item.NameOrArray;

	protected override string ValidateItemSource(PdfBasicObject value, int operandIndex)
	{
		switch (value.ObjectType)
		{
			case PdfBasicObjectType.Name:
				// A bare name is accepted only if it is one of the color space names usable
				// without parameters.
				if (!PdfColorSpaces.NameSpacesNames.Contains((PdfName) value))
					return Messages.InvalidOperandResourceTypeEntry(operandIndex, this.EntryInfo.Key,
						GemBox.Messages.Join(PdfColorSpaces.NameSpacesNames, ", ", false));
				break;

			case PdfBasicObjectType.Array:
				var array = (PdfArray) value;

				// An array must be non-empty and start with a known color space name. For example,
				// an empty array or one starting with a number gets the error listing both name
				// sets.
				if (!(array.Count > 0 && array[0, PdfColorSpace.NameItemInfo] is PdfName firstElementName &&
					(PdfColorSpaces.ArraySpacesNames.Contains(firstElementName) || PdfColorSpaces.NameSpacesNames.Contains(firstElementName))))
				{
					return Messages.InvalidOperandResourceTypeEntry(operandIndex,
						this.EntryInfo.Key,
						GemBox.Messages.Join(PdfColorSpaces.NameSpacesNames.Concat(PdfColorSpaces.ArraySpacesNames), ", ", false));
				}
				break;

			default:
				return Messages.InvalidOperandResourceType(operandIndex,
					this.EntryInfo.Key,
					value.ObjectType.ToPdfString(),
					(PdfValueTypes.Name | PdfValueTypes.Array).ToPdfString());
		}

		return null;
	}

	internal PdfColorSpace Get(PdfName name, int operandIndex, out string message)
	{
		// Names that PdfColorSpaces resolves need no resource entry at all, so the resource
		// dictionary is consulted only when this fails.
		if (PdfColorSpaces.TryFromName(name, out var colorSpace))
		{
			message = null;
			return colorSpace;
		}

		return base.Get(name, operandIndex, out message);
	}
}
