/*
 * Mutable struct carrying a tag and two optional arrays. Copies share the arrays but not later Set
 * calls, and the readonly getters avoid defensive copies on readonly instances.
 */
using System.Diagnostics;

internal struct Scratch
{
    #region Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int tag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[]? bytes;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short[]? shorts;

    #endregion
    #region Methods

    public readonly int GetTag() => tag;

    public void SetTag(int value) => tag = value;

    public readonly byte[]? GetBytes() => bytes;

    public void SetBytes(byte[]? value) => bytes = value;

    public readonly short[]? GetShorts() => shorts;

    public void SetShorts(short[]? value) => shorts = value;

    #endregion
}
