/// <summary>
/// Passes valueType to its ok base and holds one value set only in the constructor; ToString throws
/// NullReferenceException when a reference-type value is null.
/// </summary>
internal sealed class ValueNode<TValue> : ok
{
    private TValue value;

    public ValueNode(CellValueType3 valueType, TValue value) : base(valueType)
    {
        SetValue(value);
    }

    public TValue GetValue()
    {
        return value;
    }

    private void SetValue(TValue newValue)
    {
        value = newValue;
    }

    public override string ToString()
    {
        return base.ToString() + StringTable.GetLabel(-535622646) + GetValue().ToString();
    }
}
