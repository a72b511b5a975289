using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ConstrainedExecution;
using System.Threading;

/// <summary>
/// Stack of native buffers of one size. A finalizer frees the held buffers, and optional trimming
/// frees idle ones by timer, by gen-2 collection or under memory pressure.
/// </summary>
internal sealed class ObjectPool2 : CriticalFinalizerObject
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly List<WeakReference<ObjectPool2>> _pools = new();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Stopwatch _clock = Stopwatch.StartNew();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static Timer _trimTimer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static int _minTrimInterval = Int32.MaxValue;


	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PoolOptions _options;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly UnmanagedBuffer[] _stack;

	/// <summary>
	/// Slots below _index are rented out. From _index upward, slots hold returned buffers until the
	/// first empty one.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _index;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private long _lastTrimTime;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int _disposed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int _bufferSize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int _capacity;

	/// <param name="minCapacity">The minimum size of buffer.</param>
	/// <param name="capacity">The number of buffers held by this instance.</param>
	public ObjectPool2(int minCapacity, int capacity)
		: this(minCapacity, capacity, PoolOptions.Default())
	{
	}

	/// <param name="minCapacity">The minimum size of buffer.</param>
	/// <param name="capacity">The number of buffers held by this instance.</param>
	/// <param name="parameters">The parameters that influence the performance of the pool.</param>
	public ObjectPool2(int minCapacity, int capacity, PoolOptions parameters)
	{
		_options = parameters;

		_capacity = capacity;
		_bufferSize = minCapacity;
		// Slots start empty; Rent allocates a buffer lazily when it takes an empty slot.
		_stack = new UnmanagedBuffer[capacity];

		// Trimming is set up only when the trim fraction is above zero.
		if (parameters.IsTrimEnabled())
		{
			ObjectPool2.RegisterForTrimming(parameters, this);

			Gen2GcCallback.Register(static state => ((ObjectPool2) state).TryTrim(), this);
			_lastTrimTime = _clock.ElapsedMilliseconds;
		}
	}

	/// <summary>
	/// Finalizes an instance of the <see cref="ObjectPool2"/> class.
	/// </summary>
	~ObjectPool2()
	{
		// The flag is set before freeing so that Rent and Return, which check it under the same
		// lock, stop using the stack.
		Interlocked.Exchange(ref _disposed, 1);
		FreeAll(_stack);
	}

	public int GetGroupId()
	{
		return _bufferSize;
	}

	public int GetCapacity()
	{
		return _capacity;
	}

	/// <summary>
	/// Determines whether this instance is disposed.
	/// </summary>
	/// <returns><see langword="true"/> if this instance is disposed; otherwise, <see langword="false"/>.</returns>
	private bool IsDisposed()
	{
		return _disposed == 1;
	}

	/// <returns>The <see cref="UnmanagedBuffer"/> rented from this instance; or <see cref="UnmanagedBuffer.Empty"/> if it's exhausted.</returns>
	public UnmanagedBuffer Rent()
	{
		UnmanagedBuffer[] stack = _stack;

		// Unlocked fast path; the check is repeated under the lock because another thread may take
		// the last slot in between.
		if (_index == stack.Length || IsDisposed())
		{
			// Pool exhausted
			return UnmanagedBuffer.Empty;
		}

		UnmanagedBuffer buffer;

		lock (stack)
		{
			if (_index == stack.Length || IsDisposed())
			{
				// Pool exhausted
				return UnmanagedBuffer.Empty;
			}

			buffer = stack[_index];
			// Clearing the slot drops the pool's copy, so FreeAll and TrimHeld cannot free a
			// buffer that is out on rent.
			stack[_index++] = default(UnmanagedBuffer);
		}

		// Allocation happens outside the lock to keep the lock short.
		if (buffer.IsNull())
		{
			// Allocate a fresh buffer if this one was freed
			buffer = UnmanagedBuffer.Allocate(GetGroupId());
		}

		return buffer;
	}

	/// <returns>The array of <see cref="UnmanagedBuffer"/> with specified <paramref name="length"/> rented from this instance; or <c>null</c> if it's exhausted.</returns>
	public UnmanagedBuffer[] RentMany(int length)
	{
		UnmanagedBuffer[] stack = _stack;

		// Same as _index + length > Length. With capacity 8 and _index 6, a length of 2 is granted
		// and 3 is refused.
		if (_index + length >= stack.Length + 1 || IsDisposed())
		{
			// Pool exhausted
			return null;
		}

		UnmanagedBuffer[] rented;
		int i;

		lock (stack)
		{
			if (_index + length >= stack.Length + 1 || IsDisposed())
			{
				// Pool exhausted
				return null;
			}

			rented = new UnmanagedBuffer[length];

			for (i = 0; i < length; i++)
			{
				rented[i] = stack[_index];
				stack[_index++] = UnmanagedBuffer.Empty;
			}
		}

		for (i = 0; i < rented.Length; i++)
		{
			if (rented[i].IsNull())
			{
				// Allocate a fresh buffer if this one was freed
				rented[i] = UnmanagedBuffer.Allocate(GetGroupId());
			}
		}

		return rented;
	}

	/// <param name="buffer">The <see cref="UnmanagedBuffer"/> to return to this instance.</param>
	/// <returns><see langword="true"/> if <paramref name="buffer"/> was successfully returned to this instance; otherwise, <see langword="false"/>.</returns>
	public bool Return(UnmanagedBuffer buffer)
	{
		// A false result means the caller still owns the buffer and must free it, as
		// SingleReturnAction does.
		Guard2.RequireTrue(buffer.IsAllocated(), ResourceStrings.ResolveString(1898413455), ResourceStrings.ResolveString(1898413498));

		lock (_stack)
		{
			if (IsDisposed() || _index == 0)
			{
				return false;
			}

			_stack[--_index] = buffer;
		}

		return true;
	}

	/// <param name="buffers">The <see cref="UnmanagedBuffer"/>-s to return to this instance.</param>
	/// <returns><see langword="true"/> if <paramref name="buffers"/> were successfully returned to this instance; otherwise, <see langword="false"/>.</returns>
	public bool ReturnMany(Span<UnmanagedBuffer> buffers)
	{
		lock (_stack)
		{
			// Refuses when more buffers come back than are rented: with _index 3, returning 3
			// succeeds and returning 4 fails.
			if (IsDisposed() || _index - buffers.Length + 1 <= 0)
			{
				return false;
			}

			// Filled from the end so that buffers[0] lands at the lowest slot and is rented next.
			for (int i = buffers.Length - 1; i >= 0; i--)
			{
				ref var buffer = ref buffers[i];

				Guard2.RequireTrue(buffer.IsAllocated(), ResourceStrings.ResolveString(1898413505), ResourceStrings.ResolveString(1898413498));

				_stack[--_index] = buffer;
			}
		}

		return true;
	}

	/// <summary>
	/// Frees all the buffers currently returned to this instance.
	/// </summary>
	public void DisposeFreeItems()
	{
		lock (_stack)
		{
			// Held buffers are contiguous from _index, so the first empty slot ends them.
			for (int i = _index; i < _stack.Length; i++)
			{
				ref var element = ref _stack[i];

				if (element.IsNull())
				{
					break;
				}

				element.Free();
			}
		}
	}

	/// <param name="parameters">The parameters that influence the performance of the pool.</param>
	/// <param name="pool">The pool whose held buffers should be inspected periodically.</param>
	private static void RegisterForTrimming(PoolOptions parameters, ObjectPool2 pool)
	{
		lock (_pools)
		{
			_pools.Add(new WeakReference<ObjectPool2>(pool));

			// The shared timer fires at a quarter of the interval, so 60000 ms gives 15000 ms. A
			// shorter interval from a later pool speeds it up, and it is never slowed back down.
			int period = parameters.GetTrimIntervalMs() / 4;

			if (_trimTimer == null)
			{
				_trimTimer = new Timer(static _ => ObjectPool2.TrimAllPools(), null, period, period);
			}
			else if (parameters.GetTrimIntervalMs() < _minTrimInterval)
			{
				_trimTimer.Change(period, period);
			}

			_minTrimInterval = Math.Min(_minTrimInterval, parameters.GetTrimIntervalMs());
		}
	}

	/// <summary>
	/// Inspects all registered pools.
	/// </summary>
	private static void TrimAllPools()
	{
		lock (_pools)
		{
			// Remove garbage collected pools
			for (int i = _pools.Count - 1; i >= 0; i--)
			{
				// Iterating backwards keeps RemoveAt from shifting entries that have not been
				// visited yet.
				if (!_pools[i].TryGetTarget(out _))
				{
					_pools.RemoveAt(i);
				}
			}

			// Trim
			foreach (var item in _pools)
			{
				if (item.TryGetTarget(out var pool))
				{
					pool.TryTrim();
				}
			}
		}
	}

	/// <returns><see langword="false"/> if this instance is disposed; otherwise, <see langword="true"/>.</returns>
	private bool TryTrim()
	{
		if (IsDisposed())
		{
			// Pool was disposed

			return false;
		}

		var stack = _stack;

		// Under high memory load, all held buffers are freed whatever the elapsed time.
		if (IsMemoryPressureHigh())
		{
			// High memory load, so drain all held buffers
			FreeAll(stack);

			return true;
		}

		// Otherwise, trimming runs only after a full interval since the last trim. Both paths
		// return true for a live pool.
		return _clock.ElapsedMilliseconds - _lastTrimTime <= _options.GetTrimIntervalMs()
			   || TrimHeld(stack);
	}

	/// <summary>
	/// Frees all the buffers currently returned to the <paramref name="stack"/>.
	/// </summary>
	/// <param name="stack">The <see cref="ObjectPool2"/>'s stack.</param>
	private void FreeAll(UnmanagedBuffer[] stack)
	{
		lock (stack)
		{
			for (int i = _index; i < stack.Length && stack[i].IsAllocated(); i++)
			{
				stack[i].Free();
			}
		}
	}

	/// <param name="stack">The <see cref="ObjectPool2"/>'s stack.</param>
	/// <returns>Always <see langword="true"/>.</returns>
	private bool TrimHeld(UnmanagedBuffer[] stack)
	{
	    lock (stack)
	    {
		    // Inspect held buffers
		    int heldLength = 0, i;

		    for (i = _index; i < stack.Length && stack[i].IsAllocated(); i++)
		    {
			    heldLength += 1;
		    }

		    // Trim held buffers

		    int trimmedLength = (int) Math.Ceiling(heldLength * _options.GetTrimFraction());
		    // Frees ceil(held * fraction), taken from the far end away from _index. With 5 held
		    // and 0.5, 3 are freed and the 2 next to be rented stay.
		    for (i = _index + heldLength - 1; i >= _index + heldLength - trimmedLength; --i)
		    {
			    stack[i].Free();
		    }

		    // Reset stopwatch

		    _lastTrimTime = _clock.ElapsedMilliseconds;
	    }

	    return true;
	}

	/// <returns><see langword="true"/> if the current memory load is at or above the share of the high memory load threshold given by <see cref="PoolOptions.GetMemoryThreshold()"/>; otherwise, <see langword="false"/>.</returns>
	private bool IsMemoryPressureHigh()
	{
		var memoryInfo = GC.GetGCMemoryInfo();
		// With the 64-bit default of 0.9, this triggers at 90% of the GC's high memory load
		// threshold.
		return memoryInfo.MemoryLoadBytes >= memoryInfo.HighMemoryLoadThresholdBytes * _options.GetMemoryThreshold();
	}

	/// <summary>
	/// Wraps <paramref name="buffer"/> into a <see cref="PooledBuffer2{T}"/> that gives it back to this instance when released.
	/// </summary>
	/// <param name="buffer">The <see cref="UnmanagedBuffer"/> inside the returned memory.</param>
	/// <param name="length">The number of <typeparamref name="T"/> items.</param>
	/// <param name="clearMemory"><c>true</c> to clear the memory; otherwise <c>false</c>.</param>
	/// <returns>The <see cref="PooledBuffer2{T}"/>.</returns>
	public PooledBuffer2<T> CreateBuffer<T>(UnmanagedBuffer buffer, int length, bool clearMemory)
		where T : struct
	{
		var memory = new PooledBuffer2<T>(length, new SingleReturnAction(this, buffer));

		if (clearMemory)
		{
			MemoryOwnerExtensions.Clear(memory);
		}

		return memory;
	}

	/// <summary>
	/// Creates an object that gives <paramref name="buffers"/> back to this instance when released.
	/// </summary>
	/// <param name="buffers">The <see cref="UnmanagedBuffer"/>-s to give back.</param>
	/// <returns>The object that gives the buffers back.</returns>
	public PooledDisposable CreateBatchReturner(UnmanagedBuffer[] buffers)
	{
		return new BatchReturnAction(this, buffers);
	}

	internal sealed class PoolOptions
	{
		private int _trimIntervalMs = 60000;
		private float _trimFraction = 0.5f;
		/// <summary>
		/// Pointer size picks 0.9 for 64-bit processes and 0.6 for 32-bit ones.
		/// </summary>
		private unsafe float _memoryThreshold = sizeof(nint) == 8 ? 0.9f : 0.6f;

		public unsafe PoolOptions() {}

		public int GetTrimIntervalMs()
		{
			return _trimIntervalMs;
		}

		public void SetTrimIntervalMs(int lifetimeInMilliseconds)
		{
			_trimIntervalMs = lifetimeInMilliseconds;
		}

		public float GetTrimFraction()
		{
			return _trimFraction;
		}

		public void SetTrimFraction(float frequency)
		{
			_trimFraction = frequency;
		}

		public float GetMemoryThreshold()
		{
			return _memoryThreshold;
		}

		public void SetMemoryThreshold(float memoryLoad)
		{
			_memoryThreshold = memoryLoad;
		}

		public bool IsTrimEnabled()
		{
			// A fraction of zero or less registers neither the timer nor the gen-2 callback.
			return GetTrimFraction() > 0;
		}

		public static PoolOptions Default()
		{
			return new();
		}
	}

	private sealed class BatchReturnAction : PooledDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ObjectPool2 _pool;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly UnmanagedBuffer[] _buffers;

		public BatchReturnAction(ObjectPool2 pool, UnmanagedBuffer[] buffers)
		{
			_pool = pool;
			_buffers = buffers;
		}

		protected override void Execute()
		{
			// If the pool refuses the batch, the buffers are freed here so the native memory is
			// released.
			if (!_pool.ReturnMany(_buffers))
			{
				foreach (var buffer in _buffers)
				{
					buffer.Free();
				}
			}
		}
	}

	private sealed class SingleReturnAction : BufferDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ObjectPool2 _pool;

		public SingleReturnAction(ObjectPool2 pool, UnmanagedBuffer buffer)
			: base(buffer)
		{
			_pool = pool;
		}

		protected override void Execute()
		{
			// A refused buffer is freed instead of being dropped.
			if (!_pool.Return(GetBuffer()))
			{
				GetBuffer().Free();
			}
		}
	}
}
