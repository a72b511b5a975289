/*
 * Holds a named tree node with an enabled flag, parent and next-node links, and a scope, all
 * stored as plain fields. The Accept-style overrides hand the node to matching NodeVisitor or
 * SymbolVisitor methods and pass their results back.
 */
using System.Globalization;

internal sealed class TreeNode : BaseNode
{
    private string name;
    private bool isEnabled;
    private TreeNode parent;
    private TreeNode next;
    private Scope scope;

    /// <summary>
    /// The enabled flag is set only here, through the private setter, so it cannot change after
    /// construction.
    /// </summary>
    public TreeNode(string text, bool enabled)
    {
        name = text;
        SetEnabled(enabled);
    }

    public bool IsEnabled()
    {
        return this.isEnabled;
    }

    private void SetEnabled(bool value)
    {
        isEnabled = value;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public override string ToString()
    {
        return GetName();
    }

    /// <summary>
    /// Index must lie within text, or the indexer throws. The result is true only for an
    /// OtherLetter character that CharacterHelper.aajv rejects.
    /// </summary>
    public static bool IsOtherLetterAt(string text, int index)
    {
        return char.GetUnicodeCategory(text[index]) == UnicodeCategory.OtherLetter && !CharacterHelper.aajv(text, index);
    }

    public TreeNode GetParent()
    {
        return this.parent;
    }

    /// <summary>
    /// Only this field is assigned; the parent's own links are not updated, so callers keep both
    /// sides consistent.
    /// </summary>
    public void SetParent(TreeNode value)
    {
        this.parent = value;
    }

    public TreeNode GetNext()
    {
        return next;
    }

    public void SetNext(TreeNode value)
    {
        next = value;
    }

    public Scope GetScope()
    {
        return this.scope;
    }

    public void SetScope(Scope value)
    {
        this.scope = value;
    }

    /// <summary>
    /// Passes this node to visitor.aqjg and returns its result unchanged.
    /// </summary>
    public override NodeVisitor.VisitResult Accept(NodeVisitor visitor)
    {
        return visitor.aqjg(this);
    }

    public override void AcceptWithContext(NodeVisitor visitor, VisitContext context)
    {
        visitor.aqiw(context, this);
    }

    public override double __ndcec8a1964bed2013df588de(NodeVisitor visitor)
    {
        return visitor.aqiv(this);
    }

    public override bool AcceptSymbolVisitor(SymbolVisitor visitor)
    {
        return visitor.zpm(this);
    }
}
