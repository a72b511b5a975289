#nullable disable
using System.Collections.Generic;
using GemBox.Document;

/// <summary>
/// Plain holder of version, anchor, color items, flags and names; no values are checked.
/// </summary>
internal sealed class HeaderBlock
{
    #region Fields.

    /// <summary>
    /// The version starts at 1 until set.
    /// </summary>
    private ushort version = 1;

    private Scope anchor;

    private ColorValue2[] items;

    private byte flags;

    private IList<string> names = new List<string>();

    #endregion

    #region Constructors.

    /// <summary>
    /// Initializes a new instance of the <see cref="HeaderBlock"/> class.
    /// </summary>
    public HeaderBlock()
    {
    }

    #endregion

    /// <summary>
    /// Get the value of version field.
    /// </summary>
    public ushort GetVersion()
    {
        return version;
    }

    /// <summary>
    /// Set the value of version field.
    /// </summary>
    public void SetVersion(ushort value)
    {
        version = value;
    }

    public Scope GetAnchor()
    {
        return anchor;
    }

    public void SetAnchor(Scope value)
    {
        anchor = value;
    }

    public ColorValue2[] Items
    {
        get { return items; }
        set { items = value; }
    }

    public byte GetFlags()
    {
        return flags;
    }

    public void SetFlags(byte value)
    {
        flags = value;
    }

    public IList<string> GetNames()
    {
        return names;
    }

    public void SetNames(IList<string> value)
    {
        names = value;
    }
}
