/*
 * Maps script tags, ignoring case, to the three shaping handlers registered at type load, and
 * turns a font's script tag into the FontFile2 its handler builds.
 */
using System;
using System.Collections.Generic;

internal static class HandlerRegistry
{
	private static readonly Dictionary<string, IScriptHandler> Handlers;

	static HandlerRegistry()
	{
		Handlers = new Dictionary<string, IScriptHandler>(StringComparer.OrdinalIgnoreCase);
		Register(new LatinHandler());
		Register(new ArabicHandler());
		Register(new IndicHandler());
	}

	private static void Register(IScriptHandler handler)
	{
		string[] keys = handler.GetScriptTags();
		foreach (string key in keys)
		{
			// Add throws on a duplicate key, including one that differs only in case, which would
			// fail the static constructor.
			Handlers.Add(key, handler);
		}
	}

	internal static bool Contains(string key)
	{
		if (key == null)
		{
			return false;
		}
		return Handlers.ContainsKey(key);
	}

	/// <summary>
	/// The indexer throws if the font's tag is not registered, so callers can check Contains first.
	/// </summary>
	internal static FontFile2 Resolve(FontBase font)
	{
		return Handlers[font.GetScriptTag()].CreateFontFile(font);
	}
}
