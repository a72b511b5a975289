/*
 * Keeps one cached instance of T per thread, for reuse. Taking an instance resets it and empties
 * the slot, so a thread never gets the same instance twice without storing it again.
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal static class ThreadLocalHolder<T> where T : class, IThreadStaticConstraint
{
	[ThreadStaticAttribute]
	static T Value;

	public static bool TryTake([MaybeNullWhen(false)] out T value)
	{
		var currentValue = Value;
		if (currentValue != null)
		{
			value = currentValue;
			value.Reset();
			// Clearing the slot means the taken instance belongs to the caller until it is stored
			// again.
			Value = null;
			return true;
		}
		else
		{
			value = null;
			return false;
		}
	}

	/// <summary>
	/// Overwrites any instance already in this thread's slot.
	/// </summary>
	public static void Store(T value)
	{
		Value = value;
	}
}
