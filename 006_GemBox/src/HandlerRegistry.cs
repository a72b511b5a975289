/*
 * Maps every name reported by three loaders to that loader, ignoring case, and loads a font file
 * through the loader registered for the source's name.
 */
using System;
using System.Collections.Generic;

internal static class HandlerRegistry
{
	private static readonly Dictionary<string, NameProvider> providers;

	static HandlerRegistry()
	{
		providers = new Dictionary<string, NameProvider>(StringComparer.OrdinalIgnoreCase);
		Register(new FontFileLoader());
		Register(new XmlDocumentFormat());
		Register(new FontFormatHandler());
	}

	private static void Register(NameProvider provider)
	{
		foreach (string name in provider.GetNames())
		{
			// Add throws when two providers report the same name, which fails the static
			// constructor.
			providers.Add(name, provider);
		}
	}

	internal static bool Supports(string name)
	{
		if (name == null)
		{
			return false;
		}

		return providers.ContainsKey(name);
	}

	internal static FontFile CreateFor(ResourceSource source)
	{
		// An unknown name throws KeyNotFoundException, so callers check Supports first.
		return providers[source.GetName()].Load(source);
	}
}
