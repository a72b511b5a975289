/*
 * Expands packed 1-bit rows into a RowAccessor, writing one of two fixed Color3 values for each
 * bit.
 */
using System;

#nullable disable

internal sealed class BitUnpacker<T> : RendererBase<T> where T : unmanaged, IElement<T> {
	public BitUnpacker() {
	}

	public override void UnpackBits(ReadOnlySpan<byte> src, RowAccessor<T> dst, int sx, int sy, int sw, int sh) {
		var dummy = default(T);

		var i = 0;

		var setColor = Color3.etl;
		var clearColor = Color3.eyt;

		for (var y = sy; y < sy + sh; y++) {
			for (var x = sx; x < sx + sw; x += 8) {
				var column = src[i++];

				for (int k = Math.Min(sx + sw - x, 8), n = 0; n < k; n++) {
					// Bits are read from the most significant bit down. Each row starts on a new
					// byte, and a short tail reads only the remaining bits: with sw of 10, the
					// second byte supplies 2.
					var index = (column >> 7 - n) & 1;
					dummy.__n3bf8c66a2a065a8e025f4909((PixelColor2)(index == 0 ? clearColor : setColor));

					dst[x + n, y] = dummy;
				}
			}
		}
	}
}
