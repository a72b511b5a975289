internal sealed partial class PdfObjectWrapper : EncodingBase, IFontLink, IPathSource {
	/// <summary>
	/// Setting the dictionary's Parent lets code holding only the dictionary find this wrapper;
	/// both Create and the factory registered in the static constructor use this path.
	/// </summary>
	private PdfObjectWrapper(PdfDictionary2 source) {
		dictionary = source;
		dictionary.Parent = this;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal override ObjectCollectionBase Source {
		get {
			return dictionary;
		}
	}

	internal override PdfDictionary2 GetDocumentObject() {
		return dictionary;
	}

	internal PdfContentNode GetContentNode() {
		// Null when the dictionary has no container; the cast assumes the container's parent, if
		// any, is a content node.
		return (PdfContentNode)dictionary.Container?.Parent;
	}

	internal static PdfObjectWrapper Create() {
		PdfObjectWrapper wrapper = new PdfObjectWrapper(PdfDictionary2.Create());
		// Initialize puts a fresh empty array under ArrayKey; wrappers made by the registered
		// factory skip this and keep whatever entries the wrapped dictionary already holds.
		wrapper.Initialize();
		return wrapper;
	}

	internal override void Initialize() {
		SetArrayValue(PdfArray2.Create());
	}

	/// <summary>
	/// Created on first call and cached, so every later call returns the same wrapper bound to the
	/// ArrayKey entry.
	/// </summary>
	public PdfParentWrapper GetOrCreateWrapper() {
		if (parentWrapper == null) {
			parentWrapper = new PdfParentWrapper(this, ProxyAccessor.Create(this, ArrayKey));
		}
		return parentWrapper;
	}

	/// <summary>
	/// Lookup order: the parent's wrapper when a parent exists, else the session's root wrapper if
	/// that root contains this object, else null.
	/// </summary>
	internal PdfParentWrapper FindParentWrapper() {
		if (GetParent() != null) {
			return GetParent().GetOrCreateWrapper();
		}
		DocumentSession session = GetContentNode()?.GetSession();
		if (session != null && session.GetRootWrapper().Contains(this)) {
			return session.GetRootWrapper();
		}
		return null;
	}

	internal void SetParentWrapper(PdfParentWrapper wrapper) {
		// A null wrapper stores null under ParentKey; otherwise the owner's dictionary becomes the
		// parent entry.
		SetParentObject(wrapper?.GetOwner());
	}

	private void SetParentObject(PdfObjectWrapper parent) {
		dictionary.SetValue(ParentKey, parent != null ? parent.GetDocumentObject() : null);
	}

	internal string GetTextValue() {
		// Returns null when the text entry is absent, since the null-conditional call skips
		// ToString.
		return ((GlyphKey)dictionary.GetValue(TextKey))?.ToString();
	}

	internal void SetTextValue(string text) {
		dictionary.SetValue(TextKey, GlyphKey.CreateOrNull(text));
	}

	internal void SetArrayValue(PdfArray2 array) {
		dictionary.SetValue(ArrayKey, array);
	}

	PdfObjectWrapper IPathSource.GetWrapper() {
		return this;
	}

	DocumentSession IPathSource.GetSession() {
		// Always null here, so the session reached through this interface differs from the one
		// FindParentWrapper gets from the content node.
		return null;
	}

	PdfParentWrapper IFontLink.GetParentWrapper() {
		return FindParentWrapper();
	}

	void IFontLink.SetParentWrapper(PdfParentWrapper wrapper) {
		SetParentWrapper(wrapper);
	}

	string IFontLink.GetFontName() {
		return GetTextValue();
	}

	bool IFontLink.IsBuiltIn() {
		return false;
	}

	PdfDictionary2 IFontLink.GetDocumentObject() {
		return dictionary;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor ParentKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor TextKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly ValueDescriptor ArrayKey;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PdfParentWrapper parentWrapper;

	static PdfObjectWrapper() {
		// The parent entry is described as Indirect while the text and array entries are Optional;
		// these descriptors are the keys used by every get and set above.
		ParentKey = new ValueDescriptor(StringTable.GetLabel(-535437317), ObjectType.Dictionary, 440, PdfVersion.PDF_1_0, PdfRequirement.Indirect, default(System.Nullable<PdfRequirement>));
		TextKey = new ValueDescriptor(StringTable.GetLabel(-535600638), ObjectType.String, 441, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		ArrayKey = new ValueDescriptor(StringTable.GetLabel(-535437613), ObjectType.Array, 441, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
		// Registers a factory that wraps an existing dictionary directly, bypassing Create and
		// therefore Initialize.
		ObjectCollectionBase.RegisterHelper(ControlFactories.CreateFactory<PdfObjectWrapper>(new System.Func<PdfDictionary2, PdfObjectWrapper>(source => new PdfObjectWrapper(source))));
	}
}
