/// <summary>
/// Returns a pooled prefix plus the tag's integer value formatted with a pooled format string.
/// </summary>
internal static class PropertyTagExtensions
{
    internal static string ToTagString(this GemBox.Email.Msg.Properties.PropertyTag tag)
    {
        return StringPool.GetString(-1530327679) + ((int)tag).ToString(StringPool.GetString(-1530327654));
    }
}
