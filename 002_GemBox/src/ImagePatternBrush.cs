/*
 * Holds the settings for drawing an image through a transform: source image, matrix, pixel
 * operation, sampler, color profile, opacity and optional draw options. The constructor throws
 * DecodeException when MatrixChecks.axht accepts the transform, and otherwise stores every
 * argument unchanged in readonly fields, so a brush's settings stay fixed after construction.
 * Render wraps the cache, this brush, the frame and the options in a RenderTask, passes the source
 * and task to ConfigurationHelper.xiy, and returns the task's bqlq.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed partial class ImagePatternBrush : ContentOperator
{
	private readonly DrawOptions? mask;

	private readonly Filter sampler;

	private readonly ColorProfile blender;

	private readonly float opacity;

	private readonly ImageCore? source;

	private readonly Matrix3x2 transform;

	private readonly IPixelOperation filter;

	public ImagePatternBrush(ImageCore? source, Matrix3x2 transform, IPixelOperation filter, Filter sampler, ColorProfile blender, float opacity, DrawOptions? mask = null)
	{
		if (MatrixChecks.axht(transform))
		{
			throw new DecodeException(ResourceStrings.ResolveString(1898407044));
		}
		this.source = source;
		this.transform = transform;
		this.filter = filter;
		this.sampler = sampler;
		this.blender = blender;
		this.opacity = opacity;
		this.mask = mask;
	}

	public ImageCore? Source => source;

	public Matrix3x2 GetTransform()
	{
		return transform;
	}

	public IPixelOperation Filter => filter;

	public DrawOptions? Mask => mask;

	public Filter GetSampler()
	{
		return sampler;
	}

	public ColorProfile GetBlender()
	{
		return blender;
	}

	public float GetOpacity()
	{
		return opacity;
	}

	public FrameRenderer2<TPixelBg> Render<TPixelBg>(ImageCache cache, ImageFrame<TPixelBg> frame, ProcessingOptions options) where TPixelBg : unmanaged, IPixel<TPixelBg>
	{
		RenderTask<TPixelBg> task = new RenderTask<TPixelBg>(cache, this, frame, options);
		ConfigurationHelper.xiy(Source, task);
		return task.bqlq;
	}

	private interface IRowProcessor<TPixel> where TPixel : struct
	{
		void ProcessRow(int y, int x, Span<TPixel> row);
	}
}
