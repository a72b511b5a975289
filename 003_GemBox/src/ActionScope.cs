/*
 * Struct whose Dispose calls the stored action with the stored state, so a using block can run
 * cleanup on exit; each copy that is disposed runs the action again.
 */
using System;
using System.Diagnostics;

internal struct ActionScope<T0> : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Action<T0> action;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 state;

	public ActionScope(Action<T0> action, T0 state)
	{
		this.action = action;
		this.state = state;
	}

	public void Dispose()
	{
		this.action(this.state);
	}
}
