/*
 * Base for disposable readers that may own a pooled memory buffer, released once through the
 * dispose pattern.
 */
using System;
using System.Buffers;
using System.Diagnostics;

internal abstract class BitReaderBase : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool disposed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IMemoryOwner<byte>? buffer;

	protected BitReaderBase()
	{
	}

	public IMemoryOwner<byte>? GetBuffer() => buffer;
	public void SetBuffer(IMemoryOwner<byte>? value) => buffer = value;

	/// <summary>
	/// Repeated calls do nothing, and the buffer is released only when disposing is true.
	/// </summary>
	protected virtual void Dispose6(bool disposing)
	{
		if (disposed)
			return;
		
		if (disposing)
			GetBuffer()?.Dispose();

		disposed = true;
	}

	public void Dispose()
	{
		Dispose6(true);
		GC.SuppressFinalize(this);
	}
}
