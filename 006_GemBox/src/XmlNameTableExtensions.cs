using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Xml;

internal static class XmlNameTableExtensions
{
	/// <summary>
	/// Returns the same table so calls can be chained. Adding a name already present adds no new
	/// entry.
	/// </summary>
	public static XmlNameTable AddAllNames(this XmlNameTable nameTable, IEnumerable<string> names)
	{
		foreach (string name in names)
		{
			nameTable.Add(name);
		}

		return nameTable;
	}

	public static IEnumerable<string> ToNameList(this Type type, string[] names)
	{
		return names;
	}
}
