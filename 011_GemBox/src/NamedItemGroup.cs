internal sealed partial class NamedItemGroup
{
    internal int index;
    private readonly string name;
    /// <summary>
    /// Passes this group to bspe for every style whose bspc() is null, leaving styles already
    /// assigned elsewhere untouched. The array reference itself is stored, not copied.
    /// </summary>
    internal NamedItemGroup(string groupName, TextStyle[] styles)
    {
        name = groupName;
        for (int i = 0; i < styles.Length; i++)
        {
            var style = styles[i];
            if (style.bspc() == null)
                style.bspe(this);
        }
        wje = styles;
    }
    public string GetName() => name;
    /// <summary>
    /// The key's numeric value is used directly as the position in the styles array.
    /// </summary>
    public TextStyle this[jgm key] => wje[(int)key];
    public sealed override string ToString() => GetName();
}
