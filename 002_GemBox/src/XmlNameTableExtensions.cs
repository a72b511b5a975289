using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using GemBox.Pdf;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

internal static class XmlNameTableExtensions
{
	public static XmlNameTable AddAll(this XmlNameTable nameTable, IEnumerable<string> names)
	{
		foreach (string name in names)
		{
			nameTable.Add(name);
		}
		return nameTable;
	}

	public static IEnumerable<string> GetNames(this Type type, string[] names)
	{
		return names;
	}
}
