using System;
using System.Buffers;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Mutable flags for one parse. Dispose releases only the buffer held at that moment.
/// </summary>
internal sealed class ParseState : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool started;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool finished;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IMemoryOwner<byte> buffer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte currentByte;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool hasEntries;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool hasMore;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool dirty;
	public ParseState() {
	}
	public bool GetStarted() {
		return this.started;
	}
	public void SetStarted(bool value) {
		this.started = value;
	}
	public bool GetFinished() {
		return this.finished;
	}
	public void SetFinished(bool value) {
		this.finished = value;
	}
	public IMemoryOwner<byte> GetBuffer() {
		return this.buffer;
	}
	public void SetBuffer(IMemoryOwner<byte> value) {
		this.buffer = value;
	}
	public byte GetCurrentByte() {
		return this.currentByte;
	}
	public void SetCurrentByte(byte value) {
		this.currentByte = value;
	}
	public bool GetHasEntries() {
		return this.hasEntries;
	}
	public void SetHasEntries(bool value) {
		this.hasEntries = value;
	}
	public bool GetHasMore() {
		return this.hasMore;
	}
	public void SetHasMore(bool value) {
		this.hasMore = value;
	}
	public bool GetDirty() {
		return this.dirty;
	}
	public void SetDirty(bool value) {
		this.dirty = value;
	}
	public void Dispose() {
		this.GetBuffer()?.Dispose();
	}
}
