/// <summary>
/// Tree node holding an int code, a ushort start and end, and a leaf flag, with children keyed by
/// int. Only SetChildren is public among the setters, so everything except children is fixed at
/// construction. Children stay null until SetChildren assigns a dictionary.
/// </summary>
internal sealed class DictionaryNode
{
    private int code;
    private ushort start;
    private ushort end;
    private bool isLeaf;
    private System.Collections.Generic.Dictionary<int, DictionaryNode> children;
    public DictionaryNode(int code, ushort start, ushort end, bool isLeaf)
    {
        SetCode(code);
        SetStart(start);
        SetEnd(end);
        SetIsLeaf(isLeaf);
    }
    public int GetCode()
    {
        return code;
    }
    private void SetCode(int value)
    {
        code = value;
    }
    public ushort GetStart()
    {
        return start;
    }
    private void SetStart(ushort value)
    {
        start = value;
    }
    public ushort GetEnd()
    {
        return end;
    }
    private void SetEnd(ushort value)
    {
        end = value;
    }
    public bool IsLeaf()
    {
        return isLeaf;
    }
    private void SetIsLeaf(bool value)
    {
        isLeaf = value;
    }
    public System.Collections.Generic.Dictionary<int, DictionaryNode> GetChildren()
    {
        return children;
    }
    public void SetChildren(System.Collections.Generic.Dictionary<int, DictionaryNode> value)
    {
        children = value;
    }
    public string BuildHeaderString()
    {
        int leafFlag = IsLeaf() ? 1 : 0;
        // C# precedence makes this ((code ^ (end << 1)) | leafFlag) % 31, so value lies in
        // 4066..4126 and falls below 4096 only for a negative code. Example: code 5, end 3, leaf
        // gives (5 ^ 6) | 1 = 3, so value = 4099.
        int value = 4096 + (GetCode() ^ GetEnd() << 1 | leafFlag) % 31;
        // The value moves into the upper 16 bits with 258 in the lower bits before pooled
        // formatting; for 4099 that is 268632322.
        return StringPool.GetString(-1530327069) + (value << 16 | 258).ToString(StringPool.GetString(-1530327589), System.Globalization.CultureInfo.InvariantCulture);
    }
    public override string ToString()
    {
        // End and children are left out of this text.
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, StringPool.GetString(-1530327572), GetStart(), GetCode(), IsLeaf());
    }
}
