partial class RecordEntry {
	/// <summary>
	/// Optional; RecordEntry.WriteTo skips Header and Body when they are null.
	/// </summary>
	private TextItem header;
	private uint ownerId;
	/// <summary>
	/// Flags and OwnerId are copied by Clone, but WriteTo never writes them.
	/// </summary>
	private uint flags;
	/// <summary>
	/// Title and Label must be non-null before WriteTo, which reads their Length.
	/// </summary>
	private string title;
	private jdx body;
	private string label;
	private System.Guid sessionGuid;
	/// <summary>
	/// Written last, after the 16 bytes of the session Guid.
	/// </summary>
	private uint revision;
	public TextItem Header {
		get => header;
		set => header = value;
	}
	public uint GetOwnerId() => ownerId;
	public void SetOwnerId(uint a) { ownerId = a; }
	public uint GetFlags() => flags;
	public void SetFlags(uint a) { flags = a; }
	public string GetTitle() => title;
	public void SetTitle(string a) { title = a; }
	public jdx Body {
		get => body;
		set => body = value;
	}
	public string GetLabel() => label;
	public void SetLabel(string a) { label = a; }
	public System.Guid GetSessionGuid() => sessionGuid;
	public void SetSessionGuid(System.Guid a) { sessionGuid = a; }
	public uint GetRevision() => revision;
	public void SetRevision(uint a) { revision = a; }
}
