/*
 * Maps a code value to the names of the ranges that contain it, using a table parsed once from an
 * embedded XML resource string when the class is first used. Each matching element supplies a
 * comma-separated list of hex code spans and a comma-separated list of names. EnumerateNames walks
 * every entry in table order and yields the names of each entry whose spans hold the code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Runtime.Versioning;
using System.Buffers;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

internal static class UnicodeRangeTable
{
	private static readonly CodeRangeEntry[] entries = LoadEntries();

	private static CodeRangeEntry[] LoadEntries()
	{
		using (var stringReader = new StringReader(ResourceStrings.ResolveString(1898295005)))
		using (var xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { IgnoreComments = true, IgnoreProcessingInstructions = true, IgnoreWhitespace = true }))
		{
			var primary = new List<CodeRangeEntry>();
			var secondary = new List<CodeRangeEntry>();

			while (xmlReader.Read())
			{
				// Elements whose third attribute is missing or empty go into primary, the rest
				// into secondary. Primary is placed first, so its names come out first, and each
				// group keeps document order.
				if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == ResourceStrings.ResolveString(1898209670))
				{
					(string.IsNullOrEmpty(xmlReader[ResourceStrings.ResolveString(1898209714)]) ? primary : secondary).Add(new CodeRangeEntry(xmlReader[ResourceStrings.ResolveString(1898209697)], xmlReader[ResourceStrings.ResolveString(1898325595)]));
				}
			}

			primary.AddRange(secondary);

			return primary.ToArray();
		}
	}

	/// <summary>
	/// Names are yielded lazily. A code inside several entries yields all their names, duplicates
	/// included, and a code in none yields nothing.
	/// </summary>
	public static IEnumerable<string> EnumerateNames(int code)
	{
		foreach (var entry in entries)
		{
			if (!entry.ContainsCode(code))
				continue;

			foreach (var name in entry.GetNames())
			{
				yield return name;
			}
		}
	}

	private struct CodeRangeEntry
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly CodeSpan[] spans;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly string[] names;

		/// <summary>
		/// XmlReader's indexer returns null for an absent attribute, so a missing attribute reaches
		/// the null checks here.
		/// </summary>
		public CodeRangeEntry(string ranges, string rangeNames)
		{
			Guard.ThrowIfNull(ranges, ResourceStrings.ResolveString(1898320792));

			Guard.ThrowIfNull(rangeNames, ResourceStrings.ResolveString(1898411002));

			spans = ParseSpans(ranges);

			names = ParseNames(rangeNames);
		}

		/// <summary>
		/// Each part is a hex value or two hex values joined by '-', trimmed of surrounding
		/// whitespace. For example, "0041-005A, 00C0" gives spans 0x41–0x5A and 0xC0–0xC0. A value
		/// int.Parse cannot read throws, which fails the static table load.
		/// </summary>
		private static CodeSpan[] ParseSpans(string ranges)
		{
			string[] parts = ranges.Split(',');
			CodeSpan[] result = new CodeSpan[parts.Length];

			for (int i = 0; i < parts.Length; i++)
			{
				string[] bounds = parts[i].Trim().Split('-');
				int first = int.Parse(bounds[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				int last = bounds.Length > 1 ? int.Parse(bounds[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture) : first;
				result[i] = new CodeSpan(first, last);
			}

			return result;
		}

		private static string[] ParseNames(string rangeNames)
		{
			string[] result = rangeNames.Split(',');

			for (int i = 0; i < result.Length; i++)
			{
				result[i] = result[i].Trim();
			}

			return result;
		}

		public IEnumerable<string> GetNames()
		{
			return names;
		}

		public bool ContainsCode(int code)
		{
			foreach (CodeSpan span in spans)
			{
				if (span.Contains(code))
					return true;
			}

			return false;
		}

		public override string ToString()
		{
			var builder = new StringBuilder(ResourceStrings.ResolveString(1898294957));

			foreach (var span in spans)
			{
				builder.Append(span);
				builder.Append(' ');
			}

			builder.Append(ResourceStrings.ResolveString(1898316328));

			foreach (string name in GetNames())
			{
				builder.Append(name);
				builder.Append(ResourceStrings.ResolveString(1898437567));
			}

			builder.Length -= 2;

			return builder.ToString();
		}

		#nullable enable
		internal struct CodeSpan
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly int first;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly int last;

			public CodeSpan(int first, int last)
			{
				this.first = first;
				this.last = last;
			}

			public int GetFirst() => first;

			public int GetLast() => last;

			/// <summary>
			/// Both ends are inclusive; a span whose first is above its last contains nothing.
			/// </summary>
			public bool Contains(int code) => code >= first && code <= last;

			public override string ToString()
			{
				if (first != last)
					return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898294915), first, last);

				return first.ToString(ResourceStrings.ResolveString(1898417289), CultureInfo.InvariantCulture);
			}
		}
		#nullable restore
	}
}
