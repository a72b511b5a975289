internal sealed partial class TagState : TagBase
{
    internal TagState(int limit, bool isEnabled)
    {
        this.limit = limit;
        this.isEnabled = isEnabled;
    }

    public int GetTagValue()
    {
        return limit;
    }

    public bool CanEmit()
    {
        return isEnabled;
    }

    /// <summary>
    /// Writes the stored limit into count, then returns null when emitting is disabled and an empty
    /// string otherwise; the other ref arguments are left untouched.
    /// </summary>
    protected override string BuildTag(
        bool flag,
        TagContext context,
        TagWriter writer,
        ref TagBuffer buffer,
        ref string name,
        ref string value,
        ref int count)
    {
        // Set before the enabled check, so callers get the limit even when null is returned.
        count = GetTagValue();
        if (!CanEmit())
        {
            return null;
        }

        return string.Empty;
    }
}
