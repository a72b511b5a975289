internal sealed partial class BrushRecord : Box {
    /// <summary>
    /// Stores the payload next to the record type and size that the base keeps. Read7 is the
    /// parsing path into this constructor.
    /// </summary>
    public BrushRecord(ResourceContext2 recordType, uint size, ContentData payload) : base(recordType, size) {
        Payload = payload;
    }
    /// <summary>
    /// Copy constructor behind Copy. The base state comes from the Box copy constructor and the
    /// payload comes from the source record.
    /// </summary>
    protected BrushRecord(BrushRecord other) : base((Box)other) {
        Payload = other.Payload;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Type GetRuntimeType() {
        return typeof(BrushRecord);
    }
    public ContentData GetPayload() {
        return Payload;
    }
    /// <summary>
    /// Reads only the payload, through ContentData.ReadArgb. The record type and size come from the
    /// caller, so the stream must already sit at the first payload byte.
    /// </summary>
    public static BrushRecord Read7(System.IO.Stream stream, ResourceContext2 recordType, uint size) {
        ContentData payload = ContentData.ReadArgb(stream);
        return new BrushRecord(recordType, size, payload);
    }
    public override string ToString() {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898434489));
        stringBuilder.Append(ResourceStrings.ResolveString(1898437097));
        if (AppendFields(stringBuilder)) {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }
    protected override bool AppendFields(System.Text.StringBuilder builder) {
        // If the base wrote any fields, a separator goes first so the payload text does not run
        // into them. Returning true tells ToString to add the closing space.
        if (base.AppendFields(builder)) {
            builder.Append(ResourceStrings.ResolveString(1898437567));
        }
        builder.Append(ResourceStrings.ResolveString(1898434469));
        builder.Append(GetPayload().ToString());
        return true;
    }
    public static bool operator !=(BrushRecord left, BrushRecord right) {
        return !(left == right);
    }
    public static bool operator ==(BrushRecord left, BrushRecord right) {
        return (object)left == (object)right || (object)left != null && left.Equals(right);
    }
    public override int GetHashCode() {
        // Combines the base hash with the payload hash using a fixed multiplier, so records that
        // are equal under Equals also hash alike.
        return base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<ContentData>.Default.GetHashCode(Payload);
    }
    public override bool Equals(object other) {
        return Equals(other as BrushRecord);
    }
    /// <summary>
    /// Sealed, and forwards to object.Equals, which ends up in Equals(BrushRecord). A Box of any
    /// other type arrives there as null because of the as cast.
    /// </summary>
    public sealed override bool Equals(Box other) {
        return ((object)this).Equals((object)other);
    }
    public bool Equals(BrushRecord other) {
        return (object)this == (object)other || (base.Equals((Box)other) && System.Collections.Generic.EqualityComparer<ContentData>.Default.Equals(Payload, other.Payload));
    }
    public override BrushRecord Copy() {
        return new BrushRecord(this);
    }
}
