internal interface PixelBuffer<T> : System.IDisposable {
    System.Buffers.ArrayPool<T> GetPool();
    System.ArraySegment<T> Segment { get; }
    MemoryBuffer<T> Rent2(System.Nullable<int> size);
}
