/*
 * Mutable holder for a list definition: a plain store of number ids, name, level count, format,
 * hidden, indent, restart and tag, plus two content wrappers. The constructor creates one wrapper
 * over this instance and exposes it as Elements. The other, the root, is assigned here only
 * through SetRoot, and it is returned by GetRoot and used as the element list.
 */
using System.Collections.Generic;

internal sealed partial class ListDefinition : ContentBase, ContentGroup
{
    private IList<int> numberIds;
    private string name;
    private int levelCount;
    private HorizontalAlignmentKind format;
    private bool hidden;
    private double indent;
    private bool restart;
    private object tag;
    public ListDefinition()
    {
        this.aeqx = new ContentElementWrapper(this);
    }
    public ContentElementWrapper Elements
    {
        get
        {
            return this.aeqx;
        }
    }
    public IList<int> GetNumberIds()
    {
        return this.numberIds;
    }
    /// <summary>
    /// Stores the caller's list reference itself, so later changes to that list show through
    /// GetNumberIds; none of the setters validate their input.
    /// </summary>
    public void SetNumberIds(IList<int> a)
    {
        this.numberIds = a;
    }
    public string GetName()
    {
        return this.name;
    }
    public void SetName(string a)
    {
        this.name = a;
    }
    public int GetLevelCount()
    {
        return this.levelCount;
    }
    public void SetLevelCount(int a)
    {
        this.levelCount = a;
    }
    public HorizontalAlignmentKind GetFormat()
    {
        return this.format;
    }
    public void SetFormat(HorizontalAlignmentKind a)
    {
        this.format = a;
    }
    public bool IsHidden()
    {
        return this.hidden;
    }
    public void SetHidden(bool a)
    {
        this.hidden = a;
    }
    public double GetIndent()
    {
        return this.indent;
    }
    public void SetIndent(double a)
    {
        this.indent = a;
    }
    public bool IsRestart()
    {
        return this.restart;
    }
    public void SetRestart(bool a)
    {
        this.restart = a;
    }
    public object GetTag()
    {
        return this.tag;
    }
    public void SetTag(object a)
    {
        this.tag = a;
    }
    public ContentElementWrapper GetRoot()
    {
        return aeqw;
    }
    /// <summary>
    /// Reports the root wrapper as this content's element list, the same object GetRoot returns.
    /// </summary>
    private protected override ElementListBase __nd1d7051fda02bd2ec9535d31()
    {
        return aeqw;
    }
    internal void SetRoot(ContentElementWrapper a)
    {
        aeqw = a;
    }
}
