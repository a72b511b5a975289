/*
 * Builds a RowAccessor by running adxm once per block of rows, unless adni() reports the work is
 * already done. Cancellation is checked before each block. The finished accessor is handed to the
 * caller. Dispose releases the adxe buffers and the adxg, adxh and adxi resources.
 */
using System;
using System.Threading;

#nullable disable

internal partial class AnimationBuilder<T> : daw, IDisposable where T : unmanaged, IElement<T> {
	public AnimationBuilder(RenderContext source) {
		adxd = source;
	}

	public RowAccessor<T> Build(CancellationToken cancellationToken) {
		if (!adni()) {
			// The row count is divided as a float and rounded up, so a partial last block still
			// gets a pass: 100 rows with adxj of 32 gives ceil(3.125) = 4 calls.
			var iterationCount = (int)Math.Ceiling((float)adxi.GetRowCount() / adxj);

			for (int i = 0; i < iterationCount; i++) {
				cancellationToken.ThrowIfCancellationRequested();
				adxm(i);
			}
		}

		// Clearing adxi passes ownership to the caller, so a later Dispose no longer disposes the
		// accessor that was returned.
		var result = adxi;
		adxi = null;
		return result;
	}

	public override void __nd7f39ed0fcab0070ac1fd617() {
		adxm(0);

		foreach (var circularBuffer in adxe)
			circularBuffer.zjv();
	}

	public void Dispose() {
		if (adxe != null) {
			foreach (var circularBuffer in adxe)
				circularBuffer.Dispose();
		}

		adxg?.Dispose();
		adxh?.Dispose();
		adxi?.Dispose();
	}

	[Serializable]
	private sealed partial class ComparisonKeys {
		static ComparisonKeys() {
			adxn = new ComparisonKeys();
		}

		public ComparisonKeys() {
		}

		internal int CompareFirstKey(dbb _) => _.__n398a007ad7ff975f25537286().ahtk();
		internal int CompareSecondKey(dbb _) => _.__n5b665c47fb1bfae5aae763ed().ahtm();
	}
}
