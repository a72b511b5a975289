/*
 * Holds mutable per-operation state behind get/set pairs: a crc, a data length, two signed byte
 * values, a mode, a flag, an index and several resources. Dispose releases those resources, so
 * whatever is set here becomes owned by this object.
 */
using System;
using System.Diagnostics;

internal sealed class ProcessingContext : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint crc = 0;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint dataLength = 0;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private sbyte bias = 0;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private sbyte shift = 0;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private dxl mode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool flag = false;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private dvg source;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private adx target;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private cfy buffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private dcw stream;

    /// <summary>
    /// Starts at -1 until SetIndex is called.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int index = -1;

    public uint GetCrc() => crc;

    public void SetCrc(uint value) => crc = value;

    public uint GetDataLength() => dataLength;

    public void SetDataLength(uint value) => dataLength = value;

    public sbyte GetBias() => bias;

    public void SetBias(sbyte value) => bias = value;

    public sbyte GetShift() => shift;

    public void SetShift(sbyte value) => shift = value;

    public dxl GetMode() => mode;

    public void SetMode(dxl value) => mode = value;

    public bool GetFlag() => flag;

    public void SetFlag(bool value) => flag = value;

    public dvg GetSource() => source;

    public void SetSource(dvg value) => source = value;

    public int GetIndex() => index;

    public void SetIndex(int value) => index = value;

    public adx GetTarget() => target;

    public void SetTarget(adx value) => target = value;

    public cfy GetBuffer() => buffer;

    public void SetBuffer(cfy value) => buffer = value;

    public dcw GetStream() => stream;

    public void SetStream(dcw value) => stream = value;

    /// <summary>
    /// Each step is skipped when its value is null. The stream is released first and then the
    /// buffer. The source itself is not disposed, only the object its ajfh() returns.
    /// </summary>
    public void Dispose()
    {
        GetStream()?.Dispose();
        GetBuffer()?.Dispose();
        GetSource()?.ajfh()?.Dispose();
    }
}
