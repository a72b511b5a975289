/*
 * Buffer source that keeps a RenderContext2, raw data bytes and a BufferLayout, and passes
 * NumericMode.None to its base. Its WriteArray helpers flatten an image buffer by copying each
 * row's raw bytes back to back into a byte span.
 */
using System;

sealed partial class VertexBufferLoader : BufferSourceBase {

    public VertexBufferLoader(RenderContext2 textModel, MemoryPool visitor, int version, int unitsPerSpaceOfTextModel, byte[] data, BufferLayout snapshot)
    : base(visitor, version, unitsPerSpaceOfTextModel, NumericMode.None) {
        this.xgl = textModel;
        this.xgm = data;
        this.xgn = snapshot;
    }

    private static void WriteArray(Span<byte> target, ImageBuffer<PixelData> source) {
        int index = 0;
        for (int k = 0; k < source.nxv(); k++) {
            var span = System.Runtime.InteropServices.MemoryMarshal.AsBytes(source.nyb(k));
            // The target must hold every row. For example, 3 rows of 16 bytes need 48 bytes, or
            // the slice or copy throws.
            span.CopyTo(target[index..]);
            index += span.Length;
        }
    }

    private static void WriteArray(Span<byte> target, ImageBuffer<VertexInfo> source) {
        int index = 0;
        for (int k = 0; k < source.nxv(); k++) {
            var span = System.Runtime.InteropServices.MemoryMarshal.AsBytes(source.nyb(k));
            span.CopyTo(target[index..]);
            index += span.Length;
        }
    }

    /// <summary>
    /// Nothing is done when the active state changes.
    /// </summary>
    protected override void OnActiveChanged(bool active) {
    }
}
