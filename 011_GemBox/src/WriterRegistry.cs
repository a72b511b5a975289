/*
 * Holds one static two-level lookup: an outer string key, then an inner string key, leads to the
 * list of output formats for that pair. Readonly fixes only the field's reference, so every caller
 * shares the same mutable dictionaries and lists.
 */
using System.Collections.Generic;

internal static class WriterRegistry
{
	/// <summary>
	/// All keys come from StringTable.bvwc at type initialization. Of the six inner keys, the first
	/// three map to their own write formats plus WriteImage, one maps to an empty list, and two map
	/// to a single OutputFormat.All entry.
	/// </summary>
	public static readonly IDictionary<string, IDictionary<string, IList<OutputFormat>>> SupportedWriters = new Dictionary<string, IDictionary<string, IList<OutputFormat>>>() {{ StringTable.bvwc(-1060926556), new Dictionary<string, IList<OutputFormat>> {{ StringTable.bvwc(-1060926531), new List<OutputFormat>(3) { OutputFormat.WriteXlsx, OutputFormat.WriteXls, OutputFormat.WriteImage } }, { StringTable.bvwc(-1060926538), new List<OutputFormat>(2) { OutputFormat.WriteDocx, OutputFormat.WriteImage } }, { StringTable.bvwc(-1060926577), new List<OutputFormat>(2) { OutputFormat.WritePptx, OutputFormat.WriteImage } }, { StringTable.bvwc(-1060889217), new List<OutputFormat>() }, { StringTable.bvwc(-1060889324), new List<OutputFormat>(1) { OutputFormat.All } }, { StringTable.bvwc(-1060926592), new List<OutputFormat>(1) { OutputFormat.All } } } } };
}
