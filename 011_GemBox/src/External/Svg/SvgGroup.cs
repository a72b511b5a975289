/*
 * Represents an SVG g element that draws nothing itself and adds its children's paths to a
 * geometry. GroupType flags decide what CopyDrawingGroup transfers to another element. Implicit
 * groups pass on their transforms and clip path, and layer groups pass on style, mask and opacity.
 */
namespace External.Svg
{
	[SvgElement("g")]
	internal class SvgGroup : SvgMarkerElement
	{
		public SvgGroup()
		{
		}

		public SvgGroupType GroupType { get; set; }

		protected override void AddPath(ref Geometry2.GeometrySink pathContext, ISvgRenderer renderer,
			PathFillRule fillRule, bool isFilled, bool isStroked)
		{
			AddPaths(this, ref pathContext, renderer, fillRule, isFilled, isStroked);
		}

		protected override bool Renderable => false;

		public override SvgElement DeepCopy()
		{
			// GroupType is not copied by the generic copy, so it is set here.
			var newObj = (SvgGroup)DeepCopy<SvgGroup>();
			newObj.GroupType = GroupType;
			return newObj;
		}

		public SvgGroup CopyDrawingGroup()
		{
			// The new group receives the same type and transferred properties but none of the
			// children.
			var newObj = new SvgGroup { GroupType = GroupType };
			CopyDrawingGroup(newObj);
			return newObj;
		}

		public void CopyDrawingGroup(SvgVisualElement visualElement)
		{
			var groupType = GroupType;
			// Implicit is tested as a flag, whereas Layer is matched only as the exact value.
			if ((groupType & SvgGroupType.Implicit) != 0)
			{
				if ((groupType & SvgGroupType.Transform) != 0)
				{
					// The target gets a clone of the transform collection, not the same instance.
					visualElement.Transforms = (Transforms.SvgTransformCollection)this.Transforms.Clone();
				}
				if ((groupType & SvgGroupType.Clip) != 0)
				{
					visualElement.ClipPath = ClipPath;
				}
			}
			else if (groupType == SvgGroupType.Layer)
			{
				if (TryGetAttribute("style", out string styleValue))
				{
					visualElement.AddStyle("style", styleValue, 0);
				}
				if (Mask != null)
				{
					visualElement.Mask = Mask;
				}
				// Opacity is copied only when it differs from the fully opaque value.
				if (Opacity != 1f)
				{
					visualElement.Opacity = Opacity;
				}
			}
		}
	}
}
