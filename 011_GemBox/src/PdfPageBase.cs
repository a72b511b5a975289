internal abstract partial class PdfPageBase : ObjectBase {
	/// <summary>
	/// Holds the two node kinds used here, Pages and Page.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly PdfObjectType2[] nodeTypes = new PdfObjectType2[]{ PdfObjectType2.Pages, PdfObjectType2.Page };

	/// <summary>
	/// Each key pairs a name from the string table with an expected value type, a PdfVersion and
	/// reference flags; the parent link is marked Indirect, the others Optional.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName parentKey = new VersionedName(StringTable.GetString(-1061105040), PdfObjectType.Dictionary, 85, PdfVersion.PDF_1_0, ReferenceFlags.Indirect, default(System.Nullable<ReferenceFlags>));

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName mediaBoxKey = new VersionedName(StringTable.GetString(-1061129715), PdfObjectType.Array, 85, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName cropBoxKey = new VersionedName(StringTable.GetString(-1061129700), PdfObjectType.Array, 85, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName bleedBoxKey = new VersionedName(StringTable.GetString(-1061129710), PdfObjectType.Array, 85, PdfVersion.PDF_1_3, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName trimBoxKey = new VersionedName(StringTable.GetString(-1061129631), PdfObjectType.Array, 85, PdfVersion.PDF_1_3, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName artBoxKey = new VersionedName(StringTable.GetString(-1061129609), PdfObjectType.Array, 85, PdfVersion.PDF_1_3, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName rotateKey = new VersionedName(StringTable.GetString(-1061129660), PdfObjectType.Number, 86, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly VersionedName groupKey = new VersionedName(StringTable.GetString(-1061094346), PdfObjectType.Dictionary, 85, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));

	internal sealed override ObjectSource Source {
		get {
			return dictionary;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sealed override PdfDictionary GetNativeDictionary() {
		return dictionary;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal PdfDocument ParentNode {
		get {
			return (PdfDocument)(object)dictionary.OwningDictionary?.Owner;
		}
	}

	public PageCollection Parent {
		private set {
			// Stores the collection's native dictionary under the parent key, or null when the
			// value is null.
			dictionary.SetValue(parentKey, value != null ? value.GetNativeDictionary() : null);
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal PdfResourceDictionary Group {
		set {
			// Stores an editable version of the group's dictionary, or null.
			dictionary.SetValue(groupKey, value != null ? value.GetDictionary().GetEditableVersion(true) : null);
		}
	}

	public void SetMediaBox(BoundingBox3 box) {
		// Every box setter follows this pattern: it stores an editable version of the box's source
		// under its key, or null for a null box.
		dictionary.SetValue(mediaBoxKey, box != null ? box.Source.GetEditableVersion(false) : null);
	}

	public void SetMediaBox(double left, double bottom, double right, double top) {
		SetMediaBox(BoundingBox3.Create(left, bottom, right, top));
	}

	/// <summary>
	/// Places the box at the origin, so (612, 792) becomes left 0, bottom 0, right 612, top 792.
	/// </summary>
	public void SetMediaBox(double width, double height) {
		SetMediaBox(0, 0, width, height);
	}

	public void SetCropBox([System.Diagnostics.CodeAnalysis.AllowNull] BoundingBox3 box) {
		dictionary.SetValue(cropBoxKey, box != null ? box.Source.GetEditableVersion(false) : null);
	}

	public void SetCropBox(double left, double bottom, double right, double top) {
		SetCropBox(BoundingBox3.Create(left, bottom, right, top));
	}

	public void SetCropBox(double width, double height) {
		SetCropBox(0, 0, width, height);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected BoundingBox3 RawBleedBox {
		get;
	}

	private protected BoundingBox3 GetBleedBox() {
		// Without its own bleed box the page falls back to the crop box; the trim and art boxes
		// below fall back the same way.
		return RawBleedBox ?? GetCropBox();
	}

	private protected void SetBleedBox(BoundingBox3 box) {
		dictionary.SetValue(bleedBoxKey, box != null ? box.Source.GetEditableVersion(false) : null);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected BoundingBox3 RawTrimBox {
		get;
	}

	private protected BoundingBox3 GetTrimBox() {
		return RawTrimBox ?? GetCropBox();
	}

	private protected void SetTrimBox(BoundingBox3 box) {
		dictionary.SetValue(trimBoxKey, box != null ? box.Source.GetEditableVersion(false) : null);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected BoundingBox3 RawArtBox {
		get;
	}

	private protected BoundingBox3 GetArtBox() {
		return RawArtBox ?? GetCropBox();
	}

	private protected void SetArtBox(BoundingBox3 box) {
		dictionary.SetValue(artBoxKey, box != null ? box.Source.GetEditableVersion(false) : null);
	}

	internal BoundingBox3 GetScreenBox() {
		return ResolveBox(DeviceKind.Screen);
	}

	private protected BoundingBox3 ResolveBox(DeviceKind kind) {
		// Asks the document's viewer preferences which boundary applies to the device kind, then
		// resolves it; ParentNode is dereferenced, so the page must be attached to a document.
		return GetBoundary(ParentNode.GetViewerPreferences().GetArea(kind));
	}

	internal BoundingBox3 ResolveBoxFor(DeviceKind kind) {
		// Like ResolveBox, but uses the clip boundary from the viewer preferences.
		return GetBoundary(ParentNode.GetViewerPreferences().GetClip(kind));
	}

	private BoundingBox3 GetBoundary(PageBoundary boundary) {
		// Crop, bleed, trim and art boxes are clipped to the media box; any other value, the media
		// box included, returns the media box unchanged.
		switch (boundary) {
			case PageBoundary.CropBox: {
				return ClipToMediaBox(GetCropBox());
			}
			case PageBoundary.BleedBox: {
				return ClipToMediaBox(GetBleedBox());
			}
			case PageBoundary.TrimBox: {
				return ClipToMediaBox(GetTrimBox());
			}
			case PageBoundary.ArtBox: {
				return ClipToMediaBox(GetArtBox());
			}
			default: {
				return GetMediaBox();
			}
		}
	}

	private BoundingBox3 ClipToMediaBox(BoundingBox3 box) {
		BoundingBox3 mediaBox = GetMediaBox();
		// A box that is the media box instance itself is returned without comparing edges.
		if ((object)box == (object)mediaBox) {
			return box;
		}
		// A box lying wholly inside the media box is returned as the same instance.
		if (box.GetLeft() >= mediaBox.GetLeft() && box.GetBottom() >= mediaBox.GetBottom() && box.GetRight() <= mediaBox.GetRight() && box.GetTop() <= mediaBox.GetTop()) {
			return box;
		}
		// Otherwise the intersection is built: box (-10, 0, 700, 800) on media box (0, 0, 612,
		// 792) gives (0, 0, 612, 792).
		return BoundingBox3.Create(System.Math.Max(box.GetLeft(), mediaBox.GetLeft()), System.Math.Max(box.GetBottom(), mediaBox.GetBottom()), System.Math.Min(box.GetRight(), mediaBox.GetRight()), System.Math.Min(box.GetTop(), mediaBox.GetTop()));
	}

	public int GetRotation() {
		// Rotation is also looked up through ancestors; when no node has it, the result is 0.
		return ((PdfInteger)(object)FindInheritedValue(rotateKey))?.GetValue() ?? 0;
	}

	public void SetRotation(int rotation) {
		// Only multiples of 90 pass: 270 and -90 are accepted, because the C# remainder keeps the
		// sign and -90 % 90 is 0, while 45 throws ArgumentException. Values beyond 360 are stored
		// as given.
		if (rotation % 90 != 0) {
			throw new System.ArgumentException(MessageFormatter2.FormatMultipleOf((object)90), StringTable.GetString(-1061129639));
		}
		dictionary.SetValue(rotateKey, PdfInteger.Create(rotation));
	}

	internal void SetParent(PageCollection parent) {
		Parent = parent;
	}

	internal void EnsureDefaults() {
		// Fills in missing entries so the page ends up with a group and a media box.
		if (Group == null) {
			Group = PdfResourceDictionary.Create(false);
		}
		if (GetMediaBox() == null) {
			// The default box spans 595.32 by 841.92 from the origin.
			SetMediaBox(0, 0, 595.32, 841.92);
		}
	}

	internal void InheritBoxes() {
		// Copies group, media box, crop box and rotation down from ancestors when the page lacks
		// them; bleed, trim and art boxes are not copied.
		InheritValue(groupKey);
		InheritValue(mediaBoxKey);
		InheritValue(cropBoxKey);
		InheritValue(rotateKey);
	}

	private void InheritValue(VersionedName key) {
		// A value set on the page itself wins, and nothing is fetched for it.
		if (dictionary.GetValue(key) == null) {
			PdfValue value = FindInheritedValue(key);
			if (value != null) {
				// Scalars are stored directly; a compound value with no parent object is first
				// cloned with Clone(true), so the page stores its own node.
				if (!value.IsScalar()) {
					DataNode2 node = (DataNode2)(object)value;
					if (!node.HasParentObject()) {
						value = node.Clone(true);
					}
				}
				dictionary.SetValue(key, value.ToStoredValue());
			}
		}
	}

	private PdfValue FindInheritedValue(VersionedName key) {
		// Walks from this node through Parent links and returns the first non-null value, or null
		// when no node on the path has the key.
		for (PdfPageBase node = this; node != null; node = node.Parent) {
			PdfValue value = node.dictionary.GetValue(key);
			if (value != null) {
				return value;
			}
		}
		return null;
	}

	/// <summary>
	/// Subclasses report and set their node kind, count their pages and create a copy of
	/// themselves.
	/// </summary>
	internal abstract override PdfObjectType2 GetNodeType();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract override void SetNodeType(PdfObjectType2 type);

	internal abstract int GetPageCount();

	internal abstract PdfPageBase CreatePageCopy();

	private protected PdfPageBase(PdfDictionary pageDictionary) {
		dictionary = pageDictionary;
		// Registers this page as the dictionary's owner, linking the raw dictionary back to the
		// page object.
		dictionary.Owner = this;
	}
}
