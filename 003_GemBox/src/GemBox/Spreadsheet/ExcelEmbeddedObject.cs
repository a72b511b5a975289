using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Represents an Excel embedded object.
    /// </summary>
    public sealed partial class ExcelEmbeddedObject : ExcelDrawing
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly MemoryStream embeddedObjectTemplate = new MemoryStream(Resources.EmbeddedObject);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static MemoryStream ResourceStream
        {
            // Every caller receives the same MemoryStream instance, so its position is shared
            // process-wide.
            get { return embeddedObjectTemplate; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IStreamSerializable dataContent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string contentType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ExcelEmbeddedObjectCollection collection;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool showAsIcon;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string progId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool isLinked;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string linkRange;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string linkPath;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool isPackagePart;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string name = null;
        /// <summary>
        /// New objects update their content Always unless UpdateMode is changed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        OleUpdateMode updateMode = OleUpdateMode.Always;

        internal ExcelEmbeddedObject() { }

        /// <summary>
        /// Gets or sets preview picture to be displayed when embedded object content cannot be rendered.
        /// </summary>
        public ExcelPicture Picture
        {
            get { return picture; }
            set { picture = value; }
        }

        internal string GetSourceName()
        {
            return name;
        }

        internal void SetSourceName(string item)
        {
            name = item;
        }

        internal ExcelEmbeddedObjectCollection GetOwnerCollection()
        {
            return collection;
        }

        private void SetOwnerCollection(ExcelEmbeddedObjectCollection item)
        {
            collection = item;
        }

        internal override IDrawingItems GetCollection()
        {
            return GetOwnerCollection();
        }

        internal override void SetCollection(IDrawingItems value)
        {
            // Only an ExcelEmbeddedObjectCollection is accepted. Any other IDrawingItems fails the
            // cast.
            SetOwnerCollection((ExcelEmbeddedObjectCollection)value);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal override string ObjectKindName
        {
            get { return genericKeyExcelEmbeddedObject; }
        }

        internal IStreamSerializable GetEmbeddedFile() => dataContent;

        /// <summary>
        /// Gets or sets value that shows whether embedded object is displayed as icon.
        /// </summary>
        public bool ShowAsIcon
        {
            get { return showAsIcon; }
            set { showAsIcon = value; }
        }

        /// <summary>
        /// Gets embedded object content type.
        /// </summary>
        public string ContentType
        {
            get { return contentType; }
        }

        private void SetContentType(string item)
        {
            contentType = item;
        }

        /// <summary>
        /// Gets or sets stock drawing content update mode.
        /// </summary>
        public OleUpdateMode UpdateMode
        {
            get { return updateMode; }
            set { updateMode = value; }
        }

        /// <summary>
        /// Gets or sets embedded object program associated with the stock drawing object.
        /// </summary>
        public string ProgId
        {
            get { return progId; }
            set { progId = value; }
        }

        /// <summary>
        /// Gets value that shows whether embedded object content is linked to external file.
        /// </summary>
        public bool IsLinked
        {
            get { return isLinked; }
        }

        private void SetIsLinked(bool item)
        {
            isLinked = item;
        }

        /// <summary>
        /// Gets path to file stored only when embedded object is created from a file.
        /// </summary>
        public string Path
        {
            get
            {
                // A linked object reports its link. An embedded one reports the loaded file name,
                // or null when nothing has been embedded yet.
                if (IsLinked)
                    return Link ?? throw new InvalidOperationException(Strings.EmbeddedObjectNotLinkedException);
                return dataContent?.Filename;
            }
        }

        internal string GetRange()
        {
            return linkRange;
        }

        internal void SetRange(string item)
        {
            linkRange = item;
        }

        /// <summary>
        /// Gets fully qualified path of the object from the file containing this workbook.
        /// </summary>
        public string Link
        {
            get { return linkPath; }
        }

        private void SetLink(string item)
        {
            linkPath = item;
        }

        /// <summary>
        /// Gets raw embedded object content stream, or <c>null</c> when embedded object content is linked to external file.
        /// </summary>
        public MemoryStream Data
        {
            get { return dataContent?.Stream; }
        }

        internal bool IsPositioned()
        {
            return isPackagePart;
        }

        internal void SetPositioned(bool item)
        {
            isPackagePart = item;
        }

        internal override ExcelDrawing CreateCopy()
        {
            // The content source and the preview picture are shared with the original, not
            // duplicated. The owner collection and the positioned flag are not copied, so the
            // clone has no owner until SetCollection is called.
            var clone = new ExcelEmbeddedObject
            {
                dataContent = dataContent,

                ShowAsIcon = ShowAsIcon,
                UpdateMode = UpdateMode,
                Picture = Picture,
                ProgId = ProgId,
            };

            clone.SetContentType(ContentType);
            clone.SetIsLinked(IsLinked);
            clone.SetLink(Link);
            clone.SetRange(GetRange());
            clone.SetPosition(Position);
            clone.SetSourceName(GetSourceName());
            return clone;
        }

        internal override IDrawingItems GetCollectionFor(DrawingOwner owner)
        {
            return GetOwnerCollection();
        }

        static string GetContentType(string path, string item)
        {
            var extension = System.IO.Path.GetExtension(path).ToLowerInvariant();

            // An explicit content type always wins. Otherwise the lower-cased extension is looked
            // up, so "Report.DOCX" matches ".docx". An unknown or missing extension falls back to
            // DefaultContentType.
            return item ?? ContentTypes.contentTypesInfo.FirstOrDefault(x => x.GetExtension() == extension).GetContentType() ?? DefaultContentType;
        }

        static string GetProgId(string path)
        {
            // Callers always pass a non-null path, but an empty or extensionless one still gets
            // the default ProgId.
            if (string.IsNullOrEmpty(path))
                return DefaultProgId;

            var extension = System.IO.Path.GetExtension(path).ToLowerInvariant();

            return ContentTypes.progIdsInfo.TryGetValue(extension, out var progId) ? progId : DefaultProgId;
        }

        /// <summary>
        /// Links embedded object content to an external file.
        /// </summary>
        /// <param name="link">Fully qualified path to file containing embedded object content. When working with network shares use UNC paths.</param>
        /// <param name="range">Option positional values separated by commas or a defined range name.</param>
        /// <param name="explicitContentType">Optional explicit content type.</param>
        public void SetLink(string link, string range = null, string explicitContentType = null)
        {
            ArgumentGuard.ThrowIfNull(link, nameof(link));

            SetIsLinked(true);
            // A relative link resolves against the application base directory, not the current
            // directory. LocalPath stores it in file-system form rather than URI form.
            if (!Uri.TryCreate(link, UriKind.Absolute, out var linkUri))
                linkUri = new Uri(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, link));
            SetLink(linkUri.LocalPath);
            SetRange(range);
            // Content type and ProgId come from the link as passed in. Resolving it does not
            // change its extension.
            SetContentType(GetContentType(link, explicitContentType));
            // Dropping embedded content makes Data return null and makes Path report Link for
            // linked objects.
            dataContent = null;
            // This overwrites any ProgId set earlier, so a custom ProgId must be assigned after
            // SetLink or SetData.
            ProgId = GetProgId(link);
        }

        /// <summary>
        /// Embeds data by copying them from file content.
        /// </summary>
        /// <param name="path">Path to a file that will be used as a content of embedded object.</param>
        /// <param name="explicitContentType">Optional explicit content type.</param>
        public void SetData(string path, string explicitContentType = null)
        {
            ArgumentGuard.ThrowIfNull(path, nameof(path));

            // The file stream is disposed as soon as SetData returns, so the data must be read
            // during the call.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                SetData(stream, path, explicitContentType);
        }

        /// <summary>
        /// Embeds data by copying them from a stream.
        /// </summary>
        /// <param name="stream">A stream containing embedded object data.</param>
        /// <param name="sourcePath">Hypothetical path of the original file. Its extension is used to determine content type details, and its filename may be used for display purposes.</param>
        /// <param name="explicitContentType">Optional explicit content type.</param>
        public void SetData(Stream stream, string sourcePath, string explicitContentType = null)
        {
            ArgumentGuard.ThrowIfNull(stream, nameof(stream));
            ArgumentGuard.ThrowIfNull(sourcePath, nameof(sourcePath));

            // Link state is cleared first so that Path falls back to the embedded file name.
            SetIsLinked(false);
            SetLink(null);
            SetRange(null);
            SetContentType(GetContentType(sourcePath, explicitContentType));
            // ContentType must already be set here because the loader receives it.
            dataContent = DocumentLoader2.CreateFromStream(sourcePath, stream, ContentType);
            // The ProgId follows the loaded content's file name. A null or empty name yields
            // DefaultProgId.
            ProgId = GetProgId(dataContent.Filename);
        }

        /// <summary>
        /// Sets embedded object preview picture from a local file.
        /// </summary>
        /// <param name="path">Path to a file representing a preview picture.</param>
        /// <exception cref="ArgumentException">Picture format is not supported.</exception>
        /// <exception cref="ArgumentNullException">path is null.</exception>
        /// <exception cref="FileNotFoundException">File doesn't exist.</exception>
        public void SetPicture(string path)
        {
            // The preview is referenced through the file path, and its format is taken from that
            // path.
            var pictureFormat = ExcelPicture.DetermineFormat(path, true);
            Picture = new ExcelPicture(new LinkedFileSource(path), pictureFormat);
        }

        /// <summary>
        /// Sets embedded object preview picture from a stream.
        /// </summary>
        /// <param name="stream">A stream containing preview picture data.</param>
        /// <param name="pictureFormat">Picture format.</param>
        /// <exception cref="ArgumentNullException">stream is null.</exception>
        public void SetPicture(MemoryStream stream, ExcelPictureFormat pictureFormat)
        {
            Picture = new ExcelPicture(new EmbeddedObjectDataSource(stream), pictureFormat);
        }

        /// <summary>
        /// Returns a string that represents the current embedded object.
        /// </summary>
        /// <returns>String that represents the current embedded object.</returns>
        public override string ToString()
        {
            // Size is shown in whole KiB using integer division. For example, 1500 bytes shows as
            // 1, and a linked object with no Data shows 0.
            return string.Format(CultureInfo.InvariantCulture, Strings.ExcelEmbeddedObjectToString, (Data?.Length ?? 0) / 1024, ContentType, Position);
        }
    }
}
