/*
 * Builds an image buffer chunk by chunk. Start processes the first chunk and clears each blender's
 * output. WaitForResult, unless the work is already complete, runs every chunk from zero and
 * checks for cancellation before each one.
 */
using System;
using System.Threading;

internal partial class ChunkedImageLoader<TPixel> : FrameBase, IDisposable where TPixel : unmanaged, IPixel<TPixel> {
	public ChunkedImageLoader(ImageCache cache) {
		this.cache = cache;
	}
	public ImageBuffer<TPixel> WaitForResult(CancellationToken cancellationToken) {
		if (!IsCompleted()) {
			int chunkCount = (int)Math.Ceiling((float)result.GetHeight() / chunkHeight);
			for (int chunk = 0; chunk < chunkCount; chunk++) {
				cancellationToken.ThrowIfCancellationRequested();
				ProcessChunk(chunk);
			}
		}
		ImageBuffer<TPixel> buffer = result;
		// Nulling the field hands the buffer to the caller, so Dispose no longer releases it.
		result = null;
		return buffer;
	}
	public override void Start() {
		ProcessChunk(0);
		foreach (BufferedSpanBlender blender in blenders) {
			blender.ClearOutput();
		}
	}
	public void Dispose() {
		if (blenders != null) {
			foreach (BufferedSpanBlender blender in blenders) {
				blender.Dispose();
			}
		}
		inputBuffer?.Dispose();
		outputBuffer?.Dispose();
		result?.Dispose();
	}
}
