/// <summary>
/// Record with id 476 holding six doubles: the reader constructor reads them in order and
/// ProcessRecord writes them back in that same order, so a record read and written again keeps its
/// layout.
/// </summary>
internal sealed class SixValueRecord : RecordBase4 {

    #region Constructors

    /// <summary>
    /// Each bmze() call consumes the next value from reader, so the order of these six calls fixes
    /// which field gets which value.
    /// </summary>
    public SixValueRecord(BinaryRecordReader reader) {
        SetFirstValue(reader.bmze());
        SetSecondValue(reader.bmze());
        SetThirdValue(reader.bmze());
        SetFourthValue(reader.bmze());
        SetFifthValue(reader.bmze());
        SetSixthValue(reader.bmze());
    }

    /// <summary>
    /// Leaves all six values at 0 for callers to set before writing.
    /// </summary>
    public SixValueRecord() {
    }

    #endregion


    #region Methods

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId() {
        return 476;
    }

    public double GetFirstValue() {
        return firstValue;
    }

    public void SetFirstValue(double value) {
        firstValue = value;
    }

    public double GetSecondValue() {
        return secondValue;
    }

    public void SetSecondValue(double value) {
        secondValue = value;
    }

    public double GetThirdValue() {
        return thirdValue;
    }

    public void SetThirdValue(double value) {
        thirdValue = value;
    }

    public double GetFourthValue() {
        return fourthValue;
    }

    public void SetFourthValue(double value) {
        fourthValue = value;
    }

    public double GetFifthValue() {
        return fifthValue;
    }

    public void SetFifthValue(double value) {
        fifthValue = value;
    }

    public double GetSixthValue() {
        return sixthValue;
    }

    public void SetSixthValue(double value) {
        sixthValue = value;
    }

    protected override void ProcessRecord(BinaryBitWriter writer) {
        // Must keep the same order as the reading constructor, or values written here would read
        // back into the wrong fields.
        writer.Write(GetFirstValue());
        writer.Write(GetSecondValue());
        writer.Write(GetThirdValue());
        writer.Write(GetFourthValue());
        writer.Write(GetFifthValue());
        writer.Write(GetSixthValue());
    }

    #endregion


    #region Instance fields

    private double firstValue;
    private double secondValue;
    private double thirdValue;
    private double fourthValue;
    private double fifthValue;
    private double sixthValue;

    #endregion
}
