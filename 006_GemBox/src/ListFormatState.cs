internal sealed partial class ListFormatState : SelfBound<ListFormatState> {
	public ListFormatState() {
	}
	public System.Nullable<int> GetLevel() {
	    return level;
	}
	public void SetLevel(System.Nullable<int> value) {
	    ThrowIfFrozen();
	    level = value;
	}
	public ListStyleOverrides GetListStyle() {
	    return style;
	}
	public void SetListStyle(ListStyleOverrides value) {
	    ThrowIfFrozen();
	    style = value;
	}
	/// <summary>
	/// The getter unwraps the overrides to their list style. The setter wraps a list style in fresh
	/// overrides through SetListStyle, so the frozen check applies, and a style that is not a
	/// ListStyle fails the cast.
	/// </summary>
	protected override GemBox.Document.Style Style {
	    get {
		if (style == null) {
		    return null;
		}
		return style.ListStyle;
	    }
	    set {
		SetListStyle(value == null ? null : new ListStyleOverrides((GemBox.Document.ListStyle)value));
	    }
	}
	protected override StyleDescriptor<ListFormatState> GetCollection() {
	    return GetDocument().GetFormatDefaults().GetListFormatDescriptor();
	}
	public override ListFormatState GetParent() {
	    return null;
	}
	public override bool IsLinked {
	    get {
		return false;
	    }
	}
	/// <summary>
	/// Levels match only when both are null or both hold the same value, since GetValueOrDefault
	/// alone would treat null and 0 as equal. Styles match by reference or through IsSameAs,
	/// whereas Equals below accepts only the same reference.
	/// </summary>
	internal bool IsSameAs(ListFormatState other) {
	    if (other != null) {
		System.Nullable<int> left = level;
		System.Nullable<int> right = other.level;
		if (left.GetValueOrDefault() == right.GetValueOrDefault() & left.HasValue == right.HasValue) {
		    return (object)style == (object)other.style || style != null && style.IsSameAs(other.style);
		}
	    }
	    return false;
	}
	public override bool Equals(ListFormatState other) {
	    if (other != null) {
		System.Nullable<int> left = level;
		System.Nullable<int> right = other.level;
		if (left.GetValueOrDefault() == right.GetValueOrDefault() & left.HasValue == right.HasValue) {
		    return (object)style == (object)other.style;
		}
	    }
	    return false;
	}
	public override int GetHashCode() {
	    // Hashes the same two members that Equals compares.
	    return HashCombiner.Combine<int, int>(level.GetHashCode(), HashExtensions.SafeHashCode<ListStyleOverrides>(style));
	}
	public override ListFormatState Clone() {
	    return CloneWith(false);
	}
	/// <summary>
	/// A shallow clone shares the overrides object and a deep clone copies it. Fields are assigned
	/// directly, which bypasses the setters' frozen check, and the document is carried over.
	/// </summary>
	internal ListFormatState CloneWith(bool deep) {
	    ListFormatState clone = new ListFormatState(){level = level};
	    clone.style = deep ? style?.Clone() : style;
	    clone.SetDocument(GetDocument());
	    return clone;
	}
	int IListLevelHolder.GetLevelIndex() {
	    // A null level reads as 0.
	    return GetLevel().GetValueOrDefault();
	}
	void IListLevelHolder.SetLevelIndex(int value) {
	    SetLevel(new System.Nullable<int>(value));
	}
}
