/*
 * Holds extension-list data as strings. Cloning a list clones each PreservedExt, which copies its
 * attribute and element lists into new lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.OpenXml.Preservation
{
	[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
	internal class PreservedExtList
	{
		public PreservedExtList Clone()
		{
			// The clone gets its own list, so adding or removing exts on the copy leaves the
			// original's list unchanged.
			return new PreservedExtList() { Exts = this.Exts.Select(ext => ext.Clone()).ToList() };
		}

		public IList<PreservedExt> Exts { get; set; } = new List<PreservedExt>();
	}

	internal class PreservedExt
	{
		public PreservedExt Clone()
		{
			return new PreservedExt() { Attributes = this.Attributes.ToList(), Elements = this.Elements.ToList() };
		}

		public IList<Tuple<string, string>> Attributes { get; set; } = new List<Tuple<string, string>>();
		public IList<string> Elements { get; set; } = new List<string>();
	}
}
