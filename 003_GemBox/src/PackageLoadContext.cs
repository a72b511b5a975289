/*
 * Holds the state shared while one spreadsheet package is loaded. This includes byte caches for
 * package entries, lazily built picture, image-file and content lookups keyed by entry name, the
 * worksheet list, pivot caches, sheet indexes and a running cell count. Entry data comes from the
 * source's node tree, either streamed directly or served from an in-memory byte cache, depending
 * on the keep-in-memory flag. Pictures and image files are created on first lookup and then
 * flagged as linked or dirty by the Mark methods. ValidPictures and ImageFiles yield only the
 * flagged ones. The drawing, sheet and content-type helpers are built with a reference back to
 * this instance, so they share these caches.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;
using GemBox.Spreadsheet.PivotTables;

        /// <summary>
        /// Built once per load with a non-null source; the streaming mode, the keep-in-memory flag
        /// and the cell limit stay fixed after construction.
        /// </summary>
        internal class PackageLoadContext
        {
            private readonly ReportSourceBase source;
            /// <summary>
            /// Keys compare case-insensitively, so entry names differing only in case share one
            /// PictureItem.
            /// </summary>
            private readonly Dictionary<string, PictureItem> pictures = new Dictionary<string, PictureItem>(StringComparer.OrdinalIgnoreCase);
            private readonly Dictionary<string, Content> contents = new Dictionary<string, Content>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Values can be null: GetImageFile stores null when an entry has no metadata, so later
            /// lookups return null without reopening the entry.
            /// </summary>
            private readonly Dictionary<string, WorkbookStreamSource> imageFiles = new Dictionary<string, WorkbookStreamSource>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Zero or a negative value disables the limit checked in IncrementCellCount.
            /// </summary>
            private readonly int cellLimit;
            private int cellCount;
            private List<int>? sheetIndexes;
            /// <summary>
            /// Unlike the other caches, this one uses the default case-sensitive string comparer.
            /// </summary>
            private readonly Dictionary<string, byte[]> imageBytes = new Dictionary<string, byte[]>();
            /// <summary>
            /// Holds each entry's full contents once read, for the lifetime of this context.
            /// </summary>
            private readonly Dictionary<string, byte[]> entryBytes = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Filled by GetImageBytes with the name of every part whose bytes it has read.
            /// </summary>
            private readonly HashSet<string> processedPictures;
            private List<CellText> worksheets;
            private int currentIndex;
            private Random? random;
            private bool keepStreamsInMemory;
            private readonly LoadStreamingMode streamingMode;
            private FilterSettings? currentPart;
            private dje_z27C2D43S7UJKTM2763W4EGGVPCPBD7GX57593NEHAS6D545PCQYPW_ejd? parentContext;
            private Dictionary<int, PivotCache> pivotCaches;
            private readonly IList<string> rootPaths;
            private ReferenceParser contentTypeMap;
            private readonly RichValueResolver drawingContext;
            private readonly RichValueCollector sheetContext;

            public PackageLoadContext(ReportSourceBase source, bool keepStreamsInMemory, LoadStreamingMode streamingMode, int cellLimit)
            {
                // A null source fails immediately, so every later call can dereference source
                // without checking.
                this.source = source ?? throw new ArgumentNullException(StringTable.GetLabel(-535065359));
                this.cellLimit = cellLimit;
                SetKeepStreamsInMemory(keepStreamsInMemory);
                this.streamingMode = streamingMode;
                processedPictures = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                SetWorksheets(new List<CellText>());
                SetPivotCaches(new Dictionary<int, PivotCache>());
                // The root path list starts with exactly one entry and can be extended through the
                // returned reference.
                rootPaths = new List<string>() { StringTable.GetLabel(-535507505) };
                // The content-type map is wired to this context before the two helpers below are
                // created.
                SetContentTypeMap(new IndexedValueResolver(this));
                drawingContext = new RichValueResolver(this);
                sheetContext = new RichValueCollector(this);
            }

            /// <summary>
            /// Computed once at type initialization by aggregating five labels from the string
            /// table.
            /// </summary>
            public static readonly string AggregatedLabels = Utilities.Aggregate(new string[] { StringTable.GetLabel(-535600638), StringTable.GetLabel(-535603741), StringTable.GetLabel(-535600430), StringTable.GetLabel(-535600510), StringTable.GetLabel(-535600390) });

            public HashSet<string> GetProcessedPictures()
            {
                return processedPictures;
            }

            public List<CellText> GetWorksheets()
            {
                return worksheets;
            }

            private void SetWorksheets(List<CellText> value)
            {
                worksheets = value;
            }

            public int GetCurrentIndex()
            {
                return currentIndex;
            }

            public void SetCurrentIndex(int value)
            {
                currentIndex = value;
            }

            public Random? GetRandom()
            {
                return random;
            }

            public void SetRandom(Random? random)
            {
                this.random = random;
            }

            public bool GetKeepStreamsInMemory()
            {
                return keepStreamsInMemory;
            }

            private void SetKeepStreamsInMemory(bool value)
            {
                keepStreamsInMemory = value;
            }

            public LoadStreamingMode GetStreamingMode()
            {
                return streamingMode;
            }

            public FilterSettings? GetCurrentPart()
            {
                return currentPart;
            }

            public void SetCurrentPart(FilterSettings part)
            {
                currentPart = part;
            }

            public dje_z27C2D43S7UJKTM2763W4EGGVPCPBD7GX57593NEHAS6D545PCQYPW_ejd? GetParentContext()
            {
                return parentContext;
            }

            public void SetParentContext(dje_z27C2D43S7UJKTM2763W4EGGVPCPBD7GX57593NEHAS6D545PCQYPW_ejd context)
            {
                parentContext = context;
            }

            public Dictionary<int, PivotCache> GetPivotCaches()
            {
                return pivotCaches;
            }

            private void SetPivotCaches(Dictionary<int, PivotCache> value)
            {
                pivotCaches = value;
            }

            public IList<string> GetRootPaths()
            {
                return rootPaths;
            }

            internal ReferenceParser? GetContentTypeMap()
            {
                return contentTypeMap;
            }

            private protected void SetContentTypeMap(ReferenceParser value)
            {
                contentTypeMap = value;
            }

            public RichValueResolver GetDrawingContext()
            {
                return drawingContext;
            }

            public RichValueCollector GetSheetContext()
            {
                return sheetContext;
            }

            public IDictionary<ExcelWorksheet, ISet<string>> GetWorksheetPictureNames()
            {
                return worksheetPictureNames;
            }
            /// <summary>
            /// Starts empty; callers fill it through the reference returned by
            /// GetWorksheetPictureNames.
            /// </summary>
            private readonly IDictionary<ExcelWorksheet, ISet<string>> worksheetPictureNames = new Dictionary<ExcelWorksheet, ISet<string>>();

            /// <summary>
            /// Yields lazily only non-null pictures that MarkPictureAsUsed has flagged as linked.
            /// Adding pictures while enumerating would invalidate the dictionary enumerator.
            /// </summary>
            public IEnumerable<KeyValuePair<string, PictureItem>> ValidPictures
            {
                get
                {
                    return FilterPictures(a => a != null && a.GetIsLinked());
                }
            }

            /// <summary>
            /// Unlike ValidPictures, this returns a snapshot of every non-null picture, linked or
            /// not.
            /// </summary>
            public IDictionary<string, PictureItem> GetPictureDictionary()
            {
                return FilterPictures(a => a != null).ToDictionary(a => a.Key, a => a.Value);
            }

            /// <summary>
            /// Skips the null placeholders and any file not flagged dirty by MarkImageFileAsUsed.
            /// </summary>
            public IEnumerable<KeyValuePair<string, WorkbookStreamSource>> ImageFiles
            {
                get
                {
                    return FilterImageFiles(a => a != null && a.IsDirty());
                }
            }

            public IDictionary<string, WorkbookStreamSource> GetImageFileDictionary()
            {
                return FilterImageFiles(a => a != null).ToDictionary(a => a.Key, a => a.Value);
            }

            /// <summary>
            /// Null until AddSheetIndex accepts its first index; otherwise a read-only view over
            /// the live list.
            /// </summary>
            public ReadOnlyCollection<int>? GetSheetIndexes()
            {
                return sheetIndexes?.AsReadOnly();
            }

            /// <summary>
            /// The first call for a name reads the whole entry and caches it, and later calls
            /// return the same array instance. Any change a caller makes to the array is seen by
            /// every later caller.
            /// </summary>
            public byte[] ReadEntryBytes(string str)
            {
                if (!entryBytes.TryGetValue(str, out var bytes))
                {
                    using (var stream = source.GetNodeTree().aofs(str).aioj())
                        entryBytes.Add(str, bytes = StreamExtensions5.ToByteArray(stream));
                }
                return bytes;
            }

            /// <summary>
            /// A direct request, or keep-in-memory being off, gives a fresh node-tree stream.
            /// Otherwise the entry is read once through ReadEntryBytes and wrapped in a
            /// non-writable MemoryStream, so two opens of the same name share one cached array.
            /// </summary>
            public Stream OpenEntryStream(string str, bool direct)
            {
                if (direct || !GetKeepStreamsInMemory())
                    return source.GetNodeTree().aofs(str).aioj();
                return new MemoryStream(ReadEntryBytes(str), false);
            }

            public void RemoveEntry(string str)
            {
                // Only the node tree is touched; bytes already cached by ReadEntryBytes for this
                // name remain.
                source.GetNodeTree().Remove(str);
            }

            public bool EntryExists(string str)
            {
                // Existence is judged by the node-tree lookup succeeding; the found writer is
                // discarded.
                return source.GetNodeTree().tnf(str, out ContentWriter _);
            }

            public DrawingTarget GetPackagePart(string str)
            {
                // One specific name maps to the source's own part; any other name goes through the
                // node tree and gives null when that lookup returns null.
                if (str == StringTable.GetLabel(-535622774))
                    return source.bdzd();
                return source.GetNodeTree().aofs(str)?.bdzd();
            }

            /// <summary>
            /// Both filters are lazy iterators, so the predicate runs only as the result is
            /// enumerated.
            /// </summary>
            private IEnumerable<KeyValuePair<string, PictureItem>> FilterPictures(Func<PictureItem, bool> func)
            {
                foreach (var kvp in pictures)
                {
                    if (func(kvp.Value))
                        yield return kvp;
                }
            }

            private IEnumerable<KeyValuePair<string, WorkbookStreamSource>> FilterImageFiles(Func<WorkbookStreamSource, bool> func)
            {
                foreach (var kvp in imageFiles)
                {
                    if (func(kvp.Value))
                        yield return kvp;
                }
            }

            public Content? GetDrawingContent(ArchiveEntry imagesData)
            {
                // When bsye() is true, the content is keyed by bsyc(): one particular name yields
                // null, and any other name gets a Content built once and reused. Otherwise the
                // content comes from the entry's picture.
                if (imagesData.bsye())
                {
                    if (string.Equals(imagesData.bsyc(), StringTable.GetLabel(-535694864), StringComparison.OrdinalIgnoreCase))
                        return null;
                    if (!contents.TryGetValue(imagesData.bsyc(), out var contentImage))
                        contents.Add(imagesData.bsyc(), contentImage = new Content(null, imagesData.bsyc()));
                    return contentImage;
                }
                return GetPicture(imagesData)?.GetContent();
            }

            private PictureItem? GetPicture(ArchiveEntry imagesData)
            {
                // A null entry, or one whose bsyi() is null, yields null and caches nothing.
                if (imagesData == null)
                    return null;
                if (imagesData.bsyi() == null)
                    return null;
                if (!pictures.TryGetValue(imagesData.bsyi().TypeName(), out var picture))
                {
                    var data = imagesData.bsyi().__na5523173bba73dabab7a7893();
                    // The MemoryStream wraps the data array without copying it, is read-only, and
                    // has a publicly visible buffer. Its format is taken from the part name and
                    // metadata.
                    picture = new PictureItem(
                        new MemoryStream(data, 0, data.Length, false, true),
                        GetPictureFormat(imagesData.bsyi().TypeName(), imagesData.bsyi().aiof()),
                        imagesData.bsyi().TypeName(), null);
                    pictures.Add(imagesData.bsyi().TypeName(), picture);
                }
                return picture;
            }

            private WorkbookStreamSource? GetImageFile(string picturefileName, ArchiveEntry imagesData)
            {
                if (imagesData.bsyi() == null)
                    return null;
                if (!imageFiles.TryGetValue(imagesData.bsyi().TypeName(), out var imageFile))
                {
                    var fileMetadata = imagesData.bsyi().aiof();
                    if (fileMetadata != null)
                    {
                        // Opens the entry directly, bypassing the byte cache, and hands that
                        // stream to StreamCopier.abqo.
                        imageFile = new WorkbookStreamSource(
                            StreamCopier.abqo(OpenEntryStream(imagesData.bsyi().TypeName(), true)),
                            imagesData.bsyi().TypeName(),
                            fileMetadata);
                    }
                    // Added even when still null, so a part without metadata is looked up only
                    // once.
                    imageFiles.Add(imagesData.bsyi().TypeName(), imageFile);
                }
                return imageFile;
            }

            private static ExcelPictureFormat GetPictureFormat(string fileNameAndPath, string fileMetadata)
            {
                // If the metadata starts with one of two table prefixes, the text after index 8
                // (first prefix) or index 6 (second prefix) is appended to a third label and
                // resolved. Any other metadata, or null, resolves nothing.
                var excelPictureFormat = ExcelPicture.crsk(
                    fileMetadata?.StartsWith(StringTable.GetLabel(-535065364), StringComparison.OrdinalIgnoreCase) == true ?
                        StringTable.GetLabel(-535607933) + fileMetadata.Substring(8) :
                        fileMetadata?.StartsWith(StringTable.GetLabel(-535792173), StringComparison.OrdinalIgnoreCase) == true ?
                            StringTable.GetLabel(-535607933) + fileMetadata.Substring(6) :
                            null);
                if (excelPictureFormat != null)
                    return excelPictureFormat.Value;
                // Falls back to the file extension when the metadata gives no format.
                return GetPictureFormat(fileNameAndPath);
            }

            internal static ExcelPictureFormat GetPictureFormat(string fileNameAndPath)
            {
                // Path.GetExtension keeps the dot, so "img.jpeg" passes ".jpeg"; a name with no
                // extension passes an empty string. Anything unresolved becomes Png.
                var excelPictureFormat = ExcelPicture.crsk(Path.GetExtension(fileNameAndPath));
                if (excelPictureFormat != null)
                    return excelPictureFormat.Value;
                return ExcelPictureFormat.Png;
            }

            public MemoryStream? GetPictureStream(ArchiveEntry imagesData, out ExcelPictureFormat pictureFormat)
            {
                var image = GetPicture(imagesData);
                if (image == null)
                {
                    // With no picture, the format is reported as Jpeg alongside a null stream, so
                    // callers must test the stream before trusting the format.
                    pictureFormat = ExcelPictureFormat.Jpeg;
                    return null;
                }
                pictureFormat = image.GetPictureFormat();
                return image.GetImageStream();
            }

            public void MarkPictureAsUsed(ArchiveEntry imagesData)
            {
                // Creates the picture if it is not cached yet, then flags it so that ValidPictures
                // yields it.
                GetPicture(imagesData)?.SetIsLinked(true);
            }

            public void MarkImageFileAsUsed(string picturefileName, ArchiveEntry imagesData)
            {
                // Flags the image file so that ImageFiles yields it; a null placeholder is left
                // unchanged.
                GetImageFile(picturefileName, imagesData)?.SetDirty(true);
            }

            public string GetEntryName(string fileMetadata)
            {
                // Looks the name up through the node-tree indexer and returns that node's aiof()
                // value.
                return source.GetNodeTree()[fileMetadata].aiof();
            }

            public byte[]? GetImageBytes(string fileNameAndPath, ArchiveEntry imagesData)
            {
                if (imagesData == null)
                    return null;
                if (imagesData.bsyi() == null)
                    return null;
                // Bytes are read once per part name; later calls return the cached array.
                if (!imageBytes.TryGetValue(imagesData.bsyi().TypeName(), out var array))
                {
                    imagesData.bsyi().aioj();
                    // Opens the entry directly and copies it through StreamCopier into a
                    // MemoryStream whose ToArray gives an independent array; both streams are
                    // disposed afterwards.
                    using (var stream = OpenEntryStream(imagesData.bsyi().TypeName(), true))
                    using (var memoryStream = StreamCopier.abqo(stream))
                    {
                        array = memoryStream.ToArray();
                    }
                    imageBytes.Add(imagesData.bsyi().TypeName(), array);
                    // The name is recorded in the processed set only on the first read.
                    GetProcessedPictures().Add(imagesData.bsyi().TypeName());
                }
                return array;
            }

            public void AddSheetIndex(int index)
            {
                // Zero and negative indexes are ignored; for example, AddSheetIndex(0) alone
                // leaves GetSheetIndexes returning null. Duplicates are kept.
                if (index <= 0)
                    return;
                sheetIndexes ??= new List<int>();
                sheetIndexes.Add(index);
            }

            /// <summary>
            /// Searches depth first: null gives false, a cell-reference operand decides by its
            /// token, and any other argument recurses into its children and returns true at the
            /// first match.
            /// </summary>
            public static bool ContainsPictures(Argument? argument)
            {
                if (argument != null)
                {
                    if (argument is CellReferenceOperand operand)
                    {
                        if (operand.GetToken().bxap())
                            return true;
                    }
                    else
                    {
                        // The child collection is dereferenced without a null check.
                        foreach (var child in argument.__n8c3fbc64b0db17fb2faaa870()!)
                        {
                            if (ContainsPictures(child))
                                return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Counts one cell per call. With a limit of 100, the 100th call passes and the 101st
            /// throws. With a limit of 0 it never throws, though the counter still grows.
            /// </summary>
            public void IncrementCellCount()
            {
                cellCount++;
                if (cellLimit > 0 && cellCount > cellLimit)
                    throw new CellCountLimitExceededException(StringTable.GetLabel(-535065573) + cellLimit + StringTable.GetLabel(-535583007));
            }
        }
