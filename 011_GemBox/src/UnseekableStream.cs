/*
 * Reports that seeking is unavailable: CanSeek returns false and Seek throws
 * NotSupportedException.
 */
using System;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable
internal sealed class UnseekableStream : ToolItemBase {
    public UnseekableStream(StreamOwner owner) : base(owner) { }
    internal override bool CanSeek() { return false; }
    private protected override void Seek() { throw new NotSupportedException(); }
}
