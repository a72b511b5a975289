/*
 * Render pass that clears its pixel buffer, may draw a fade at full strength, then hands each
 * command batch to a BatchRenderer.
 */
using System;

internal sealed partial class ScenePass<TColor> : QuantizerBase<TColor> where TColor : unmanaged, IElement<TColor>
{
	public ScenePass(RenderContext parentDocument, ParameterizedProcessor canvasSize, BufferDescriptor<TColor> graphicsState, Placement color) : base(parentDocument, graphicsState, color)
	{
		// Provider state and the enabled flag are read once here, then reused by OnBegin and by
		// every batch.
		providerState = canvasSize.GetProvider().GetState();
		fillBackground = canvasSize.IsEnabled();
	}

	protected override void OnBegin()
	{
		IRenderScope<TColor> contents = new BufferClearCommand<TColor>(Context, PixelSource, GetContext());
		try
		{
			contents.Execute();
		}
		finally
		{
			contents.Dispose();
		}

		if (fillBackground)
		{
			DebugDraw.Draw(new FadeParameters(1f), Context, PixelSource, GetContext());
		}

		// Base setup runs only after the clear and the optional fill.
		base.OnBegin();
	}

	protected override void ProcessBatch(CommandList<TColor> a)
	{
		var loadCap = new BatchRenderer<TColor>(Context, in providerState, true, PixelSource, GetContext());
		try
		{
			loadCap.ProcessPixel(a);
		}
		finally
		{
			((IDisposable)loadCap).Dispose();
		}
	}
}
