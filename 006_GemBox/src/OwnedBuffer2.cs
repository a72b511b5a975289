/*
 * Holds an optional IMemoryOwner<byte> and disposes it at most once; the disposed flag turns later
 * Dispose calls into no-ops.
 */
using System;
using System.Buffers;
using System.Diagnostics;

internal abstract class OwnedBuffer2 : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool disposed;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	IMemoryOwner<byte> memoryOwner;

	protected OwnedBuffer2() { }

	public IMemoryOwner<byte> GetMemoryOwner()
	{
		return memoryOwner;
	}

	/// <summary>
	/// Replacing the owner does not dispose the previous one, so the caller stays responsible for
	/// it.
	/// </summary>
	public void SetMemoryOwner(IMemoryOwner<byte> owner)
	{
		memoryOwner = owner;
	}

	protected virtual void ReleaseResources(bool disposing)
	{
		if (disposed)
			return;

		if (disposing)
			GetMemoryOwner()?.Dispose();

		disposed = true;
	}

	public void Dispose()
	{
		ReleaseResources(disposing: true);
		GC.SuppressFinalize(this);
	}
}
