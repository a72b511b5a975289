/// <summary>
/// A record with id 0x277 and no payload. The reading constructor consumes nothing, and
/// ProcessRecord writes nothing.
/// </summary>
internal sealed class SpacerRecord : RecordBase4
{
    #region Ctors

    public SpacerRecord(BinaryRecordReader context)
    {
    }


    public SpacerRecord() : base()
    {
    }

    #endregion


    #region Getters & Setters

    public override int GetRecordId() { return 0x277; }

    #endregion


    #region Override methods

    protected override void ProcessRecord(BinaryBitWriter output)
    {
    }

    #endregion
}
