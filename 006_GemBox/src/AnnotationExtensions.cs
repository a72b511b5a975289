/*
 * Extension helpers that tie CidSystemInfoBase owners and ArrayGuard guards to their backing
 * PdfDictionary and PdfArray. The backing object is created lazily through the owner's cygq node
 * or the guard's node, and the owner is recorded in the dictionary's cyty. A second group reads
 * and writes AccessFlags stored as names under the type, subtype or name keys. The owner getters
 * call the TryGet methods with inherit set and unwrap the result. The setters validate the value,
 * compare it with the current non-inherited value and write only on a change, and radio values go
 * through WriteRadioValue to choose the key that receives the name.
 */
using System;
using System.Diagnostics;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

internal static class AnnotationExtensions
{
	/// <summary>
	/// Inheritable counterparts of the type, subtype and name keys; reads pick them when alternate
	/// and inherit are both true, writes whenever alternate is true.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor InheritableTypeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865392051), PdfObjectType2.Name, 27, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor InheritableSubtypeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864732871), PdfObjectType2.Name, 27, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor InheritableNameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222272), PdfObjectType2.Name, 27, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));

	public static PdfDictionary GetDictionary(this CidSystemInfoBase owner)
	{
		ArgumentValidator.NotNull(owner, ResourceStrings.GetString(-1864729579));
		return owner.Dictionary;
	}

	public static PdfDictionary GetDictionaryOrCreate(this CidSystemInfoBase owner)
	{
		PdfDictionary dictionary = GetDictionary(owner);
		// Creation only happens when the owner has a cygq node to hold the new dictionary; without
		// one the null from GetDictionary is returned.
		if (dictionary == null && owner.cygq != null)
			return CreateDictionary(owner);

		return dictionary;
	}

	public static PdfArray GetSourceArray(this CidSystemInfoBase owner)
	{
		ArgumentValidator.NotNull(owner, ResourceStrings.GetString(-1864729579));
		return owner.Source as PdfArray;
	}

	public static PdfArray GetArray(this ArrayGuard guard)
	{
		ArgumentValidator.NotNull(guard, ResourceStrings.GetString(-1865257814));
		return guard.__n1765302f37ae3f11bce916b1();
	}

	public static PdfArray GetArrayOrCreate(this ArrayGuard guard)
	{
		PdfArray array = GetArray(guard);
		// A guard with no node gets null back rather than a new array.
		if (array == null && guard.__n8e2bafcffe120e25bea5f599() != null)
			return FindOrCreateArray(guard);

		return array;
	}

	internal static AccessFlags GetFlagValue(this CidSystemInfoBase owner, bool alternate, AccessFlags flag)
	{
		// Inherit is passed as true, and a null lookup result makes .Value throw
		// InvalidOperationException.
		return TryGetFlagValue(owner.Dictionary, alternate, true, flag).Value;
	}

	internal static AccessFlags GetFlagValue(this CidSystemInfoBase owner, bool alternate, AccessFlags[] flags)
	{
		return TryGetFlagValue(owner.Dictionary, alternate, true, flags).Value;
	}

	internal static AccessFlags GetRadioValue(this CidSystemInfoBase owner, bool alternate, bool useNameKey, AccessFlags flag)
	{
		return TryGetRadioValue(owner.Dictionary, alternate, useNameKey, true, flag).Value;
	}

	internal static AccessFlags GetRadioValue(this CidSystemInfoBase owner, bool alternate, bool useNameKey, AccessFlags[] flags)
	{
		return TryGetRadioValue(owner.Dictionary, alternate, useNameKey, true, flags).Value;
	}

	internal static void SetFlagValue(this CidSystemInfoBase owner, AccessFlags value, bool alternate, AccessFlags flag)
	{
		SetFlagValue(owner.Dictionary, value, alternate, flag);
	}

	internal static void SetFlagValue(this CidSystemInfoBase owner, AccessFlags value, bool alternate, AccessFlags[] flags)
	{
		SetFlagValue(owner.Dictionary, value, alternate, flags);
	}

	internal static void SetRadioValue(this CidSystemInfoBase owner, AccessFlags value, bool alternate, bool useNameKey, AccessFlags flag)
	{
		SetRadioValue(owner.Dictionary, value, alternate, useNameKey, flag);
	}

	internal static void SetRadioValue(this CidSystemInfoBase owner, AccessFlags value, bool alternate, bool useNameKey, AccessFlags[] flags)
	{
		SetRadioValue(owner.Dictionary, value, alternate, useNameKey, flags);
	}

	internal static Nullable<AccessFlags> TryGetFlagValue(this PdfDictionary dictionary, bool alternate, bool inherit, AccessFlags flag)
	{
		// The lookup result has three states: null means nothing was found and is passed on, true
		// yields the flag and false yields None.
		bool? isSet = dictionary.bxsj(alternate && inherit ? InheritableTypeKey : PdfDictionary.TypeKey, EnumConverter.aqzf<AccessFlags>(flag), inherit);
		if (!isSet.HasValue)
			return null;

		return isSet.GetValueOrDefault() ? flag : AccessFlags.None;
	}

	internal static Nullable<AccessFlags> TryGetFlagValue(this PdfDictionary dictionary, bool alternate, bool inherit, AccessFlags[] flags)
	{
		// Here bxsj yields a position in flags; for flags {A, B} an index of 1 gives B, -1 gives
		// None and null stays null.
		int? index = dictionary.bxsj(alternate && inherit ? InheritableTypeKey : PdfDictionary.TypeKey, flags, inherit);
		if (!index.HasValue)
			return null;

		return index.Value == -1 ? AccessFlags.None : flags[index.Value];
	}

	internal static Nullable<AccessFlags> TryGetRadioValue(this PdfDictionary dictionary, bool alternate, bool useNameKey, bool inherit, AccessFlags flag)
	{
		Utf8Sequence name = EnumConverter.aqzf<AccessFlags>(flag);
		bool? isSet;
		if (useNameKey)
		{
			// The subtype key is checked first and wins on a match; a false or null result falls
			// through to the name key rather than ending the lookup.
			isSet = dictionary.bxsj(PdfDictionary.SubtypeKey, name, inherit);
			if (isSet.GetValueOrDefault())
				return flag;

			// With alternate and inherit set, the inheritable name key is looked up and its
			// result decides the flag.
			if (alternate && inherit)
			{
				isSet = dictionary.bxsj(InheritableNameKey, name, inherit);
				if (!isSet.HasValue)
					return null;

				return isSet.GetValueOrDefault() ? flag : AccessFlags.None;
			}

			isSet = dictionary.bxsj(PdfDictionary.NameKey, name, inherit);
			if (!isSet.HasValue)
				return null;

			return isSet.GetValueOrDefault() ? flag : AccessFlags.None;
		}
		else
		{
			isSet = dictionary.bxsj(alternate && inherit ? InheritableSubtypeKey : PdfDictionary.SubtypeKey, name, inherit);
			if (!isSet.HasValue)
				return null;

			return isSet.GetValueOrDefault() ? flag : AccessFlags.None;
		}
	}

	internal static Nullable<AccessFlags> TryGetRadioValue(this PdfDictionary dictionary, bool alternate, bool useNameKey, bool inherit, AccessFlags[] flags)
	{
		int? index;
		if (useNameKey)
		{
			index = dictionary.bxsj(PdfDictionary.SubtypeKey, flags, inherit);
			// Only a found, non-negative index ends the search here; -1 or null moves on to the
			// name key lookups below.
			if (index.GetValueOrDefault() >= 0 && index.HasValue)
				return flags[index.Value];

			if (alternate && inherit)
			{
				index = dictionary.bxsj(InheritableNameKey, flags, inherit);
				// A missing result reads as null and an index of -1 reads as None.
				if (!index.HasValue)
					return null;

				return index.Value == -1 ? AccessFlags.None : flags[index.Value];
			}

			index = dictionary.bxsj(PdfDictionary.NameKey, flags, inherit);
			if (!index.HasValue)
				return null;

			return index.Value == -1 ? AccessFlags.None : flags[index.Value];
		}
		else
		{
			// Without useNameKey only the subtype key, or its inheritable variant, is consulted.
			index = dictionary.bxsj(alternate && inherit ? InheritableSubtypeKey : PdfDictionary.SubtypeKey, flags, inherit);
			if (!index.HasValue)
				return null;

			return index.Value == -1 ? AccessFlags.None : flags[index.Value];
		}
	}

	internal static void SetFlagValue(this PdfDictionary dictionary, AccessFlags value, bool alternate, AccessFlags flag)
	{
		// Only the one allowed flag passes; any other value, including None unless the flag itself
		// is None, throws.
		if (value != flag)
			throw new InvalidFieldValueException(ResourceStrings.GetString(-1864733508), alternate ? InheritableTypeKey : PdfDictionary.TypeKey, dictionary, EnumConverter.aqzf<AccessFlags>(value));

		// The current value is read without inheritance, so an inherited match still leads to a
		// write; a null read compares unequal to any value, which also triggers the write.
		if (value != TryGetFlagValue(dictionary, false, false, flag))
			dictionary.SetInheritableValue(alternate ? InheritableTypeKey : PdfDictionary.TypeKey, value != 0 ? EnumConverter.aqzf<AccessFlags>(value) : null);
	}

	internal static void SetFlagValue(this PdfDictionary dictionary, AccessFlags value, bool alternate, AccessFlags[] flags)
	{
		// The value must be one of flags; None is accepted only when flags contains it.
		if (Array.IndexOf(flags, value) < 0)
			throw new InvalidFieldValueException(ResourceStrings.GetString(-1864733508), alternate ? InheritableTypeKey : PdfDictionary.TypeKey, dictionary, EnumConverter.aqzf<AccessFlags>(value));

		if (value != TryGetFlagValue(dictionary, false, false, flags))
			dictionary.SetInheritableValue(alternate ? InheritableTypeKey : PdfDictionary.TypeKey, value != 0 ? EnumConverter.aqzf<AccessFlags>(value) : null);
	}

	internal static void SetRadioValue(this PdfDictionary dictionary, AccessFlags value, bool alternate, bool useNameKey, AccessFlags flag)
	{
		if (value != flag)
			throw new InvalidFieldValueException(ResourceStrings.GetString(-1864733508), alternate ? InheritableSubtypeKey : PdfDictionary.SubtypeKey, dictionary, EnumConverter.aqzf<AccessFlags>(value));

		// Same skip-if-unchanged check as the flag setters, made against the radio lookup without
		// alternate or inheritance.
		if (value != TryGetRadioValue(dictionary, false, useNameKey, false, flag))
			WriteRadioValue(dictionary, value, alternate, useNameKey);
	}

	internal static void SetRadioValue(this PdfDictionary dictionary, AccessFlags value, bool alternate, bool useNameKey, AccessFlags[] flags)
	{
		if (Array.IndexOf(flags, value) < 0)
			throw new InvalidFieldValueException(ResourceStrings.GetString(-1864733508), alternate ? InheritableSubtypeKey : PdfDictionary.SubtypeKey, dictionary, EnumConverter.aqzf<AccessFlags>(value));

		if (value != TryGetRadioValue(dictionary, false, useNameKey, false, flags))
			WriteRadioValue(dictionary, value, alternate, useNameKey);
	}

	private static void WriteRadioValue(this PdfDictionary dictionary, AccessFlags value, bool alternate, bool useNameKey)
	{
		// With useNameKey, an existing subtype key keeps receiving the name and a zero value also
		// clears the name key; otherwise the name goes to the name key. Without useNameKey the
		// subtype key is used, and in each branch alternate picks the inheritable descriptor.
		if (useNameKey)
			if (dictionary.ContainsKey(PdfDictionary.SubtypeKey.cgpn()))
			{
				dictionary.SetInheritableValue(alternate ? InheritableSubtypeKey : PdfDictionary.SubtypeKey, value != 0 ? EnumConverter.aqzf<AccessFlags>(value) : null);
				if (value == 0)
					dictionary.SetInheritableValue(PdfDictionary.NameKey, null);
			}
			else
			{
				dictionary.SetInheritableValue(alternate ? InheritableNameKey : PdfDictionary.NameKey, value != 0 ? EnumConverter.aqzf<AccessFlags>(value) : null);
			}
		else
			dictionary.SetInheritableValue(alternate ? InheritableSubtypeKey : PdfDictionary.SubtypeKey, value != 0 ? EnumConverter.aqzf<AccessFlags>(value) : null);
	}

	internal static void AttachDictionary(this CidSystemInfoBase owner, PdfDictionary dictionary)
	{
		// Claims an unowned dictionary for this owner; a dictionary already owned by another owner
		// is rejected with InvalidOperationException, and null is ignored.
		if (dictionary != null)
			if (dictionary.cyty == null)
				dictionary.cyty = owner;
			else if (dictionary.cyty != owner)
				throw new InvalidOperationException(ResourceStrings.GetString(-1864733446));
	}

	internal static PdfDictionary EnsureDictionary(this CidSystemInfoBase owner)
	{
		PdfDictionary dictionary = owner.cygq.__n40a31f4507e2f97af99c23f0();
		AttachDictionary(owner, dictionary);
		return dictionary;
	}

	internal static void SetDictionaryEntry(this CidSystemInfoBase owner, PdfKeyDescriptor key, Operand value)
	{
		// A null value with no existing dictionary is a no-op, so clearing an entry does not
		// create a dictionary; any other case goes through CreateDictionary.
		if (value == null && EnsureDictionary(owner) == null)
			return;

		CreateDictionary(owner).SetInheritableValue(key, value);
	}

	internal static PdfDictionary CreateDictionary(this CidSystemInfoBase owner)
	{
		PdfDictionary dictionary = EnsureDictionary(owner);
		// When the node holds no dictionary, one is built (from DecodeContext2 when the node's
		// check method returns true, else PdfDictionary.Create), stored on the node and bound to
		// this owner, then the owner's __n261a26a857acbe9fc60148c4 is called.
		if (dictionary == null)
		{
			ElementNode node = owner.cygq;
			PdfDictionary created = node.__n8239f430c04c9ee1562dc89a() ? DecodeContext2.cwbs().cwbu() : PdfDictionary.Create();
			node.__ncfc887d5b09a506f35bcc209(created);
			dictionary = created;
			dictionary.cyty = owner;
			owner.__n261a26a857acbe9fc60148c4();
		}

		return dictionary;
	}

	internal static void ClearDictionary(this CidSystemInfoBase owner)
	{
		// Only a node that currently holds a dictionary is reset to null.
		if (owner.cygq.__n40a31f4507e2f97af99c23f0() != null)
			owner.cygq.__ncfc887d5b09a506f35bcc209(null);
	}

	internal static PdfArray FindArray(this ArrayGuard guard)
	{
		return guard.__n8e2bafcffe120e25bea5f599().__n058dc965aa00573c3ad77f2e();
	}

	internal static PdfArray FindOrCreateArray(this ArrayGuard guard)
	{
		PdfArray array = FindArray(guard);
		// A missing array is replaced by a new empty one stored on the guard's node, so later
		// calls find it.
		if (array == null)
		{
			PdfArray created;
			guard.__n8e2bafcffe120e25bea5f599().__nb6560ab2c93171f3f6526f23(created = PdfArray.cdkw());
			array = created;
		}

		return array;
	}

	internal static DataSource2 ResolveObject(this DataSource2 source, PdfDocument2 document)
	{
		// A null source resolves to null without touching the document.
		if (source == null)
			return null;

		return document.ctqq.cfhz(source);
	}
}

#pragma warning restore 1591 // Missing XML comment for publicly visible type or member
