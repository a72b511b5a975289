internal sealed partial class SetTextColorRecord : EmfRecord {
	public SetTextColorRecord(EmfRecordType type, uint size, PixelColor color) : base(type, size) {
	    this.color = color;
	}
	protected SetTextColorRecord(SetTextColorRecord other) : base(other) {
	    color = other.color;
	}
	protected override System.Type GetRecordType() {
	    return typeof(SetTextColorRecord);
	}
	public PixelColor GetPayload() {
	    return color;
	}
	public static SetTextColorRecord FromColor(PixelColor color) {
	    // 12 bytes is a 4-byte type, a 4-byte size and a 4-byte color, following the EMF record
	    // layout.
	    return new SetTextColorRecord(EmfRecordType.EMR_SETTEXTCOLOR, 12u, color);
	}
	public static SetTextColorRecord Read(System.IO.Stream stream, EmfRecordType type, uint size) {
	    // Reads only the color, because the caller has already read the type and size and passes
	    // them in.
	    PixelColor color = PixelColor.ReadRgba(stream);
	    return new SetTextColorRecord(type, size, color);
	}
	protected override void WritePayload(System.IO.Stream stream) {
	    GetPayload().Write(stream);
	}
	public override void Accept(EmfRecordVisitor visitor) {
	    // The visitor receives the color converted to ColorValue2.
	    visitor.SetTextColor((ColorValue2)GetPayload());
	}
	public override string ToString() {
	    // The text is built from two resource strings, then the members, then a closing brace,
	    // with a space before the brace when members were printed.
	    System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.GetString(-1865247458));
	    builder.Append(ResourceStrings.GetString(-1865244562));
	    if (PrintMembers(builder)) {
		builder.Append(' ');
	    }
	    builder.Append('}');
	    return builder.ToString();
	}
	protected override bool PrintMembers(System.Text.StringBuilder builder) {
	    // Base members come first, and a resource string separates them from the color only when
	    // the base printed something. The method always returns true.
	    if (base.PrintMembers(builder)) {
		builder.Append(ResourceStrings.GetString(-1865244128));
	    }
	    builder.Append(ResourceStrings.GetString(-1865247190));
	    builder.Append(GetPayload().ToString());
	    return true;
	}
	public static bool operator !=(SetTextColorRecord left, SetTextColorRecord right) {
	    return !(left == right);
	}
	public static bool operator ==(SetTextColorRecord left, SetTextColorRecord right) {
	    return (object)left == (object)right || (object)left != null && left.Equals(right);
	}
	public override int GetHashCode() {
	    // Combines the base hash with the color's hash using the multiplier -1521134295.
	    return base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<PixelColor>.Default.GetHashCode(color);
	}
	public override bool Equals(object obj) {
	    return Equals(obj as SetTextColorRecord);
	}
	public sealed override bool Equals(EmfRecord other) {
	    // Sends EmfRecord comparisons to Equals(object), which casts to SetTextColorRecord, so a
	    // record of another type is never equal.
	    return ((object)this).Equals((object)other);
	}
	public bool Equals(SetTextColorRecord other) {
	    // Equal when this is the same instance, or when the base parts match and the colors are
	    // equal.
	    return (object)this == (object)other || base.Equals(other) && System.Collections.Generic.EqualityComparer<PixelColor>.Default.Equals(color, other.color);
	}
	public override EmfRecord Clone() {
	    return new SetTextColorRecord(this);
	}
}
