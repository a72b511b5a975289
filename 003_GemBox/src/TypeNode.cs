/// <summary>
/// Node in a tree of types: holds a System.Type, two NullabilityKind values that internal code may
/// change after construction, and fixed references to a parent node and an array of child nodes.
/// The constructor takes parent and children separately, and nothing here checks that they point
/// back at each other.
/// </summary>
[System.Diagnostics.DebuggerNonUserCode]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal sealed class TypeNode
{
    private readonly System.Type elementType;

    private NullabilityKind readAccessor;

    private NullabilityKind writeAccessor;

    private readonly TypeNode parent;

    private readonly TypeNode[] childNodes;

    internal TypeNode(System.Type type, NullabilityKind draw, NullabilityKind disposableDraw, TypeNode parentNode, TypeNode[] childNodes)
    {
        this.elementType = type;
        this.SetReadAccessor(draw);
        this.SetWriteAccessor(disposableDraw);
        this.parent = parentNode;
        this.childNodes = childNodes;
    }

    public System.Type GetElementType()
    {
        return elementType;
    }

    public NullabilityKind GetReadAccessor()
    {
        return readAccessor;
    }

    internal void SetReadAccessor(NullabilityKind value)
    {
        readAccessor = value;
    }

    public NullabilityKind GetWriteAccessor()
    {
        return writeAccessor;
    }

    internal void SetWriteAccessor(NullabilityKind value)
    {
        writeAccessor = value;
    }

    public TypeNode Parent
    {
        get
        {
            return parent;
        }
    }

    /// <summary>
    /// Returns the constructor's array itself, so changing its elements changes this node's
    /// children.
    /// </summary>
    public TypeNode[] GetChildNodes()
    {
        return childNodes;
    }
}
