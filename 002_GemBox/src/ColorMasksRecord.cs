internal partial class ColorMasksRecord : PageLayout {
    /// <summary>
    /// Copy constructor behind Copy. The PageLayout copy constructor brings over the base state,
    /// and the three masks are taken from the source.
    /// </summary>
    protected ColorMasksRecord(ColorMasksRecord other) : base((PageLayout)other) {
        RedMask = other.RedMask;
        GreenMask = other.GreenMask;
        BlueMask = other.BlueMask;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Type GetRuntimeType() {
        return typeof(ColorMasksRecord);
    }
    public uint GetRedMask() {
        return RedMask;
    }
    public uint GetGreenMask() {
        return GreenMask;
    }
    public uint GetBlueMask() {
        return BlueMask;
    }
    /// <summary>
    /// Reads three 32-bit values in red, green, blue order, directly after the header that is
    /// passed in. WriteContent writes them in the same order, so reading and then writing keeps the
    /// layout.
    /// </summary>
    public static ColorMasksRecord Read(System.IO.Stream stream, PageLayout header) {
        uint red = StreamExtensions5.ReadUInt32(stream);
        uint num = StreamExtensions5.ReadUInt32(stream);
        uint blue = StreamExtensions5.ReadUInt32(stream);
        return new ColorMasksRecord(header, red, num, blue);
    }
    /// <summary>
    /// The order must stay red, green, blue to match Read.
    /// </summary>
    protected override void WriteContent(System.IO.Stream stream) {
        StreamExtensions5.WriteUInt32(stream, GetRedMask());
        StreamExtensions5.WriteUInt32(stream, GetGreenMask());
        StreamExtensions5.WriteUInt32(stream, GetBlueMask());
    }
    public override string ToString() {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898435565));
        stringBuilder.Append(ResourceStrings.ResolveString(1898437097));
        if (AppendFields(stringBuilder)) {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Writes the base fields first and a separator if the base wrote any. Then each mask follows
    /// its label as a decimal number. It always returns true because the masks are always written.
    /// </summary>
    protected override bool AppendFields(System.Text.StringBuilder builder) {
        if (base.AppendFields(builder)) {
            builder.Append(ResourceStrings.ResolveString(1898437567));
        }
        builder.Append(ResourceStrings.ResolveString(1898434575));
        builder.Append(GetRedMask().ToString());
        builder.Append(ResourceStrings.ResolveString(1898434614));
        builder.Append(GetGreenMask().ToString());
        builder.Append(ResourceStrings.ResolveString(1898434648));
        builder.Append(GetBlueMask().ToString());
        return true;
    }
    public static bool operator !=(ColorMasksRecord left, ColorMasksRecord right) {
        return !(left == right);
    }
    public static bool operator ==(ColorMasksRecord left, ColorMasksRecord right) {
        return (object)left == (object)right || (object)left != null && left.Equals(right);
    }
    /// <summary>
    /// Folds in the base hash and then each mask in turn, multiplying by the same constant between
    /// steps, so the order of the masks affects the result.
    /// </summary>
    public override int GetHashCode() {
        return ((base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(RedMask)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(GreenMask)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(BlueMask);
    }
    public override bool Equals(object other) {
        return Equals(other as ColorMasksRecord);
    }
    /// <summary>
    /// Sealed, so subclasses cannot change PageLayout equality. It forwards to object.Equals, whose
    /// override casts with as and calls the virtual typed Equals.
    /// </summary>
    public sealed override bool Equals(PageLayout other) {
        return ((object)this).Equals((object)other);
    }
    /// <summary>
    /// The same reference is always equal. Otherwise the base state and all three masks must match.
    /// The method is virtual so a derived record can add its own fields.
    /// </summary>
    public virtual bool Equals(ColorMasksRecord other) {
        return (object)this == (object)other || (base.Equals((PageLayout)other) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(RedMask, other.RedMask) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(GreenMask, other.GreenMask) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(BlueMask, other.BlueMask));
    }
    public override ColorMasksRecord Copy() {
        return new ColorMasksRecord(this);
    }
}
