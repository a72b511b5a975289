/*
 * Decodes one LZW-compressed block into the caller's span. When the base reports
 * NumericMode.Horizontal, it then passes the decoded bytes, base.ayfm(), and the stored rotation
 * and flip flag to ekq.atol.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Printing;
using System.IO.Packaging;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Threading;
using Microsoft.Win32.SafeHandles;

internal sealed class ImageRenderer : BufferSourceBase {

    private readonly ChannelMap rotation;
    private readonly bool isFlipped;

    public ImageRenderer(MemoryPool pool, int width, int height, ChannelMap rotation, NumericMode mode, bool isFlipped)
        : base(pool, width, height, mode) {

        this.rotation = rotation;
        this.isFlipped = isFlipped;
    }

    protected override void RenderScanline(DecodeBuffer source, int width, int height, Span<byte> destination) {
        LzwDecoder decoder = new LzwDecoder(source);
        decoder.Decode(destination);
        if (base.ayfp() == NumericMode.Horizontal) {
            ekq.atol(destination, base.ayfm(), this.rotation, this.isFlipped);
        }
    }

    /// <summary>
    /// State changes are ignored.
    /// </summary>
    protected override void OnStateChanged(bool value) {
    }
}
