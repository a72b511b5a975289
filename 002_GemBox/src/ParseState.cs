/*
 * Holds mutable parsing flags, a delimiter byte and an owned memory buffer for a parse in
 * progress. Every member is a plain get/set pair, and the class enforces no rules between the
 * flags.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Runtime.Versioning;
using System.Buffers;

internal sealed class ParseState : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool hasStarted;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool hasEnded;

	/// <summary>
	/// Dispose disposes whatever owner is stored here; replacing it with SetDataOwner does not
	/// dispose the previous one.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IMemoryOwner<byte> dataOwner;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte delimiter;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isAborted;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isValidated;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isPending;

	public ParseState()
	{
	}

	public bool GetHasStarted() => hasStarted;

	public void SetHasStarted(bool value) => hasStarted = value;

	public bool GetHasEnded() => hasEnded;

	public void SetHasEnded(bool value) => hasEnded = value;

	public IMemoryOwner<byte> GetDataOwner() => dataOwner;

	public void SetDataOwner(IMemoryOwner<byte> value) => dataOwner = value;

	public byte GetDelimiter() => delimiter;

	public void SetDelimiter(byte value) => delimiter = value;

	public bool GetIsAborted() => isAborted;

	public void SetIsAborted(bool value) => isAborted = value;

	public bool GetIsValidated() => isValidated;

	public void SetIsValidated(bool value) => isValidated = value;

	public bool GetIsPending() => isPending;

	public void SetIsPending(bool value) => isPending = value;

	/// <summary>
	/// Does nothing when no owner was set. The field is not cleared, so a second call disposes the
	/// same owner again.
	/// </summary>
	public void Dispose()
	{
		GetDataOwner()?.Dispose();
	}
}
