/*
 * Stores an ExecutionContext in a style context's or configuration's dictionary under the
 * ExecutionContext type key. The Configure variants take a value derived from the current context,
 * let the caller edit it, then store it.
 */
using System;
internal static class ContextExtensions
{
	public static IStyleContext ConfigureContext(this IStyleContext a, Action<ExecutionContext> b)
	{
		// The callback edits the value that __n3375621b83427fff279119f0 returns for the resolved
		// context, and that value is what gets stored.
		ExecutionContext c = GetContext(a).__n3375621b83427fff279119f0();
		b(c);
		a.GetProperties()[typeof(ExecutionContext)] = c;
		return a;
	}
	public static void ConfigureContext(this Configuration a, Action<ExecutionContext> b)
	{
		ExecutionContext c = GetContext(a).__n3375621b83427fff279119f0();
		b(c);
		a.arjc()[typeof(ExecutionContext)] = c;
	}
	public static IStyleContext SetContext(this IStyleContext a, ExecutionContext b)
	{
		a.GetProperties()[typeof(ExecutionContext)] = b;
		return a;
	}
	public static void SetContext(this Configuration a, ExecutionContext b)
	{
		a.arjc()[typeof(ExecutionContext)] = b;
	}
	public static ExecutionContext GetContext(this IStyleContext a)
	{
		object value;
		if (a.GetProperties().TryGetValue(typeof(ExecutionContext), out value) && value is ExecutionContext result)
		{
			return result;
		}
		// When this style context has no entry of its own, the lookup moves to the result of
		// __n8e95ba263ee8cafa4be7b566.
		return GetContext(a.__n8e95ba263ee8cafa4be7b566());
	}
	public static ExecutionContext GetContext(this Configuration a)
	{
		object value;
		ExecutionContext result;
		if (a.arjc().TryGetValue(typeof(ExecutionContext), out value) && (result = value as ExecutionContext) != null)
		{
			return result;
		}
		// The default is stored on first read, so later reads on the same Configuration return
		// this same instance.
		ExecutionContext value2 = new ExecutionContext();
		a.arjc()[typeof(ExecutionContext)] = value2;
		return value2;
	}
}
