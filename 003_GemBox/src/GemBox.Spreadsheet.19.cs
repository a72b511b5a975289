/*
 * Holds a page style and a lock flag in a node that visitors reach through two dispatch overloads,
 * one returning a visit result and one passing a notification. LayoutSpec packs two nodes, their
 * sizes, a count, margins, sections, two flags and a style node into one value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal sealed partial class RenderNode : NodeBase
{
    public RenderNode(PageStyle style, NodeOptions options = null)
    {
        ahez = style;
        ayrg(options);
    }

    public PageStyle GetStyle()
    {
        return ahez;
    }

    public bool IsLocked()
    {
        return ahfa;
    }

    public void SetLocked(bool locked)
    {
        ahfa = locked;
    }

    public override NodeVisitor.VisitResult AcceptVisitor(NodeVisitor visitor)
    {
        return visitor.ajjo(this);
    }

    public override void AcceptVisitor(NodeVisitor visitor, Notification notification)
    {
        visitor.ajjm(notification, this);
    }

    public override double MeasureHeight(NodeVisitor visitor)
    {
        // Returns zero, so this node adds no height when measured.
        return 0.0;
    }
    public override bool CanHandle(FieldNode field)
    {
        // Returns false for every field.
        return false;
    }
}

internal partial struct LayoutSpec
{
    public LayoutSpec(NodeBase firstNode, NodeBase secondNode, double firstSize, double secondSize, int count,
        Margins margins, System.Collections.Generic.IList<Section> sections, bool firstFlag, RenderNode styleNode,
        bool secondFlag)
    {
        aiap = firstNode;
        aiaq = secondNode;
        aiar = firstSize;
        aias = secondSize;
        aiat = count;
        aiau = margins;
        // Copying to an array first keeps later changes to the caller's list out of the read-only
        // view, and a null list throws here.
        aiav = new System.Collections.ObjectModel.ReadOnlyCollection<Section>(sections.
            ToArray());
        aiaw = firstFlag;
        aiay = styleNode;
        aiax = secondFlag;
    }
}
