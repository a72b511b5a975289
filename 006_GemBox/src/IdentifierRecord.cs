/// <summary>
/// A record built on an equality validator for the identifier 37, whose checksum is written as the
/// fixed value 0 held by its own validator. Clone builds a fresh record and hands it this record's
/// content.
/// </summary>
internal sealed class IdentifierRecord
    : global::RecordBase<global::IdentifierRecord>
{
    public IdentifierRecord()
        : base(RecordId)
    {
    }

    private static readonly global::Validator<ushort>.EqualityValidator RecordId = new global::Validator<ushort>.EqualityValidator("", 37);

    private static readonly global::Validator<uint>.EqualityValidator Checksum = new global::Validator<uint>.EqualityValidator("", 0);

    protected override void WriteChecksum(global::PaddedStringWriter writer) => writer.Write(Checksum.GetValue());

    public override global::IdentifierRecord Clone()
    {
        var copy = new global::IdentifierRecord();
        copy.SetContent(GetContent());
        return copy;
    }
}
