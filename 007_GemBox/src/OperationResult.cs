/*
 * Immutable result carrying a status with either an error or a value. The exception constructor
 * forces Error and the value constructor forces Success; any field not set holds null or
 * default(T).
 */
using System;
using System.Diagnostics;

internal readonly struct OperationResult<T>
{
	/// <summary>
	/// Any status may be given here, Success included, with neither a value nor an error.
	/// </summary>
	public OperationResult(OperationStatus status)
	{
		this.status = status;
		this.error = null;
		this.value = default(T);
	}

	public OperationResult(Exception error)
	{
		this.status = OperationStatus.Error;
		this.error = error;
		this.value = default(T);
	}

	public OperationResult(T value)
	{
		this.status = OperationStatus.Success;
		this.error = null;
		this.value = value;
	}

	public OperationStatus GetStatus()
	{
		return this.status;
	}

	public Exception GetError()
	{
		return this.error;
	}

	public T GetValue()
	{
		return this.value;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly OperationStatus status;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Exception error;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T value;
}
