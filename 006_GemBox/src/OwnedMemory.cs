using System;
using System.Buffers;
using System.Diagnostics;

/// <summary>
/// Represents a strongly typed instance of <see cref="IMemoryOwner{T}"/> backed by another <see cref="IMemoryOwner{T}"/>
/// where each element is of <see langword="byte"/> type.
/// </summary>
internal sealed class OwnedMemory<T0> : IMemoryOwner<T0> where T0 : unmanaged
{
	/// <summary>
	/// Reinterprets the bytes of the owner as T0 elements. The wrapped owner's memory is released
	/// on dispose, and only once.
	/// </summary>
	public OwnedMemory(IMemoryOwner<byte> owner)
	{
		this.owner = owner;
		manager = new ByteMemoryManager<T0>(owner.Memory);
	}

	public Memory<T0> Memory => manager.Memory;

	private void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
				owner.Dispose();

			disposed = true;
		}
	}

	public void Dispose() => Dispose(true);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IMemoryOwner<byte> owner;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ByteMemoryManager<T0> manager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool disposed;
}
