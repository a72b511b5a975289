/// <summary>
/// Column layout value carrying two extra doubles and an optional third, exposed as internal
/// fields.
/// </summary>
internal sealed class DataPointValue : ColumnLayout {

    #region Constructors

    public DataPointValue(double value) : base(value) {
    }

    #endregion


    #region Instance fields

    internal double firstValue;
    internal double secondValue;
    internal double? optionalValue;

    #endregion
}
