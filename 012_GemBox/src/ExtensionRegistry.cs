/*
 * Registry of format keys, each optionally mapped to one aee item and one HandlerBase value.
 * SetItem and SetValue first register the key in the set, then add or replace the mapping, so the
 * latest call for a key wins. The Find methods search the key set under a lock and return the
 * first key, in set order, whose string list contains the argument ignoring case, or null. Track
 * stores dus entries in a bag and recomputes the generation as the largest value those entries
 * report.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System;
internal sealed class ExtensionRegistry
{
private int generation;
private readonly System.Collections.Concurrent.ConcurrentDictionary<FormatKey, aee> items = new System.Collections.Concurrent.ConcurrentDictionary<FormatKey, aee>();
private readonly System.Collections.Concurrent.ConcurrentDictionary<FormatKey, HandlerBase> values = new System.Collections.Concurrent.ConcurrentDictionary<FormatKey, HandlerBase>();
/// <summary>
/// A plain HashSet: writes and the Find methods take syncRoot, but GetKeys reads it without the
/// lock.
/// </summary>
private readonly System.Collections.Generic.HashSet<FormatKey> keys = new System.Collections.Generic.HashSet<FormatKey>();
private System.Collections.Concurrent.ConcurrentBag<dus> tracked = new System.Collections.Concurrent.ConcurrentBag<dus>();
public ExtensionRegistry()
{
}
/// <summary>
/// The lock is static, so every registry instance serialises key access against every other
/// instance.
/// </summary>
private static readonly object syncRoot = new object();
internal int GetGeneration()
{
return generation;
}
private void SetGeneration(int a)
{
generation = a;
}
public System.Collections.Generic.IEnumerable<FormatKey> GetKeys()
{
// Returns the live set, not a snapshot, so callers see later additions.
return keys;
}
internal System.Collections.Generic.IEnumerable<dus> GetEntries()
{
return tracked;
}
internal System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<FormatKey, HandlerBase>> ValueEntries
{
get
{
return values;
}
}
internal System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<FormatKey, aee>> ItemEntries
{
get
{
return items;
}
}
public void AddKey(FormatKey a)
{
Guard.hnr<FormatKey>(a, StringResources.GetString(1104326341));
Guard.hnr<System.Collections.Generic.IEnumerable<string>>(a.__n3d91a53d0addd12da47aff72(), StringResources.GetString(1104326344));
Guard.hnr<System.Collections.Generic.IEnumerable<string>>(a.__n479fd661cf9cf076bebe9881(), StringResources.GetString(1104326392));
lock (syncRoot)
{
if (!keys.Contains(a))
{
keys.Add(a);
}
}
}
public FormatKey FindByExtension(string a)
{
string b = a;
Guard.hns(b, StringResources.GetString(1104326167));
// Only one leading dot is removed, so ".pdf" and "pdf" find the same key.
if (b[0] == '.')
{
b = b.Substring(1);
}
lock (syncRoot)
return System.Linq.Enumerable.FirstOrDefault<FormatKey>(keys, delegate(FormatKey c)
{
return System.Linq.Enumerable.Contains<string>(c.__n479fd661cf9cf076bebe9881(), b, System.StringComparer.OrdinalIgnoreCase);
});
}
public FormatKey FindByName(string a)
{
lock (syncRoot)
return System.Linq.Enumerable.FirstOrDefault<FormatKey>(keys, delegate(FormatKey b)
{
return System.Linq.Enumerable.Contains<string>(b.__n3d91a53d0addd12da47aff72(), a, System.StringComparer.OrdinalIgnoreCase);
});
}
public void SetItem(FormatKey a, aee b)
{
Guard.hnr<FormatKey>(a, StringResources.GetString(1104326151));
Guard.hnr<aee>(b, StringResources.GetString(1104326193));
AddKey(a);
// The update delegate ignores the existing value and returns the new one.
items.AddOrUpdate(a, b, delegate(FormatKey c, aee d)
{
return b;
});
}
public void SetValue(FormatKey a, HandlerBase b)
{
Guard.hnr<FormatKey>(a, StringResources.GetString(1104326151));
Guard.hnr<HandlerBase>(b, StringResources.GetString(1104326183));
AddKey(a);
values.AddOrUpdate(a, b, delegate(FormatKey c, HandlerBase d)
{
return b;
});
}
public void ResetHistory()
{
// The generation is left unchanged here; the next Track recomputes it from the new bag alone.
tracked = new System.Collections.Concurrent.ConcurrentBag<dus>();
}
public void Track(dus a)
{
Guard.hnr<dus>(a, StringResources.GetString(1104326229));
tracked.Add(a);
UpdateGeneration();
}
public HandlerBase GetValue(FormatKey a)
{
Guard.hnr<FormatKey>(a, StringResources.GetString(1104326341));
HandlerBase b;
if (!values.TryGetValue(a, out b))
{
// A key with no handler, including an unregistered key, gives null instead of throwing.
return null;
}
return b;
}
public aee GetItem(FormatKey a)
{
Guard.hnr<FormatKey>(a, StringResources.GetString(1104326341));
aee b;
if (!items.TryGetValue(a, out b))
{
return null;
}
return b;
}
private void UpdateGeneration()
{
// The bag is never empty at this point because Track has just added an entry; the maximum is
// rescanned over every entry on each call.
SetGeneration(System.Linq.Enumerable.Max<dus>(tracked, (dus a) => a.__n3df6a5b67d50f0d4defda245()));
}
}
