/*
 * Fills a byte table of maxIndex + 1 entries with a two-part curve: linear up to linearLimit, then
 * a scaled power of index / maxIndex, minus offset.
 */
using System;

sealed class ToneCurve : ShortMatrix {
    protected internal ToneCurve(int linearLimit, double linearSlope, int maxIndex, double scale, double exponent, double offset) : base(maxIndex + 1, 0) {
        int index = -1;
        var step = 1d / maxIndex;

        for (index = 0; index <= linearLimit; index++) {
            // Adding .5 before flooring rounds to the nearest integer: slope 2.25 at index 3 gives
            // floor(7.25) = 7.
            acso[index] = (byte)Math.Floor((linearSlope * index) + .5);
        }
        // Continues from linearLimit + 1, because the first loop leaves index one past its bound.
        for (; index <= maxIndex; index++) {
            acso[index] = (byte)Math.Floor((scale * Math.Pow(index * step, exponent)) - offset + .5);
        }
    }

    public static ToneCurve Create(int linearLimit, double linearSlope, int maxIndex, double scale, double exponent, double offset) => new ToneCurve(linearLimit, linearSlope, maxIndex, scale, exponent, offset);
}
