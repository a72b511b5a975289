/*
 * Loads a catalog entry as a color space. Objects are converted to color spaces through
 * ColorSpaceRegistry and converted back by the color space itself. Validate checks the raw object
 * before conversion. It returns null when the object is acceptable and otherwise a formatted error
 * message that names the object number and the entry.
 */
using System;
using System.Linq;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

internal sealed class PdfColorSpaceConverter : ObjectLoaderBase<PdfColorSpace>
{
	internal PdfColorSpaceConverter(PdfCatalog owner) : base(owner, PdfCatalog.bema)
	{
	}

	protected override PdfEntryDescriptor __n5b30801840457ccaa741f2e0
	{
		get
		{
			return PdfCatalog.bema;
		}
	}

	protected override string GetDisplayName(PdfColorSpace thing)
	{
		return ResourceStrings.ResolveString(1898425362);
	}

	private protected override PdfColorSpace ConvertFromObject(PdfBasicObject obj)
	{
		return ColorSpaceRegistry.GetColorSpace(obj);
	}

	private protected override PdfBasicObject ConvertToObject(PdfColorSpace thing)
	{
		return thing.__n92f8b3c7af1e376032f0b095();
	}

	/// <summary>
	/// A name must be one of the registry's color-space names. An array is accepted only when its
	/// first item resolves to a name found among either the factory names or the color-space names,
	/// so an empty array fails. Any other object type is reported as its actual type against the
	/// expected name-or-array.
	/// </summary>
	protected override string Validate(PdfBasicObject obj, int objNumber)
	{
		PdfBasicObjectType objectType = obj.ObjectType;
		if (objectType != PdfBasicObjectType.Name)
		{
			if (objectType != PdfBasicObjectType.Array)
			{
				return ContentFormatter.FormatQuad(objNumber, this.__n5b30801840457ccaa741f2e0.GetPdfName(), PdfObjectExtensions3.GetTypeName(obj.ObjectType), PdfObjectExtensions3.GetTypeName(PdfObjectType2.NameOrArray));
			}
			PdfArray pdfArray = (PdfArray)obj;
			if (pdfArray.Count > 0)
			{
				PdfName pdfName = pdfArray.ResolveItem(0, PdfColorSpace.bkwl) as PdfName;
				if (pdfName != null && (ColorSpaceRegistry.GetColorSpaceFactoryNames().Contains(pdfName) || ColorSpaceRegistry.GetColorSpaceNames().Contains(pdfName)))
				{
					return null;
				}
			}
			return ContentFormatter.FormatTriple3(objNumber, this.__n5b30801840457ccaa741f2e0.GetPdfName(), FormatHelpers.JoinItems(ColorSpaceRegistry.GetColorSpaceNames().Concat(ColorSpaceRegistry.GetColorSpaceFactoryNames()), ResourceStrings.ResolveString(1898437567), false));
		}
		if (!ColorSpaceRegistry.GetColorSpaceNames().Contains((PdfName)obj))
		{
			return ContentFormatter.FormatTriple3(objNumber, this.__n5b30801840457ccaa741f2e0.GetPdfName(), FormatHelpers.JoinItems(ColorSpaceRegistry.GetColorSpaceNames(), ResourceStrings.ResolveString(1898437567), false));
		}
		return null;
	}

	internal PdfColorSpace ResolveColorSpace(PdfName name, int objNumber, out string error)
	{
		PdfColorSpace result;
		// A name the registry knows is returned directly with a null error; any other name is
		// passed to zgw.
		if (ColorSpaceRegistry.TryGetColorSpace(name, out result))
		{
			error = null;
			return result;
		}
		return this.zgw(name, objNumber, out error);
	}
}
