/*
 * Key for an integer width and height; equality uses the CurveSetBase comparison with kind
 * IntSize.
 */
using System;
using System.Runtime;
internal sealed class IntSizeKey : CurveSetBase, IEquatable<IntSizeKey> {
    public IntSizeKey(int width, int height) : base(CurveSetKind.IntSize, width, height) {
    }
    public bool Equals(IntSizeKey other) {
        return base.Equals(other);
    }
}
