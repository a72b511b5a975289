internal partial struct StreamCursor<T0> : System.IDisposable where T0 : unmanaged, IValueKey<T0> {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public StreamCursor(Sampler palette, DestinationInfo attribute, System.ReadOnlyMemory<T0> tileData) {
        // Both checks come before any assignment, so the reader is built only after both arguments
        // pass.
        Guard.NotNull(palette, ResourceStrings.GetString(119511817));
        Guard.NotNull(attribute, ResourceStrings.GetString(119531295));

        this.source = palette;
        this.destination = attribute;
        this.reader = new MemoryReader<T0>(palette, tileData);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly Sampler Source => this.source;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly DestinationInfo Destination => this.destination;

    public System.ReadOnlyMemory<T0> GetMemory() {
        return this.reader.GetMemory();
    }

    /// <summary>
    /// The segment is ignored.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void Attach(Segment<T0> segment) {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly byte TryRead(T0 byteLimit, out T0 @byte) {
        return (byte)this.reader.TryRead(byteLimit, out @byte);
    }

    /// <summary>
    /// reader?.Dispose skips a null reader, so a second call does nothing; nulling reader changes
    /// only this copy of the struct, and GetMemory or TryRead after Dispose would use a null
    /// reader.
    /// </summary>
    public void Dispose() {
        this.reader?.Dispose();
        this.reader = null!;
    }
}
