/*
 * Builds session state snapshots flagged active or inactive from the current session, and writes
 * trace messages filtered by log level, with an optional timestamp.
 */
#pragma warning disable CS1591

internal sealed class SessionStateHandler : HandlerBase<Session, SessionState, Request>
{
	public SessionStateHandler()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override StateSnapshot CreateState()
	{
		StateSnapshot snapshot = new StateSnapshot();
		snapshot.Set(GetSession().IsActive() ? StateFlag.Active : StateFlag.Inactive);
		return snapshot;
	}

	public override void ApplyStep(Message message, Request request)
	{
		SessionState state = new SessionState(GetSession());
		state.GetSnapshot().Set(GetSession().IsActive() ? StateFlag.Active : StateFlag.Inactive);
		// The chunk is built with the message position as both of its first two arguments.
		state.GetSnapshot().Set((Message) new MessageChunk(message.GetPosition(), message.GetPosition(), Priority.None, Priority.None));
		SetState(state);
	}

	public override void OnReset()
	{
	}
}

internal static partial class TraceLog
{
	private static void Write(string message, TraceLog.LogLevel level)
	{
		if (Level >= level && IncludeTimestamp)
		{
			try
			{
				// The message is appended to the format string, so a brace inside it can make
				// Format throw.
				System.Diagnostics.Trace.WriteLine(string.Format(StringTable.Get(1118013201) + message, System.DateTime.Now));
			}
			catch (System.Exception)
			{
				// Fallback writes the message without a timestamp.
				System.Diagnostics.Trace.WriteLine(StringTable.Get(1118013190) + message);
			}
		}
		else if (Level >= level)
		{
			System.Diagnostics.Trace.WriteLine(message);
		}
	}
}
