/// <summary>
/// Stands in for an EMF record that keeps only its record type and size, following the C# record
/// pattern of equality contract, member printing, copy constructor and cloning. Create builds one
/// from the type and size and does not read from the stream it is given.
/// </summary>
internal sealed class GenericEmfRecord : EmfRecord {
    private GenericEmfRecord(External.Emf.Enums.EmfRecordType type, uint size)
        : base(type, size) {
    }

    protected GenericEmfRecord(GenericEmfRecord original)
        : base(original) {
    }

    protected override System.Type EqualityContract {
        get {
            return typeof(GenericEmfRecord);
        }
    }

    public static GenericEmfRecord Create(System.IO.Stream stream, External.Emf.Enums.EmfRecordType type, uint size) {
        return new GenericEmfRecord(type, size);
    }

    public override string ToString() {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(TextResources.GetString(1628623225));
        sb.Append(TextResources.GetString(1628634849));
        // Adds a space before the closing brace only when the members printed something.
        if (PrintMembers(sb)) {
            sb.Append(' ');
        }
        sb.Append('}');
        return sb.ToString();
    }

    protected override bool PrintMembers(System.Text.StringBuilder stringBuilder) {
        return base.PrintMembers(stringBuilder);
    }

    public static bool operator !=(GenericEmfRecord left, GenericEmfRecord right) {
        return !(left == right);
    }

    public static bool operator ==(GenericEmfRecord left, GenericEmfRecord right) {
        // Two nulls, or the same instance, compare equal; a null left operand against a non-null
        // one gives false without calling Equals.
        return (object)left == (object)right || (object)left != null && left.Equals(right);
    }

    public override int GetHashCode() {
        return base.GetHashCode();
    }

    public override bool Equals(object obj) {
        return Equals(obj as GenericEmfRecord);
    }

    /// <summary>
    /// Routes through Equals(object), so an EmfRecord that is not a GenericEmfRecord is passed on
    /// as null.
    /// </summary>
    public sealed override bool Equals(EmfRecord other) {
        return Equals((object)other);
    }

    public bool Equals(GenericEmfRecord other) {
        return (object)this == (object)other || base.Equals(other);
    }

    /// <summary>
    /// Uses the protected copy constructor, which hands the original to the base copy constructor.
    /// </summary>
    public override EmfRecord CloneRecord() {
        return new GenericEmfRecord(this);
    }
}
