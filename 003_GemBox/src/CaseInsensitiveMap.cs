/*
 * Maps names to IImageMixer values without regard to letter case. Keys are stored upper-cased, and
 * every lookup upper-cases the requested name.
 */
using System.Collections.Generic;

#nullable disable

internal sealed class CaseInsensitiveMap : SourceProvider
{
	private Dictionary<string, IImageMixer> _dictionary;

	public CaseInsensitiveMap(string[] names, IImageMixer[] values)
	{
		int length = names.Length;
		// Mismatched array lengths throw before any entry is stored.
		if (values.Length != length)
		{
			throw new System.ArgumentException(StringTable.GetLabel(-535820615));
		}

		// Initial capacity is one and a half times the entry count; 10 names gives 15.
		Dictionary<string, IImageMixer> dictionary = new Dictionary<string, IImageMixer>(length * 3 / 2);
		for (int i = 0; i < values.Length; i++)
		{
			// Names differing only in case share one key, so the later value replaces the earlier
			// one.
			dictionary[names[i].ToUpper()] = values[i];
		}
		_dictionary = dictionary;
	}

	public override IImageMixer Resolve(string name)
	{
		// An unknown name returns null instead of throwing.
		if (!_dictionary.ContainsKey(name.ToUpper())) {
			return null;
		}
		return _dictionary[name.ToUpper()];
	}
}
