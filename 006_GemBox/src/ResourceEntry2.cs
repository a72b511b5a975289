/*
 * Holds a key, label, compressed flag, byte payload and an optional list of ChildNode children. It
 * can copy itself with a predicate that picks which children are deep-copied. Children are added
 * through AddChild. LoadPayload stores the bytes and, if children exist, wraps them in a read-only
 * collection.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

sealed class ResourceEntry2 : System.ICloneable
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	IList<ChildNode> children;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	string key;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	string label;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly bool compressed;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	byte[] payload;

	public ResourceEntry2(string filePath, string familyName, bool contentStream)
	{
		SetKey(filePath);
		SetLabel(familyName);
		compressed = contentStream;
	}

	public string GetKey()
	{
		return key;
	}

	void SetKey(string value)
	{
		key = value;
	}

	public string GetLabel()
	{
		return label;
	}

	void SetLabel(string value)
	{
		label = value;
	}

	public bool GetCompressed()
	{
		return compressed;
	}

	public byte[] GetPayload()
	{
		return payload;
	}

	void SetPayload(byte[] value)
	{
		payload = value;
	}

	public IEnumerable<ChildNode> GetChildren()
	{
		return children;
	}

	public void LoadPayload(System.IO.Stream stream)
	{
		LoadPayload(StreamExtensions3.ToByteArray(stream));
	}

	public void LoadPayload(byte[] contentSource)
	{
		SetPayload(contentSource);
		// Once wrapped, AddChild's Add goes to a ReadOnlyCollection and throws
		// NotSupportedException, so children must be added before the payload is loaded.
		if (children != null)
			children = new System.Collections.ObjectModel.ReadOnlyCollection<ChildNode>(children);
	}

	public void ChangeKey(string value)
	{
		SetKey(value);
	}

	public void ChangeLabel(string value)
	{
		SetLabel(value);
	}

	public void AddChild(ChildNode table)
	{
		if (children == null)
			children = new System.Collections.Generic.List<ChildNode>();

		children.Add(table);
	}

	#region ICloneable Members

	object System.ICloneable.Clone()
	{
		return CloneWithFilter(null, null);
	}

	/// <summary> 
	/// Creates a copy of the current instance.
	/// </summary>
	public ResourceEntry2 CloneWithFilter(System.Predicate<ChildNode> clonePredicate, string newFilePath)
	{
		System.Predicate<ChildNode> cp = clonePredicate;

		ResourceEntry2 clone = new ResourceEntry2(newFilePath ?? GetKey(), GetLabel(), GetCompressed());
		// The payload array is shared with the clone, not copied.
		clone.SetPayload(GetPayload());
		if (children != null)
		{
			// With a predicate, accepted children are copied through their own CloneWithFilter
			// using the same predicate, and rejected ones are shared. Without a predicate, the
			// clone gets a new plain List of the same children, which AddChild can extend again.
			clone.children = (cp != null) ? children.Select(table => cp(table) ? table.CloneWithFilter(cp) : table).ToList() : new List<ChildNode>(children);
		}
		return clone;
	}

	#endregion
}
