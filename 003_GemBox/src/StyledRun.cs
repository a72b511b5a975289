/// <summary>
/// Tree node with a TextStyle, a highlight flag and its own ChildCollection, which the constructor
/// also hands to miv as an apc. TextBoxLayout reads the text of these runs and restyles them.
/// </summary>
internal sealed class StyledRun : TreeNode, IParent
{
    private TextStyle style;
    private ChildCollection children;
    private bool highlighted;

    public StyledRun()
    {
        children = new ChildCollection(this);
        miv((apc)Children());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ChildCollection Children() { return children; }

    public TextStyle GetTextStyle() { return style; }
    public void SetTextStyle(TextStyle a) { style = a; }

    public bool IsHighlighted() { return highlighted; }
    public void SetHighlighted(bool a) { highlighted = a; }
}
