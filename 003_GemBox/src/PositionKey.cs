/*
 * A hashable key that pairs a Vector2 position with a flag; two keys are equal only when both
 * parts match.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct PositionKey : IEquatable<PositionKey> {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Vector2 Position;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsFlagged;

    public PositionKey(Vector2 position, bool isFlagged) {
        this.Position = position;
        this.IsFlagged = isFlagged;
    }

    public static bool operator ==(PositionKey lhs, PositionKey rhs) {
        return lhs.Equals(rhs);
    }

    public static bool operator !=(PositionKey lhs, PositionKey rhs) {
        return !(lhs == rhs);
    }

    public override bool Equals(object other) {
        if (other is PositionKey) {
            PositionKey other2 = (PositionKey)other;
            return this.Equals(other2);
        }
        return false;
    }

    public bool Equals(PositionKey other) {
        // Vector2.Equals compares components exactly, so positions that differ by rounding are
        // different keys.
        return this.Position.Equals(other.Position) && this.IsFlagged == other.IsFlagged;
    }

    public override int GetHashCode() {
        // The hash uses both fields, in keeping with Equals.
        return HashBuilder.Combine(this.Position, this.IsFlagged);
    }

    public override string ToString() {
        // Formatting uses the invariant culture, so the output does not depend on the current
        // locale.
        return FormattableString.Invariant(FormattableStringFactory.Create(StringTable.GetLabel(-535594441), this.Position, this.IsFlagged));
    }
}
