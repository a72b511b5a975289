/// <summary>
/// Two fixed integers: UnsetValue is 0 and DefaultValue is 2.
/// </summary>
internal struct FormatConstants2
{
    public static readonly int UnsetValue = 0;
    public static readonly int DefaultValue = 2;
}
