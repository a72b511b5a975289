/// <summary>
/// Holds a CodecBase2 target, an enabled flag and a counter that outside code changes only through
/// IncrementCounter, which returns the new value (0 becomes 1), and ResetCounter, which stores and
/// returns 0.
/// </summary>
internal class IOptions
{
    private CodecBase2 target;
    private int counter;
    private bool enabled;


    public IOptions()
    {

    } // IOptions()

    public CodecBase2 GetTarget()
        => target;

    public void SetTarget(CodecBase2 value)
    {
        target = value;

    } // SetTarget(CodecBase2)

    public int GetCounter()
        => counter;

    private void SetCounter(int value)
    {
        counter = value;

    } // SetCounter(int)

    public bool GetEnabled()
        => enabled;

    public void SetEnabled(bool value)
    {
        enabled = value;

    } // SetEnabled(bool)

    public int IncrementCounter()
    {
        int value = GetCounter() + 1;
        SetCounter(value);
        return value;

    } // IncrementCounter()

    public int ResetCounter()
    {
        int value;
        SetCounter(value = 0);
        return value;

    } // ResetCounter()

} // class IOptions
