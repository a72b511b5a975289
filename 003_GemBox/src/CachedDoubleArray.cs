/*
 * Keeps reusable double buffers, looked up by length, so repeated work can avoid allocating a new
 * array each time. Each thread has two independent 32-slot caches, primary and alternate, so one
 * caller can hold two buffers of the same length at once. Instances are shared: the next request
 * for a length on the same thread returns the same object with its old contents.
 */
using System;
using System.Diagnostics;

internal sealed class CachedDoubleArray : DoubleVector {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	[ThreadStatic]
	private static CachedDoubleArray[] primaryCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	[ThreadStatic]
	private static CachedDoubleArray[] alternateCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double[] values;

	internal CachedDoubleArray(double[] values) {
		this.values = values;
	}

	public override int GetCount() => values.Length;

	internal double[] GetValues() => values;

	protected override double GetValue(int index) => values[index];

	/// <summary>
	/// Valid lengths are 0 to 31; any other length throws IndexOutOfRangeException. Each thread
	/// starts with a null cache, so the cache is created on first use.
	/// </summary>
	private static CachedDoubleArray GetOrCreate(ref CachedDoubleArray[] cache, int length) {
		CachedDoubleArray[] entries = cache ?? (cache = new CachedDoubleArray[32]);
		CachedDoubleArray result;
		if ((result = entries[length]) == null) {
			result = (entries[length] = new CachedDoubleArray(new double[length]));
		}
		return result;
	}

	internal static CachedDoubleArray ForLength(int length) => GetOrCreate(ref primaryCache, length);

	internal static CachedDoubleArray ForLengthAlt(int length) => GetOrCreate(ref alternateCache, length);

	/// <summary>
	/// Copies exactly this buffer's length from source, so source must hold at least that many
	/// items.
	/// </summary>
	internal void CopyFrom(DoubleVector source) {
		for (int i = 0; i < values.Length; i++) {
			values[i] = source[i];
		}
	}
}
