/*
 * Rebuilds the storages under one root path of a Word document's compound storage and writes the
 * result to the output stream. The root storage itself contributes two stream entries. Each other
 * storage becomes a folder holding every entry whose path lies beneath it. A fixed folder is added
 * when no storage of that name was found.
 */
using System;
using System.Linq;
using External.Office.Doc;

internal sealed class StorageCopier : DocumentStorageHandler
{
	public StorageCopier(DocxWriterContext context)
		: base(context, (KeyedBase)context.GetStyles().GetDocument().GetRoot())
	{
		this.context = context;
	}

	public override void Apply(WordDocument doc)
	{
		// Only storage entries, not streams, whose path starts with the root prefix are visited.
		var entries = doc.Storage.GetEntries().Where(x => x.GetPath().StartsWith(ResourceStrings.GetString(-1865403793)) && x.GetEntryType() == StorageEntryType.STGTY_STORAGE);
		var builder = new DirectoryBuilder();
		var hasDefaultFolder = false;

		foreach (var entry in entries)
		{
			if (entry.GetPath() == ResourceStrings.GetString(-1865403793))
			{
				builder.GetDocument().RemoveById(entry.GetClassId());
				builder.GetDocument().AddEntry(ResourceStrings.GetString(-1865403823), doc.Storage.OpenStream(ResourceStrings.GetString(-1865403837)));
				builder.GetDocument().AddEntry(ResourceStrings.GetString(-1865403715), doc.Storage.OpenStream(ResourceStrings.GetString(-1865403731)));
			}
			else
			{
				var chld = builder.GetDocument().GetOrAddFolder(entry.GetName());
				chld.RemoveById(entry.GetClassId());

				// The match requires the path separator after this path, so a sibling whose name
				// begins with this one is not copied into the folder.
				var sep = entry.GetPath()[entry.GetPath().Length - entry.GetName().Length - 1];
				// GetAllEntries reaches descendants at any depth, and each one is added under its
				// own name directly into this one folder.
				foreach (var stat in doc.Storage.GetAllEntries().Where(x => x.GetPath().StartsWith(entry.GetPath() + sep)))
				{
					chld.AddEntry(stat.GetName(), doc.Storage.OpenStream(stat.GetPath()));
				}

				if (entry.GetName() == ResourceStrings.GetString(-1865403771))
				{
					hasDefaultFolder = true;
				}
			}
		}

		// Ensures the fixed folder exists even when no matching storage had that name, giving it
		// an empty class id.
		if (!hasDefaultFolder)
		{
			builder.GetDocument().GetOrAddFolder(ResourceStrings.GetString(-1865403771)).RemoveById(default(Guid));
		}

		builder.Write(this.output.GetStream());
	}
}
