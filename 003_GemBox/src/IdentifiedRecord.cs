/*
 * Pairs a Guid with a TwoStringRecord. BindStyle reads the class id and then lets the inner record
 * read its part, and UnbindStyle writes in that same order.
 */
using System;

#pragma warning disable 1591

internal sealed class IdentifiedRecord : IBrushTarget
{
    private readonly int docType;

    private Guid identifier;
    private TwoStringRecord innerRecord;

    public IdentifiedRecord(int docType)
    {
        this.docType = docType;
        // An inner record is created up front, so BindStyle and UnbindStyle have a target unless
        // SetInnerRecord replaces it.
        this.SetInnerRecord(new TwoStringRecord());
    }

    public Guid GetIdentifier()
    {
        return this.identifier;
    }

    public void SetIdentifier(Guid value)
    {
        this.identifier = value;
    }

    public TwoStringRecord GetInnerRecord()
    {
        return this.innerRecord;
    }

    public void SetInnerRecord(TwoStringRecord value)
    {
        this.innerRecord = value;
    }

    public void BindStyle(Reader reader)
    {
        this.SetIdentifier(reader.ReadClsid());
        this.GetInnerRecord().BindStyle(reader);
    }

    public void UnbindStyle(BinaryStringWriter writer)
    {
        // ToByteArray yields the Guid's 16 bytes in its standard byte order.
        writer.Write(this.GetIdentifier().ToByteArray());
        this.GetInnerRecord().UnbindStyle(writer);
    }
}
