/*
 * Holds the settings for an image-drawing operation as read-only fields: a target, a 3×2 affine
 * transform, a brush, a blend mode, a filter, an opacity and an optional clip path.
 * CreateProcessor builds a PixelRenderer for a frame, registers that renderer with the target, and
 * returns its ddqf quantizer.
 */
using System;
using System.Numerics;

internal sealed partial class TransformedImageOperation : Operation
{
	/// <summary>
	/// Contract for processing the rows from start to end with a buffer supplied by the caller.
	/// </summary>
	private interface IRowProcessor<T> where T : struct
	{
		void ProcessRows(int start, int end, Span<T> buffer);
	}
	private readonly EncoderHost target;
	private readonly Matrix3x2 transform;
	private readonly Brush2 paint;
	private readonly Canvas clipPath;
	private readonly BlendMode options;
	private readonly byv filter;
	private readonly float opacity;
	public TransformedImageOperation(EncoderHost target, Matrix3x2 transform, Brush2 paint, BlendMode options, byv filter, float opacity, Canvas clipPath = null)
	{
		// A transform that MatrixHelper.anou flags throws DocumentLoadException before any field
		// is stored.
		if (MatrixHelper.anou(transform))
		{
			throw new DocumentLoadException(";&p\b=(\u00178 /> ;#\n+aJ*<$#0;*\t;+\u001aj#");
		}
		this.target = target;
		this.transform = transform;
		this.paint = paint;
		this.options = options;
		this.filter = filter;
		this.opacity = opacity;
		this.clipPath = clipPath;
	}
	public EncoderHost Target => target;
	public Matrix3x2 GetTransform()
	{
		return transform;
	}
	public Brush2 Paint => paint;
	public Canvas ClipPath => clipPath;
	public BlendMode GetOptions()
	{
		return options;
	}
	public byv GetFilter()
	{
		return filter;
	}
	public float GetOpacity()
	{
		return opacity;
	}
	public IQuantizer<TPixelBg> CreateProcessor<TPixelBg>(Configuration configuration, ImageFrame<TPixelBg> frame, RenderOptions renderOptions) where TPixelBg : unmanaged, IPixel<TPixelBg>
	{
		// The renderer is registered with Target before its quantizer is returned.
		TransformedImageOperation.PixelRenderer<TPixelBg> renderer = new TransformedImageOperation.PixelRenderer<TPixelBg>(configuration, this, frame, renderOptions);
		CodecExtensions.Register(Target, renderer);
		return renderer.ddqf;
	}
}
