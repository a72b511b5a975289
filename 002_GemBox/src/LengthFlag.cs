/// <summary>
/// Immutable pair of a long timestamp and a validity flag, both fixed at construction.
/// </summary>
internal sealed class LengthFlag
{
    private long timestamp;
    private bool isValid;

    public LengthFlag(long timestamp, bool isValid)
    {
        this.timestamp = timestamp;
        this.isValid = isValid;
    }

    public long GetTimestamp()
    {
        return timestamp;
    }

    public bool IsValid()
    {
        return isValid;
    }
}
