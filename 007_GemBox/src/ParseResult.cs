/*
 * Immutable pair of a CallContext head and a sequence of Item entries, both kept by reference and
 * returned as given.
 */
using System.Collections.Generic;

#nullable disable

internal
sealed class ParseResult
{
	private readonly CallContext head;
	private readonly IEnumerable<Item> entries;


	public ParseResult(CallContext head, IEnumerable<Item> entries)
	{
		this.head = head;
		this.entries = entries;
	}


	public CallContext Head()
	{
		return this.head;
	}

	public IEnumerable<Item> Entries()
	{
		return this.entries;
	}
}
