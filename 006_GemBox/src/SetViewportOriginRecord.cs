internal sealed partial class SetViewportOriginRecord : EmfRecord {
	/// <summary>
	/// Private constructor, so instances come only from FromOrigin, Read or the copy constructor.
	/// </summary>
	private SetViewportOriginRecord(EmfRecordType type, uint size, PixelPoint origin) : base(type, size) {
	    this.origin = origin;
	}
	protected SetViewportOriginRecord(SetViewportOriginRecord other) : base(other) {
	    origin = other.origin;
	}
	protected override System.Type GetRecordType() {
	    return typeof(SetViewportOriginRecord);
	}
	public PixelPoint GetPayload() {
	    return origin;
	}
	public static SetViewportOriginRecord FromOrigin(PixelPoint origin) {
	    // 16 bytes is a 4-byte type, a 4-byte size and two 4-byte point coordinates, following the
	    // EMF record layout.
	    return new SetViewportOriginRecord(EmfRecordType.EMR_SETVIEWPORTORGEX, 16u, origin);
	}
	public static SetViewportOriginRecord Read(System.IO.Stream stream, EmfRecordType type, uint size) {
	    // The stream must be at the point payload, because the caller has already read the type
	    // and size.
	    PixelPoint origin = PixelPoint.ReadFrom(stream);
	    return new SetViewportOriginRecord(type, size, origin);
	}
	protected override void WritePayload(System.IO.Stream stream) {
	    GetPayload().WriteTo(stream);
	}
	public override void Accept(EmfRecordVisitor visitor) {
	    // The visitor receives the origin as two separate pixel coordinates.
	    visitor.SetViewportOrigin(GetPayload().GetPixelX(), GetPayload().GetPixelY());
	}
	public override string ToString() {
	    // The text is built from two resource strings, then the members, then a closing brace,
	    // with a space before the brace when members were printed.
	    System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.GetString(-1865247394));
	    builder.Append(ResourceStrings.GetString(-1865244562));
	    if (PrintMembers(builder)) {
		builder.Append(' ');
	    }
	    builder.Append('}');
	    return builder.ToString();
	}
	protected override bool PrintMembers(System.Text.StringBuilder builder) {
	    // A resource string goes between the base members and the origin only when the base
	    // printed something. Returning true makes ToString add the space.
	    if (base.PrintMembers(builder)) {
		builder.Append(ResourceStrings.GetString(-1865244128));
	    }
	    builder.Append(ResourceStrings.GetString(-1865247143));
	    builder.Append(GetPayload().ToString());
	    return true;
	}
	public static bool operator !=(SetViewportOriginRecord left, SetViewportOriginRecord right) {
	    return !(left == right);
	}
	public static bool operator ==(SetViewportOriginRecord left, SetViewportOriginRecord right) {
	    return (object)left == (object)right || (object)left != null && left.Equals(right);
	}
	public override int GetHashCode() {
	    // Combines the base hash with the origin's hash using the multiplier -1521134295.
	    return base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<PixelPoint>.Default.GetHashCode(origin);
	}
	public override bool Equals(object obj) {
	    return Equals(obj as SetViewportOriginRecord);
	}
	public sealed override bool Equals(EmfRecord other) {
	    // Sends EmfRecord comparisons through Equals(object) to the typed overload, so records of
	    // other types never match.
	    return ((object)this).Equals((object)other);
	}
	public bool Equals(SetViewportOriginRecord other) {
	    // Equal when this is the same instance, or when the base parts and the origins are equal.
	    return (object)this == (object)other || base.Equals(other) && System.Collections.Generic.EqualityComparer<PixelPoint>.Default.Equals(origin, other.origin);
	}
	public override EmfRecord Clone() {
	    // The copy constructor copies the base fields and the origin.
	    return new SetViewportOriginRecord(this);
	}
}
