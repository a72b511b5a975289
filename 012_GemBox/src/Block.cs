/*
 * Immutable value pairing a length and a ha kind with an optional pooled byte payload, which
 * defaults to null; the struct only holds and returns the payload owner and never disposes it.
 */
using System.Buffers;

internal readonly struct Block(int length, ha kind, IMemoryOwner<byte> payload = null)
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int length = length;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ha kind = kind;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IMemoryOwner<byte> payload = payload;

    public int Length() => this.length;
    
    public ha Kind() => this.kind;
    
    public IMemoryOwner<byte> Payload() => this.payload;
    
    /// <summary>
    /// Header, Palette and Data count as known; every other ha value returns false.
    /// </summary>
    public bool IsKnownKind() => this.Kind() == ha.Header || this.Kind() == ha.Palette || this.Kind() == ha.Data;
}
