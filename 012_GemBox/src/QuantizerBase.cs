/*
 * Base class for stages that work on command lists. The IRenderScope entry point calls OnBegin,
 * then runs BeforePixel, ApplyStage and AfterPixel for each CommandList in PixelSource.apdc, then
 * calls OnEnd. Subclasses override the empty hooks. Dispose calls ReleaseResources(true) and
 * suppresses finalization.
 */
using System;
using System.Diagnostics;

#nullable disable

internal abstract partial class QuantizerBase<T> : IRenderScope<T>, IDisposable where T : unmanaged, IElement<T> {
	protected QuantizerBase(RenderContext source, BufferDescriptor<T> pixels, Placement depth) {
		adic = source;
		adia = pixels;
		adib = depth;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected BufferDescriptor<T> PixelSource => adia;

	protected Placement GetContext() => adib;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected RenderContext Context => adic;

	void IRenderScope<T>.__n62a0d594c6e23e0b1139dc59() {
		OnBegin();
		// Nothing guards this loop, so if any stage throws, the remaining lists and OnEnd are
		// skipped.
		foreach (var pixel in PixelSource.apdc) {
			ProcessPixel(pixel);
		}
		OnEnd();
	}

	public void ProcessPixel(CommandList<T> pixel) {
		BeforePixel(pixel);
		ApplyStage(pixel);
		AfterPixel(pixel);
	}

	public void Dispose() {
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void OnBegin() {
	}
	protected virtual void BeforePixel(CommandList<T> pixel) {
	}
	protected virtual void AfterPixel(CommandList<T> pixel) {
	}
	protected virtual void OnEnd() {
	}
	protected virtual void ReleaseResources(bool disposing) {
	}
}
