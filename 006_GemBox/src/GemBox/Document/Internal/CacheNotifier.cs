/*
 * Process-wide static hub that counts cache operations in progress, raises started and stopped
 * callbacks around each one, and sends string messages to subscribers on the thread pool. A lock
 * guards subscriber registration, and a counter lets HasSubscribers answer without taking that
 * lock. The started and stopped handlers are updated without a lock, through compare-and-swap
 * loops. The pending count stays balanced only when every BeginOperation is matched by an
 * EndOperation.
 */
using System;
using System.Threading;

namespace GemBox.Document.Internal;

internal static class CacheNotifier
{
	private static int pendingCount;

	private static MessageHandler subscribers;

	/// <summary>
	/// Counts AddSubscriber calls minus RemoveSubscriber calls, not distinct delegates.
	/// </summary>
	private static int subscriberCount;

	private static Action started;

	private static Action stopped;

	private static readonly object syncRoot = new object();

	public static void AddSubscriber(MessageHandler value)
	{
		lock (syncRoot)
		{
			subscriberCount++;
			subscribers += value;
		}
	}

	public static void RemoveSubscriber(MessageHandler value)
	{
		lock (syncRoot)
		{
			subscribers -= value;
			subscriberCount--;
		}
	}

	internal static void AddStartedHandler(Action value)
	{
		Action action = started;
		Action action2;
		do
		{
			action2 = action;
			Action value2 = (Action)Delegate.Combine(action2, value);
			// Publishes the combined delegate only if the field still holds the snapshot;
			// otherwise the loop retries with the value another thread stored, so concurrent
			// additions are kept.
			action = Interlocked.CompareExchange(ref started, value2, action2);
		}
		while ((object)action != action2);
	}

	internal static void RemoveStartedHandler(Action value)
	{
		Action action = started;
		Action action2;
		do
		{
			action2 = action;
			// Same retry loop; Delegate.Remove drops the last occurrence of the handler and yields
			// null once none remain.
			Action value2 = (Action)Delegate.Remove(action2, value);
			action = Interlocked.CompareExchange(ref started, value2, action2);
		}
		while ((object)action != action2);
	}

	internal static void AddStoppedHandler(Action value)
	{
		Action action = stopped;
		Action action2;
		do
		{
			action2 = action;
			Action value2 = (Action)Delegate.Combine(action2, value);
			action = Interlocked.CompareExchange(ref stopped, value2, action2);
		}
		while ((object)action != action2);
	}

	internal static void RemoveStoppedHandler(Action value)
	{
		Action action = stopped;
		Action action2;
		do
		{
			action2 = action;
			Action value2 = (Action)Delegate.Remove(action2, value);
			action = Interlocked.CompareExchange(ref stopped, value2, action2);
		}
		while ((object)action != action2);
	}

	public static int GetPendingCount()
	{
		return pendingCount;
	}

	internal static bool HasSubscribers()
	{
		return Volatile.Read(ref subscriberCount) > 0;
	}

	internal static void BeginOperation()
	{
		Interlocked.Increment(ref pendingCount);
		// The count is raised before handlers run on the calling thread, so a handler sees the new
		// value.
		started?.Invoke();
	}

	internal static void EndOperation()
	{
		Interlocked.Decrement(ref pendingCount);
		stopped?.Invoke();
	}

	internal static void NotifyAsync(string message)
	{
		if (subscribers != null)
		{
			// The message travels as the work item's state, and subscribers is read again inside
			// the callback, so nothing is invoked if everyone has unsubscribed by then.
			ThreadPool.QueueUserWorkItem((object state) => subscribers?.Invoke((string)state), message);
		}
	}
}
