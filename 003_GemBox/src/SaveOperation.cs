/*
 * Runs one save as a StepRunner step. Before the run it records the start time, calls
 * ConfigureStream when the context's czxw() is true, then creates the writer and writes the
 * directory. After the run it calls FinishEncryption under the same condition, flushes the output
 * stream, and calls czyq() when the options ask for it. The static helpers gather records, group
 * them into batches of at most 200 per generation, and number and position them. All state lives
 * in the context passed to the constructor and in the Writer that InitializeDocument creates.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;

internal abstract class SaveOperation : StepRunner {
	private readonly dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd context;
	private DocumentWriter writer;
	private System.DateTimeOffset startedAt;

	/// <summary>
	/// Calls to these two methods are compiled out unless DEBUG is defined, so release behaviour
	/// must not depend on anything they do.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	protected abstract void ValidateInvariants();
	
	[System.Diagnostics.Conditional("DEBUG")]
	protected abstract void ValidateState();

	internal SaveOperation(dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd save, ExecutionState behavior) : base(behavior) {
		this.context = save;
	}
	
	protected dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd GetContext2() {
		return this.context;
	}
	
	protected SaveSettings GetSaveOptions() {
		return GetContext2().czwe();
	}

	protected DocumentWriter Writer {
		get { return this.writer; }
		private set { this.writer = value; }
	}
	
	protected System.DateTimeOffset GetStartedAt() {
		return startedAt;
	}
	
	private void SetStartedAt(System.DateTimeOffset value) {
		this.startedAt = value;
	}

	/// <summary>
	/// The start time is set first because ConfigureStream passes GetStartedAt() on.
	/// InitializeDocument must come before WriteDirectory, because Writer stays null until
	/// CreateWriter assigns it.
	/// </summary>
	protected sealed override void OnBeforeRun() {
		SetStartedAt(System.DateTimeOffset.Now);
		
		if (GetContext2().czxw())
			ConfigureStream();
			
		InitializeDocument();
		WriteDirectory();
	}
	
	/// <summary>
	/// Writer has a private setter, so an override that skips this base call leaves Writer null for
	/// WriteDirectory.
	/// </summary>
	protected virtual void InitializeDocument() {
		Writer = CreateWriter();

		// Under wgu() a fresh Guid is assigned on every save, either through czwk when deua is
		// null or through deua.rmv. Otherwise a Guid is created only when ddrh is set and deua is
		// still null.
		if (GetSaveOptions().wgu()) {
			var guid = System.Guid.NewGuid();
			if (GetContext2().deua == null)
				GetContext2().czwk(guid);
			else
				GetContext2().deua.rmv(guid);
		}
		else if (GetSaveOptions().ddrh != null && GetContext2().deua == null) {
			GetContext2().czwk(System.Guid.NewGuid());
		}

		if (GetSaveOptions().wgw()) {
			string productVersion = ConfigLoader.cefq();

			// The version string is written only when it differs from the stored one.
			if (GetContext2().czwl().acuy() != productVersion)
				GetContext2().czwl().acuz(productVersion);
		}
	}
	
	protected virtual void WriteDirectory() {
		Writer.pci(GetContext().aoet());
	}

	/// <summary>
	/// When czxw() is true it first asks defs for a writer via bely; a null defs or a null result
	/// falls back to a plain DocumentWriter. Both kinds write to aoei() with the options from
	/// whq().
	/// </summary>
	private DocumentWriter CreateWriter() {
		var options = GetSaveOptions().whq();
		
		return GetContext2().czxw() ?
			(GetContext2().czxe().agkg().defs?.bely(GetContext().aoei(), options) ?? new DocumentWriter(GetContext().aoei(), options))
		:
			new DocumentWriter(GetContext().aoei(), options);
	}

	/// <summary>
	/// FinishEncryption runs before Flush so its output is written before the stream is flushed,
	/// and czyq() runs only after that flush.
	/// </summary>
	protected sealed override void __n792e4139c3d06a3e6212dec6() {
		if (GetContext2().czxw())
			FinishEncryption();
		
		GetContext().aoei().Flush();
		
		if (GetSaveOptions().wgq())
			GetContext2().czyq();
	}
	
	protected virtual void ConfigureStream() {
		var book = GetContext2().czxe().agkg();
		book.defs?.belx(GetStartedAt(), GetContext2().czxe().agki(), book);
		GetContext2().czxz();

		var sst = book.cybj();

		// Only the Stream storage kind resets the cached generation of the book's cybj() object to
		// 0.
		if (GetSaveOptions().wgm() == StorageKind.Stream) sst.SetCachedGeneration(0);

		var file = GetContext2().czxe();
		// The bitwise OR adds AppendOnly while keeping the flags already set.
		file.agkp(file.agko() | DocumentUpdateFlags.AppendOnly);
	}
	
	/// <summary>
	/// When czxp().ueq() is false, fixed defaults are returned: PDF 1.7,
	/// PdfDictionaryEntry.TypeName and sizeof(int) * 8 = 32 bits. Otherwise the file's agki()
	/// object computes all three.
	/// </summary>
	protected PdfVersion GetEncryptionInfo(out PdfName kind, out int symmetricEncryptionKeySizeInBits) {
		if (!GetContext2().czxp().ueq()) {
			kind = PdfDictionaryEntry.TypeName;
			symmetricEncryptionKeySizeInBits = sizeof(int) * 8;
			return PdfVersion.PDF_1_7;
		}
		else {
			var file = GetContext2().czxe();
			var version = file.agki();
			return version.__n3b254d6702f6d8426de2bd41(file.agkg(), out kind, out symmetricEncryptionKeySizeInBits);
		}
	}

	private void FinishEncryption() {
		var file = GetContext2().czxe();
		var version = file.agki();
		var book = file.agkg().defs;
		
		file.agle(null, null);
		// Writer is only an encrypting writer when CreateWriter took the encrypting path and the
		// provider returned one; otherwise there are no encrypted contents to complete.
		var util = Writer as EncryptedWriter;

		// The contents stream from bvnw, opened at the stream's base offset qsy(), is disposed
		// only after bvny has consumed it.
		if (util != null)
			using (var contents = util.bvnw(GetContext().aoen().qsy()))
				util.bvny(version.__n8c1508d6c2e89b50e1ec8088(contents));

		book?.bekt(null);
	}
	
	/// <summary>
	/// The figures collection is created here and disposed when the method returns. Each batch's
	/// own entry is added to it, and then the ddxy.detv of forSave or optionalSave. When neither
	/// araf() is true nor optionalSave is given, no batches are built and outSavePartInfos is null.
	/// </summary>
	protected static IList<PdfIndirectObject> CollectWritableRecords(IReferenceProvider forSave, CrossReferenceStream optionalSave, IEnumerable<PdfIndirectObject> inOutFiguresToInclude, EmfStreamPartBase optionalSheetToSavePartsInIndividualSaveAction, out ICollection<RecordBatch> outSavePartInfos) {
		using (var figures = forSave.__n60003d831e33fa8982405c17().czfv(false)) {
			if (optionalSave != null)
				optionalSave.GetDocument().czfv(figures, false);

			if (forSave.__n60003d831e33fa8982405c17().araf() || optionalSave != null) {
				// Records without a cached generation are marked with int.MaxValue before
				// grouping.
				ArrayConverter.bphp(figures.Where(delegate(PdfIndirectObject item) { return !item.HasCachedGeneration(); }),
					delegate(PdfIndirectObject item) { item.SetCachedGeneration(int.MaxValue); });
				
				// The caller's figures come before the collected ones, and each batch holds at
				// most 200 records.
				outSavePartInfos = GroupIntoBatches(inOutFiguresToInclude.Concat(figures), forSave.__nc550e6a354fc93cf123133e7(), optionalSheetToSavePartsInIndividualSaveAction, 200);

				foreach (RecordBatch info in outSavePartInfos)
					figures.TryAdd(info.GetSegmentWriter().__nb4b082ff8199f92e98f18009().arad().czez());
			}
			else
				outSavePartInfos = null;

			// When araf() is true, the forSave entry is added and the optionalSave entry is not,
			// even when optionalSave is given.
			if (forSave.__n60003d831e33fa8982405c17().araf())
				figures.TryAdd(forSave.__n60003d831e33fa8982405c17().ddxy.detv);
			
			else if (optionalSave != null)
				figures.TryAdd(optionalSave.GetDocument().ddxy.detv);

			return figures.AsReadOnly();
		}
	}
	
	/// <summary>
	/// Each offset is relative to the stream base, so a writer position of 1500 with base 1000
	/// records 500. The figure to skip is still recorded, but inside a stream opened with
	/// pch(true), which is disposed right after its entry is added.
	/// </summary>
	protected void AddRecordOffsets(IEnumerable<PdfIndirectObject> figures, PdfIndirectObject optionalFigureToSkipPositioning, IList<OffsetEntry> positions) {
		var streamBaseOffset = GetContext().aoen().qsy();
		
		if (optionalFigureToSkipPositioning == null) {
			foreach(var figure in figures)
				positions.Add(figure.DocumentContext.dcxj(figure, this.Writer.pcj(figure) - streamBaseOffset));
			
		} else {
			foreach(var figure in figures)
				if (figure != optionalFigureToSkipPositioning)
					positions.Add(figure.DocumentContext.dcxj(figure, this.Writer.pcj(figure) - streamBaseOffset));
				else {
					using (var stream = Writer.pch(true))
						positions.Add(figure.DocumentContext.dcxj(figure, this.Writer.pcj(figure) - streamBaseOffset));
				}
		}
	}
	
	/// <summary>
	/// Each global entry is copied into toAdd with dcxp(..., true). czfg() is called only after the
	/// enumerator is disposed. The optional container is added last, under the dcvx key with
	/// dcxp(..., false).
	/// </summary>
	protected static void AddDocumentProperties(PdfDictionary2 toAdd, PdfDictionary2 globalFigures, PdfIndirectObject optionalSheetShapeContainer) {
		var converter = toAdd.debf.ddye;
		
		using (var it = globalFigures.araw()) {
			while (it.MoveNext()) {
				var figure = it.Current;
				toAdd.Add(figure.GetName(), converter.dcxp(figure.GetValue(), true));
			}
		}

		globalFigures.czfg();

		if (optionalSheetShapeContainer != null)
			toAdd.Add(PropertyKeyCatalog.dcvx.aapn(), converter.dcxp(optionalSheetShapeContainer, false));
	}
	
	/// <summary>
	/// The ++ sits inside the null-conditional call, so a figure with a null DocumentContext
	/// consumes no index. Starting at 5 with figures A, B (null context) and C gives A = 5, C = 6
	/// and returns 7.
	/// </summary>
	protected static int AssignIndices(IEnumerable<PdfIndirectObject> figures, int inOutBlipIndex) {
		foreach (var figure in figures)
			figure.DocumentContext?.dcxi(figure, inOutBlipIndex++);
		
		return inOutBlipIndex;
	}
	
	/// <summary>
	/// Figures are grouped by GetGeneration(), and generations of zero or less are skipped. A group
	/// is emitted as a batch when it reaches partsInPart, and its list is then reused. With
	/// partsInPart 200 and 450 figures of generation 3, two batches of 200 are emitted during the
	/// loop and one of 50 after it. Full batches follow input order, while leftovers follow
	/// dictionary enumeration order.
	/// </summary>
	protected static ICollection<RecordBatch> GroupIntoBatches(IEnumerable<PdfIndirectObject> figures, dje_zX6YKES8R2ND7PS7GHYMBN9ESV4QLPXBH277LX8BB_ejd save, EmfStreamPartBase optionalSheetToSavePartsInIndividualSaveAction, int partsInPart) {
		int inOutPartKindId;

		var list = new List<RecordBatch>();
		var inOutPartKindIdToFiguresMap = new Dictionary<int, List<PdfIndirectObject>>();
		var inOutPartKindIdToDrawingGroupMap = new Dictionary<int, PdfCrossReferenceEntry>();
		
		foreach(var figure in figures) {
			inOutPartKindId = figure.GetGeneration();
			
			if (inOutPartKindId > 0) {
				List<PdfIndirectObject> toSave;
				
				if (!inOutPartKindIdToFiguresMap.TryGetValue(inOutPartKindId, out toSave))
					inOutPartKindIdToFiguresMap.Add(inOutPartKindId, toSave = new List<PdfIndirectObject>(partsInPart));
				
				toSave.Add(figure);
				
				if (toSave.Count == partsInPart) {
					list.Add(RecordBatch.Create(CreateCrossReferenceEntry(save, inOutPartKindId, inOutPartKindIdToDrawingGroupMap, optionalSheetToSavePartsInIndividualSaveAction), toSave));
					toSave.Clear();
				}
			}
		}

		foreach (var mapping in inOutPartKindIdToFiguresMap)
			if (mapping.Value.Count > 0)
				list.Add(RecordBatch.Create(CreateCrossReferenceEntry(save, mapping.Key, inOutPartKindIdToDrawingGroupMap, optionalSheetToSavePartsInIndividualSaveAction), mapping.Value));
		
		return list;
	}
	
	/// <summary>
	/// On the first call for a partKindId, the fallback comes from the sheet's cyzz() when a sheet
	/// is given, and the map stores that fallback or else this new group. Later calls find the
	/// stored entry, and every group that gets a fallback receives its arad() through afuf.
	/// </summary>
	private static PdfCrossReferenceEntry CreateCrossReferenceEntry(dje_zX6YKES8R2ND7PS7GHYMBN9ESV4QLPXBH277LX8BB_ejd save, int partKindId, Dictionary<int, PdfCrossReferenceEntry> inOutPartKindIdToDrawingGroupMap, EmfStreamPartBase optionalSheetToSavePartsInIndividualSaveAction) {
		var group = new PdfCrossReferenceEntry(save);
		PdfCrossReferenceEntry fallback;

		if (!inOutPartKindIdToDrawingGroupMap.TryGetValue(partKindId, out fallback)) {
			if (optionalSheetToSavePartsInIndividualSaveAction != null)
				fallback = optionalSheetToSavePartsInIndividualSaveAction.cyzz()[partKindId];
			
			inOutPartKindIdToDrawingGroupMap.Add(partKindId, fallback ?? group);
		}
		
		if (fallback != null)
			group.afuf(fallback.__nb4b082ff8199f92e98f18009().arad());
		
		return group;
	}

	protected struct RecordBatch { // value type

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly PdfCrossReferenceEntry entry;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly IList<PdfIndirectObject> items;

		/// <summary>
		/// ToArray copies the list, so the batch keeps its items after Create and GroupIntoBatches
		/// clear that list for reuse.
		/// </summary>
		private RecordBatch(PdfCrossReferenceEntry save, List<PdfIndirectObject> figures) {
			this.entry = save;
			this.items = figures.ToArray();
		}

		public readonly PdfCrossReferenceEntry GetSegmentWriter() {
			return entry;
		}

		public readonly IList<PdfIndirectObject> GetItems() {
			return items;
		}

		internal static RecordBatch Create(PdfCrossReferenceEntry save, List<PdfIndirectObject> figures) {
			var partInfo = new RecordBatch(save, figures);
			figures.Clear();
			
			return partInfo;
		}
	}
}
