/*
 * Keeps named string entries plus section and list tables, an optional encoder and a context
 * object for one query. The indexer appends to an existing value instead of replacing it, the
 * prefix helpers strip or detect key prefixes, Clone copies the tables, and the Append methods
 * write stored values as raw content to an XmlContentWriter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable 1591

internal sealed class QueryParameters
{
private object context;
private ExportOptions encoder;
private readonly IDictionary<string,Section2>sections=new
Dictionary<string,Section2>();
private readonly IDictionary<string,PropertyBag>lists=new
Dictionary<string,PropertyBag>();
internal readonly Dictionary<string,string>Entries=new
Dictionary<string,string>();
public QueryParameters()
{
}


public QueryParameters(object context)
{
SetContext(context);
}
public object GetContext()
{
return context;
}
private void SetContext(object context)
{
this.context=context;
}
public IDictionary<string,Section2>GetSections()
{

return sections;
}
public IDictionary<string,PropertyBag>GetLists()
{

return lists;
}
public ExportOptions GetEncoder()
{

return encoder;
}
public void SetEncoder(ExportOptions encoder)
{

this.encoder=encoder;
}
public bool IsEmpty()
{

return Entries.Count<=0;
}


public string this[string key]
{
get
{

string result;
// A missing key yields null rather than throwing, so AppendValue can fall back to its default.
if(!Entries.TryGetValue(key,out result))return null;
return result;
}
set
{

string existing;
// Setting an existing key concatenates: assigning "a" then "b" to the same key stores "ab".
if(Entries.TryGetValue(key,out existing))
{
Entries[key]=existing+value;
}
else
Entries.Add(key,value);
}
}


public bool Remove(string key)
{

return Entries.Remove(key);
}


public IEnumerable<KeyValuePair<string,string>>EnumerateWithPrefix(string prefix)
{

foreach(var entry in Entries)
{
// Keys are matched ordinally; with prefix "p." the key "p.x" comes back as "x".
if(entry.Key!=null&&entry.Key.StartsWith(prefix,StringComparison.Ordinal))

yield return new KeyValuePair<string,string>(entry.Key.Substring(prefix.Length),entry.Value);
}
}


public bool HasPrefix(string prefix)
{

foreach(var entry in Entries)
{
if(entry.Key!=null&&entry.Key.StartsWith(prefix,StringComparison.Ordinal))
return true;
}

return(false);
}


public QueryParameters Clone()
{
// Sections, lists and encoder are copied through their own Clone methods, while the entry strings
// and the context object are shared with the clone.
var clone=new QueryParameters(GetContext());

clone.SetEncoder(GetEncoder()?.Clone());



var result=clone;

foreach(var entry in GetSections())

result.GetSections().Add(entry.Key,entry.Value.Clone());

foreach(var entry in GetLists())

result.GetLists().Add(entry.Key,entry.Value.Clone());

foreach(var entry in Entries)

result.Entries.Add(entry.Key,entry.Value);return result;
}


public void AppendValue(
XmlContentWriter writer,
string key,
string defaultValue)
{
var value=this[key]??defaultValue;
if(!string.IsNullOrEmpty(value))
{
writer.WriteRawContent(value);
}
}


public void AppendValue(
XmlContentWriter writer,
string key)
{
AppendValue(writer,key,null);
}


public void AppendValues(
XmlContentWriter writer,
string[]keys)
{
foreach(var key in keys)
AppendValue(writer,key);
}


public void AppendAll(XmlContentWriter writer)
{
foreach(var value in Entries.Values)
writer.WriteRawContent(value);
}
}
