internal interface BufferLease<T0> : IPooledBuffer<T0>, global::System.IDisposable
{
    void SetEnabled(int p0, bool p1);
}
