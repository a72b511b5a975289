using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GemBox.Document.Drawing;

namespace GemBox.Document
{
	/// <summary>
	/// Represents an element that contains an OLE object.
	/// </summary>
	public partial class OleObject : Inline
	{
		/// <summary>
		/// One shared stream holds the placeholder image for all instances. It is loaded once from
		/// an embedded resource when the type is first used.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly MemoryStream defaultImageStream = new MemoryStream(ResourceReader.ReadResource(typeof(OleTypeRegistry).Assembly, ResourceStrings.GetString(-1864960085)));

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static MemoryStream DefaultImageStream => defaultImageStream;

		internal OleObject(DocumentModel document) : base(document)
		{
			// New objects default to always updating and to the default ProgId until content or a
			// link is set.
			UpdateMode = OleUpdateMode.Always;
			this.ProgId = ResourceStrings.GetString(-1864960071);
		}

		private OleObject(DocumentModel document, Layout layout) : this(document)
		{
			// Every public constructor starts from the built-in EMF placeholder as the preview
			// picture, and the caller's layout is applied to it.
			var picture = new Picture(document, PictureLoader.CreateContent(DefaultImageStream, PictureFormat.Emf))
			{
				Layout = layout
			};
			// An empty set of adjust values is set before the shape type, so the custom shape
			// carries no leftover geometry values.
			picture.SetAdjustValues(new Dictionary<string, double>());
			// This flag is set again in SetDrawingElement. Setting it here as well keeps it in
			// place before the picture is attached.
			picture.SetIsOleObjectPicture(true);

			picture.SetShapeType(ShapeType.Custom);

			this.Picture = picture;
		}

		private OleObject(DocumentModel document, OleObject content) : this(document)
		{
			// The stored content is cloned, so the copy and the source hold separate stored
			// objects. The preview path, original image size and drawing element are not copied
			// here.
			this.storedFile = content.GetStoredFile()?.Clone();
			// The private setters copy fields directly and skip SetLink, so the link is not
			// resolved again and the ProgId is not derived again from an extension.
			SetContentType(content.ContentType);
			SetIsLinked(content.IsLinked);
			SetLink(content.Link);
			// This overwrites the default ProgId assigned by the chained constructor.
			this.ProgId = content.ProgId;
			SetIconPath(content.GetIconPath());
			this.ShowAsIcon = content.ShowAsIcon;
			this.UpdateMode = content.UpdateMode;
		}

		/// <summary>
		/// Constructs an instance of <see cref="OleObject" /> class.
		/// </summary>
		/// <param name="document">Document model to which this element belongs.</param>
		/// <param name="stream">The stream with content to be stored in this instance.</param>
		/// <param name="originalPathOrFileName">The original path or file name that will be used to
		/// get the extension which is used as a <see cref="ContentType"/> value and
		/// <see cref="Path"/> value if original path is provided.</param>
		/// <param name="layout">The layout that will be used for storing the layout of placeholder image.</param>
		/// <param name="explicitContentType">The explicit content type or <see langword="null"/> to use auto-detected
		/// content type. This reduces possibility of invalid content type because auto-detection uses just file extension
		/// from the <paramref name="originalPathOrFileName"/>.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="document"/> is <see langword="null" />.-or-
		/// <paramref name="stream"/> is <see langword="null" />.-or-
		/// <paramref name="originalPathOrFileName"/> is <see langword="null" />.</exception>
		/// <remarks>A new instance of <see cref="OleObject" /> stores <see cref="IsLinked">IsLinked</see>
		/// property to <see langword="false"/>.</remarks>
		public OleObject(DocumentModel document, Stream stream, string originalPathOrFileName, Layout layout, string explicitContentType = null) : this(document, layout)
		{
			SetData(stream, originalPathOrFileName, explicitContentType);
		}

		/// <summary>
		/// Constructs an instance of <see cref="OleObject" /> class.
		/// </summary>
		/// <param name="document">Document model to which this element belongs.</param>
		/// <param name="path">The path to the file with OLE object.</param>
		/// <param name="linked"><see langword="true"/> to store a link to the file with OLE object; otherwise
		/// <see langword="false"/> to store file content.</param>
		/// <param name="layout">The layout that will be used for storing the layout of placeholder image.</param>
		/// <param name="explicitContentType">The explicit content type or <see langword="null"/> to use auto-detected
		/// content type. This reduces possibility of invalid content type because auto-detection uses just file extension
		/// from the <paramref name="path"/>.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="document"/> is <see langword="null" />.-or-
		/// <paramref name="path"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentException">
		/// An invalid character is present in the <paramref name="path"/>.</exception>
		/// <exception cref="FileNotFoundException">
		/// <paramref name="path"/> is invalid and hence cannot be found when <paramref name="linked"/> is <see langword="false"/>.</exception>
		/// <exception cref="IOException">
		/// An I/O error occurs when <paramref name="linked"/> is <see langword="false"/>.</exception>
		/// <exception cref="NotSupportedException">
		/// <paramref name="path"/> refers to a non-file device when <paramref name="linked"/> is <see langword="false"/>.-or-
		/// <paramref name="path"/> refers to a non-seekable file when <paramref name="linked"/> is <see langword="false"/>.</exception>
		/// <exception cref="System.Security.SecurityException">
		/// The caller does not have the required permission when <paramref name="linked"/> is <see langword="false"/>.</exception>
		public OleObject(DocumentModel document, string path, bool linked, Layout layout, string explicitContentType = null) : this(document, layout)
		{
			// A linked object never opens the file, so a missing file does not throw here, unlike
			// the embedded branch.
			if (linked)
				SetLink(path, explicitContentType: explicitContentType);
			else
				SetData(path, explicitContentType);
		}

		internal IStreamCopyable GetStoredFile() => storedFile;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IStreamCopyable storedFile;

		internal string GetIconPath() => this.iconPath;

		internal void SetIconPath(string iconPath) => this.iconPath = iconPath;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string iconPath;

		internal string GetPreviewPath() => this.previewPath;

		internal void SetPreviewPath(string previewPath) => this.previewPath = previewPath;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string previewPath;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string contentType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isLinked;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool showAsIcon;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? originalImageWidth;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? originalImageHeight;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private OleUpdateMode updateMode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string progId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string link;

		internal DrawingElement GetDrawingElement() => this.drawingElement;

		internal void SetDrawingElement(DrawingElement drawingElement)
		{
			this.drawingElement = drawingElement;

			// Any picture assigned as the drawing element is marked as an OLE preview. Other
			// drawing element types are stored without this flag, and then Picture returns null.
			if (drawingElement is Picture picture)
				picture.SetIsOleObjectPicture(true);
		}

		/// <summary>
		/// Gets the content type of the OLE object.
		/// </summary>
		public string ContentType => this.contentType;

		private void SetContentType(string contentType) => this.contentType = contentType;

		/// <inheritdoc />
		public override ElementType ElementType => ElementType.OleObject;

		/// <summary>
		/// Gets or sets the <see cref="Picture">Picture</see> representation of this OLE object.
		/// </summary>
		/// <value>The representation of this OLE object as a <see cref="Picture" />, or <see langword="null"/>
		/// if the representation is not a picture.</value>
		public Picture Picture
		{
			get => this.drawingElement as Picture;
			set => SetDrawingElement(value);
		}

		/// <summary>
		/// Gets a value indicating whether the OLE object is linked to a file instead of storing its content.
		/// </summary>
		public bool IsLinked => this.isLinked;

		internal void SetIsLinked(bool isLinked) => this.isLinked = isLinked;

		/// <summary>
		/// Gets or sets a value indicating whether the OLE object is displayed as an icon.
		/// </summary>
		public bool ShowAsIcon
		{
			get => this.showAsIcon;
			set => this.showAsIcon = value;
		}

		/// <summary>
		/// Gets or sets the original width of the image.
		/// </summary>
		public int? OriginalImageWidth
		{
			get => this.originalImageWidth;
			set => this.originalImageWidth = value;
		}

		/// <summary>
		/// Gets or sets the original height of the image.
		/// </summary>
		public int? OriginalImageHeight
		{
			get => this.originalImageHeight;
			set => this.originalImageHeight = value;
		}

		/// <summary>
		/// Gets or sets the update mode of the OLE object.
		/// </summary>
		public OleUpdateMode UpdateMode
		{
			get => this.updateMode;
			set => this.updateMode = value;
		}

		/// <summary>
		/// Gets the programmatic identifier of the OLE object.
		/// </summary>
		public string ProgId
		{
			get => this.progId;
			internal set => this.progId = value;
		}

		/// <summary>
		/// Gets the path of the linked file or of the stored file.
		/// </summary>
		public string Path
		{
			get
			{
				if (IsLinked)
					return Link ?? throw new InvalidOperationException(ResourceStrings.GetString(-1864960006));
				else
					return storedFile?.Path;
			}
		}

		/// <summary>
		/// Gets the link to the file with OLE object.
		/// </summary>
		public string Link => this.link;

		private void SetLink(string link) => this.link = link;

		/// <summary>
		/// Gets the stored content of the OLE object.
		/// </summary>
		public MemoryStream Data => storedFile?.Data;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override string DebuggerDisplay => $"{base.DebuggerDisplay}{ResourceStrings.GetString(-1865220374)}{OriginalImageWidth}{ResourceStrings.GetString(-1865225479)}{OriginalImageHeight}{ResourceStrings.GetString(-1865220374)}{Link ?? ResourceStrings.GetString(-1865241312)}";

		#region Element tree implementation

		internal override void AcceptVisitor(ElementVisitor visitor) => visitor.Visit(this);

		/// <summary>
		/// The clone goes through the copy constructor, so the picture is not carried over there.
		/// </summary>
		internal override Element Clone(DocumentModel document) => new OleObject(document, this);

		#endregion
		#region OLE object content

		private static string GetExplicitOrDefaultContentType(string path, string explicitContentType)
		{
			// Extensions are lowercased, so ".XLSX" and ".xlsx" resolve to the same entry.
			var extension = System.IO.Path.GetExtension(path).ToLowerInvariant();
			// An explicit content type always wins, even when it is empty. Otherwise the first
			// registry entry with a matching lowercase extension is used, and a fixed fallback
			// applies when nothing matches.
			return explicitContentType ?? OleTypeRegistry.Entries.FirstOrDefault(e => e.GetExtension() == extension).GetContentType() ?? ResourceStrings.GetString(-1865388171);
		}

		private static string GetDefaultProgId(string path)
		{
			// A null or empty path gets the same default ProgId as an unknown extension.
			if (string.IsNullOrEmpty(path))
				return ResourceStrings.GetString(-1864960071);

			var extension = System.IO.Path.GetExtension(path).ToLowerInvariant();
			return OleTypeRegistry.DefaultProgIds.TryGetValue(extension, out var progId) ? progId : ResourceStrings.GetString(-1864960071);
		}

		/// <summary>
		/// Sets a link to the file with OLE object.
		/// </summary>
		/// <param name="link">The path or URI of the linked file.</param>
		/// <param name="range">The range within the linked file.</param>
		/// <param name="explicitContentType">The explicit content type or <see langword="null"/> to use auto-detected content type.</param>
		public void SetLink(string link, string range = null, string explicitContentType = null)
		{
			// A null link throws here before any field changes, so a failed call leaves the
			// previous embedded or linked state intact.
			ArgumentValidator.ThrowIfNull(link, ResourceStrings.GetString(-1865410160));

			this.isLinked = true;
			// A string that is not an absolute URI is treated as relative to the application base
			// directory, not the current working directory. For example, "files/a.xlsx" becomes a
			// path under that directory. Only the local path of the URI is kept.
			var uri = Uri.TryCreate(link, UriKind.Absolute, out var tmp) ? tmp : new Uri(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, link));
			this.link = uri.LocalPath;
			// The content type and ProgId come from the link string as passed, not from the
			// resolved local path, so both depend only on its extension.
			this.contentType = GetExplicitOrDefaultContentType(link, explicitContentType);
			// Linking drops any stored content, so Data becomes null and Path reports the link
			// instead.
			this.storedFile = null;
			this.ProgId = GetDefaultProgId(link);
		}

		/// <summary>
		/// Stores the content of the file with OLE object.
		/// </summary>
		/// <param name="path">The path to the file with OLE object.</param>
		/// <param name="explicitContentType">The explicit content type or <see langword="null"/> to use auto-detected content type.</param>
		public void SetData(string path, string explicitContentType = null)
		{
			ArgumentValidator.ThrowIfNull(path, ResourceStrings.GetString(-1865257199));

			// The file is opened read-only and closed once its content has been stored.
			using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
				SetData(stream, path, explicitContentType);
		}

		/// <summary>
		/// Stores the content of the stream with OLE object.
		/// </summary>
		/// <param name="stream">The stream with content to be stored.</param>
		/// <param name="sourcePath">The original path or file name of the content.</param>
		/// <param name="explicitContentType">The explicit content type or <see langword="null"/> to use auto-detected content type.</param>
		public void SetData(Stream stream, string sourcePath, string explicitContentType = null)
		{
			ArgumentValidator.ThrowIfNull(stream, ResourceStrings.GetString(-1865257817));
			ArgumentValidator.ThrowIfNull(sourcePath, ResourceStrings.GetString(-1864960464));

			// Clearing the link here and the stored file in SetLink keeps the two modes exclusive:
			// at most one of link and stored content is set after either call.
			this.isLinked = false;
			this.link = null;
			this.contentType = GetExplicitOrDefaultContentType(sourcePath, explicitContentType);
			// The content type is assigned before this call because the factory receives it
			// through ContentType.
			this.storedFile = EmbeddedFileFactory.Create(sourcePath, stream, ContentType);
			// The ProgId is taken from the stored file's path rather than from sourcePath, so it
			// follows whatever path the factory records.
			this.ProgId = GetDefaultProgId(this.storedFile.Path);
		}

		#endregion
	}
}
