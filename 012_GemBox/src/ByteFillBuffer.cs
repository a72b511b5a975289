/*
 * These global usings reach every file of the project; the class below fills span ranges with one
 * byte and disposes any owned buffer on release.
 */
global using System;
global using System.Diagnostics.CodeAnalysis;
global using System.IO;
global using System.Runtime.CompilerServices;
global using System.Runtime.InteropServices;
global using System.Text;

internal sealed partial class ByteFillBuffer : FillBufferBase {
    public ByteFillBuffer(BufferContext context, int offset, int length) : base(context, offset, length, BufferOptions.None) {
    }
    private static void FillBytes(byte value, System.Span<byte> destination, int offset, int count) {
        // Writes indexes offset to offset+count-1, nothing when count is zero or less; indexes
        // outside the span throw.
        for (int x = 0; x < count; x++) {
            destination[x + offset] = value;
        }
    }
    protected override void ReleaseManaged(bool disposing) {
        this.ownedBuffer?.Dispose();
    }
}
