/*
 * Holds a list of string pairs and an ordered list of element strings. Clone copies both into new
 * lists, and since tuples and strings are immutable, the copy shares no mutable state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.OpenXml
{
	internal class PreservedExt
	{
		public IList<Tuple<string, string>> Attributes { get; set; } = new List<Tuple<string, string>>();

		/// <summary>Gets or sets an ordered sequence of preserved elements.</summary>
		public IList<string> Elements { get; set; } = new List<string>();

		public PreservedExt Clone()
		{
			var result = new PreservedExt();

			result.Attributes = Attributes.ToList();
			result.Elements = Elements.ToList();

			return result;
		}

	}
}
