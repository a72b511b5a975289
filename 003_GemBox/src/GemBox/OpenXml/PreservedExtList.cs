/*
 * Wraps a list of PreservedExt items. Clone builds a new list of cloned items, so neither copy
 * sees the other's edits.
 */
using System.Collections.Generic;
using System.Linq;

namespace GemBox.OpenXml
{
	internal class PreservedExtList
	{
		public IList<PreservedExt> Exts { get; set; } = new List<PreservedExt>();

		public PreservedExtList Clone()
		{
			var result = new PreservedExtList();

			result.Exts = Exts.Select(ext => ext.Clone()).ToList();

			return result;
		}


	}
}
