/*
 * Wraps a page dictionary and reads or writes page attributes through key descriptors built in the
 * static constructor. To find a box, it takes the box kind from the document's viewer preferences.
 * Unset bleed, trim and art boxes fall back to the crop box, and every box except the media box is
 * clipped to the media box. Rotation and other inherited attributes are found by walking from this
 * page up through its parent pages until one dictionary holds the key. InheritAttributes copies
 * those found values into this page's own dictionary.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal abstract partial class PdfPageBase : EncodingBase
{
	internal sealed override ObjectCollectionBase Source
	{
		get
		{
			return pageDictionary;
		}
	}

	[SpecialName]
	internal sealed override PdfDictionary2 GetPageDictionary()
	{
		return pageDictionary;
	}

	[SpecialName]
	internal abstract override CryptParams Kind();

	[SpecialName]
	internal abstract override void SetKind(CryptParams kind);

	internal abstract int GetPageIndex();

	internal abstract PdfPageBase CreateCopy();

	/// <summary>
	/// Each descriptor combines a key label with an expected object type, a minimum PDF version and
	/// a requirement. Only the parent key is marked indirect, and the bleed, trim and art boxes
	/// require PDF 1.3.
	/// </summary>
	static PdfPageBase()
	{
		ParentKey = new ValueDescriptor(StringTable.GetLabel(-535437317), ObjectType.Dictionary, 85, PdfVersion.PDF_1_0, PdfRequirement.Indirect, null);
		MediaBoxKey = new ValueDescriptor(StringTable.GetLabel(-535543839), ObjectType.Array, 85, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		CropBoxKey = new ValueDescriptor(StringTable.GetLabel(-535544048), ObjectType.Array, 85, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		BleedBoxKey = new ValueDescriptor(StringTable.GetLabel(-535544050), ObjectType.Array, 85, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);
		TrimBoxKey = new ValueDescriptor(StringTable.GetLabel(-535544003), ObjectType.Array, 85, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);
		ArtBoxKey = new ValueDescriptor(StringTable.GetLabel(-535544021), ObjectType.Array, 85, PdfVersion.PDF_1_3, PdfRequirement.Optional, null);
		RotateKey = new ValueDescriptor(StringTable.GetLabel(-535543976), ObjectType.Number, 86, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		GroupKey = new ValueDescriptor(StringTable.GetLabel(-535447111), ObjectType.Dictionary, 85, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
	}

	/// <summary>
	/// Setting Parent lets code that holds only the dictionary reach this wrapper; Document and
	/// ParentPage rely on this link.
	/// </summary>
	private protected PdfPageBase(PdfDictionary2 dic)
	{
		pageDictionary = dic;
		pageDictionary.Parent = this;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal IPageContainer Document
	{
		get
		{
			// This is a hard cast, so a parent of another type throws InvalidCastException. A
			// missing parent dictionary gives null.
			return (IPageContainer)pageDictionary.ParentDictionary?.Parent;
		}
	}

	public ObjectCollectionHost ParentPage
	{
		get
		{
			// This is a soft cast, so a parent that is not an ObjectCollectionHost gives null
			// instead of an exception.
			return pageDictionary.ParentDictionary?.Parent as ObjectCollectionHost;
		}
		private set
		{
			// Stores the parent's own page dictionary under the parent key, or null when value is
			// null.
			pageDictionary.SetRef(ParentKey, (value != null) ? value.GetPageDictionary() : null);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal BindingContext Group
	{
		get
		{
			return BindingContext.FromObject(pageDictionary.GetDirect(GroupKey));
		}
		set
		{
			pageDictionary.SetRef(GroupKey, (value != null) ? value.GetPageDictionary().Copy(true) : null);
		}
	}

	public void SetMediaBox(BoundingRect2 rectangle)
	{
		pageDictionary.SetRef(MediaBoxKey, (rectangle != null) ? rectangle.Source.Copy(false) : null);
	}

	public void SetMediaBox(double llx, double lly, double urx, double ury)
	{
		SetMediaBox(BoundingRect2.Create(llx, lly, urx, ury));
	}

	public void SetMediaBox(double urx, double ury)
	{
		SetMediaBox(0.0, 0.0, urx, ury);
	}

	public void SetCropBox([AllowNull] BoundingRect2 rectangle)
	{
		pageDictionary.SetRef(CropBoxKey, (rectangle != null) ? rectangle.Source.Copy(false) : null);
	}

	public void SetCropBox(double llx, double lly, double urx, double ury)
	{
		SetCropBox(BoundingRect2.Create(llx, lly, urx, ury));
	}

	public void SetCropBox(double urx, double ury)
	{
		SetCropBox(0.0, 0.0, urx, ury);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected BoundingRect2 BleedBox
	{
		get;
	}

	/// <summary>
	/// An unset bleed box falls back to the crop box; the trim and art box getters below follow the
	/// same rule.
	/// </summary>
	private protected BoundingRect2 GetBleedBox()
	{
		return BleedBox ?? GetCropBox();
	}

	private protected void SetBleedBox(BoundingRect2 rectangle)
	{
		pageDictionary.SetRef(BleedBoxKey, (rectangle != null) ? rectangle.Source.Copy(false) : null);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected BoundingRect2 TrimBox
	{
		get;
	}

	private protected BoundingRect2 GetTrimBox()
	{
		return TrimBox ?? GetCropBox();
	}

	private protected void SetTrimBox(BoundingRect2 rectangle)
	{
		pageDictionary.SetRef(TrimBoxKey, (rectangle != null) ? rectangle.Source.Copy(false) : null);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected BoundingRect2 ArtBox
	{
		get;
	}

	private protected BoundingRect2 GetArtBox()
	{
		return ArtBox ?? GetCropBox();
	}

	private protected void SetArtBox(BoundingRect2 rectangle)
	{
		pageDictionary.SetRef(ArtBoxKey, (rectangle != null) ? rectangle.Source.Copy(false) : null);
	}

	internal BoundingRect2 GetScreenBox()
	{
		return GetBox(OutputTarget.Screen);
	}

	private protected BoundingRect2 GetBox(OutputTarget areaBox)
	{
		// Document is dereferenced without a check, so a page with no parent dictionary throws
		// NullReferenceException here.
		return GetBoxOfKind(Document.GetViewerPreferences().GetAreaBox(areaBox));
	}

	internal BoundingRect2 GetAlternateBox(OutputTarget areaBox)
	{
		return GetBoxOfKind(Document.GetViewerPreferences().GetClipBox(areaBox));
	}

	/// <summary>
	/// Every kind except the media box is clipped, and any unlisted kind returns the media box
	/// itself.
	/// </summary>
	private BoundingRect2 GetBoxOfKind(PageBoxKind boxType)
	{
		switch (boxType)
		{
		case PageBoxKind.CropBox:
			return ClipToMediaBox(GetCropBox());
		case PageBoxKind.BleedBox:
			return ClipToMediaBox(GetBleedBox());
		case PageBoxKind.TrimBox:
			return ClipToMediaBox(GetTrimBox());
		case PageBoxKind.ArtBox:
			return ClipToMediaBox(GetArtBox());
		default:
			return GetMediaBox();
		}
	}

	/// <summary>
	/// Returns subset unchanged when it is the media box object itself or lies entirely inside it;
	/// otherwise returns the intersection of the two. Example: a media box of 0,0,595,842 and a
	/// crop box of -10,0,600,842 give 0,0,595,842.
	/// </summary>
	private BoundingRect2 ClipToMediaBox(BoundingRect2 subset)
	{
		BoundingRect2 rectangle = GetMediaBox();
		if (ReferenceEquals(subset, rectangle))
		{
			return subset;
		}
		if (subset.GetLeft() >= rectangle.GetLeft() && subset.GetBottom() >= rectangle.GetBottom() && subset.GetRight() <= rectangle.GetRight() && subset.GetTop() <= rectangle.GetTop())
		{
			return subset;
		}
		return BoundingRect2.Create(Math.Max(subset.GetLeft(), rectangle.GetLeft()), Math.Max(subset.GetBottom(), rectangle.GetBottom()), Math.Min(subset.GetRight(), rectangle.GetRight()), Math.Min(subset.GetTop(), rectangle.GetTop()));
	}

	public int GetRotation()
	{
		// The inherited value is cast directly, so a rotate entry of another type throws
		// InvalidCastException. If no page up the chain has the entry, the rotation is 0.
		CachedNumber number = (CachedNumber)GetInheritedValue(RotateKey);
		if (number == null)
		{
			return 0;
		}
		return number.GetInt();
	}

	public void SetRotation(int value)
	{
		// Any multiple of 90 passes, including negative values and values above 360: -90 and 450
		// are accepted, while 45 throws ArgumentException. The value is stored on this page only.
		if (value % 90 != 0)
		{
			throw new ArgumentException(MessageFormatter.ArgumentMustBeMultipleOf(90), StringTable.GetLabel(-535543979));
		}
		pageDictionary.SetRef(RotateKey, CachedNumber.ValueOf(value));
	}

	internal void SetParent(ObjectCollectionHost value)
	{
		ParentPage = value;
	}

	/// <summary>
	/// Creates a group only when none is present, and sets a media box from the origin to 595.32 by
	/// 841.92 only when GetMediaBox returns null.
	/// </summary>
	internal void EnsureDefaults()
	{
		if (Group == null)
		{
			Group = BindingContext.Create(false);
		}
		if (GetMediaBox() == null)
		{
			SetMediaBox(0.0, 0.0, 595.32, 841.92);
		}
	}

	/// <summary>
	/// Only these four keys are copied down; the bleed, trim and art boxes are not.
	/// </summary>
	internal void InheritAttributes()
	{
		InheritAttribute(GroupKey);
		InheritAttribute(MediaBoxKey);
		InheritAttribute(CropBoxKey);
		InheritAttribute(RotateKey);
	}

	private void InheritAttribute(ValueDescriptor dicEntry)
	{
		// Entries already set directly on this page are left unchanged.
		if (pageDictionary.GetDirect(dicEntry) == null)
		{
			Value2 value = GetInheritedValue(dicEntry);
			if (value != null)
			{
				// A non-scalar item that is not yet resolved is resolved first, and
				// ResolveReference is applied before the value is stored.
				if (!value.IsScalar())
				{
					ICollectionItem item = (ICollectionItem)value;
					if (!item.IsResolved())
					{
						value = item.Resolve(true);
					}
				}
				pageDictionary.SetRef(dicEntry, value.ResolveReference());
			}
		}
	}

	private Value2 GetInheritedValue(ValueDescriptor dicEntry)
	{
		// Starts at this page, so a direct entry takes precedence over any ancestor's. The first
		// non-null value found going up is returned; otherwise the result is null.
		for (PdfPageBase node = this; node != null; node = node.ParentPage)
		{
			Value2 value = node.pageDictionary.GetDirect(dicEntry);
			if (value != null)
			{
				return value;
			}
		}
		return null;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly CryptParams[] pageKinds = new CryptParams[]
	{
		CryptParams.Pages,
		CryptParams.Page
	};

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor ParentKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor MediaBoxKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor CropBoxKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor BleedBoxKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor TrimBoxKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor ArtBoxKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor RotateKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly ValueDescriptor GroupKey;
}
