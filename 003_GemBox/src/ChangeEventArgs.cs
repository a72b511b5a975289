/// <summary>
/// Event data carrying one ChangeValue, which can be set after construction through
/// SetChangedValue.
/// </summary>
internal sealed class ChangeEventArgs : System.EventArgs
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ChangeValue changedValue;

    public ChangeValue GetChangedValue()
        => changedValue;

    public void SetChangedValue(ChangeValue value)
        => changedValue = value;
}
