/*
 * Receives a list of integer indices under a string name that may be null.
 */
using System.Collections.Generic;

internal interface IStringListWriter
{
	void SetIndices(string? name, List<int> indices);
}
