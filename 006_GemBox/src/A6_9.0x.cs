/// <summary>
/// Represents an EMF record type that holds no fields beyond those of its base record. FromStream
/// builds it from the type and size alone and reads nothing from the stream. ToString, hashing and
/// cloning defer to the base record's data. Equality funnels through Equals(MetafileRecord), which
/// matches by reference or by the base comparison.
/// </summary>
internal sealed class MetafileRecord : EmfRecord
{
    private MetafileRecord(External.Emf.Enums.EmfRecordType t, uint s) : base(t, s) { }

    protected MetafileRecord(MetafileRecord c) : base((EmfRecord) c) { }
    protected override System.Type ResolveRecordType () { return typeof(MetafileRecord); }

    public static MetafileRecord FromStream (System.IO.Stream stream, External.Emf.Enums.EmfRecordType type, uint size)
    {
        return new MetafileRecord (type, size);
    }

    public override string ToString ()
    {
        var sb = new System.Text.StringBuilder ("EmfAbortPath");
        sb.Append (" {");
        // When AppendFields reports true, a space is added before the closing brace; otherwise the
        // output ends as " {}".
        if (AppendFields(sb))
            sb.Append (' ');

        sb.Append ('}');

        return sb.ToString ();
    }

    protected override bool AppendFields(System.Text.StringBuilder sb)
    {
        return base.AppendFields(sb);
    }

    public static bool operator != (MetafileRecord a, MetafileRecord b)
    { return !(a == b); }

    public static bool operator == (MetafileRecord a, MetafileRecord b)
    {
        // This reference check also makes two null operands equal.
        if ((object) a == (object) b)
            return true;
        // A null left operand with a non-null right one yields false.
        return (object) a != null && a.Equals(b);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as MetafileRecord);
    }

    public sealed override bool Equals(EmfRecord other)
    {
        // The cast to object dispatches to the Equals(object) override, which narrows the argument
        // to MetafileRecord, so a record of another type arrives as null.
        return ((object) this).Equals((object) other);
    }

    public bool Equals(MetafileRecord record)
    {
        return (object) this == (object) record
            || base.Equals((EmfRecord) record);
    }

    public override EmfRecord Clone()
    {
        // The copy goes through the base record's copy constructor.
        return new MetafileRecord (this);
    }
}
