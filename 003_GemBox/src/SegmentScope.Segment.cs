sealed partial class SegmentScope {
  internal partial struct Segment {
    /// <summary>
    /// Stores the handle, offset, count and stride exactly as given, without any range checks.
    /// </summary>
    internal Segment(BufferHandle handle, int offset, int count, int stride) {
      this.handle = handle;
      this.offset = offset;
      this.count = count;
      this.stride = stride;
    }
  }
}
