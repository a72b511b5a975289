/*
 * Models the SVG 'g' element as a container that is not rendered itself, builds its paths through
 * AddPaths on itself, and can pass its transform, clip path, mask and opacity to another element
 * depending on its GroupType flags.
 */
#nullable disable

using External.Svg.Transforms;

namespace External.Svg;

/// <summary>
/// Represents a 'g' element.
/// </summary>
[SvgElement("g")]
internal class SvgGroup : SvgMarkerElement
{
    public SvgGroup()
    {
    }

    /// <summary>
    /// Gets or sets type of the group.
    /// </summary>
    /// <value>
    /// A value indicating whether the group is an implicit or an explicit group.
    /// </value>
    public SvgGroupType GroupType { get; set; }

    protected override void AddPath(ref PathGeometry4.PathBuilder2 pathContext, ISvgRenderer renderer, FillRule2 fillRule, bool isFilled, bool isStroked)
        => AddPaths(this, ref pathContext, renderer, fillRule, isFilled, isStroked);

    protected override bool Renderable => false;

    public override SvgElement DeepCopy()
    {
        // The group type is copied by hand after the generic deep copy.
        var obj = (SvgGroup)this.DeepCopy<SvgGroup>();
        obj.GroupType = GroupType;
        return obj;
    }

    public SvgGroup CopyDrawingGroup()
    {
        var textGroup = new SvgGroup
        {
            GroupType = GroupType
        };

        CopyDrawingGroup(textGroup);

        return textGroup;
    }

    public void CopyDrawingGroup(SvgVisualElement visualElement)
    {
        var groupType = GroupType;

        // Implicit groups give the target a clone of their transforms and assign their clip path
        // as is; only a group whose type is exactly Layer passes on the attribute, the mask and
        // any opacity other than 1.
        if ((groupType & SvgGroupType.Implicit) != 0)
        {
            if ((groupType & SvgGroupType.Transform) != 0)
                visualElement.Transforms = (SvgTransformCollection)Transforms.Clone();

            if ((groupType & SvgGroupType.Clip) != 0)
            {
                visualElement.ClipPath = ClipPath;
                return;
            }
        }
        else if (groupType is SvgGroupType.Layer)
        {
            if (TryGetAttribute(ResourceStrings.ResolveString(1898322631), out string opacity))
                visualElement.AddStyle(ResourceStrings.ResolveString(1898322631), opacity, 0);

            if (Mask is not null)
                visualElement.Mask = Mask;

            if (Opacity != 1f)
                visualElement.Opacity = Opacity;
        }
    }
}
