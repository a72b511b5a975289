/*
 * A layout node that carries a cell format, an optional list group, a frozen flag and an owning
 * text style. Its margin getters turn format settings and the node's position among its siblings
 * into spacing. An automatic top or bottom margin is 14 between nodes and 0 at the edges or inside
 * the same group. Left and right margins are border widths, or 0 when there is no border, the side
 * is hidden, or the parent's container is an OptionsHolder.
 */
using System;

internal sealed partial class LayoutNode2 : ContentGeometry, ILayoutNode
{
    private CellFormat format;
    private ListParagraph group;
    private bool isFrozen;

    private TextStyle3 owner;

    /// <summary>
    /// Initializes a new instance of the <see cref="LayoutNode2" /> class.
    /// </summary>
    public LayoutNode2()
        : base()
    {
        this.elements = new ElementList(this);
    }

    public ElementList Elements
    {
        get
        {
            return this.elements;
        }
    }

    public CellFormat GetFormat()
    {
        // Created lazily, so GetFormat never returns null, even after SetFormat(null).
        return this.format ?? (this.format = new CellFormat());
    }

    public void SetFormat(CellFormat value)
    {
        this.format = value;
    }

    public ListParagraph GetGroup()
    {
        return this.group;
    }

    public void SetGroup(ListParagraph value)
    {
        this.group = value;

        if (this.group != null)
        {
            // Only a non-null group is attached to this node's elements.
            this.group.Attach(this.Elements);
        }
    }

    /// <summary>
    /// Needs a parent. When the previous sibling is a LayoutNode2, its bottom margin is taken off
    /// and this node's right margin is added, clamped at 0: for example 20 - 14 + 1 gives 7.
    /// Otherwise the result is leftOffset plus the right margin.
    /// </summary>
    public double ComputeOffset(double leftOffset)
    {
        var currentIndex = this.GetParent().IndexOf(this);
        if (currentIndex > 0)
        {
            var previousNode = this.GetParent()[currentIndex - 1] as LayoutNode2;
            if (previousNode != null)
            {
                return Math.Max(leftOffset - previousNode.GetBottomMargin() + this.GetRightMargin(), 0);
            }
        }

        return leftOffset + this.GetRightMargin();
    }

    public double GetTopMargin()
    {
        var format = this.GetFormat();
        if (format.IsTopMarginAuto())
        {
            // An automatic top margin is 14 only for an ungrouped node that is not its parent's
            // first child.
            if (this.GetParent().First != this && this.group == null)
            {
                return 14;
            }

            return 0;
        }

        return format.GetTopMargin();
    }

    public double GetRightMargin()
    {
        var format = this.GetFormat();
        if (!format.HasBorder() || this.GetParent().GetContainer() is OptionsHolder)
        {
            return 0;
        }

        var border = format.GetBorder();
        if (border.IsHidden() || border.IsRightHidden())
        {
            return 0;
        }

        return border.GetRight().GetWidth();
    }

    public double GetBottomMargin()
    {
        var format = this.GetFormat();
        if (format.IsBottomMarginAuto())
        {
            if (this.GetParent().Last == this)
            {
                return 0;
            }

            // The last node was already handled above, so IndexOf + 1 is a valid index. A grouped
            // node gets 14 only when the next sibling is a LayoutNode2 with no group or with a
            // different group id.
            if (this.group != null)
            {
                var nextNode = this.GetParent()[this.GetParent().IndexOf(this) + 1] as LayoutNode2;
                if (nextNode != null)
                {
                    if (nextNode.group == null || nextNode.group.GetId() != this.group.GetId())
                    {
                        return 14;
                    }
                }

                return 0;
            }


            // An ungrouped node that is not last gets the default spacing of 14.
            return 14;
        }

        return format.GetBottomMargin();
    }

    public double GetLeftMargin()
    {
        var format = this.GetFormat();
        if (!format.HasBorder() || this.GetParent().GetContainer() is OptionsHolder)
        {
            return 0;
        }

        var border = format.GetBorder();
        if (border.IsHidden() || border.IsLeftHidden())
        {
            return 0;
        }

        return border.GetLeft().GetWidth();
    }

    public bool IsFrozen()
    {
        return this.isFrozen;
    }

    public void SetFrozen(bool value)
    {
        this.isFrozen = value;
    }

    public TextStyle3 GetOwner()
    {
        return this.owner;
    }

    public void SetOwner(TextStyle3 value)
    {
        this.owner = value;
    }

    public override ElementBase CreateNewNode()
    {
        return new NewNode();
    }
}
