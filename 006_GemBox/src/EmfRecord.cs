/*
 * Represents an EMF record that holds only its type and size. It adds a factory, visitor dispatch,
 * text formatting, equality and cloning to the base, which handles member data and comparison
 * beyond reference identity.
 */
using System;
using System.Text;
using External.Emf.Enums;

internal sealed class EmfRecord : EmfRecordBase
{
    private EmfRecord(EmfRecordType recordType, uint size)
    : base(recordType, size) { }

    protected EmfRecord(EmfRecord other)
    : base(other) { }

    [System.Runtime.CompilerServices.SpecialName]
    protected override Type RecordClass() { return typeof(EmfRecord); }

    /// <summary>
    /// The stream is not read; the record is built from the type and size alone.
    /// </summary>
    public static EmfRecord Create(System.IO.Stream stream, EmfRecordType recordType, uint size) { return new EmfRecord(recordType, size); }

    public override void Accept(IEmfVisitor visitor)
    {
        visitor.biqq();
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(StringTable.bdhz(-292698059));
        builder.Append(StringTable.bdhz(-292685425));
        // A space goes before the closing brace only when the base wrote any members.
        if (AppendMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected override bool AppendMembers(StringBuilder builder)
    {
        return base.AppendMembers(builder);
    }

    public static bool operator !=(EmfRecord left, EmfRecord right) { return !(left == right); }
    public static bool operator ==(EmfRecord left, EmfRecord right)
    {
        // Two nulls are equal through ReferenceEquals; a null left operand with a non-null right
        // gives false without calling Equals.
        return ReferenceEquals(left, right) || !ReferenceEquals(left, null) && left.Equals(right);
    }

    public override int GetHashCode() { return base.GetHashCode(); }

    public override bool Equals(object obj)
    {
        return Equals(obj as EmfRecord);
    }

    public override sealed bool Equals(EmfRecordBase other)
    {
        // Goes through the object overload so a base-typed argument gets the same EmfRecord type
        // check.
        return this.Equals((object)other);
    }

    public bool Equals(EmfRecord other)
    {
        return ReferenceEquals(this, other) || base.Equals(other);
    }

    public override EmfRecordBase Clone() { return new EmfRecord(this); }
}
