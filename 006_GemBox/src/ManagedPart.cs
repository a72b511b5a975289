/*
 * An image part that builds its own Image from a clone of the given chunk and draws a gradient
 * with the default font key onto its canvas at construction. It reports priority 1 and disposes
 * the image and both buffers together.
 */
using System;

internal sealed partial class ManagedPart<T0> : ImagePartBase<T0> where T0 : unmanaged, IPixel<T0>
{
	private readonly Image<T0> image;

	public ManagedPart(Chunk<T0> chunk, MemoryPool memoryPool, ExecutionSettings settings, RenderSurface surface)
		: base(chunk, memoryPool, settings, surface)
	{
		image = new Image<T0>(settings, new ImageEncoderContext(), new Chunk<T0>[] { chunk.Clone() });
		CanvasExtensions.Apply<T0>(image, (Canvas2 canvas) => GradientExtensions.ApplyGradient(canvas, FontKeys.GetDefault()));
	}

	public override int Priority
	{
		get
		{
			return 1;
		}
	}

	protected override void DisposeManaged(bool disposing)
	{
		// Each null-conditional call skips an object that was never assigned, so disposal still
		// works after a partly failed construction.
		image?.Dispose();
		((IDisposable)primaryBuffer)?.Dispose();
		((IDisposable)secondaryBuffer)?.Dispose();
	}
}
