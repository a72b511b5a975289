/*
 * Declares a generic transform over unmanaged numeric values that adds nothing to its base class,
 * plus two readonly chunk structs that store a handle, pooled index memory, chunk data and an
 * index.
 */
using GemBox.Document;
using System.Buffers;
using System.Runtime.CompilerServices;

#pragma warning disable
#nullable disable
#nullable disable warnings

namespace GemBox.Document {

internal sealed partial class ChunkedTransform<T> : TransformBase<T> where T : unmanaged, INumeric<T> {
    /// <summary>
    /// Passes every argument to the base constructor unchanged and keeps no state of its own.
    /// </summary>
    public ChunkedTransform(WorkContext context, int count, bool flag, int size, ValueSource<T> source, ChunkHandle handle)
        : base(context, count, flag, size, source, handle) {
    }

    private readonly partial struct ChunkInfo : IChunk {
        /// <summary>
        /// Because the struct is readonly, its fields can only be set here; it differs from
        /// ChunkRange only by the extra float.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ChunkInfo(ChunkHandle handle, IMemoryOwner<int> indices, ChunkData<T> data, int index, float scale) {
            bwfc = handle;
            bwfd = indices;
            bwfe = data;
            bwff = index;
            bwfg = scale;
        }
    }

    private readonly partial struct ChunkRange : IChunk {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ChunkRange(ChunkHandle handle, IMemoryOwner<int> indices, ChunkData<T> data, int index) {
            bwfh = handle;
            bwfi = indices;
            bwfj = data;
            bwfk = index;
        }
    }
}
} // GemBox.Document
