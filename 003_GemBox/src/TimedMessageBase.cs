/*
 * Serializable exception base that keeps a timestamp and an arbitrary state object with its
 * message, both readable after construction.
 */
using System;

[Serializable]
internal abstract class TimedMessageBase : ExceptionBase
{
	private object state;
	private long timestamp;

	public TimedMessageBase(long timestamp, object state, string message) : base(message)
	{
		this.timestamp = timestamp;
		this.state = state;
	}

	public long GetTimestamp() => timestamp;

	public object GetState() => state;
}
