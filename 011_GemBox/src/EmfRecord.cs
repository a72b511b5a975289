/*
 * Models an EMF record holding only the type and data size kept by its base class, with equality,
 * hashing, text output and cloning all deferring to the base; Create builds one from a type and
 * size.
 */
using External.Emf.Enums;
using System.IO;
using System.Text;

internal sealed class EmfRecord : EmfRecordBase
{
    private EmfRecord(EmfRecordType type, uint dataSize) : base(type, dataSize) { }
    protected EmfRecord(EmfRecord source) : base((EmfRecordBase)source) { }

    protected override System.Type GetRecordType()
    {
        return typeof(EmfRecord);
    }

    public static EmfRecord Create(Stream stream, EmfRecordType type, uint dataSize)
    {
        return new EmfRecord(type, dataSize);
    }

    public override string ToString()
    {
        var result = new StringBuilder(Strings.ankn(1033592178));

        result.Append(Strings.ankn(1033596021));

        // The space before the closing brace is added only when AppendFields reports it wrote
        // fields.
        if (AppendFields(result))
            result.Append(' ');

        result.Append('}');
        return result.ToString();
    }

    protected override bool AppendFields(StringBuilder result)
    {
        return base.AppendFields(result);
    }

    public static bool operator !=(EmfRecord left, EmfRecord right)
    {
        return !(left == right);
    }

    public static bool operator ==(EmfRecord left, EmfRecord right)
    {
        // Reference equality handles two nulls or the same instance; otherwise a non-null left
        // operand decides through Equals, and a null left with non-null right yields false.
        return (object)left == (object)right || (!((object)left is null) && left.Equals(right));
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as EmfRecord);
    }

    public sealed override bool Equals(EmfRecordBase other)
    {
        // Routing through Equals(object) casts to EmfRecord, so a non-EmfRecord argument arrives
        // as null.
        return Equals((object)other);
    }

    public bool Equals(EmfRecord other)
    {
        return (object)this == (object)other || base.Equals((EmfRecordBase)other);
    }

    public override EmfRecordBase Clone()
    {
        // Copies through the base copy constructor.
        return new EmfRecord(this);
    }
}
