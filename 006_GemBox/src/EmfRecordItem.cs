/*
 * Represents an EMF record that carries only its type and size. Create builds it without reading
 * the stream, Accept reports an empty record to the visitor's context, and Clone copies it through
 * the protected copy constructor. Every equality overload routes into Equals(EmfRecordItem), which
 * checks reference identity before the base comparison.
 */
using System;
using System.IO;
using System.Text;

internal sealed class EmfRecordItem : EmfRecord {
    private EmfRecordItem(External.Emf.Enums.EmfRecordType recordType, uint size) : base(recordType, size) {
    }
    protected EmfRecordItem(EmfRecordItem other) : base(other) {
    }
    [System.Runtime.CompilerServices.SpecialName] protected override Type GetClrType() {
        return typeof (EmfRecordItem);
    }
    /// <summary>
    /// The stream is not read here; only recordType and size are kept.
    /// </summary>
    public static EmfRecordItem Create(Stream stream, External.Emf.Enums.EmfRecordType recordType, uint size) {
        return new EmfRecordItem(recordType, size);
    }
    public override void Accept(RecordVisitor visitor) {
        visitor.GetContext().HandleEmptyRecord();
    }
    public override string ToString() {
        StringBuilder builder = new StringBuilder(StringTable.Get(2036034575));
        builder.Append(StringTable.Get(2036030256));
        // The space is added only when the base appended fields, so a record with none ends
        // directly in the brace.
        if (AppendFields(builder)) {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }
    protected override bool AppendFields(StringBuilder builder) {
        return base.AppendFields(builder);
    }
    public static bool operator !=(EmfRecordItem left, EmfRecordItem right) {
        return !(left == right);
    }
    public static bool operator ==(EmfRecordItem left, EmfRecordItem right) {
        // Two nulls compare equal, and a null left operand is unequal to a non-null right without
        // calling Equals.
        return (object) left == (object) right || (object) left != null && left.Equals(right);
    }
    public override int GetHashCode() {
        return base.GetHashCode();
    }
    public override bool Equals(object obj) {
        return this.Equals(obj as EmfRecordItem);
    }
    /// <summary>
    /// A record of another type becomes null through the cast in Equals(object).
    /// </summary>
    public sealed override bool Equals(EmfRecord other) {
        return this.Equals((object) other);
    }
    public bool Equals(EmfRecordItem other) {
        return (object) this == (object) other || base.Equals((EmfRecord) other);
    }
    public override EmfRecord Clone() {
        return new EmfRecordItem(this);
    }
}
