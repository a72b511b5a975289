/*
 * IContentBox adapter for a PageSize: width and height come from the element, depth is fixed at
 * 72, and the key, brush and stream members throw NotSupportedException. CreateClip returns a
 * writer clipped to the element's bounds, whose Close stores the finished drawing back on this
 * object.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;

internal sealed class DrawingSource : IContentBox
{
	internal readonly PageSize Element;
	private readonly GlyphDrawingContext context;
	private Drawing drawing;

	public DrawingSource(PageSize element, GlyphDrawingContext context)
	{
		Element = element;
		this.context = context;
	}

	public Drawing Drawing
	{
		get => drawing;
		private set => drawing = value;
	}

	public RenderTarget CreateClip() => new ClipDrawing(this);

	object IContentBox.DataKey => throw new NotSupportedException();

	ImageFormat3 IContentBox.GetBrush() => throw new NotSupportedException();

	Stream IContentBox.OpenStream() => throw new NotSupportedException();

	double IContentBox.GetWidth() => Element.arej();

	double IContentBox.GetHeight() => Element.arel();

	double IContentBox.GetDepth() => 72d;

	private sealed class ClipDrawing : VisualWriterBase
	{
		private readonly DrawingSource owner;

		public ClipDrawing(DrawingSource owner) : base(owner.context, false)
		{
			this.owner = owner;
			Bounds3 bounds = new Bounds3(owner.Element);
			IntersectClip(bounds);
			// The transparent rectangle covers the full bounds, so the recorded drawing spans the
			// whole element even where nothing visible is drawn.
			ajgx.DrawRectangle(Brushes.Transparent, null, (Rect)bounds);
		}

		public override void Close()
		{
			base.Close();
			// Drawing stays null until a clip writer closes; base.Close runs before ajgw is
			// stored.
			owner.Drawing = ajgw;
		}
	}
}
