/// <summary>
/// Wraps an error string as a CalcValue of type Error. The same string is returned by GetValue5, by
/// the untyped GetValueCore and by ToString, and it never changes after construction.
/// </summary>
internal sealed class ErrorValue3 : CalcValue
{
    private readonly string value;

    internal ErrorValue3(string value)
    {
        this.value = value;
    }

    public static ErrorValue3 Create(string value)
    {
        return new ErrorValue3(value);
    }

    public override CellValueType2 GetValueType() => CellValueType2.Error;

    public string GetValue5()
    {
        return value;
    }

    protected override object GetValueCore() => GetValue5();

    public override string ToString()
    {
        return GetValue5();
    }
}
