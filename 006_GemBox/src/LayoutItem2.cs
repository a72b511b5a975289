/*
 * A layout element that works out the vertical spacing around itself from its style, borders,
 * optional list container and neighbouring siblings. The style is created lazily by EnsureStyle,
 * so the gap and inset getters never see a null style. Assigning a non-null container also sets
 * that container's root to this element's content wrapper.
 */
#nullable disable
using System;

internal sealed class LayoutItem2 : ContainerNode, ContentGroup
{
    private ElementStyle _style;
    private ListDefinition _container;
    private readonly ContentElementWrapper _elements;
    private bool _isEnabled;
    private CharacterLayout _nodeData;

    public LayoutItem2 ()
    {
        _elements = new ContentElementWrapper (this);
    }

    public ContentElementWrapper Elements => _elements;

    public ElementStyle EnsureStyle () => _style ?? (_style = new ElementStyle ());

    public void SetStyle (ElementStyle a) => _style = a;

    public ListDefinition GetContainer () => _container;

    public void SetContainer (ListDefinition a)
    {
        _container = a;

        if (_container != null)
            _container.SetRoot (Elements);
    }

    /// <summary>
    /// If the previous sibling is also a LayoutItem2, its trailing gap is taken off and the result
    /// is clamped at zero: a=20, trailing gap 14, inset 1 gives 7. Otherwise the inset is simply
    /// added to a.
    /// </summary>
    public double GetPositionAfterPrevious (double a)
    {
        int index;

        if ((index = GetParent ().IndexOf (this)) > 0
            && GetParent () [index - 1] is LayoutItem2 b)
            return Math.Max (a - b.GetTrailingGap () + GetInsetAfter (), 0d);

        return a + GetInsetAfter ();
    }

    public double GetLeadingGap ()
    {
        var a = EnsureStyle ();

        // With automatic spacing, the gap is 14, except for the parent's first element or an item
        // in a container, which get 0.
        if (a.GetAutoSpaceBefore ())
        {
            if ((object) GetParent ().FirstElement != this && _container == null)
                return 14;

            return 0;
        }

        return a.GetSpaceBefore ();
    }

    public double GetInsetBefore ()
    {
        // The inset is zero with no borders, inside a header or footer layout, or when either
        // border flag checked below is set.
        if (!EnsureStyle ().HasBorders () || GetParent ().GetOwner () is HeaderFooterLayout)
            return 0;

        var a = EnsureStyle ().GetBorders ();

        if (a.GetIsPrimary () || a.GetIsLocked ())
            return 0;

        return a.GetTopBorder ().GetWidth ();
    }

    public double GetTrailingGap ()
    {
        var a = EnsureStyle ();

        // With automatic spacing, the last element gets 14 only when it has a container and the
        // parent's owner is a BorderGeometry. A container item gets 14 only when the next sibling
        // is a LayoutItem2 outside any container or in one with a different tag. Any other item
        // without a container gets 14.
        if (a.GetAutoSpaceAfter ())
        {
            if ((object) GetParent ().LastElement == this)
            {
                if (_container == null || !(GetParent ().GetOwner () is BorderGeometry))
                    return 0;

                return 14;
            }

            if (_container != null)
            {
                if (GetParent () [GetParent ().IndexOf (this) + 1] is LayoutItem2 b
                    && (b._container == null || b._container.GetTag () != _container.GetTag ()))
                    return 14;

                return 0;
            }

            return 14;
        }

        return a.GetSpaceAfter ();
    }

    public double GetInsetAfter ()
    {
        if (!EnsureStyle ().HasBorders () || GetParent ().GetOwner () is HeaderFooterLayout)
            return 0;

        var a = EnsureStyle ().GetBorders ();

        if (a.GetIsPrimary () || a.GetIsVisible ())
            return 0;

        return a.GetBottomBorder ().GetWidth ();
    }

    public bool IsEnabled () => _isEnabled;

    public void SetEnabled (bool a) => _isEnabled = a;

    public CharacterLayout GetNodeData () => _nodeData;

    public void SetNodeData (CharacterLayout a) => _nodeData = a;

    public override DrawingOperation2 CreateInfo () => new LayoutItemOperation ();
}
