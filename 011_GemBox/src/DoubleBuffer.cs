/*
 * A Color3 view over a plain double array, plus per-thread caches that hand out one reused buffer
 * per length. RentPooled and RentTemp draw from two separate thread-static caches, so a pooled and
 * a temporary buffer of the same length on one thread are distinct objects. Repeat calls for the
 * same length and cache return the same instance.
 */
using System;

/// <summary>
/// Represents array of <see cref="double"/>.
/// </summary>
internal sealed class DoubleBuffer : Color3 {

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	[ThreadStatic]
	private static DoubleBuffer[] __ThreadStaticCache;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	[ThreadStatic]
	private static DoubleBuffer[] __ThreadStaticCache2;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double[] __Value;

	internal DoubleBuffer(double[] __Value) {
		this.__Value = __Value;
	}

	/// <exclude/>
	public override int GetCount() {
		return __Value.Length;
	}

	internal double[] GetValues() {
		return __Value;
	}

	protected override double GetValueAt(int A_1) {
		return __Value[A_1];
	}

	/// <summary>
	/// Creates the 32-slot cache and the buffer for this length on first use. A length of 32 or
	/// more, or a negative one, throws IndexOutOfRangeException.
	/// </summary>
	private static DoubleBuffer Get(ref DoubleBuffer[] __ThreadStaticCache_, int length) {
		if (__ThreadStaticCache_ == null)
			__ThreadStaticCache_ = new DoubleBuffer[32];

		ref DoubleBuffer result = ref __ThreadStaticCache_[length];

		if (result == null)
			result = new DoubleBuffer(new double[length]);

		return result;
	}

	internal static DoubleBuffer RentPooled(int length) {
		return Get(ref DoubleBuffer.__ThreadStaticCache, length);
	}

	internal static DoubleBuffer RentTemp(int length) {
		return Get(ref DoubleBuffer.__ThreadStaticCache2, length);
	}

	/// <summary>
	/// Reads A[i] for every index of this buffer's own length; A's count is never consulted.
	/// </summary>
	internal void CopyFrom(Color3 A) {
		var array = this.__Value;

		for (int i = 0; i < array.Length; i++) {
			array[i] = A[i];
		}
	}

}
