/*
 * Key that wraps a PdfName, where a null name stands for the empty key. Equality and hashing
 * depend only on innerId. default(ValueKey) also has a null innerId, so it equals Empty.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal struct ValueKey : IEquatable<ValueKey> {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly PdfName innerId;

    internal ValueKey(PdfName pdfName) {
        innerId = pdfName;
    }

    /// <summary>
    /// A string is turned into its PdfName through PdfName.buvo before being stored.
    /// </summary>
    public ValueKey(string name)
        : this(PdfName.buvo(name)) {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ValueKey Empty = new ValueKey((PdfName)null);

    internal bool IsEmpty() {
        return innerId == null;
    }

    public override string ToString() {
        if (innerId == null) {
            return string.Empty;
        }
        return innerId.ToString();
    }

    /// <summary>
    /// Two empty keys are equal, an empty key never equals a non-empty one, and otherwise the
    /// comparison is left to PdfName.Equals.
    /// </summary>
    public bool Equals(ValueKey other) {
        if (innerId == null) {
            return other.innerId == null;
        }
        return innerId.Equals(other.innerId);
    }

    public override bool Equals(object obj) {
        if (obj is ValueKey) {
            return Equals((ValueKey)obj);
        }
        return false;
    }

    public override int GetHashCode() {
        return HashCodeExtensions.SafeHashCode(innerId);
    }

    public static bool operator ==(ValueKey a, ValueKey b) {
        return a.Equals(b);
    }

    public static bool operator !=(ValueKey a, ValueKey b) {
        return !(a == b);
    }

}
