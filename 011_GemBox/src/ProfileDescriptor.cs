/// <summary>
/// A mutable holder for a version, header, entries array, flags byte and list of tag strings. The
/// version starts at 1 and the tags at an empty list. Getters return the stored references, so
/// changing the returned array or list changes the descriptor.
/// </summary>
internal sealed class ProfileDescriptor
{
	private hra header;

	private BackgroundType[] entries;

	private byte flags;

	private ushort version = 1;

	private System.Collections.Generic.IList<string> tags = new System.Collections.Generic.List<string>();

	public ProfileDescriptor()
	{
	}

	public ushort GetVersion()
	{
		return this.version;
	}

	public void SetVersion(ushort version)
	{
		this.version = version;
	}

	public hra GetHeader()
	{
		return this.header;
	}

	public void SetHeader(hra header)
	{
		this.header = header;
	}

	public BackgroundType[] Entries
	{
		get { return this.entries; }
		set { this.entries = value; }
	}

	public byte GetFlags()
	{
		return this.flags;
	}

	public void SetFlags(byte flags)
	{
		this.flags = flags;
	}

	public System.Collections.Generic.IList<string> GetTags()
	{
		return this.tags;
	}

	public void SetTags(System.Collections.Generic.IList<string> tags)
	{
		// Replaces the list reference; a null passed here is what GetTags returns afterward.
		this.tags = tags;
	}
}
