/*
 * Models a tree of package nodes where each node derives its folder path by walking up its
 * parents. A node owns entries, referenced entries and explicit relationships. Adding an entry
 * registers it through the entry's own cglm() object with a part name or extension.
 * WriteRelationships then emits one XML relationships document per node, so entries and
 * relationships must be added before it is called. Entry ids come from one static counter shared
 * by every node.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal abstract class PackageNode
{
	/// <summary>
	/// Null marks a root; ResolveFolderPath stops walking at the first null parent.
	/// </summary>
	protected PackageNode Parent;
	/// <summary>
	/// Entries added through AddEntry, each given an id from nextId.
	/// </summary>
	protected List<NameProviderBase> Items = new List<NameProviderBase>();
	/// <summary>
	/// Entries added through AddReferencedEntry, which assigns no id; WriteRelationships writes
	/// them after Items.
	/// </summary>
	protected List<NameProviderBase> ReferencedItems = new List<NameProviderBase>();
	protected List<PackageRelationship> Relationships = new List<PackageRelationship>();

	protected PackageNode()
	{
	}

	/// <summary>
	/// Static, so ids are unique across all nodes rather than per node; the first AddEntry call
	/// anywhere gets 1.
	/// </summary>
	protected static int nextId = 1;

	public virtual string Name()
	{
		return string.Empty;
	}

	public virtual string Extension()
	{
		return string.Empty;
	}

	public virtual string FolderName()
	{
		return string.Empty;
	}

	public virtual void SetName(string name)
	{
	}

	/// <summary>
	/// Prepends each ancestor's FolderName with Path.Combine, so a parent folder "a" and this
	/// folder "b" give "a" combined with "b"; an empty folder name drops out, since Path.Combine
	/// returns the other argument.
	/// </summary>
	public virtual string ResolveFolderPath()
	{
		string path = FolderName();
		for (PackageNode node = GetParent(); node != null; node = node.GetParent())
			path = Path.Combine(node.FolderName(), path);

		// Both paths are made absolute, and when the result lies under the base path, that prefix
		// plus one separator character is cut off, leaving a path relative to the base.
		if (!string.IsNullOrEmpty(path))
		{
			string basePath = Path.GetFullPath(ResourceStrings.GetString(-1865223385));
			string fullPath = Path.GetFullPath(path);
			if (fullPath.StartsWith(basePath, StringComparison.InvariantCultureIgnoreCase))
				path = fullPath.Substring(basePath.Length + 1);
		}

		// Uses backslashes as the one separator form, so the table below compares against that
		// form and AddEntry can turn them back into forward slashes.
		path = path.Replace('/', '\\');

		// Fixed table mapping particular resolved paths to replacement paths; the first match
		// wins, and any path not listed is returned unchanged.
		if (path == ResourceStrings.GetString(-1865388867))
			return ResourceStrings.GetString(-1865388906);
		if (path == ResourceStrings.GetString(-1865388922))
			return ResourceStrings.GetString(-1865388906);
		if (path == ResourceStrings.GetString(-1865388807))
			return ResourceStrings.GetString(-1865388906);
		if (path == ResourceStrings.GetString(-1865388835))
			return ResourceStrings.GetString(-1865391322);
		if (path == ResourceStrings.GetString(-1865391329))
			return ResourceStrings.GetString(-1865388906);
		if (path == ResourceStrings.GetString(-1865391249))
			return ResourceStrings.GetString(-1865388906);
		if (path == ResourceStrings.GetString(-1865391291))
			return ResourceStrings.GetString(-1865388906);
		if (path == ResourceStrings.GetString(-1865391195))
			return ResourceStrings.GetString(-1865388906);
		if (path == ResourceStrings.GetString(-1865391226))
			return ResourceStrings.GetString(-1865388906);
		if (path == ResourceStrings.GetString(-1865391130))
			return ResourceStrings.GetString(-1865388906);
		if (path == ResourceStrings.GetString(-1865391168))
			return ResourceStrings.GetString(-1865391583);
		if (path == ResourceStrings.GetString(-1865391588))
			return ResourceStrings.GetString(-1865391583);
		if (path == ResourceStrings.GetString(-1865391493))
			return ResourceStrings.GetString(-1865391583);
		if (path == ResourceStrings.GetString(-1865391434))
			return ResourceStrings.GetString(-1865391583);
		if (path == ResourceStrings.GetString(-1865391471))
			return ResourceStrings.GetString(-1865391583);
		if (path == ResourceStrings.GetString(-1865391363))
			return ResourceStrings.GetString(-1865391583);
		if (path == ResourceStrings.GetString(-1865391400))
			return ResourceStrings.GetString(-1865391813);

		return path;
	}

	/// <summary>
	/// Extension is appended with no separator, so with folder "x", Name "n" and Extension ".e",
	/// the result is "n.e" inside folder "x".
	/// </summary>
	public virtual string GetFilePath()
	{
		return Path.Combine(ResolveFolderPath(), Name()) + Extension();
	}

	internal PackageNode GetParent()
	{
		return Parent;
	}

	/// <summary>
	/// ResolveFolderPath follows this link until it reaches null, so every chain of parents must
	/// end at a root.
	/// </summary>
	internal void SetParent(PackageNode parent)
	{
		Parent = parent;
	}

	protected IEnumerable<NameProviderBase> GetItems()
	{
		return Items;
	}

	protected IEnumerable<NameProviderBase> GetReferencedItems()
	{
		return ReferencedItems;
	}

	protected IEnumerable<PackageRelationship> GetRelationships()
	{
		return Relationships;
	}

	/// <summary>
	/// Assigns an id, stores the item, then registers it by one of two calls chosen by the item's
	/// flag: abiv with the extension after a resource string is removed, or abiw with a part name
	/// built from the file path.
	/// </summary>
	public virtual T AddEntry<T>(T item) where T : NameProviderBase
	{
		// Post-increment gives the item the current value and then advances the shared counter, so
		// the first two entries get 1 and 2.
		item.cglj(nextId++);
		Items.Add(item);

		if (item.__n7c98737b483f7654062b977d())
		{
			item.cglm().abiv(item.Extension().Replace(ResourceStrings.GetString(-1865223385), string.Empty), item.__nfbc8493aaa8f6beada00efc3());
		}
		else
		{
			// Turns backslashes into forward slashes and adds a resource prefix. The chained
			// replacements run in order, each seeing the output of the one before.
			string partName = ResourceStrings.GetString(-1865223420) + item.GetFilePath().Replace('\\', '/');
			partName = partName
				.Replace(ResourceStrings.GetString(-1865391832), ResourceStrings.GetString(-1865391863))
				.Replace(ResourceStrings.GetString(-1865391769), ResourceStrings.GetString(-1865391863))
				.Replace(ResourceStrings.GetString(-1865391800), ResourceStrings.GetString(-1865391863))
				.Replace(ResourceStrings.GetString(-1865391721), ResourceStrings.GetString(-1865391632))
				.Replace(ResourceStrings.GetString(-1865391633), ResourceStrings.GetString(-1865391679));
			item.cglm().abiw(partName, item.__nfbc8493aaa8f6beada00efc3());
		}

		return item;
	}

	/// <summary>
	/// The id is a resource prefix plus Count + 1, so the first relationship ends in "1" and the
	/// second in "2".
	/// </summary>
	public PackageRelationship AddRelationship(string type, Uri target)
	{
		PackageRelationship relationship = new PackageRelationship(ResourceStrings.GetString(-1865392067) + (Relationships.Count + 1).ToString(), type, target);
		Relationships.Add(relationship);
		return relationship;
	}

	/// <summary>
	/// Shares the count-based numbering with the Uri overload, so ids from both form one sequence.
	/// </summary>
	public PackageRelationship AddRelationship(string type, string target)
	{
		PackageRelationship relationship = new PackageRelationship(ResourceStrings.GetString(-1865392067) + (Relationships.Count + 1).ToString(), type, target);
		Relationships.Add(relationship);
		return relationship;
	}

	/// <summary>
	/// Unlike AddEntry, assigns no id and builds the part name without the replacement chain.
	/// </summary>
	public virtual T AddReferencedEntry<T>(T item) where T : NameProviderBase
	{
		ReferencedItems.Add(item);

		if (item.__n7c98737b483f7654062b977d())
			item.cglm().abiv(item.Extension().Replace(ResourceStrings.GetString(-1865223385), string.Empty), item.__nfbc8493aaa8f6beada00efc3());
		else
			item.cglm().abiw(ResourceStrings.GetString(-1865223420) + item.GetFilePath().Replace('\\', '/'), item.__nfbc8493aaa8f6beada00efc3());

		return item;
	}

	/// <summary>
	/// Writes nothing when the node has no entries and no relationships. Otherwise it writes
	/// explicit relationships first, then owned entries, then referenced entries.
	/// </summary>
	protected virtual void WriteRelationships(ebb writer)
	{
		List<NameProviderBase> entries = new List<NameProviderBase>();
		entries.AddRange(GetItems());
		entries.AddRange(GetReferencedItems());

		if (entries.Count > 0 || Relationships.Count > 0)
		{
			Uri targetUri;
			string target;
			// The relationships file sits in a resource-named subfolder of this node's folder,
			// named after the node's full file name with a resource suffix.
			string relationshipsPath = Path.Combine(Path.Combine(ResolveFolderPath(), ResourceStrings.GetString(-1865392095)), Name() + Extension() + ResourceStrings.GetString(-1865392107));

			writer.aueb(relationshipsPath);
			writer.WriteStartDocument();
			writer.WriteStartElement(ResourceStrings.GetString(-1865389553), ResourceStrings.GetString(-1865392103));

			foreach (PackageRelationship relationship in Relationships)
			{
				writer.WriteStartElement(ResourceStrings.GetString(-1865389445), ResourceStrings.GetString(-1865392103));
				writer.WriteAttributeString(ResourceStrings.GetString(-1865392058), relationship.apwc());
				writer.WriteAttributeString(ResourceStrings.GetString(-1865392051), relationship.apwe());

				// Chooses the target form: absolute file URIs become a resource prefix plus the
				// local path with backslashes, other absolute URIs are written as they are, and
				// relative URIs or plain string targets are escaped.
				targetUri = relationship.apwi();
				if (targetUri != null)
				{
					if (targetUri.IsAbsoluteUri)
					{
						if (targetUri.IsFile)
							writer.WriteAttributeString(ResourceStrings.GetString(-1865389440), ResourceStrings.GetString(-1865391950) + targetUri.LocalPath.Replace('/', '\\'));
						else
							writer.WriteAttributeString(ResourceStrings.GetString(-1865389440), relationship.apwg().ToString());
					}
					else
					{
						writer.WriteAttributeString(ResourceStrings.GetString(-1865389440), Uri.EscapeUriString(relationship.apwg().ToString()));
					}
				}
				else
				{
					writer.WriteAttributeString(ResourceStrings.GetString(-1865389440), Uri.EscapeUriString(relationship.apwg()));
				}

				// Every explicit relationship gets the same fixed attribute and value.
				writer.WriteAttributeString(ResourceStrings.GetString(-1865391965), ResourceStrings.GetString(-1865391982));
				writer.WriteEndElement();
			}

			foreach (NameProviderBase entry in entries)
			{
				writer.WriteStartElement(ResourceStrings.GetString(-1865389445), ResourceStrings.GetString(-1865392103));
				writer.WriteAttributeString(ResourceStrings.GetString(-1865392058), entry.cglk());
				writer.WriteAttributeString(ResourceStrings.GetString(-1865392051), entry.__n0bc86c18c2ee51a01a29f7c2());

				// Computes the target relative to this node's folder with trailing backslashes
				// trimmed, then uses forward slashes and drops leading slashes, so "\sub\f.e"
				// becomes "sub/f.e".
				target = UriPathHelper.GetRelativePath(ResolveFolderPath().TrimEnd(new char[] { '\\' }) + ResourceStrings.GetString(-1865222459), entry.GetFilePath());
				target = target.Replace('\\', '/').TrimStart(new char[] { '/' });
				writer.WriteAttributeString(ResourceStrings.GetString(-1865389440), target);
				writer.WriteEndElement();
			}

			// Closes the root element opened before the loops, and then the document.
			writer.WriteEndElement();
			writer.WriteEndDocument();
		}
	}
}
