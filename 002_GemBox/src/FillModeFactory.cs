internal sealed partial class FillModeFactory : Box {
    /// <summary>
    /// Private, so Create is the only way to build a new instance from outside. Copy uses the
    /// protected copy constructor.
    /// </summary>
    private FillModeFactory(ResourceContext2 recordType, uint size, FillMode mode) : base(recordType, size) {
        Mode = mode;
    }
    protected FillModeFactory(FillModeFactory other) : base((Box)other) {
        Mode = other.Mode;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Type GetRuntimeType() {
        return typeof(FillModeFactory);
    }
    public FillMode GetMode() {
        return Mode;
    }
    public static FillModeFactory Create(FillMode mode) {
        // The record type and size are fixed here, so every instance made by Create carries
        // EMR_SETPOLYFILLMODE and a size of 12, whatever the mode.
        return new FillModeFactory(ResourceContext2.EMR_SETPOLYFILLMODE, 12u, mode);
    }
    protected override void WritePayload(System.IO.Stream stream) {
        // Writes only the mode. The type and size given to the base are not written by this
        // method.
        StreamExtensions5.WriteValue<FillMode>(stream, GetMode());
    }
    public override string ToString() {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898433571));
        stringBuilder.Append(ResourceStrings.ResolveString(1898437097));
        if (AppendFields(stringBuilder)) {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Writes the base fields, a separator when the base wrote any, then the mode's enum text. It
    /// always returns true because the mode is always written.
    /// </summary>
    protected override bool AppendFields(System.Text.StringBuilder builder) {
        if (base.AppendFields(builder)) {
            builder.Append(ResourceStrings.ResolveString(1898437567));
        }
        builder.Append(ResourceStrings.ResolveString(1898433604));
        builder.Append(GetMode().ToString());
        return true;
    }
    public static bool operator !=(FillModeFactory left, FillModeFactory right) {
        return !(left == right);
    }
    public static bool operator ==(FillModeFactory left, FillModeFactory right) {
        return (object)left == (object)right || (object)left != null && left.Equals(right);
    }
    public override int GetHashCode() {
        // Multiplies the base hash by a fixed constant and adds the mode hash, so equal records
        // hash alike.
        return base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<FillMode>.Default.GetHashCode(Mode);
    }
    public override bool Equals(object other) {
        return Equals(other as FillModeFactory);
    }
    public sealed override bool Equals(Box other) {
        return ((object)this).Equals((object)other);
    }
    /// <summary>
    /// Equal when it is the same reference, or when the base state and the mode both match. A Box
    /// that is not a FillModeFactory reaches this as null through the as cast in Equals(object).
    /// </summary>
    public bool Equals(FillModeFactory other) {
        return (object)this == (object)other || base.Equals((Box)other) && System.Collections.Generic.EqualityComparer<FillMode>.Default.Equals(Mode, other.Mode);
    }
    public override FillModeFactory Copy() {
        return new FillModeFactory(this);
    }
}
