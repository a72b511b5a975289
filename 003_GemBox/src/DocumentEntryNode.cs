/*
 * Represents a document entry, never a directory, in the POIFS entry tree, and keeps the
 * definition taken from its document property. It also acts as an indexed collection: its entry
 * index is its parent's, its array is always empty, and enumerating it yields exactly two items,
 * the parent node and then the stored definition.
 */
using System;
using System.Collections;

using External.NPOI.POIFS.FileSystem;

internal sealed class DocumentEntryNode
	: EntryNode, IIndexedCollection, IIndexedEntry, Entry
{
	private readonly ColumnDefinition storage;

	public DocumentEntryNode(DocumentProperty document, DirectoryNode parent)
		: base(document, parent)
	{
		this.storage = document.GetDefinition();
	}

	public ColumnDefinition GetStorage()
	{
		return this.storage;
	}

	#region IIndexedEntry members

	public int EntryIndex()
	{
		return GetParentNode().EntryIndex();
	}

	#endregion

	#region External.NPOI.POIFS.FileSystem.EntryNode methods

	public override bool IsDocument()
	{
		return true;
	}

	protected override bool IsDirectory()
	{
		// A document entry is not a directory.
		return false;
	}

	#endregion

	#region IIndexedCollection members

	public Array GetArray()
	{
		return new object[0];
	}

	public IEnumerator GetUntypedEnumerator()
	{
		var entries = new ArrayList();
		entries.Add(GetParentNode());
		entries.Add(this.storage);
		return entries.GetEnumerator();
	}

	public bool IsReadOnlyFlag()
	{
		return false;
	}

	public string GetName()
	{
		return GetEntryName();
	}

	#endregion
}
