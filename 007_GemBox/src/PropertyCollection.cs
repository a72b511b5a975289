/*
 * Stores TNEF/MAPI properties in insertion order and finds them by linear scan. Tagged and named
 * properties match on kind plus a 16-bit id, and string-named ones match on kind plus a
 * case-insensitive name. The first match wins. The Get methods throw ArgumentException when
 * nothing matches. The TryGetString overloads combine a lookup with CommonUtilities.TryInvoke, so
 * a failed conversion yields false and null just as a missing property does.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using GemBox.Email.Msg.Properties;

/// <summary>Class to manage MAPI properties.</summary>
internal class PropertyCollection : Collection<TnefProperty>
{
	public PropertyTagValue GetProperty(PropertyTag tag)
	{
		if (!TryGetProperty(tag, out var property))
		{
			throw new ArgumentException(StringPool.GetString(-1530328881) + tag.ToString() + StringPool.GetString(-1530315586));
		}
		return property;
	}

	public NamedMsgProperty GetNamedProperty(PropertyLid lid)
	{
		if (!TryGetNamedProperty(lid, out var property))
		{
			throw new ArgumentException(StringPool.GetString(-1530328873) + lid.ToString() + StringPool.GetString(-1530315586));
		}
		return property;
	}

	public NamedValue GetStringNamedProperty(string name)
	{
		if (!TryGetStringNamedProperty(name, out NamedValue property))
		{
			throw new ArgumentException(StringPool.GetString(-1530328834) + name + StringPool.GetString(-1530315586));
		}
		return property;
	}

	public bool TryGetProperty(PropertyTag tag, out PropertyTagValue property)
	{
		// The tag is compared as a ushort against each item's GetId.
		ushort num = (ushort)tag;
		foreach (TnefProperty item in this)
		{
			if (item.GetName() == PropertyKind.Tagged && item.GetId() == num)
			{
				property = (PropertyTagValue)item;
				return true;
			}
		}
		property = null;
		return false;
	}

	public bool TryGetNamedProperty(PropertyLid lid, out NamedMsgProperty property)
	{
		ushort num = (ushort)lid;
		foreach (TnefProperty item in this)
		{
			if (item.GetName() == PropertyKind.Named && item.GetId() == num)
			{
				property = (NamedMsgProperty)item;
				return true;
			}
		}
		property = null;
		return false;
	}

	public bool TryGetStringNamedProperty(string name, out NamedValue property)
	{
		foreach (TnefProperty item in this)
		{
			// property is assigned before the name comparison. A non-matching item's value is
			// overwritten by the next candidate or reset to null after the loop.
			if (item.GetName() == PropertyKind.StringNamed && (property = (NamedValue)item).GetName2().Equals(name, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		property = null;
		return false;
	}

	public bool TryGetString(PropertyTag tag, Encoding encoding, out string result)
	{
		// result is only kept when both the lookup and the invocation succeed. Otherwise it is
		// reset to null below.
		if (TryGetProperty(tag, out var value) && CommonUtilities.TryInvoke<string>(() => value.GetString(encoding), out result))
		{
			return true;
		}
		result = null;
		return false;
	}

	public bool TryGetString(PropertyLid lid, Encoding encoding, out string result)
	{
		if (TryGetNamedProperty(lid, out var value) && CommonUtilities.TryInvoke<string>(() => value.GetString(encoding), out result))
		{
			return true;
		}
		result = null;
		return false;
	}

	public bool TryGetString(string name, Encoding encoding, out string result)
	{
		if (TryGetStringNamedProperty(name, out var value) && CommonUtilities.TryInvoke<string>(() => value.GetString(encoding), out result))
		{
			return true;
		}
		result = null;
		return false;
	}
}
