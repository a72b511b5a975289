/*
 * Keeps four shared renderers, each built from its backend's encoder set. ForBackend returns the
 * one for a RenderMode.
 */
using System.Runtime.CompilerServices;

internal sealed class PlatformRenderer : ImageEncoder2
{
	public static readonly ImageEncoder2 DefaultRenderer = new PlatformRenderer(ImageEncoder2.crsr.crta());

	public static readonly ImageEncoder2 WpfRenderer = new PlatformRenderer(ImageEncoder2.crss.crta());

	public static readonly ImageEncoder2 SkiaRenderer = new PlatformRenderer(ImageEncoder2.crsu.crta());

	public static readonly ImageEncoder2 InternalRenderer = new PlatformRenderer(ImageEncoder2.crst.crta());

	internal PlatformRenderer(ImageEncoder3[] encoders) : base(encoders)
	{
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ImageEncoder2 ForBackend(RenderMode mode)
	{
		// Any mode not listed here, including future values, gets DefaultRenderer.
		return mode switch
		{
			RenderMode.WPF => WpfRenderer,
			RenderMode.Skia => SkiaRenderer,
			RenderMode.Internal => InternalRenderer,
			_ => DefaultRenderer,
		};
	}
}
