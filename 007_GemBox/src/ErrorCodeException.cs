/*
 * An InvalidOperationException that carries an integer error code. The code also survives
 * serialization, where it is stored under the "Criterion" key.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

[Serializable]
internal sealed class ErrorCodeException : InvalidOperationException
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int errorCode;

	#endregion

	#region Constructors

	/// <summary>
	/// Deserialization constructor; it reads the code under the same key that GetObjectData writes,
	/// and the two must stay the same.
	/// </summary>
	private ErrorCodeException(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
		SetErrorCode(info.GetInt32("Criterion"));
	}

	public ErrorCodeException(int errorCode, string message) :
		base(message)
	{
		SetErrorCode(errorCode);
	}

	#endregion

	#region Methods

	public int ErrorCode()
	{
		return errorCode;
	}

	private void SetErrorCode(int value)
	{
		errorCode = value;
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue("Criterion", ErrorCode());
	}

	#endregion
}
