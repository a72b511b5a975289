/*
 * Wraps a BitmapFrame together with the array pool used to clone it, falling back to the shared
 * pool. Dispose disposes the frame only when it implements IDisposable.
 */
namespace GemBox.Drawing.Imaging.NativeBitmapFrames;

using System;
using System.Buffers;

internal class BitmapFrameContainer : IBitmapFrameContainer, IDisposable
{
	private readonly ArrayPool<byte> arrayPool;

	public BitmapFrame BitmapFrame { get; private set; }

	public BitmapFrameContainer(BitmapFrame nativeBitmapFrame, ArrayPool<byte> arrayPool = null)
	{
		this.BitmapFrame = nativeBitmapFrame;
		this.arrayPool = arrayPool ?? ArrayPool<byte>.Shared;
	}

	public IBitmapFrameContainer Clone() =>
		new BitmapFrameContainer(this.BitmapFrame.Clone(pixelFormat: default, arrayPool: this.arrayPool), this.arrayPool);

	public void Dispose() => (this.BitmapFrame as IDisposable)?.Dispose();
}
