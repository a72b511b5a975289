/*
 * Keeps one dnf context per IGraphicsBuilder or ImageCache in their property maps, keyed by
 * typeof(dnf). The Action overloads get the current context and pass the result of
 * __nb2332646ceda3a97f383f964 on it to the action, then store that result back. The plain
 * overloads replace the entry directly.
 */
using System;

internal static class ContextExtensions
{
	public static IGraphicsBuilder SetContext(this IGraphicsBuilder a, Action<dnf> b)
	{
		var context = GetContext(a).__nb2332646ceda3a97f383f964();
		b.Invoke(context);
		a.GetProperties()[typeof(dnf)] = context;
		return a;
	}
	public static void SetContext(this ImageCache a, Action<dnf> b)
	{
		var context = GetContext(a).__nb2332646ceda3a97f383f964();
		b.Invoke(context);
		a.GetItems()[typeof(dnf)] = context;
	}
	public static IGraphicsBuilder SetContext(this IGraphicsBuilder a, dnf b)
	{
		a.GetProperties()[typeof(dnf)] = b;
		return a;
	}
	public static void SetContext(this ImageCache a, dnf b)
	{
		a.GetItems()[typeof(dnf)] = b;
	}
	/// <summary>
	/// If the builder has no dnf entry, or holds a value of another type, the lookup goes on to its
	/// render context. Nothing is stored on the builder in that case.
	/// </summary>
	public static dnf GetContext(this IGraphicsBuilder a)
	{
		object value;
		if (a.GetProperties().TryGetValue(typeof(dnf), out value))
		{
			var dnf = value as dnf;
			if (dnf != null)
			{
				return dnf;
			}
		}
		return GetContext(a.GetRenderContext());
	}
	public static dnf GetContext(this ImageCache a)
	{
		object value;
		dnf result;
		if (a.GetItems().TryGetValue(typeof(dnf), out value))
		{
			result = value as dnf;
			if (result != null)
			{
				return result;
			}
		}
		// An ImageCache with no usable entry gets a new dnf, which is stored before it is
		// returned. This overload therefore never returns null, and later calls see the same
		// instance.
		result = new dnf();
		a.GetItems()[typeof(dnf)] = result;
		return result;
	}
}
