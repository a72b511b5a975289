/*
 * Holds two Substitute values read through the same BinaryFontReader, one per target. The
 * constructor builds the first before the second, so each is created in that order from the
 * reader's state.
 */
using System.Diagnostics;

internal readonly struct AlgPair {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Substitute first;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Substitute second;

    public AlgPair(BinaryFontReader reader, SubstituteTarget firstTarget, SubstituteTarget secondTarget) {
        this.first = new Substitute(reader, firstTarget);
        this.second = new Substitute(reader, secondTarget);
    }

    #region instance properties

    public Substitute GetFirst() => first;
    public Substitute GetSecond() => second;
    #endregion
}
