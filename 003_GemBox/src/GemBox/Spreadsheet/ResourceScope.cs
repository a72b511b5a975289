/*
 * Holds the render context, buffer provider, render target and command buffer it is constructed
 * with, so that they can be used for the lifetime of the scope.
 */
using System;

namespace GemBox.Spreadsheet;

internal sealed partial class ResourceScope<T> : IDisposable where T : unmanaged, IScalable<T>
{
	public ResourceScope(RenderContext engine, BufferProvider<T> data, RenderTarget syncBuffer, CommandBuffer fullRange)
	{
		ckmp = engine;
		ckmq = data;
		ckmr = syncBuffer;
		ckms = fullRange;
	}

	public void Dispose()
	{
	}
}
