/*
 * Extension helpers for XML name tables: AddAll atomizes each given string into the table and
 * returns that same table for chaining.
 */
using System;
using System.Collections.Generic;
using System.Xml;

#nullable disable

internal static class XmlNameTableExtensions
{
	public static XmlNameTable AddAll(this XmlNameTable nameTable, IEnumerable<string> atomizedNames)
	{
		foreach (var name in atomizedNames)
			nameTable.Add(name);

		return nameTable;
	}

	/// <summary>
	/// The type argument is ignored, and the given array itself is returned.
	/// </summary>
	public static IEnumerable<string> AsNames(this Type type, string[] propertyNames) => propertyNames;
}
