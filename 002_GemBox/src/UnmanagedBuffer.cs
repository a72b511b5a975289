/*
 * Wraps a block of unmanaged memory from Marshal.AllocHGlobal and reports its size to the GC as
 * memory pressure. It also keeps process-wide counts of allocations and allocation retries. When
 * an allocation runs out of memory, the thread waits on a shared lock object that Free pulses, so
 * a release on another thread can wake it early. Equality and hashing use only the pointer.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

internal struct UnmanagedBuffer : IEquatable<UnmanagedBuffer>
{
	private UnmanagedBuffer(IntPtr pointer, int size)
	{
		this.pointer = pointer;
		this.size = size;
		if (size > 0)
		{
			GC.AddMemoryPressure(size);
		}
		// The count rises for every constructed buffer, but Free lowers it only when it releases a
		// non-null pointer.
		Interlocked.Increment(ref UnmanagedBuffer.allocationCount);
	}

	public IntPtr GetPointer()
	{
		return this.pointer;
	}

	public bool IsNull()
	{
		return this.GetPointer() == IntPtr.Zero;
	}

	public unsafe void* AsVoidPointer()
	{
		return (void*)this.GetPointer();
	}

	internal static int GetAllocationCount()
	{
		return UnmanagedBuffer.allocationCount;
	}

	internal static long GetRetryCount()
	{
		return UnmanagedBuffer.retryCount;
	}

	public static bool operator ==(UnmanagedBuffer a, UnmanagedBuffer b)
	{
		return a.Equals(b);
	}

	public static bool operator !=(UnmanagedBuffer a, UnmanagedBuffer b)
	{
		return !a.Equals(b);
	}

	public static UnmanagedBuffer Allocate(int size)
	{
		return new UnmanagedBuffer(UnmanagedBuffer.AllocateMemory(size), size);
	}

	/// <summary>
	/// After each OutOfMemoryException the thread waits up to 1 ms and tries again. The eleventh
	/// failed call rethrows, so AllocHGlobal is called at most 11 times.
	/// </summary>
	private static IntPtr AllocateMemory(int size)
	{
		int attempts = 0;
		IntPtr result = IntPtr.Zero;
		while (result == IntPtr.Zero)
		{
			try
			{
				result = Marshal.AllocHGlobal(size);
			}
			catch (OutOfMemoryException)
			{
				if (attempts >= 10)
				{
					throw;
				}
				attempts++;
				Interlocked.Increment(ref UnmanagedBuffer.retryCount);
				// The lock object is created only once; if threads race, CompareExchange keeps the
				// first instance.
				Interlocked.CompareExchange<object>(ref UnmanagedBuffer.syncRoot, new object(), null);
				Monitor.Enter(UnmanagedBuffer.syncRoot);
				Monitor.Wait(UnmanagedBuffer.syncRoot, 1);
				Monitor.Exit(UnmanagedBuffer.syncRoot);
			}
		}
		return result;
	}

	public void Free()
	{
		// Exchanging the pointer with zero makes a second Free on the same instance a no-op.
		// Copies of the struct still hold the old pointer.
		IntPtr intPtr = Interlocked.Exchange(ref this.pointer, IntPtr.Zero);
		if (intPtr == IntPtr.Zero)
		{
			return;
		}
		Marshal.FreeHGlobal(intPtr);
		Interlocked.Decrement(ref UnmanagedBuffer.allocationCount);
		if (this.size > 0)
		{
			GC.RemoveMemoryPressure(this.size);
		}
		// Waiters exist only after a failed allocation has created the lock object, so the pulse
		// is skipped until then.
		if (Volatile.Read(ref UnmanagedBuffer.syncRoot) != null)
		{
			Monitor.Enter(UnmanagedBuffer.syncRoot);
			Monitor.PulseAll(UnmanagedBuffer.syncRoot);
			Monitor.Exit(UnmanagedBuffer.syncRoot);
		}
		this.size = 0;
	}

	public bool Equals(UnmanagedBuffer other)
	{
		return this.pointer.Equals(other.pointer);
	}

	public override bool Equals(object src)
	{
		if (src is UnmanagedBuffer)
		{
			UnmanagedBuffer other = (UnmanagedBuffer)src;
			return this.Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return this.pointer.GetHashCode();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static int allocationCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static long retryCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static object syncRoot;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly UnmanagedBuffer Empty;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IntPtr pointer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int size;
}
