/*
 * Holds a render context, a byte payload and settings, and hands a target range to its base with
 * crg.None. Two helpers pack the raw bytes of a sequence of element spans end to end into one
 * destination span.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Tracing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Buffers.Text;

internal sealed partial class PayloadWriter : fka {
    public PayloadWriter(RenderContext context, idu target, int offset, int length, byte[] payload, dcz settings) : base(target, offset, length, crg.None) {
        this.context = context;
        this.payload = payload;
        this.settings = settings;
    }
    /// <summary>
    /// Each span from source is reinterpreted as bytes and copied right after the previous one, so
    /// destination must hold their combined size or Slice/CopyTo throws; three 8-byte spans land at
    /// offsets 0, 8 and 16.
    /// </summary>
    private static void CopyElements(Span<byte> destination, efz<fvw> source) {
        int offset = 0;
        for (int index = 0; index < source.arnr(); index++) {
            Span<byte> bytes = MemoryMarshal.AsBytes(source.arnx(index));
            bytes.CopyTo(destination.Slice(offset));
            offset += bytes.Length;
        }
    }
    /// <summary>
    /// Same packing as the overload above, for hdu elements.
    /// </summary>
    private static void CopyElements(Span<byte> destination, efz<hdu> source) {
        int offset = 0;
        for (int index = 0; index < source.arnr(); index++) {
            Span<byte> bytes = MemoryMarshal.AsBytes(source.arnx(index));
            bytes.CopyTo(destination.Slice(offset));
            offset += bytes.Length;
        }
    }
    protected override void OnStateChanged(bool value) {
    }
}
internal enum UrlPathStyle : long {
    kCFURLPOSIXPathStyle = 0L,
}
