/*
 * Holds a gti source, an int level and a list of TextValue items; the list is created once and
 * returned live for callers to fill.
 */
using System.Collections.Generic;

internal sealed class ParseState {
	private gti m_source;
	private int m_level;
	private readonly List<TextValue> m_items = new List<TextValue>();

	public ParseState() {
	}

	public gti GetSource() => m_source;

	public void SetSource(gti a) => m_source = a;

	public List<TextValue> GetItems() => m_items;

	public int GetLevel() => m_level;

	public void SetLevel(int a) => m_level = a;
}
