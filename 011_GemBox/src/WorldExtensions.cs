/*
 * Copies entries from the Registry2 singleton into a TypeRegistry and returns the same registry
 * for chaining. It either registers every entry or only those a predicate accepts. The singleton's
 * names are added after the entries.
 */
using System;
using System.Collections.Generic;

internal static class WorldExtensions
{
	public static TypeRegistry AddAll(this TypeRegistry registry)
	{
		using (IEnumerator<Element7> entries = ((IEntryLookup)(object)Registry2.GetInstance()).GetEntryEnumerator())
		{
			while (entries.MoveNext())
				((IRegistrar)registry).Register(entries.Current);
		}

		registry.AddNames(Registry2.GetInstance().GetNames());
		return registry;
	}

	public static TypeRegistry AddWhere(this TypeRegistry registry, Predicate<Element7> predicate)
	{
		bool f = false;

		using (IEnumerator<Element7> entries = ((IEntryLookup)(object)Registry2.GetInstance()).GetEntryEnumerator())
		{
			while (entries.MoveNext())
			{
				var item = entries.Current;
				var bd = predicate(item);
				// This flag records whether any entry passed the predicate. If none match, it
				// stays false and AddNames is skipped.
				f |= bd;

				if (bd)
					((IRegistrar)registry).Register(item);
			}
		}

		if (f)
			registry.AddNames(Registry2.GetInstance().GetNames());

		return registry;
	}
}
