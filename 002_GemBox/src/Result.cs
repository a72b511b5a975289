#nullable enable
using System;
using System.Diagnostics;

using GemBox.Pdf;
using GemBox.Pdf.Content;

/// <summary>
/// Holds a status, an error or a value; GetValue is default unless built from a value.
/// </summary>
internal readonly struct Result<T>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ResultStatus status;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Exception? error;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T? value;

	public Result(ResultStatus type)
	{
		status = type;
		error = null;
		value = default;
	}

	/// <summary>
	/// Always marks the result as an error status.
	/// </summary>
	public Result(Exception exception)
	{
		status = ResultStatus.Error;
		error = exception;
		value = default;
	}

	public Result(T value)
	{
		status = ResultStatus.Success;
		error = null;
		this.value = value;
	}

	public ResultStatus GetStatus()
	{
		return status;
	}

	public Exception? GetError()
	{
		return error;
	}

	public T? GetValue()
	{
		return value;
	}
}
