/*
 * Builds layout state for a content group, choosing render mode 1 when the resource's flag is set
 * and 2 otherwise, in both CreateSegmentState and ApplyTo.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Buffers;

internal sealed class SegmentFactory : ResourceHolder<ContentGroup, DocumentPageSource, DefaultCapabilities>
{
	public SegmentFactory()
	{
	}

	public override LayoutSource CreateSegmentState()
	{
		LayoutSource state = new LayoutSource();
		state.SetRenderMode((RenderCommands)((!GetResource().GetFlag()) ? 2 : 1));
		return state;
	}

	public override void ApplyTo(BoundingBoxBase bounds, DefaultCapabilities capabilities)
	{
		var source = new DocumentPageSource(GetResource());
		source.GetLayout().SetRenderMode((RenderCommands)((!GetResource().GetFlag()) ? 2 : 1));
		// The bounds offset is used for both coordinates, with zero width and height.
		source.GetLayout().SetBounds(new Rectangle2(bounds.GetOffset(), bounds.GetOffset(), 0.0, 0.0));
		SetWrapper(source);
	}

	public override void CompleteSegment(DrawingContext3 context)
	{
	}
}
