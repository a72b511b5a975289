/*
 * Abstract codec base whose derived types decode and encode byte ranges for a CellPosition,
 * optionally through a CryptFilter. Each method returns an array together with an out offset and
 * length, so the valid data may be only a slice of the returned array. Settings from the
 * ValidationTarget are read once, in the constructor.
 */
using System;

internal abstract class ImageCodecBase : ljp, IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool flagA;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isVersion4OrLater;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool flagB;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool flagC;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool flagD;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ValidationTarget options;

    protected internal abstract byte[] Decode(CellPosition position, byte[] data, int offset, int count, out int resultOffset, out int resultLength);
    protected internal abstract byte[] Encode(CellPosition position, byte[] data, int offset, int count, out int resultOffset, out int resultLength);
    protected internal abstract byte[] DecodeFiltered(CellPosition position, CryptFilter filter, byte[] data, int offset, int count, out int resultOffset, out int resultLength);
    protected internal abstract byte[] EncodeFiltered(CellPosition position, CryptFilter filter, byte[] data, int offset, int count, out int resultOffset, out int resultLength);
    protected internal abstract byte[] DecodeFilteredStream(CellPosition position, CryptFilter filter, byte[] data, int offset, int count, out int resultOffset, out int resultLength);
    protected internal abstract byte[] EncodeFilteredStream(CellPosition position, CryptFilter filter, byte[] data, int offset, int count, out int resultOffset, out int resultLength);

    protected ImageCodecBase(ValidationTarget target)
    {
        flagA = target.anjk();
        // True when target.aniq() is 4 or more. Like the other flags, it is a snapshot taken here
        // and does not follow later changes to target, whereas GetOptions returns the target
        // itself.
        isVersion4OrLater = target.aniq() >= 4;
        flagB = target.anjj();
        flagC = target.anjl();
        flagD = target.__n8911b6c7be3bbbdd6319f3e9();
        options = target;
    }

    protected ValidationTarget GetOptions()
    {
        return options;
    }

    /// <summary>
    /// Does nothing here; it is virtual so a derived codec can add its own cleanup.
    /// </summary>
    public virtual void Dispose()
    {
    }
}
