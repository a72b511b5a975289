/// <summary>
/// Holds a cmap platform, a glyph id, an encoding and a fallback name. GetDisplayName returns the
/// value of the resolved name record when one is set and its Value is not null, and returns the
/// fallback name otherwise.
/// </summary>
internal sealed class FontNameResolver3 {
	private readonly string defaultName;
	private readonly CmapPlatform platform;
	private readonly ushort glyphId;
	private readonly bfh encoding;
	private NameRecord resolvedName;

	public FontNameResolver3(CmapPlatform platform, ushort glyphId, bfh encoding, string defaultName) {
		this.platform = platform;
		this.glyphId = glyphId;
		this.encoding = encoding;
		this.defaultName = defaultName;
	}

	public CmapPlatform GetOwner() {
		return platform;
	}

	public ushort GetGlyphId() {
		return glyphId;
	}

	public bfh GetEncoding() {
		return encoding;
	}

	internal NameRecord ResolvedName {
		get { return resolvedName; }
		private set { resolvedName = value; }
	}

	public string GetDisplayName() {
		return ResolvedName?.Value() ?? defaultName;
	}
}
