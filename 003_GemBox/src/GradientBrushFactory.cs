/*
 * Describes a linear gradient brush by two points and a transform. The two-point constructor uses
 * the identity matrix. CreateProcessor passes these, plus two base-class values from ayrl and
 * ayrk, to a LinearGradientFunction for the given image.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal sealed partial class GradientBrushFactory
	: exh
{
	public GradientBrushFactory(Point2F a, Point2F b, RendererOptions c, params RendererPart[] d) 
		: this(a, b, c, Matrix3x2.Identity, d)
	{
	}
	public GradientBrushFactory(Point2F a, Point2F b, RendererOptions c, Matrix3x2 d, params RendererPart[] e) 
		: base(c, e)
	{
		this.firstBrush = a;
		this.secondBrush = b;
		this.transform = d;
	}
	public override dpd<TPixel> CreateProcessor<TPixel>(Configuration a, ExecutionContext b, PixelImage<TPixel> c, FloatRect d) 
	{
		return new GradientBrushFactory.LinearGradientFunction<TPixel>(a, b, c, this.firstBrush, this.secondBrush, this.transform, this.ayrl(), this.ayrk());
	}
	public override bool Equals(Brush a)
	{
		GradientBrushFactory other = a as GradientBrushFactory;
		// Equality needs the same type, base equality and both points equal.
		return other != null && base.Equals(a) && this.firstBrush.Equals(other.firstBrush) && this.secondBrush.Equals(other.secondBrush);
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Point2F firstBrush;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Point2F secondBrush;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Matrix3x2 transform;
}
