namespace GemBox.Presentation;

using System;
using System.IO;
using System.Linq;

/// <summary>
/// Represents an OLE externally-embedded object.
/// </summary>
public sealed partial class OleObject : IGraphicFrameHolder
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private IStreamSerializable embeddedPart;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private GraphicFrame? frame;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string embeddedObjectName;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool showAsIcon;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string? contentType;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private OleUpdateMode updateMode = OleUpdateMode.Always;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string? progId;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string? linkRange;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string? link;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Length imageWidth;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Length imageHeight;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool isLinked;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string? storedText;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private object? storedValue;

	/// <summary>
	/// New objects start with the same default ProgId that GetProgId returns for an empty or
	/// unregistered path, so both cases look alike.
	/// </summary>
	internal OleObject()
	{
		this.ProgId = LocalizedText.GetString(-1326445619);
	}

	/// <summary>
	/// Built once per type from a resource in the assembly that holds FormatRegistry; every caller
	/// of DefaultIcon gets this same Content instance.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly Content defaultIcon = new Content(
		LocalizedText.GetString(-1326445569),
		new MemoryStream(ResourceReader.ReadBytes(typeof(FormatRegistry).Assembly, LocalizedText.GetString(-1326445585))));

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static Content DefaultIcon => defaultIcon;

	internal IStreamSerializable GetEmbeddedPart() => this.embeddedPart;

	/// <summary>
	/// Gets the graphic frame associated with this OLE object.
	/// </summary>
	public GraphicFrame? Frame => this.frame;

	private void SetFrame(GraphicFrame? value)
	{
		this.frame = value;
	}

	/// <summary>
	/// Gets or sets the name of the embedded OLE object.
	/// </summary>
	public string EmbeddedObjectName
	{
		get => this.embeddedObjectName;
		set => this.embeddedObjectName = value;
	}

	/// <summary>
	/// Gets or sets a value indicating whether the OLE object is shown as an icon.
	/// </summary>
	public bool ShowAsIcon
	{
		get => this.showAsIcon;
		set => this.showAsIcon = value;
	}

	/// <summary>
	/// Gets the MIME type of an embedded document.
	/// </summary>
	public string? ContentType => this.contentType;

	private void SetContentType(string? value)
	{
		this.contentType = value;
	}

	/// <summary>
	/// Gets or sets a value that indicates whether the linked OLE object is 
	/// automatically updated whenever the source file of the OLE object is modified.
	/// </summary>
	public OleUpdateMode UpdateMode
	{
		get => this.updateMode;
		set => this.updateMode = value;
	}

	/// <summary>
	/// Gets or sets an identifying string associated with the OLE object contained in the graphic frame.
	/// </summary>
	public string? ProgId
	{
		get => this.progId;
		set => this.progId = value;
	}

	/// <summary>
	/// Gets the path to the embedded OLE object.
	/// </summary>
	public string? Path
	{
		get
		{
			// A linked object reports its link, and throws InvalidOperationException if IsLinked
			// is true while no link is set.
			if (this.IsLinked)
				return this.Link ?? throw new InvalidOperationException(LocalizedText.GetString(-1326446024));
			// Embedded objects report the part's file path, or null when no data has been set yet.
			return this.embeddedPart?.FilePath;
		}
	}

	internal string? GetLinkRange() => this.linkRange;

	internal void SetLinkRange(string? value)
	{
		this.linkRange = value;
	}

	/// <summary>
	/// Gets the link to the linked OLE object.
	/// </summary>
	public string? Link => this.link;

	private void SetLinkValue(string? value)
	{
		this.link = value;
	}

	/// <summary>
	/// Gets the data stream for the embedded OLE object.
	/// </summary>
	public MemoryStream? Data => this.embeddedPart?.Data;

	/// <summary>
	/// Gets or sets the image width.
	/// </summary>
	public Length ImageWidth
	{
		get => this.imageWidth;
		set => this.imageWidth = value;
	}

	/// <summary>
	/// Gets or sets the image height.
	/// </summary>
	public Length ImageHeight
	{
		get => this.imageHeight;
		set => this.imageHeight = value;
	}

	/// <summary>
	/// Gets or sets the imaged which corresponds to this OLE object.
	/// </summary>
	public Picture? Picture
	{
		get => this.picture;
		set => this.picture = value;
	}

	/// <summary>
	/// Gets a value indicating whether the OLE object is a linked one.
	/// </summary>
	public bool IsLinked => this.isLinked;

	internal void SetIsLinked(bool value)
	{
		this.isLinked = value;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal string? StoredText { get => this.storedText; set => this.storedText = value; }
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal object? StoredValue { get => this.storedValue; set => this.storedValue = value; }

	/// <summary>
	/// An explicit content type always wins over the extension lookup. The extension is lowercased
	/// before matching, so "Book.XLSX" and "book.xlsx" resolve alike; a path without an extension
	/// gives "".
	/// </summary>
	private static string? GetContentType(string path, string? explicitContentType)
	{
		string? extension = System.IO.Path.GetExtension(path).ToLowerInvariant();
		// If the matched format yields no content type, a fixed default is used.
		global::System.String? result = explicitContentType ?? FormatRegistry.Formats.FirstOrDefault(
			format => format.GetExtension() == extension).GetContentType() ?? (LocalizedText.GetString(-1326145075));
		return result;
	}

	/// <summary>
	/// A null or empty path and an extension missing from ProgIdsByExtension both yield the same
	/// default ProgId.
	/// </summary>
	private static string GetProgId(string? path)
	{
		if (string.IsNullOrEmpty(path))
			return LocalizedText.GetString(-1326445619);

		string? extension = System.IO.Path.GetExtension(path).ToLowerInvariant();
		if (!FormatRegistry.ProgIdsByExtension.TryGetValue(extension, out var result))
			return LocalizedText.GetString(-1326445619);
		return result;
	}

	/// <summary>
	/// Sets the data of the linked OLE object.
	/// </summary>
	/// <param name="link">The link to the linked OLE object.</param>
	/// <param name="range">The range.</param>
	/// <param name="explicitContentType">
	/// The MIME type of the object represented by this object. If set to <c>null</c>, the content type will be inferred from the <paramref name="link"/>.
	/// </param>
	public void SetLink(string link, string? range = default, string? explicitContentType = default)
	{
		ArgumentGuard.NotNull(link, LocalizedText.GetString(-1326177633));

		this.SetIsLinked(true);

		// Absolute URIs are used as given. Anything else is resolved against the application base
		// directory, not the current working directory, so "data/book.xlsx" ends up under
		// BaseDirectory.
		var uri = System.Uri.TryCreate(link, UriKind.Absolute, out var absoluteUri) ? absoluteUri :
			new(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, link));

		// LocalPath is stored, so a "file:" URI is kept as a plain local path.
		this.SetLinkValue(uri.LocalPath);
		this.SetLinkRange(range);
		// Content type and ProgId come from the link string as passed, not from the resolved path.
		this.SetContentType(GetContentType(link, explicitContentType));

		// Dropping the embedded part makes Data return null for a linked object.
		this.embeddedPart = null;

		this.ProgId = GetProgId(link);
	}

	/// <summary>
	/// Sets the data of the embedded OLE object.
	/// </summary>
	/// <param name="path">The path to a file.</param>
	/// <param name="explicitContentType">
	/// The MIME type of the object represented by this object. If set to <c>null</c>, the content type will be inferred from the <paramref name="path"/>.
	/// </param>
	public void SetData(string path, string? explicitContentType = default)
	{
		ArgumentGuard.NotNull(path, LocalizedText.GetString(-1326011638));

		// The file stream is closed when this method returns; the path also serves as the source
		// path for type detection.
		using var stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);

		this.SetData(stream, path, explicitContentType);
	}

	/// <summary>
	/// Sets the data of the embedded OLE object.
	/// </summary>
	/// <param name="sourcePath">The path to a source file or link.</param>
	/// <param name="explicitContentType">
	/// The MIME type of the object represented by this object. If set to <c>null</c>, the content type will be inferred from the <paramref name="sourcePath"/>.
	/// </param>
	public void SetData(Stream stream, string sourcePath, string? explicitContentType = default)
	{
		ArgumentGuard.NotNull(stream, LocalizedText.GetString(-1326012272));
		ArgumentGuard.NotNull(sourcePath, LocalizedText.GetString(-1326445954));

		// Clearing the link state first keeps IsLinked, Link and the link range from an earlier
		// SetLink from surviving.
		this.SetIsLinked(false);
		this.SetLinkValue(default);
		this.SetLinkRange(default);
		this.SetContentType(GetContentType(sourcePath, explicitContentType));

		// ContentType must be set on the line above, because the factory receives its current
		// value.
		this.embeddedPart = EmbeddedPartFactory.Create(sourcePath, stream, ContentType);

		// The ProgId comes from the FilePath the factory produced, not directly from sourcePath.
		this.ProgId = GetProgId(this.embeddedPart.FilePath);
	}

	string IGraphicFrameHolder.GetName() => LocalizedText.GetString(-1326059786);
	void IGraphicFrameHolder.SetFrame(GraphicFrame target) => this.SetFrame(target);
	IGraphicFrameHolder IGraphicFrameHolder.Clone(object target, CloneContext context) => this.CloneFor((SlideObject)target, context);
}
