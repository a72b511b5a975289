/*
 * Represents stamp annotations and holds helpers for stamp icons. The static constructor defines
 * the icon name entry and registers the factory that wraps loaded dictionaries. SetIcon maps an
 * icon value to the stored name. CalculateIconSize fits an icon's natural size into a requested
 * box, and GetIconDisplayName turns an icon enum name into readable words. Intent is limited to
 * the stamp range of intents. CreateInstance and CopyPropertiesFrom clone a stamp, copying the
 * icon entry unchanged after the base properties.
 */
using System;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

public sealed class PdfStampAnnotation : PdfMarkupAnnotation
{
	private static readonly PdfPropertyInfo IconEntry;

	private PdfStampAppearance appearance;

	static PdfStampAnnotation()
	{
		IconEntry = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898283251), PdfObjectType.Name, 413, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfStampAnnotation>(dictionary => new PdfStampAnnotation(dictionary)));
	}

	private PdfStampAnnotation(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	internal static PdfStampAnnotation CreateStamp(PdfRectangle bounds)
	{
		var pdfStampAnnotation = new PdfStampAnnotation(PdfDictionary.Create());
		pdfStampAnnotation.InitializeBounds(bounds);
		return pdfStampAnnotation;
	}

	private protected override void InitializeBounds(PdfRectangle bounds)
	{
		// Both the type and the bounds are written here, because the factory constructor leaves
		// the dictionary unchanged.
		SetAnnotationType(PdfAnnotationType.Stamp);
		SetBounds(bounds);
	}

	public override PdfAnnotationType AnnotationType => PdfAnnotationType.Stamp;

	public PdfStampAppearance Appearance => appearance ?? (appearance = new PdfStampAppearance(this));

	[global::System.Runtime.CompilerServices.SpecialName]
	private protected override PdfAppearance GetAppearance()
	{
		return Appearance;
	}

	internal void SetIcon(PdfStampIcon icon)
	{
		// An icon value of zero stores the empty name, and Draft stores null. Every other icon is
		// stored as its name from EnumHelper.
		Entries.SetEntry(IconEntry, (icon != 0) ? ((icon != PdfStampIcon.Draft) ? EnumHelper.ToPdfName(icon) : null) : PdfAppearance.EmptyName);
	}

	public PdfMarkupAnnotationIntent Intent => base.Intent;

	private protected override bool IsIntentSupported(PdfMarkupAnnotationIntent intent)
	{
		// Accepts the intents from StampImage to StampDynamic inclusive, following the enum's
		// declared order.
		return intent >= PdfMarkupAnnotationIntent.StampImage && intent <= PdfMarkupAnnotationIntent.StampDynamic;
	}

	/// <summary>
	/// For a known icon, the natural size is scaled to fit the box while keeping its aspect ratio.
	/// The slack on the longer axis is split so the icon is centered, which moves x or y through
	/// the ref parameters. For example, a natural size of 20 by 10 in a 40 by 40 box gives scales 2
	/// and 4. The result is 40 by 20, with y moved up by 10.
	/// </summary>
	internal static PdfSize CalculateIconSize(ref double x, ref double y, double width, double height, PdfStampIcon icon)
	{
		PdfSize pdfSize;
		if (icon != 0)
		{
			pdfSize = AppearanceBuilder.GetIconSize(AppearanceBuilder.GetIconKey(icon));
			if (width > 0.0 && height > 0.0)
			{
				var horizontalScale = width / pdfSize.Width;
				var verticalScale = height / pdfSize.Height;
				if (horizontalScale < verticalScale)
				{
					pdfSize = new PdfSize(width, horizontalScale * pdfSize.Height);
					y += (height - pdfSize.Height) / 2.0;
				}
				else if (verticalScale < horizontalScale)
				{
					pdfSize = new PdfSize(verticalScale * pdfSize.Width, height);
					x += (width - pdfSize.Width) / 2.0;
				}
				else
				{
					pdfSize = new PdfSize(width, height);
				}
			}
			else if (width > 0.0)
			{
				pdfSize = new PdfSize(width, width / pdfSize.Width * pdfSize.Height);
			}
			else if (height > 0.0)
			{
				pdfSize = new PdfSize(height / pdfSize.Height * pdfSize.Width, height);
			}
		}
		else
		{
			// For an icon value of zero there is no natural size, so both width and height must be
			// positive or an ArgumentOutOfRangeException is thrown.
			if (!(width > 0.0))
			{
				throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898164848), width, PdfFormatter.FormatEntry(0));
			}
			if (!(height > 0.0))
			{
				throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898164843), height, PdfFormatter.FormatEntry(0));
			}
			pdfSize = new PdfSize(width, height);
		}
		return pdfSize;
	}

	internal static string GetIconDisplayName(PdfStampIcon icon)
	{
		var text = icon.ToString();
		// At most one of three known prefixes is removed, by its fixed length of 16, 8 or 7
		// characters.
		if (text.StartsWith(PdfResourceStrings.ResolveString(1898164894), StringComparison.Ordinal))
		{
			text = text.Substring(16);
		}
		else if (text.StartsWith(PdfResourceStrings.ResolveString(1898164869), StringComparison.Ordinal))
		{
			text = text.Substring(8);
		}
		else if (text.StartsWith(PdfResourceStrings.ResolveString(1898164916), StringComparison.Ordinal))
		{
			text = text.Substring(7);
		}
		var flag = false;
		// Spacing is added only when an uppercase letter follows the first character. A name that
		// is all lowercase after its first letter is returned unchanged.
		for (var i = 1; i < text.Length; i++)
		{
			if (char.IsUpper(text[i]))
			{
				flag = true;
				break;
			}
		}
		if (flag)
		{
			var stringBuilder = StringBuilderPool.Rent(16);
			stringBuilder.Append(text[0]);
			// Inserts a space before each later uppercase letter, so AbcDef becomes Abc Def.
			for (var j = 1; j < text.Length; j++)
			{
				var c = text[j];
				if (char.IsUpper(c))
				{
					stringBuilder.Append(' ').Append(c);
				}
				else
				{
					stringBuilder.Append(c);
				}
			}
			text = StringBuilderPool.ToStringAndReturn(stringBuilder);
		}

		return text;
	}

	internal override PdfAnnotation CreateInstance(PdfRectangle bounds)
	{
		return CreateStamp(bounds);
	}

	internal override void CopyPropertiesFrom(PdfAnnotation source)
	{
		base.CopyPropertiesFrom(source);
		CopyPropertiesFrom((PdfStampAnnotation)source);
	}

	private void CopyPropertiesFrom(PdfStampAnnotation source)
	{
		// The raw entry is copied as is, including a missing or empty icon name.
		Entries.SetEntry(IconEntry, source.Entries.GetEntry(IconEntry));
	}
}
