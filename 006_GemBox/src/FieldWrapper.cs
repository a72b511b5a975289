internal sealed partial class FieldWrapper {
	/// <summary>
	/// When a start override is given, the level overrides are copied into a new
	/// ListStyleOverrides, and only the slot at the given level is replaced, so the caller's
	/// overrides object is left as it was. A level outside the array keeps the copy unchanged.
	/// </summary>
	internal FieldWrapper(GemBox.Document.Field field, ListStyleOverrides overrides, int level, System.Nullable<int> startOverride) {
	    if (startOverride.HasValue) {
		ListLevelOverride[] levels = overrides.LevelOverrides;
		overrides = new ListStyleOverrides(overrides.ListStyle);
		for (int i = 0; i < levels.Length; i++) {
		    overrides.LevelOverrides[i] = levels[i];
		}
		if (level >= 0 && level < overrides.LevelOverrides.Length) {
		    ref ListLevelOverride levelOverride = ref overrides.LevelOverrides[level];
		    // A new override object takes the slot because the copied slots still point at the
		    // caller's objects. Only its level format is kept, and a null slot gives a null level
		    // format.
		    levelOverride = new ListLevelOverride(){LevelFormat = levelOverride?.LevelFormat};
		    levelOverride.StartOverride = startOverride;
		}
	    }
	    this.field = field;
	    ListFormatState newState = new ListFormatState();
	    newState.SetListStyle(overrides);
	    newState.SetLevel(new System.Nullable<int>(level));
	    newState.SetDocument(overrides.ListStyle.ParentDocument);
	    state = newState;
	    // Freeze comes after the setters above, since ListFormatState setters call ThrowIfFrozen.
	    state.Freeze();
	}
	GemBox.Document.DocumentModel ListItemElement.Document {
	    get {
		return state.GetDocument();
	    }
	}
	GemBox.Document.Element ListItemElement.GetElement() {
	    return field;
	}
	GemBox.Document.ListFormat ListItemElement.ListFormat {
	    get {
		return new GemBox.Document.ListFormat(this);
	    }
	}
	GemBox.Document.Element ListItemElement.CloneElement(out GemBox.Document.CharacterFormat characterFormat) {
	    GemBox.Document.Field clone = field.Clone(false);
	    characterFormat = clone.CharacterFormat;
	    return clone;
	}
	int IListLevelHolder.GetLevelIndex() {
	    // A null level reads as 0.
	    return state.GetLevel().GetValueOrDefault();
	}
	void IListLevelHolder.SetLevelIndex(int value) {
	    throw new System.NotSupportedException();
	}
	ListFormatState IFormatHolder<ListFormatState>.GetItem() {
	    return state;
	}
	void IFormatHolder<ListFormatState>.SetItem(ListFormatState value) {
	    throw new System.NotSupportedException();
	}
	StyleDescriptor<ListFormatState> IFormatHolder<ListFormatState>.GetDescriptor() {
	    return state.GetDocument().GetFormatDefaults().GetListFormatDescriptor();
	}
	bool ITryConverter<ListFormatState>.TryMap<U>(System.Func<ListFormatState, U> map, out U result) {
	    result = map(state);
	    // Reports success only when the mapped value is non-null.
	    return result != null;
	}
}
