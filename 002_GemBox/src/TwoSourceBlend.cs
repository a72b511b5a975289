/*
 * Holds the settings for blending a foreground frame onto a background frame at a location. The
 * constructor checks the amount, copies the draw options and derives brush processing options when
 * they are given, and takes a blender from the background pixel type for the filter and profile.
 * BlendRowWork blends one background row with the matching foreground row.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed partial class TwoSourceBlend<TPixelBg, TPixelFg> : ProcessorBase2<TPixelBg> where TPixelBg : unmanaged, IPixel<TPixelBg> where TPixelFg : unmanaged, IPixel<TPixelFg> {
	public TwoSourceBlend(ImageCache cache, ImageFrame<TPixelFg> secondarySource, ImageFrame<TPixelBg> source, ProcessingOptions options, IntPoint location, Filter filter, ColorProfile profile, float scale, DrawOptions drawOptions = null) : base(cache, source, options) {
		// Amounts outside 0 to 1 are rejected before any field is set.
		Guard2.RequireInRange(scale, 0f, 1f, "Amount must be between 0 and 1.");
		if (drawOptions != null) {
			brushOptions = ProcessingOptions.FromBrush(drawOptions.GetBrush());
			this.drawOptions = drawOptions.Clone();
		}
		this.secondarySource = secondarySource;
		this.scale = scale;
		blender = IValueInfo<TPixelBg>.Instance.GetPixelBlender(filter, profile);
		this.location = location;
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ImageFrame<TPixelFg> SecondarySource {
		get {
			return secondarySource;
		}
	}
	public float GetScale() {
		return scale;
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public IPixelBlender<TPixelBg> Blender {
		get {
			return blender;
		}
	}
	public IntPoint GetBlendOptions() {
		return location;
	}
	private readonly partial struct BlendRowWork : ILevelSettable {
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public BlendRowWork(ImageBuffer<TPixelBg> target, ImageBuffer<TPixelFg> source, IPixelBlender<TPixelBg> blender, ImageCache cache, int targetX, int width, int offsetY, int sourceX, float amount) {
			this.target = target;
			this.source = source;
			this.blender = blender;
			this.cache = cache;
			this.targetX = targetX;
			this.width = width;
			this.offsetY = offsetY;
			this.sourceX = sourceX;
			this.amount = amount;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Invoke(int y) {
			Span<TPixelBg> background = target.GetRow(y).Slice(targetX, width);
			// Target row y pairs with source row y - offsetY; for example, offsetY 20 makes row 25
			// use source row 5. The background is both the output and the first input, so it is
			// overwritten in place.
			Span<TPixelFg> foreground = source.GetRow(y - offsetY).Slice(sourceX, width);
			blender.Blend<TPixelFg>(cache, background, background, foreground, amount);
		}
	}
}
