/*
 * Maps names, ignoring case, to the symbol providers that can resolve fonts. The static
 * constructor registers three readers, each under every name it reports, and Decode dispatches on
 * the source's name.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Presentation
{
	internal static class CodecRegistry
	{
		private static readonly Dictionary<string, SymbolProvider> providers;

		#region Static constructors

		static CodecRegistry()
		{
			providers = new Dictionary<string, SymbolProvider>(StringComparer.OrdinalIgnoreCase);
			Register(new FontNameTableReader());
			Register(new ExtendedNameTableReader());
			Register(new DefaultNameTableReader());
		}

		#endregion

		#region Static methods

		private static void Register(SymbolProvider provider)
		{
			foreach (string name in provider.GetNames())
			{
				// Dictionary.Add throws on a name already present, so two providers reporting the
				// same name would make the type initializer fail.
				providers.Add(name, provider);
			}
		}

		internal static bool IsRegistered(string name)
		{
			if (name == null)
				return false;

			return providers.ContainsKey(name);
		}

		internal static FontData Decode(FontSource source)
		{
			// An unregistered name throws KeyNotFoundException, so check IsRegistered first.
			return providers[source.GetName()].Resolve(source);
		}

		#endregion
	}
}
