internal sealed partial class OptionalBuffer<T> : OptionalBufferBase<T> where T : unmanaged, IBufferElement<T> {
    /// <summary>
    /// Length may be null; enabled is stored as given, independent of it.
    /// </summary>
    public OptionalBuffer(BufferLength? length, bool enabled) {
        this.bufferLength = length;
        this.enabled = enabled;
    }
}
