/*
 * Holds a defined name's text, reference, comment and a list of CellPosition2 entries, with no
 * validation. The list starts empty and GetEntries returns the live list, so adding to it changes
 * this object; SetEntries replaces it outright.
 */
using System.Collections.Generic;

internal sealed class DefinedNameInfo {
	private string m_name;
	private string m_reference;
	private string m_comment;
	private IList<CellPosition2> m_entries = new List<CellPosition2>();

	public DefinedNameInfo() {
	}

	public string GetName() => m_name;

	public void SetName(string a) => m_name = a;

	public string GetReference() => m_reference;

	public void SetReference(string a) => m_reference = a;

	public string GetComment() => m_comment;

	public void SetComment(string a) => m_comment = a;

	public IList<CellPosition2> GetEntries() => m_entries;

	public void SetEntries(IList<CellPosition2> a) => m_entries = a;
}
