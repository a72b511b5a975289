/*
 * Two-way map between OID code strings and names, kept as two dictionaries that lookups query by
 * direction. Each lookup returns null for an unknown key instead of throwing. Enumeration and
 * Count follow only the code-to-name side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;

[System.Diagnostics.DebuggerTypeProxyAttribute(typeof(GemBox.Collections.CollectionDebugView<>))]
internal sealed class OidMap : System.Collections.Generic.IEnumerable<Oid>, System.Collections.IEnumerable
{
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	
	private readonly System.Collections.Generic.Dictionary<String, String> codeToName = new System.Collections.Generic.Dictionary<String, String>();
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	
	private readonly System.Collections.Generic.Dictionary<String, String> nameToCode = new System.Collections.Generic.Dictionary<String, String>();
	
	public Int32 Count()
	{
		return this.codeToName.Count;
	}
	/// <summary>
	/// Both dictionaries reject duplicates. A repeated code throws before anything is stored, but a
	/// repeated name throws only after the code entry was added.
	/// </summary>
	public void Add(String code, String name)
	{
		this.codeToName.Add(code, name);
		this.nameToCode.Add(name, code);
	}
	/// <summary>
	/// Lets several names share one code. Each name must be new, but when the code already exists
	/// its first name is kept, so GetNameByCode keeps returning that first name. Returns the map
	/// for chaining.
	/// </summary>
	public OidMap AddChained(String name, String code)
	{
		this.nameToCode.Add(name, code);
		this.codeToName.TryAdd(code, name);
		return this;
	}
	public OidMap Build()
	{
		return this;
	}
	public Oid GetOidByCode(String code)
	{
		if (!this.codeToName.TryGetValue(code, out var value2))
		{
			return null;
		}
		return new Oid(code, value2);
	}
	public Oid GetOidByName(String name)
	{
		if (!this.nameToCode.TryGetValue(name, out var value2))
		{
			return null;
		}
		// Builds the Oid from the found code and that code's stored name, which after AddChained
		// may differ from the name asked for.
		return new Oid(value2, this.codeToName[value2]);
	}
	public String GetNameByCode(String code)
	{
		if (!this.codeToName.TryGetValue(code, out var value2))
		{
			return null;
		}
		return value2;
	}
	public String GetCodeByName(String name)
	{
		if (!this.nameToCode.TryGetValue(name, out var value2))
		{
			return null;
		}
		return value2;
	}
	public System.Collections.Generic.IEnumerator<Oid> GetEnumerator()
	{
		foreach (KeyValuePair<String, String> pair in this.codeToName)
		{
			yield return new Oid(pair.Key, pair.Value);
		}
	}
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}
	/// <summary>
	/// Null gives the empty string. A friendly name that is non-empty and differs from the value is
	/// appended between two resource strings; otherwise only the value is returned.
	/// </summary>
	public static String FormatOid(Oid value)
	{
		if (value == null)
		{
			return String.Empty;
		}
		String text = value.Value;
		String friendlyName = value.FriendlyName;
		if (!String.IsNullOrEmpty(friendlyName) && friendlyName != text)
		{
			text = text + ResourceStrings.ResolveString(1898360664) + friendlyName + ResourceStrings.ResolveString(1898437031);
		}
		return text;
	}
}
