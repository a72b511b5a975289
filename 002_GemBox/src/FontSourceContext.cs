/*
 * Holds two BufferWriter handles, a flag for each saying whether it should be compacted on
 * disposal, three settings fixed at construction, and a change event. Subscribers are added and
 * removed with a lock-free compare-and-swap loop, and RaiseChanged invokes whatever handler list
 * is current at the time. DisposeHandles compacts only the flagged handles and never compacts one
 * shared instance twice.
 */
using System;
using System.Diagnostics;
using System.Threading;

internal abstract class FontSourceContext
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly BufferWriter primaryHandle;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly BufferWriter secondaryHandle;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly bool disposePrimary;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly bool disposeSecondary;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly bool option1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly bool option2;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly bool isDetached;

	private EventHandler<ChangeEventArgs> changed;

	public event EventHandler<ChangeEventArgs> Changed
	{
		add
		{
			// Retries Delegate.Combine on the latest list until CompareExchange confirms that no
			// other thread replaced the field in between, so concurrent subscriptions are not
			// lost.
			EventHandler<ChangeEventArgs> eventHandler = changed;
			EventHandler<ChangeEventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<ChangeEventArgs> value2 = (EventHandler<ChangeEventArgs>)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref changed, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			// Same retry loop as add, using Delegate.Remove, so a concurrent add or remove is not
			// overwritten.
			EventHandler<ChangeEventArgs> eventHandler = changed;
			EventHandler<ChangeEventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<ChangeEventArgs> value2 = (EventHandler<ChangeEventArgs>)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref changed, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	internal FontSourceContext(BufferWriter primary, BufferWriter secondary, bool disposePrimary, bool disposeSecondary, bool option1, bool option2, bool isDetached, EventHandler<ChangeEventArgs> handler)
	{
		primaryHandle = primary;
		secondaryHandle = secondary;
		this.disposePrimary = disposePrimary;
		this.disposeSecondary = disposeSecondary;
		this.option1 = option1;
		this.option2 = option2;
		this.isDetached = isDetached;
		// The handler passed in becomes the initial subscriber list; null starts the event with no
		// subscribers.
		changed = handler;
	}

	internal void RaiseChanged(object sender, ChangeEventArgs args)
	{
		// The null-conditional call reads the field once, so a concurrent unsubscribe cannot clear
		// it between the check and the call.
		changed?.Invoke(sender, args);
	}

	internal void DisposeHandles()
	{
		if (disposePrimary)
		{
			primaryHandle.Compact();
		}
		// When both flags are set and both handles are the same object, this reference check keeps
		// it from being compacted twice.
		if (disposeSecondary && secondaryHandle != primaryHandle)
		{
			secondaryHandle.Compact();
		}
	}
}
