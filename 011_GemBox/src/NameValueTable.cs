/*
 * Read-only keyed table of string values stored under two kinds of PropertyName key, built from
 * the same name by ajpu and ajpt. Lookups try the ajpu key before the ajpt key. SetValue stores
 * names without an extension under ajpu and others under ajpt, adding an ajpu entry only when a
 * new value differs from the stored ajpt one. LoadFromXml and SaveToXml map the two key kinds to
 * two element names that have different key attributes and a shared value attribute.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class NameValueTable : ReadOnlyKeyedCollection<PropertyName, LabeledValue>
{
	public NameValueTable()
		: base(EqualityComparer<PropertyName>.Default)
	{
	}
	[IndexerName("Entry")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string this[string name]
	{
		get
		{
			if (TryGetItem(PropertyName.ajpu(name), out var item))
			{
				return item.GetLabel();
			}
			if (TryGetItem(PropertyName.ajpt(name), out item))
			{
				return item.GetLabel();
			}
			return null;
		}
	}
	public void SetValue(string name, string value)
	{
		// A name with no extension goes straight to the ajpu key; a name with one tries the ajpt
		// key first.
		if (string.IsNullOrEmpty(PartUriHelper.GetExtension(name)))
		{
			AddItem(new LabeledValue(PropertyName.ajpu(name), value));
			return;
		}
		PropertyName key;
		if (!TryGetItem(key = PropertyName.ajpt(name), out var item))
		{
			AddItem(new LabeledValue(key, value));
		}
		else if (value != item.GetLabel())
		{
			AddItem(new LabeledValue(PropertyName.ajpu(name), value));
		}
	}
	private void AddIfMissing(PropertyName key, string value)
	{
		// Skipping keys already present keeps the first occurrence from the XML and never inserts
		// a key twice.
		if (!Contains(key))
		{
			AddItem(new LabeledValue(key, value));
		}
	}
	protected override PropertyName GetKeyForItem(LabeledValue item)
	{
		return item.GetValue();
	}
	internal void LoadFromXml(XmlElementNode element)
	{
		// A wrong namespace or root name leaves the table unchanged.
		if (!(element.bvwu().sgu() == StringTable.bvwc(-1060852441)) || !((string)element.bvwu() == StringTable.bvwc(-1060852269)))
		{
			return;
		}
		using (XmlNodeEnumerator enumerator = element.bvxe())
		{
			while (enumerator.MoveNext())
			{
				XmlElementNode current = enumerator.Current;
				// Children in other namespaces, or with other local names, are ignored.
				if (!(current.bvwu().sgu() == StringTable.bvwc(-1060852441)))
				{
					continue;
				}
				string localName = (string)current.bvwu();
				if (!(localName == StringTable.bvwc(-1060648253)))
				{
					if (!(localName == StringTable.bvwc(-1060852388)))
					{
						continue;
					}
					AddIfMissing(new PropertyName(false, current[StringTable.bvwc(-1060852397)]), current[StringTable.bvwc(-1060852366)]);
				}
				else
				{
					AddIfMissing(new PropertyName(true, current[StringTable.bvwc(-1060852382)]), current[StringTable.bvwc(-1060852366)]);
				}
			}
		}
	}
	internal void SaveToXml(XmlWriter2 writer)
	{
		writer.rkf(StringTable.bvwc(-1060959210), StringTable.bvwc(-1060959128), true);
		using (writer.rkg(StringTable.bvwc(-1060852269), StringTable.bvwc(-1060852441)))
		{
			foreach (LabeledValue entry in this)
			{
				PropertyName key = entry.GetValue();
				// ajpr chooses between the two element names and key attributes that LoadFromXml
				// reads, so each entry is written in one of those two forms.
				using (writer.rkg(key.ajpr() ? StringTable.bvwc(-1060648253) : StringTable.bvwc(-1060852388)))
				{
					writer.rkj(key.ajpr() ? StringTable.bvwc(-1060852382) : StringTable.bvwc(-1060852397), entry.GetValue().ajps());
					writer.rkj(StringTable.bvwc(-1060852366), entry.GetLabel());
				}
			}
		}
	}
}
