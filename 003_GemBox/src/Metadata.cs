/*
 * Wraps a string-to-string dictionary that callers read and change directly through GetValues.
 */
using System.Collections.Generic;

internal sealed class Metadata
{
	readonly IDictionary<string, string> values = new Dictionary<string, string>();

	public Metadata() { }

	public IDictionary<string, string> GetValues()
	{
		return values;
	}
}
