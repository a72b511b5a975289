/*
 * Collects everything a workbook export writes besides the cells themselves, and hands out part
 * names that do not collide. Pictures, embedded objects, binaries and stream sources are
 * registered through the Add methods, reused when the same key comes back, and later read back
 * through the Get enumerators. External references found in formulas become linked files, each
 * paired with a skeleton copy that gets only the referenced values. GetUniquePartName checks every
 * registry, the node tree and the parts taken from the context, so all names handed out stay
 * distinct. CheckFreeLimit settles the free-limit mode once, on its first call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using GemBox;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.PivotTables;

internal class WorkbookWriter
{
	//
	// static fields
	//
	public static readonly string TrialText = "TRIAL";

	//
	// fields
	//
	private readonly ExportOptions exportOptions;
	protected readonly ReportSourceBase source;
	protected readonly ExcelFile workbook;

	/// <summary>
	/// Stays empty inside this class and is filled by callers through GetPivotCaches.
	/// </summary>
	private List<PivotCacheRef> pivotCaches;
	/// <summary>
	/// int.MinValue means "not decided yet" to CheckFreeLimit, and int.MaxValue means output must
	/// stop.
	/// </summary>
	private int trialLimit;
	private List<string> textEntries;
	private Dictionary<ExcelComment, string> commentIds;
	private Dictionary<SpreadsheetHyperlink, string> hyperlinkIds;
	private ColorPalette<CellText> cellTexts;
	private StyleSheetBuilder2 styleBuilder;
	private int activeIndex;
	private ReadOnlyCollection<int> indexMap;
	/// <summary>
	/// Keyed by image stream using the bqp.acsw comparer, so a repeated stream reuses the picture
	/// already registered.
	/// </summary>
	private readonly Dictionary<MemoryStream, PictureItem> pictures = new Dictionary<MemoryStream, PictureItem>(bqp.acsw);

	private readonly Dictionary<Stream, SourceEntry> embeddedSources = new Dictionary<Stream, SourceEntry>();
	private readonly HashSet<WorkbookStreamSource> streamSources = new HashSet<WorkbookStreamSource>();
	/// <summary>
	/// Byte-array keys use the default comparer, which compares references: only the same array
	/// instance is deduplicated, not equal contents.
	/// </summary>
	private readonly Dictionary<byte[], string> sharedBinaries = new Dictionary<byte[], string>();
	private readonly Dictionary<byte[], string> uniqueBinaries = new Dictionary<byte[], string>();

	/// <summary>
	/// Part names already taken by the context, compared without regard to case, so new names never
	/// reuse them.
	/// </summary>
	private readonly Dictionary<string, string> existingParts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	/// <summary>
	/// One tracker serves every linked file, so a range copied once is skipped from then on.
	/// </summary>
	private readonly RangeVisitTracker rangeTracker = new RangeVisitTracker();

	/// <summary>
	/// Linked files, with the exported workbook itself at position 0; the position sets the number
	/// in each external-link prefix.
	/// </summary>
	private readonly IList<object> linkedFiles;
	/// <summary>
	/// linkUris, linkAliases and linkCopies are kept in step with linkedFiles, keyed by the same
	/// file object; linkCopies also records whether a file is registered.
	/// </summary>
	private readonly IDictionary<object, string> linkUris;
	private readonly IDictionary<object, string> linkAliases;
	private readonly IDictionary<object, object> linkCopies;

	private readonly IProgressTracker progressTracker;
	private readonly ReferenceWriter referenceWriter;

	private readonly emx partHelper;
	private readonly RichPictureWriter pictureWriter;

	/// <summary>
	/// NextShapeId increments before returning, so the first id handed out is at least 1025.
	/// </summary>
	private int shapeId = 1024;

	//
	// constructors
	//
	public WorkbookWriter(
		ReportSourceBase source,
		ExcelFile workbook,
		WorkbookContext context,
		ExportOptions options,
		ReportSettings settings)
	{
		this.source = source;
		this.workbook = workbook;
		exportOptions = options;
		if (context != null)
		{
			// Every part and every non-null related item is recorded under avvl() with avvn() as
			// value; a later duplicate key overwrites the earlier one.
			foreach (PartContent part in context.GetItems2())
			{
				this.existingParts[part.avvl()] = part.avvn();
				if (part.avvs() != null)
				{
					foreach (PdfNamedValue related in from item in part.avvs()
					                  where item.GetObjectValue() != null
					                  select item)
					{
						this.existingParts[related.GetObjectValue().avvl()] = related.GetObjectValue().avvn();
					}
				}
			}
			// Seeds the picture registry so that pictures passing the same stream reuse these
			// entries instead of adding new parts.
			foreach (KeyValuePair<string, PictureItem> style in context.GetStyles())
			{
				this.pictures[style.Value.GetImageStream()] = style.Value;
			}
		}
		// Sets the sentinel so the first CheckFreeLimit call decides the mode.
		SetTrialLimit(int.MinValue);
		this.SetTextEntries(new List<string>());
		this.SetCommentIds(new Dictionary<ExcelComment, string>());
		this.SetHyperlinkIds(new Dictionary<SpreadsheetHyperlink, string>());
		this.SetCellTexts(new ColorPalette<CellText>());
		SetStyleBuilder(new StyleSheetBuilder2(this.workbook.Styles));
		SetPivotCaches(new List<PivotCacheRef>());
		// The workbook goes in first so that it holds position 0 and external files start at 1.
		linkedFiles = new List<object>
		{
			this.workbook
		};
		linkUris = new Dictionary<object, string>();
		linkAliases = new Dictionary<object, string>();
		linkCopies = new Dictionary<object, object>();
		progressTracker = settings;
		// Created after the link collections exist, because ExternalLinkNamer reads linkedFiles
		// when it builds prefixes.
		referenceWriter = new ExternalLinkNamer(this);
		partHelper = new emx(this, context?.GetOptions());
		pictureWriter = new RichPictureWriter(context?.GetSettings());
	}

	//
	// methods
	//
	public List<PivotCacheRef> GetPivotCaches()
	{
		return this.pivotCaches;
	}

	private void SetPivotCaches(List<PivotCacheRef> value)
	{
		this.pivotCaches = value;
	}

	public int GetTrialLimit()
	{
		return this.trialLimit;
	}

	public void SetTrialLimit(int value)
	{
		this.trialLimit = value;
	}

	public List<string> GetTextEntries()
	{
		return this.textEntries;
	}

	private void SetTextEntries(List<string> value)
	{
		this.textEntries = value;
	}

	public Dictionary<ExcelComment, string> GetCommentIds()
	{
		return this.commentIds;
	}

	private void SetCommentIds(Dictionary<ExcelComment, string> value)
	{
		this.commentIds = value;
	}

	public Dictionary<SpreadsheetHyperlink, string> GetHyperlinkIds()
	{
		return this.hyperlinkIds;
	}

	private void SetHyperlinkIds(Dictionary<SpreadsheetHyperlink, string> value)
	{
		this.hyperlinkIds = value;
	}

	public ColorPalette<CellText> GetCellTexts()
	{
		return this.cellTexts;
	}

	private void SetCellTexts(ColorPalette<CellText> value)
	{
		this.cellTexts = value;
	}

	public StyleSheetBuilder2 GetStyleBuilder()
	{
		return this.styleBuilder;
	}

	private void SetStyleBuilder(StyleSheetBuilder2 value)
	{
		this.styleBuilder = value;
	}

	public int GetActiveIndex()
	{
		return this.activeIndex;
	}

	public void SetActiveIndex(int value)
	{
		this.activeIndex = value;
	}

	public ReadOnlyCollection<int> GetIndexMap()
	{
		return this.indexMap;
	}

	public void SetIndexMap(ReadOnlyCollection<int> value)
	{
		this.indexMap = value;
	}

	public int GetShapeId()
	{
		return this.shapeId;
	}

	private void SetShapeId(int value)
	{
		this.shapeId = value;
	}

	public IList<object> GetLinkedFiles()
	{
		return this.linkedFiles;
	}

	public IDictionary<object, string> GetLinkUris()
	{
		return this.linkUris;
	}

	public IDictionary<object, string> GetLinkAliases()
	{
		return this.linkAliases;
	}

	public IDictionary<object, object> GetLinkCopies()
	{
		return this.linkCopies;
	}

	public IProgressTracker GetProgressTracker()
	{
		return this.progressTracker;
	}

	internal ReferenceWriter GetReferenceWriter()
	{
		return this.referenceWriter;
	}

	internal bool GetExportFlag()
	{
		return this.exportOptions.avrf();
	}

	internal emx GetPartHelper()
	{
		return this.partHelper;
	}

	internal RichPictureWriter GetPictureWriter()
	{
		return this.pictureWriter;
	}

	/// <summary>
	/// When the limit is still the sentinel: Stop sets int.MaxValue and the call returns false;
	/// ContinueAsTrial picks a limit from 1 to 20, since Next's upper bound is exclusive; any other
	/// action calls SpreadsheetInfo.ctph, leaves the sentinel in place, and the call returns true
	/// but decides again next time.
	/// </summary>
	public bool CheckFreeLimit()
	{
		if (GetTrialLimit() == int.MinValue)
		{
			switch (SpreadsheetInfo.ctpg(workbook))
			{
				case FreeLimitReachedAction.Stop:
					this.SetTrialLimit(int.MaxValue);
					break;
				case FreeLimitReachedAction.ContinueAsTrial:
					this.SetTrialLimit(new Random().Next(1, 21));
					break;
				default:
					SpreadsheetInfo.ctph();
					break;
			}
		}
		return this.GetTrialLimit() != int.MaxValue;
	}

	public IEnumerable<PictureItem> GetPictures()
	{
		return this.pictures.Values;
	}

	public IEnumerable<SourceEntry> GetEmbeddedSources()
	{
		return this.embeddedSources.Values;
	}

	public IEnumerable<WorkbookStreamSource> GetStreamSources()
	{
		return this.streamSources;
	}

	/// <summary>
	/// Lazily yields one MediaPart per registered array, in the dictionary's enumeration order;
	/// each MediaPart holds the array itself.
	/// </summary>
	public IEnumerable<MediaPart> GetSharedBinaries()
	{
		foreach (KeyValuePair<byte[], string> entry in sharedBinaries)
		{
			yield return new MediaPart(entry.Value, entry.Key);
		}
		yield break;
	}

	public IEnumerable<MediaPart> GetUniqueBinaries()
	{
		foreach (KeyValuePair<byte[], string> entry in uniqueBinaries)
		{
			yield return new MediaPart(entry.Value, entry.Key);
		}
		yield break;
	}

	/// <summary>
	/// A null or empty target creates no part at all.
	/// </summary>
	public void WriteDrawing(string basePath, DrawingTarget target)
	{
		if (target == null || target.Count <= 0)
		{
			return;
		}
		var partName = FieldNameResolver.bpfu(basePath);
		// The part is created in the node tree before WritePart looks it up by name, so this order
		// must be kept.
		source.GetNodeTree().aofr(partName, CorePartNames.ahen.bpbc(), true, false, false);
		this.WritePart(partName, target.azqj);
	}

	public string AddPicture(string basePath, ImageSource image, GemBox.Spreadsheet.Drawing.Content content)
	{
		// A stream mapped by avre() is used first; when avre() is null or maps the image to null,
		// the image's own stream is used.
		return this.AddPicture(basePath, (MemoryStream) (object) (exportOptions.avre()?[image] ?? image.__nccf6b25b4385b0fe88954e46()), (ExcelPictureFormat) image.__n59ced1bab6c71a52dfd04537(), content);
	}

	public string AddPicture(string basePath, MemoryStream stream, ExcelPictureFormat format, GemBox.Spreadsheet.Drawing.Content content)
	{
		if (!this.pictures.TryGetValue(stream, out PictureItem picture))
		{
			// The first free number is tried from the count plus one onward, so with two pictures
			// the search starts at 3.
			var fileName = this.GetUniquePartName(StringTable.GetLabel(-535045951), this.pictures.Count + 1, ExcelPicture.crsl(format));
			this.pictures.Add(stream, picture = new PictureItem(stream, format, fileName, content));
		}
		return FieldNameResolver.bpfv(basePath, picture.GetFileName());
	}

	public string AddEmbeddedObject(string basePath, ExcelEmbeddedObject embeddedObject)
	{
		if (!this.embeddedSources.TryGetValue(embeddedObject.Data, out SourceEntry entry))
		{
			// A content type that is not in the known list gets a numbered generic name; a known
			// one gets an unnumbered name built from its type data, with numbers added only when
			// that name is taken.
			var contentType = ContentTypes.cbsf.FirstOrDefault(info => info.cbsx() == embeddedObject.ContentType);
			var fileName = contentType == default(ContentTypes.ContentTypeInfo)
			            ? this.GetUniquePartName(StringTable.GetLabel(-535046115), 1, StringTable.GetLabel(-535046084))
			            : this.GetUniquePartName(StringTable.GetLabel(-535045897) + contentType.cbsy(), null, contentType.cbsw());

			// Keyed by the object's Data stream, so objects that share that stream share one part.
			this.embeddedSources.Add(embeddedObject.Data, entry = new SourceEntry(embeddedObject.crhz(), fileName, embeddedObject.ContentType));
		}
		return FieldNameResolver.bpfv(basePath, entry.GetTitle());
	}

	public bool AddStreamSource(WorkbookStreamSource streamSource)
	{
		// Returns false, and leaves the set unchanged, when the source is already present.
		return this.streamSources.Add(streamSource);
	}

	public string AddSharedBinary(string basePath, byte[] data)
	{
		if (!this.sharedBinaries.TryGetValue(data, out string fileName))
		{
			this.sharedBinaries.Add(data, fileName = this.GetUniquePartName(StringTable.GetLabel(-535046089), this.sharedBinaries.Count + 1, (StringTable.GetLabel(-535046084))));
		}
		return FieldNameResolver.bpfv(basePath, fileName);
	}

	public string AddUniqueBinary(string basePath, byte[] data)
	{
		// Always reserves a new name; Dictionary.Add throws if the same array instance is passed
		// twice.
		var fileName = this.GetUniquePartName(StringTable.GetLabel(-535046079), this.uniqueBinaries.Count + 1, (StringTable.GetLabel(-535046084)));
		this.uniqueBinaries.Add(data, fileName);
		return FieldNameResolver.bpfv(basePath, fileName);
	}

	/// <summary>
	/// Reserves a collision-free name and creates its node in one step, so a later
	/// GetUniquePartName call cannot return the same name.
	/// </summary>
	public string CreatePart(string prefix, int? number, string extension, string contentType, out ContentWriter writer)
	{
		var partName = this.GetUniquePartName(prefix, number, extension);
		writer = source.GetNodeTree().aofr(partName, contentType, true, false, false);
		return partName;
	}

	public void WritePart(string partName, Action<Stream> write)
	{
		source.GetNodeTree()[partName].aioj(write);
	}

	/// <summary>
	/// Example with prefix "p", number 3 and extension ".e": "p3.e" is tried first, then "p4.e".
	/// With a null number, "p.e" comes first (null interpolates as empty) and then "p2.e".
	/// </summary>
	public string GetUniquePartName(string prefix, int? number, string extension)
	{
		string name;
		do
		{
			name = $"{prefix}{number}{extension}";
			number = (number ?? 1) + 1;
		} while (this.IsPictureName(name) || this.IsSharedBinaryName(name) || this.IsUniqueBinaryName(name) || this.IsEmbeddedName(name) || source.GetNodeTree().Contains(name) || existingParts.ContainsKey(name));
		return name;
	}

	/// <summary>
	/// The four Is...Name checks scan their registries linearly, so each call costs time in
	/// proportion to the number of items registered.
	/// </summary>
	private bool IsPictureName(string name)
	{
		foreach (PictureItem picture in pictures.Values)
		{
			if (string.Equals(FieldNameResolver.bpfx(picture.GetFileName()), FieldNameResolver.bpfx(name), StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	private bool IsSharedBinaryName(string name)
	{
		foreach (string fileName in sharedBinaries.Values)
		{
			if (string.Equals(FieldNameResolver.bpfx(fileName), FieldNameResolver.bpfx(name), StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	private bool IsUniqueBinaryName(string name)
	{
		foreach (string fileName in uniqueBinaries.Values)
		{
			if (string.Equals(FieldNameResolver.bpfx(fileName), FieldNameResolver.bpfx(name), StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	private bool IsEmbeddedName(string name)
	{
		foreach (SourceEntry entry in embeddedSources.Values)
		{
			if (string.Equals(FieldNameResolver.bpfx(entry.GetTitle()), FieldNameResolver.bpfx(name), StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Keeps incrementing until no form control or embedded object in any worksheet has the
	/// candidate id as its string; the counter stays advanced between calls.
	/// </summary>
	public int NextShapeId()
	{
		string id;
		do
		{
			int next;
			SetShapeId(next = GetShapeId() + 1);
			id = next.ToString();
		} while (workbook.Worksheets.Any(sheet => sheet.FormControls.Any(control => control.depv == id) || sheet.EmbeddedObjects.Any(embedded => embedded.crhv() == id)));
		return this.GetShapeId();
	}

	/// <summary>
	/// Depth-first search: a null argument is false, and the first FunctionCall whose xlf().cesb()
	/// is non-null while xlj() is null makes the whole tree true.
	/// </summary>
	public static bool HasUnboundFunction(Argument argument)
	{
		if (argument == null)
		{
			return false;
		}
		if ((argument as FunctionCall)?.xlf().cesb() != null && (argument as FunctionCall)?.xlj() == null)
		{
			return true;
		}
		foreach (Argument child in argument.__n8c3fbc64b0db17fb2faaa870())
		{
			if (HasUnboundFunction(child))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A CellReferenceOperand is treated as a leaf and only its own token is checked. Other nodes
	/// visit every child even after a match, so each foreign reference in the tree is registered.
	/// </summary>
	public bool CollectExternalReferences(Argument argument)
	{
		bool found = false;
		if (argument != null)
		{
			if (argument is CellReferenceOperand operand)
			{
				FormulaReference reference = operand.GetToken();
				if (reference.IsForeign())
				{
					AddExternalReference(reference);
					found = true;
				}
			}
			else
			{
				foreach (Argument child in argument.__n8c3fbc64b0db17fb2faaa870())
				{
					bool childFound = this.CollectExternalReferences(child);
					if (!found & childFound)
					{
						found = true;
					}
				}
			}
		}
		return found;
	}

	/// <summary>
	/// The first reference to a file registers it in all four link collections, with a null alias.
	/// Every reference, first or not, then copies its value into that file's skeleton.
	/// </summary>
	public void AddExternalReference(FormulaReference reference)
	{
		ExcelFile file = reference.Owner();
		if (!GetLinkCopies().TryGetValue(file, out object copy))
		{
			GetLinkedFiles().Add(file);
			GetLinkUris().Add(file, ReferenceWriter.FindFileUri(reference.File, file));
			GetLinkCopies().Add(file, copy = CreateSheetSkeleton(file));
			GetLinkAliases().Add(file, null);
		}
		WorkbookWriter.CopyReferenceValue(reference, (ExcelFile) copy, this.rangeTracker);
	}

	/// <summary>
	/// Registers each link of the given file that is not known yet, with its original URI string
	/// and its alias when ctvy() has one for that URI.
	/// </summary>
	public void AddLinks(ExcelFile file)
	{
		foreach (KeyValuePair<Uri, ExcelFile> link in file.Links.ctvw())
		{
			if (!GetLinkCopies().TryGetValue(link.Value, out object copy))
			{
				GetLinkedFiles().Add(link.Value);
				GetLinkUris().Add(link.Value, link.Key.OriginalString);
				GetLinkCopies().Add(link.Value, (CreateSheetSkeleton(link.Value)));
				GetLinkAliases().Add(link.Value, file.Links.ctvy().TryGetValue(link.Key, out string alias) ? alias : null);
			}
		}
	}

	/// <summary>
	/// An empty workbook whose worksheets match the original by name and order, so sheet indexes
	/// from the original address the same sheet here.
	/// </summary>
	private static ExcelFile CreateSheetSkeleton(ExcelFile original)
	{
		ExcelFile copy = new ExcelFile();
		copy.crjy(original.crjx());
		foreach (ExcelWorksheet sheet in original.Worksheets)
		{
			copy.Worksheets.csia(SheetType.Worksheet, sheet.Name, false);
		}
		return copy;
	}

	/// <summary>
	/// Reference values that are not cells, ranges or defined names are ignored.
	/// </summary>
	private static void CopyReferenceValue(FormulaReference reference, ExcelFile target, RangeVisitTracker tracker)
	{
		switch (reference.Value())
		{
			case ExcelCell cell:
				CopyCell(cell, target);
				break;
			case CellRange range:
				CopyRange(range, target, tracker);
				break;
			case DefinedName definedName:
				CopyDefinedName(definedName, target, tracker);
				break;
		}
	}

	/// <summary>
	/// Only an empty target cell is filled, so the first value copied into a cell is the one that
	/// stays.
	/// </summary>
	private static void CopyCell(ExcelCell cell, ExcelFile target)
	{
		ExcelCell targetCell = target.Worksheets[cell.Worksheet.Index].Cells[cell.Row.Index, cell.Column.Index];
		if (targetCell.Value == null)
		{
			targetCell.Value = cell.Value;
		}
	}

	private static void CopyRange(CellRange range, ExcelFile target, RangeVisitTracker tracker)
	{
		if (!tracker.MarkVisited(range))
		{
			return;
		}
		CellRangeEnumerator enumerator = range.GetReadEnumerator();
		while (enumerator.MoveNext())
		{
			WorkbookWriter.CopyCell(enumerator.Current, target);
		}
	}

	/// <summary>
	/// An existing name in the same scope (the sheet or the workbook) is returned as it is, and its
	/// references are not walked again.
	/// </summary>
	private static DefinedName CopyDefinedName(DefinedName definedName, ExcelFile target, RangeVisitTracker tracker)
	{
		ExcelWorksheet sheet = definedName.cqha().axpi();
		DefinedName copy = sheet != null ? target.DefinedNames.cqie(definedName.Name, target.Worksheets[sheet.Index]) : target.DefinedNames.cqie(definedName.Name, target);
		if (copy != null)
		{
			return copy;
		}
		copy = new DefinedName(definedName.Name, sheet == null ? (object) target : target.Worksheets[sheet.Index])
		{
			Hidden = definedName.Hidden
		};
		target.DefinedNames.cqhx(copy);

		// Foreign references are skipped. Local cells and ranges are copied, and the new name
		// points at the matching cells in the target; nested names are copied recursively.
		foreach (FormulaReference reference in definedName.cqgw())
		{
			if (!reference.IsForeign())
			{
				switch (reference.Value())
				{
					case ExcelCell cell:
						CopyCell(cell, target);
						copy.cqhh(new ExcelCell(target.Worksheets[cell.Worksheet.Index].Rows[cell.Row.Index], cell.Column.Index));
						break;
					case CellRange range:
						CopyRange(range, target, tracker);
						copy.cqhh(new CellRange(target.Worksheets[range.Parent.Index], range));
						break;
					case DefinedName nested:
						copy.cqhh(CopyDefinedName(nested, target, tracker));
						break;
				}
			}
		}
		return copy;
	}

	//
	// inner types
	//
	public sealed class PivotCacheRef
	{
		//
		// fields
		//
		private PivotCache cache;
		private int index;
		private string id;

		//
		// constructors
		//
		public PivotCacheRef(PivotCache cache, int index, string id)
		{
			this.SetCache(cache);
			this.SetIndex(index);
			this.SetId(id);
		}

		//
		// methods
		//
		public PivotCache GetCache()
		{
			return this.cache;
		}

		private void SetCache(PivotCache value)
		{
			this.cache = value;
		}

		public int GetIndex()
		{
			return this.index;
		}

		private void SetIndex(int value)
		{
			this.index = value;
		}

		public string GetId()
		{
			return this.id;
		}

		private void SetId(string value)
		{
			this.id = value;
		}
	}

	/// <summary>
	/// Reports true the first time a range is seen and false on every later call with an equal
	/// range.
	/// </summary>
	private sealed class RangeVisitTracker
	{
		//
		// fields
		//
		private readonly HashSet<CellRange> visited = new HashSet<CellRange>();

		//
		// methods
		//
		public bool MarkVisited(CellRange range)
		{
			return visited.Add(range);
		}
	}

	private sealed class ExternalLinkNamer : ReferenceWriter
	{
		//
		// fields
		//
		private readonly WorkbookWriter owner;

		//
		// constructors
		//
		internal ExternalLinkNamer(WorkbookWriter owner)
		{
			this.owner = owner;
		}

		//
		// methods
		//
		protected override String BuildWorkbookPrefix(FormulaReference reference)
		{
			return $"{StringTable.GetLabel(-535625516)}{owner.GetLinkedFiles().IndexOf(reference.Owner())}{StringTable.GetLabel(-535623915)}";
		}
	}

	/// <summary>
	/// Pairs a part name with its bytes; WriteTo writes the whole array in a single call.
	/// </summary>
	public sealed class MediaPart
	{
		//
		// fields
		//
		private readonly string name;
		private readonly byte[] data;

		//
		// constructors
		//
		public MediaPart(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}

		//
		// methods
		//
		public string GetName()
		{
			return this.name;
		}

		public void WriteTo(Stream stream)
		{
			stream.Write(this.data, 0, this.data.Length);
		}
	}
}
