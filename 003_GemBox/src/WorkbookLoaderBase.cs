/*
 * Loads a package into an ExcelFile: the constructor finds the workbook part, optionally attaches
 * a WorkbookContext to the document's deqx to keep package parts, and builds the reader through
 * subclass hooks. Protected steps then read a settings part, the core, app and custom property
 * parts, and extra entries. PopulatePartStreams wraps every kept part, with its relationships, in
 * a PartContent cached in partContents, then fills each from the reader's picture store,
 * image-file store or raw entry bytes. Retention is switched off when a relationship type has an
 * excluded prefix or streaming mode is Read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal abstract class WorkbookLoaderBase : PackageLoaderBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	protected readonly PackageLoadContext loadContext;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	protected System.Collections.Generic.IDictionary<ContentWriter, PartContent> partContents;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string workbookPath;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly GemBox.Spreadsheet.ExcelFile document;

	/// <summary>
	/// All three abstract hooks are called from the base constructor, before a subclass constructor
	/// body runs, so overrides cannot rely on state that body sets.
	/// </summary>
	protected abstract System.Collections.Generic.IEnumerable<string> GetContentTypes();

	protected abstract WorkbookContext CreateDocumentModel();

	protected abstract PackageLoadContext CreateReader(bool includeStreams, GemBox.Spreadsheet.LoadStreamingMode streaming, int brokenCharacterThreshold);
	protected WorkbookLoaderBase(ReportSourceBase packaging, GemBox.Spreadsheet.ExcelFile file, bool includeStreams, GemBox.Spreadsheet.LoadStreamingMode streaming, int brokenCharacterThreshold) : base(packaging, includeStreams)
	{
		document = file;

		// Either condition turns retention off, so no WorkbookContext is created and the reader is
		// built with includeStreams false.
		if (this.HasExcludedRelationship())
			includeStreams = false;
		if (streaming == GemBox.Spreadsheet.LoadStreamingMode.Read)
			includeStreams = false;

		// Found before the retention block because SetTitle looks up the workbook part by this
		// path.
		workbookPath = this.FindWorkbookPath();

		if (includeStreams)
		{
			var pivotCacheManager = this.CreateDocumentModel();
			pivotCacheManager.SetTitle(packaging.GetNodeTree()[GetWorkbookPath()].aiof());

			// AddFilteredEntries and PopulatePartStreams do nothing without this context;
			// ApplyWorkbookSettings casts it directly and depends on the reader's keep-streams
			// flag matching this decision.
			this.GetDocument().deqx = pivotCacheManager;
		}

		// Created only after includeStreams is final, so the reader and the context above follow
		// the same decision.
		loadContext = this.CreateReader(includeStreams, streaming, brokenCharacterThreshold);

		GetDocument().Styles.conq();
	}

	protected string GetWorkbookPath()
	{
		return workbookPath;
	}

	internal GemBox.Spreadsheet.ExcelFile GetDocument()
	{
		return document;
	}

	internal ContentWriter GetWorkbookPart()
	{
		return bcax().GetNodeTree()[GetWorkbookPath()];
	}

	protected void AddFilteredEntries()
	{
		var pivotCacheManager = GetDocument().deqx as WorkbookContext;
		if (pivotCacheManager != null)
			foreach (var pivbook in loadContext.GetPackagePart(StringTable.GetLabel(-535622774)))
			{
				// An entry is added only when its bsyb value differs from both core part
				// extensions and from every extension in the two paired-algorithm tables and the
				// exclude list.
				if (pivbook.bsyb() != CorePartNames.aheo.GetExtension() &&
					AlgorithmPairTables.PairedAlgorithms18.All(a => pivbook.bsyb() != a.GetExtension()) &&
					AlgorithmPairTables.PairedAlgorithms17.All(a => pivbook.bsyb() != a.GetExtension()) &&
					pivbook.bsyb() != CorePartNames.ahep.GetExtension() &&
					ExcludeLists.PairTable1.All(a => a.GetExtension() != pivbook.bsyb()))
					pivotCacheManager.AddDefinition(pivbook);
			}
	}

	protected void ApplyWorkbookSettings()
	{
		// Runs only when the reader keeps streams in memory, and then expects deqx to hold the
		// WorkbookContext that the constructor creates only when retention stayed on.
		if (loadContext.GetKeepStreamsInMemory())
		{
			var pivotCacheManager = (WorkbookContext) GetDocument().deqx;
			pivotCacheManager.AddStyles(loadContext.ValidPictures);
			pivotCacheManager.AddFonts(loadContext.ImageFiles);
		}
	}

	protected FilterSettings ReadThemePart()
	{
		// Uses the path bdze resolves for this part type, or a default named path when it returns
		// null.
		string sheetPath = GetWorkbookPart().bdze(dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyll.GetExtension()) ??
					   dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyll.GetNamedFileName(StringTable.GetLabel(-535805238));

		// A missing part yields default FilterSettings instead of an error.
		if (!bcax().GetNodeTree().Contains(sheetPath))
			return new FilterSettings();

		return ColorTreeBuilder.Parse(sheetPath, loadContext);
	}

	protected void LoadRelatedParts()
	{
		// Each property part is applied only if its resolved path exists in the package; the other
		// two paths come from bdze with a default file name as fallback.
		var sharedStringTable = GetMainDocumentPath();
		if (bcax().GetNodeTree().Contains(sharedStringTable))
			DocumentPropertyWriter.WriteCoreProperties(sharedStringTable, loadContext, GetDocument());

		var styles = bcax().bdze(dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyly.GetExtension()) ??
					 dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyly.GetFileName();
		if (bcax().GetNodeTree().Contains(styles))
			DocumentPropertyWriter.WriteAppProperties(styles, loadContext, GetDocument());

		var sheetMetaData = bcax().bdze(dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylx.GetExtension()) ??
					dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylx.GetFileName();
		if (bcax().GetNodeTree().Contains(sheetMetaData))
			DocumentPropertyWriter.WriteCustomProperties(sheetMetaData, loadContext, GetDocument());
	}

	protected void PopulatePartStreams()
	{
		var pivotCacheManager = GetDocument().deqx as WorkbookContext;
		if (pivotCacheManager != null)
		{
			// Every part not skipped and not of an excluded content type gets a PartContent, which
			// also pulls in related parts recursively.
			foreach (ContentWriter cobpart in bcax().GetNodeTree())
			{
				if (!IsSkippedPart(cobpart.__ndb7735dc849f43f847aca5f1(), cobpart.aiof()) && !IsExcludedContentType(cobpart))
					pivotCacheManager.AddItem(GetPartContent(cobpart));
			}

			// The cache may now also hold parts reached only through relationships; entries whose
			// avvq is null get data from the picture dictionary for content types with the prefix,
			// else the image-file dictionary, else the raw entry bytes.
			if (partContents != null)
				foreach (var kvp in partContents)
					if (kvp.Value.avvq() == null)
					{
						PictureItem zipkey;
						if (kvp.Key.aiof().StartsWith(StringTable.GetLabel(-535792173), StringComparison.OrdinalIgnoreCase) &&
							loadContext.GetPictureDictionary().TryGetValue(kvp.Key.__ndb7735dc849f43f847aca5f1(), out zipkey))
							kvp.Value.avvt(zipkey.GetImageStream());
						else
						{
							WorkbookStreamSource file;
							if (loadContext.GetImageFileDictionary().TryGetValue(kvp.Key.__ndb7735dc849f43f847aca5f1(), out file))
								kvp.Value.avvt(file.GetStream());
							else
							{
								kvp.Value.avvt(loadContext.ReadEntryBytes(kvp.Key.__ndb7735dc849f43f847aca5f1()));

								// Raw entries whose path has the prefix and whose content type
								// matches are also passed to ImageLoader2.cbkv with the document.
								if (kvp.Key.__ndb7735dc849f43f847aca5f1().StartsWith(StringTable.GetLabel(-535064117), StringComparison.OrdinalIgnoreCase) &&
									kvp.Key.aiof() == StringTable.GetLabel(-535463390))
									ImageLoader2.cbkv(kvp.Key.__ndb7735dc849f43f847aca5f1(), loadContext, GetDocument());
							}
						}
					}
		}
	}

	private PartContent GetPartContent(ContentWriter cobpart)
	{
		// Created lazily and keyed by part, so a part reached by several relationships or from the
		// tree loop shares one PartContent.
		if (partContents == null)
			partContents = new System.Collections.Generic.Dictionary<ContentWriter, PartContent>();

		PartContent part;
		// The new PartContent is cached before its relationships are followed, so a relationship
		// cycle finds the cached entry and stops instead of recursing forever.
		if (!partContents.TryGetValue(cobpart, out part))
		{
			partContents.Add(cobpart, part = new PartContent(cobpart.__ndb7735dc849f43f847aca5f1(), cobpart.aiof(), cobpart.aiog()));
			if (cobpart.bdzb())
				foreach (ArchiveEntry relationship in cobpart.bdzd())
				{
					// When bsye is true the bsyc value is used as is; otherwise the bsyi part is
					// resolved recursively, and a null from either path adds no entry.
					var target = !relationship.bsye() ?
						(object) (relationship.bsyi() == null ? (object) null : this.GetPartContent(relationship.bsyi())) :
						relationship.bsyc();
					if (target != null)
						part.avvw(new PdfNamedValue(relationship.bsxz(), relationship.bsyb(), target));
				}
		}
		return part;
	}

	private bool IsSkippedPart(string path, string type)
	{
		// Skips the fixed core part, pictures the reader already processed, content types with the
		// prefix, types matching a suffix in any of the three tables, and one further content
		// type.
		if (path == CorePartNames.ahem.GetFileName())
			return true;
		if (loadContext.GetProcessedPictures().Contains(path))
			return true;
		if (type.StartsWith(StringTable.GetLabel(-535792173), StringComparison.OrdinalIgnoreCase))
			return true;

		if (ExcludeLists.PairTable7.Any(a => type == a.GetSuffix()) ||
			AlgorithmPairTables.PairedAlgorithms03.Any(a => type == a.GetSuffix()) ||
			AlgorithmPairTables.PairedAlgorithms04.Any(a => type == a.GetSuffix()))
			return true;

		if (ContentTypeNames2.cavn.bzks() == type)
			return true;

		return false;
	}

	private static bool IsExcludedContentType(ContentWriter cobpart)
	{
		return cobpart.aiof() == ContentTypeNames.anmb.cark() ||
			   cobpart.aiof() == ContentTypeNames.anmc.cark() ||
			   cobpart.aiof() == ContentTypeNames.anmd.cark();
	}

	private bool HasExcludedRelationship()
	{
		// Checks every relationship of every part case-insensitively with invariant culture; the
		// first match ends the scan.
		foreach (ContentWriter pivotCache in bcax().GetNodeTree())
			foreach (ArchiveEntry relationship in pivotCache.bdzd())
				if (relationship.bsyb().StartsWith(StringTable.GetLabel(-535064068), true, System.Globalization.CultureInfo.InvariantCulture))
					return true;

		return false;
	}

	private string FindWorkbookPath()
	{
		var candidates = bcax().GetNodeTree()
			.Where (pn => this.IsWorkbookPart(pn))
			.Select(pn => pn.__ndb7735dc849f43f847aca5f1())
			.ToList();

		// One match is used directly; with several, the first whose path contains the label text,
		// ignoring case, wins, else the first in tree order; with none, bdze over two extensions
		// or a default file name decides.
		if (candidates.Count == 1)
			return candidates[0];
		if (candidates.Count > 1)
			return candidates.Where(a => a.IndexOf(StringTable.GetLabel(-535626116), StringComparison.OrdinalIgnoreCase) >= 0).FirstOrDefault() ??
				   candidates[0];
		return bcax().bdze(new string[] { FunctionDescriptors.alpr.GetExtension(), FunctionDescriptors2.Descriptor01.GetExtension() }) ??
			   FunctionDescriptors.alpr.GetFileName();
	}

	protected string GetMainDocumentPath()
	{
		// Starts from bdze or the default file name, but the first part in the tree whose content
		// type equals the core suffix overrides it.
		var sharedStringTable = bcax().bdze(CorePartNames.aheo.GetExtension());
		if (sharedStringTable == null)
			sharedStringTable = CorePartNames.aheo.GetFileName();

		foreach (ContentWriter cobpart in bcax().GetNodeTree())
			if (cobpart.aiof() == CorePartNames.aheo.GetSuffix())
			{
				sharedStringTable = cobpart.__ndb7735dc849f43f847aca5f1();
				break;
			}
		return sharedStringTable;
	}

	private bool IsWorkbookPart(ContentWriter p)
	{
		// GetContentTypes is called again for each part checked, so it should return the same set
		// every time.
		return this.GetContentTypes().Contains(p.aiof());
	}
}
