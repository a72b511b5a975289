/// <summary>
/// Holds a DirectoryEntry model that is built by one of three load paths and written back by Save.
/// LoadFile starts a file-kind entry and writes it. LoadNamedPart reads an entry under a fixed
/// resource key, and TryLoadFile attempts that read but falls back to LoadFile when it fails. Save
/// writes nothing while no model exists.
/// </summary>
internal sealed class DocumentLoader2 : LoaderBase
{
	private DirectoryEntry model;

	public DocumentLoader2()
	{
	}

	public DirectoryEntry Model
	{
		get
		{
			return model;
		}
		private set
		{
			model = value;
		}
	}

	public void LoadFile(Container container)
	{
		DirectoryEntry entry = new DirectoryEntry();
		entry.SetEntryKind(EntryKind.File);
		Model = entry;
		WriteEntry(container);
	}

	public void LoadNamedPart(Container container)
	{
		Model = new DirectoryEntry();
		ReadEntry(container, Model, ResourceStrings.GetString(-1865218028));
	}

	public void TryLoadFile(Container container)
	{
		Model = new DirectoryEntry();
		// On a failed read, LoadFile replaces the partly filled model with a fresh file-kind
		// entry.
		if (!TryReadEntry(container, Model, ResourceStrings.GetString(-1865218028)))
		{
			LoadFile(container);
		}
	}

	public override void Save(Container container)
	{
		if (Model != null)
		{
			WriteEntry(container, (IStyleVisitor)Model, ResourceStrings.GetString(-1865218028));
		}
	}
}
