/*
 * Wraps a PDF dictionary as a typed object and reads and writes its entries through VersionedName
 * keys set up once in the static constructor. The same constructor registers a factory, so
 * dictionaries can be turned into this type. A string entry is resolved against the owning
 * document's page list. A view entry may point to an indirect details dictionary that lists
 * several views. A zoom sub-dictionary holds a mode and a factor; it is created on the first write
 * and removed once it becomes empty. Helper objects such as cached actions, borders and text
 * format are created lazily and kept per instance.
 */
using System;
using System.Diagnostics;
using System.Linq;

internal sealed partial class PdfPageLayout : ObjectBase {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName DefaultEntryKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ViewKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ViewDetailsKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName OutlineKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ZoomKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ViewsKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ZoomModeKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ZoomFactorKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BinarySequence CustomViewName;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private OutlineItem3 _pendingOutline;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private EntryDictionary _cachedActions;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BorderCache _borders;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfWidgetArray _textFormat;

	static PdfPageLayout() {
		// Each key records the entry name, the expected object type, the PDF version it belongs to
		// and whether the entry is optional; the details, outline and zoom entries belong to PDF
		// 2.0.
		DefaultEntryKey = new VersionedName(StringTable.GetString(-1060730258), PdfObjectType.String, 379, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		ViewKey = new VersionedName(StringTable.GetString(-1061128227), PdfObjectType.Name, 379, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		ViewDetailsKey = new VersionedName(StringTable.GetString(-1061128240), PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);
		OutlineKey = new VersionedName(StringTable.GetString(-1061128416), PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);
		ZoomKey = new VersionedName(StringTable.GetString(-1061128394), PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);
		ViewsKey = new VersionedName(StringTable.GetString(-1061128438), PdfObjectType.NameOrArray, 0, PdfVersion.PDF_2_0, ReferenceFlags.Required, null);
		ZoomModeKey = new VersionedName(StringTable.GetString(-1061128712), PdfObjectType.Name, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);
		ZoomFactorKey = new VersionedName(StringTable.GetString(-1060747351), PdfObjectType.Number, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);
		// Interned once, so that every call to SetViews writes the same name value.
		CustomViewName = BinarySequence.Intern(StringTable.GetString(-1060730346));
		// Dictionaries can become PdfPageLayout only after this static constructor has run and
		// registered the factory.
		ObjectSource.Register(PdfObjectFactory.ForDictionary<PdfPageLayout>(dictionary => new PdfPageLayout(dictionary)));
	}

	/// <summary>
	/// Links the dictionary back to this wrapper through its Owner property, the same link
	/// GetDocument follows from the root dictionary to the PdfDocument.
	/// </summary>
	private PdfPageLayout(PdfDictionary dictionary) {
		_dictionary = dictionary;
		_dictionary.Owner = this;
	}

	internal override ObjectSource Source => _dictionary;

	internal override PdfDictionary GetInternalObject() => _dictionary;

	/// <summary>
	/// A new layout starts as an indirect dictionary with an untitled outline entry already set.
	/// </summary>
	internal static PdfPageLayout Create() {
		PdfPageLayout layout = new PdfPageLayout(PdfDictionary.CreateIndirect(0));
		layout.SetOutline(OutlineItem3.CreateUntitled());
		return layout;
	}

	/// <summary>
	/// Returns null when the dictionary has no root. A root owned by something other than a
	/// PdfDocument throws InvalidCastException.
	/// </summary>
	private PdfDocument GetDocument() => (PdfDocument)_dictionary.Root?.Owner;

	private void SetOutline(OutlineItem3 outline) {
		_dictionary.SetValue(OutlineKey, outline != null ? outline.GetCosObject().AsReference(false) : null);
	}

	/// <summary>
	/// Rewrites the outline entry only when the current outline is the same instance as the pending
	/// one; the casts to object force a reference comparison. The pending field is then cleared.
	/// </summary>
	internal void ClearPendingLayout() {
		OutlineItem3 outline = GetOutline();
		if ((object)outline == (object)_pendingOutline) {
			SetOutline(outline);
			_pendingOutline = null;
		}
	}

	public EntryDictionary GetCachedActions() => _cachedActions ??= new EntryDictionary(this);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfString ColorSpaceReference {
		get => (PdfString)_dictionary.GetValue(DefaultEntryKey);
		set => _dictionary.SetValue(DefaultEntryKey, value);
	}

	public FileSpecification ColorSpace {
		// Returns null when no string is stored, when the layout has no document, or when the
		// string is not found in the page list.
		get {
			PdfString reference = ColorSpaceReference;
			if (reference == null)
				return null;

			PdfDocument document = GetDocument();
			if (document == null)
				return null;

			if (!document.GetPageList().TryGetValue(reference, out FileSpecification file))
				return null;

			return file;
		}
		// Stores the page-list key of the given file, and null clears the entry. An unknown file
		// throws ArgumentException. With no document, the entry is set to null without any check.
		set {
			PdfString reference = null;
			if (value != null) {
				PdfDocument document = GetDocument();
				if (document != null && !document.GetPageList().TryGetKey(value, out reference))
					throw new ArgumentException(RangeFormatter.Format(StringTable.GetString(-1061128417), new object[] { value.GetFileName() }), StringTable.GetString(-1061128359));
			}
			ColorSpaceReference = reference;
		}
	}

	public FolderViewMode GetFirstView() => GetViews()[0];

	public void SetView(FolderViewMode view) => SetViews(new FolderViewMode[] { view });

	internal void SetViews(FolderViewMode[] views) {
		// Drops None entries and merges duplicates; [Tile, None, Details, Tile] becomes [Tile,
		// Details].
		FolderViewMode[] realViews = views != null ? views.Where(view => view != FolderViewMode.None).Distinct().ToArray() : null;
		// An empty result, or Details alone, removes both the view entry and the details entry.
		if (realViews == null || realViews.Length == 0 || realViews.Length == 1 && realViews[0] == FolderViewMode.Details) {
			_dictionary.Remove(ViewKey.GetName());
			_dictionary.Remove(ViewDetailsKey.GetName());
			return;
		}

		// When exactly one view is requested and it is Tile or Hidden, it goes straight into the
		// view entry with no details dictionary.
		if (realViews.Length == 1) {
			if (realViews[0] == FolderViewMode.Tile || realViews[0] == FolderViewMode.Hidden) {
				_dictionary.SetValue(ViewKey, EnumMapper.ToInvCode(realViews[0]));
				_dictionary.Remove(ViewDetailsKey.GetName());
				return;
			}
		}

		// Every remaining case writes the custom name and an indirect details dictionary: a single
		// code for one view, or an array of codes, such as two codes for [Tile, Details].
		_dictionary.SetValue(ViewKey, CustomViewName);
		PdfDictionary details = PdfDictionary.Create(1);
		if (realViews.Length == 1) {
			details.Add(ViewsKey.GetName(), EnumMapper.ToInvCode(realViews[0]));
		}
		else {
			PdfArray array = PdfArray.Create(realViews.Length);
			for (int i = 0; i < realViews.Length; i++)
				array.Add(EnumMapper.ToInvCode(realViews[i]));
			details.Add(ViewsKey.GetName(), array);
		}
		_dictionary.SetValue(ViewDetailsKey, IndirectObject.Create(details));
	}

	public BorderCache GetBorders() => _borders ??= new BorderCache(this);

	public PdfWidgetArray GetTextFormat() => _textFormat ??= new PdfWidgetArray(this);

	public ColorSet GetHeader() => GetOutline().GetChildren();

	public DirectoryNodeList GetFooter() => GetOutline().GetActions();

	/// <summary>
	/// Null removes the mode and drops the zoom dictionary once it is empty; a value creates the
	/// zoom dictionary if it is missing.
	/// </summary>
	public void SetZoomMode(PageZoomMode? mode) {
		PdfDictionary zoom = (PdfDictionary)_dictionary.GetValue(ZoomKey);
		if (!mode.HasValue) {
			if (zoom == null)
				return;

			// When Remove returns false, no mode was stored, so an empty zoom dictionary is left
			// in place.
			if (zoom.Remove(ZoomModeKey.GetName()) && zoom.Count == 0)
				_dictionary.Remove(ZoomKey.GetName());
		}
		else {
			if (zoom == null)
				_dictionary.SetValue(ZoomKey, zoom = PdfDictionary.Create(1));

			zoom.SetValue(ZoomModeKey, EnumMapper.ToInvCode(mode.GetValueOrDefault()));
		}
	}

	/// <summary>
	/// Null when either the zoom dictionary or its factor entry is absent.
	/// </summary>
	public double? GetZoomFactor() => ((NumericValue)((PdfDictionary)_dictionary.GetValue(ZoomKey))?.GetValue(ZoomFactorKey))?.GetDouble();

	public void SetZoomFactor(double? factor) {
		PdfDictionary zoom = (PdfDictionary)_dictionary.GetValue(ZoomKey);
		if (!factor.HasValue) {
			if (zoom == null)
				return;

			if (zoom.Remove(ZoomFactorKey.GetName()) && zoom.Count == 0)
				_dictionary.Remove(ZoomKey.GetName());
		}
		else {
			// Accepts 0 through 100 inclusive. A factor of 150, for example, throws
			// ArgumentOutOfRangeException before any dictionary is created.
			if (factor < 0d || factor > 100)
				throw new ArgumentOutOfRangeException(StringTable.GetString(-1061140308), factor, RangeFormatter.FormatRange(0, 100));

			if (zoom == null)
				_dictionary.SetValue(ZoomKey, zoom = PdfDictionary.Create(1));

			zoom.SetValue(ZoomFactorKey, NumericValue.Create(factor.GetValueOrDefault()));
		}
	}
}
