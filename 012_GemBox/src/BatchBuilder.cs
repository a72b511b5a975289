internal sealed partial class BatchBuilder<T> : GenericBufferBase<T> where T : unmanaged, IBufferElement<T> {
    /// <summary>
    /// Handle, source and flags go to the base class; only the descriptor is stored here.
    /// </summary>
    public BatchBuilder(BufferHandle handle, BatchDescriptor descriptor, BatchSource<T> source, BufferFlags flags) : base(handle, source, flags) {
        this.batchDescriptor = descriptor;
    }
    private readonly partial struct BatchStep : IBatchStep {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public BatchStep(BufferFlags flags, BufferSlice<T> source, BufferSlice<T> target, BufferHandle handle, int start, int count) {
            this.flags = flags;
            this.source = source;
            this.target = target;
            this.handle = handle;
            this.start = start;
            this.count = count;
        }
        /// <summary>
        /// Callers reach this only through IBatchStep; it forwards the context to ApplyCore by
        /// readonly reference, so the context is not copied on the way.
        /// </summary>
        void IBatchStep.ApplyOnRow(in StepContext context) {
            this.ApplyCore(in context);
        }
    }
}
