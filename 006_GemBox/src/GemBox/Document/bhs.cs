/*
 * Holds several unrelated readers, writers and value types used for document conversion.
 * ClipMaskReader reads a bit grid row by row. FatReader builds a list of FAT sector numbers from a
 * compound file header and its chained DIFAT sectors. Other types cover PDF permission flags and
 * widget dictionary keys, HTML export driving, text run placement, image-resampling kernels and a
 * WMF window-origin record. The classes do not call each other here; each works only through its
 * own fields and the objects passed to it.
 */
namespace GemBox.Document {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Numerics;
	using System.Runtime.CompilerServices;
	using System.Text;
	using System.Xml;
	
	/// <summary>
	/// Treats the table's bit array (bddc) as a grid stored row by row, rowLength bits per row.
	/// SetPosition must be called before ReadBit, and each ReadBit moves one column to the right.
	/// </summary>
	internal sealed class ClipMaskReader {
		public ClipMaskReader(ExternalTable pdfFact) {
			this.table = pdfFact;
			// Row count and row length are read once here, so this reader does not see later
			// changes to the table's size.
			this.rowCount = pdfFact.bddo();
			this.rowLength = pdfFact.bddn();
		}
		public void SetPosition(long mcid, long logicalPageIndex) {
			this.column = mcid;
			this.row = logicalPageIndex;
			this.isValid = true;
			// A row outside 0..rowCount-1 or a column at or past rowLength makes every ReadBit
			// return 0 until the next SetPosition. A negative column stays valid, so reading can
			// walk into the row from the left.
			if (logicalPageIndex < 0L || logicalPageIndex >= this.rowCount || mcid >= this.rowLength)
				this.isValid = false;
			// A cell's bit index is row*rowLength+column. For example, with rowLength 8, row 2 and
			// column 3, the first ReadBit reads bit 19.
			this.rowOffset = logicalPageIndex * this.rowLength;
		}
		public int ReadBit() {
			if (!this.isValid)
				return 0;
			// Columns outside the row read as 0 but still advance. A read that starts at column -2
			// yields two zeros before it reaches column 0.
			if (this.column < 0L || this.column >= this.rowLength) {
				this.column += 1L;
				return 0;
			}
			// The post-increment returns the current bit and leaves column on the next cell for
			// the following call.
			return this.table.bddc.GetBit((int)(this.rowOffset + this.column++)) ? 1 : 0;
		}
		private long column;
		private long row;
		private long rowLength;
		private long rowCount;
		private long rowOffset;
		private bool isValid;
		private ExternalTable table;
	}
	
	/// <summary>
	/// Builds the list of FAT sector numbers at construction and then maps entry indexes to values
	/// through that list. Initialize reads the header entries, then follows the DIFAT chain, then
	/// calls Validate, which throws CorruptDataException when the counts disagree with the header.
	/// </summary>
	internal sealed class FatReader : StreamChainBase {
		/// <summary>
		/// Sector numbers that hold table entries, in order; entry k lives in sectorIds[k /
		/// wordCount].
		/// </summary>
		private List<uint> sectorIds = new List<uint>();
		/// <summary>
		/// Each DIFAT sector visited, starting with the one the header names; used to cap and check
		/// the length of the chain.
		/// </summary>
		private List<uint> difatSectors = new List<uint>();
		
		internal FatReader(CompoundFileHeader reader, RenderOptions scopeInternal) : base(reader, scopeInternal) {
			this.Initialize();
		}
		
		[SpecialName]
		internal override ushort ReadStart() {
			return this.acuz.GetMaxCodes();
		}
		
		internal override long __nb725b2999beab1a70620c4b9(long x, long y) {
			return this.acva.adlg(x, y);
		}
		
		protected override uint NextValue(uint index) {
			// Example with wordCount 128: index 300 selects sectorIds[2] at byte offset
			// 4*(300%128)=176. An index beyond the list throws ArgumentOutOfRangeException from
			// the List indexer.
			uint sector = this.sectorIds[(int)(index / this.wordCount)];
			this.acva.adlg(sector, 4L * (index % this.wordCount));
			return this.acva.adln();
		}
		
		private void Initialize() {
			this.ReadHeaderSectors();
			this.ReadDifatSectors();
			this.Validate();
		}
		
		private void ReadHeaderSectors() {
			// Sector -1 with offset 76 addresses the header area, from which up to 109 four-byte
			// entries are read.
			this.acva.adlg(-1L, 76L);
			uint item;
			for (int i = 0; i < 109; ++i) {
				item = this.acva.adln();
				// The first uint.MaxValue ends the header list, so the slots after it are never
				// read.
				if (item == uint.MaxValue)
					break;
				this.sectorIds.Add(item);
			}
		}
		
		private void ReadDifatSectors() {
			// Nothing is followed when the header's first DIFAT sector is uint.MaxValue-1 or its
			// count (GetDataOffset) is zero.
			if (this.acuz.GetStripCount() == uint.MaxValue - 1 || this.acuz.GetDataOffset() == 0)
				return;
			this.acva.adlf(this.acuz.GetStripCount());
			bool abortEx = false;
			this.difatSectors.Add(this.acuz.GetStripCount());
			do {
				// In each DIFAT sector the first wordCount-1 values are sector numbers and the
				// last one links to the next DIFAT sector.
				for (int i = 0; i < this.wordCount - 1; i++) {
					uint fatEntry = this.acva.adln();
					// An entry of uint.MaxValue or 0 stops all reading. The entries gathered so
					// far are kept, and Validate judges their count.
					if (fatEntry == uint.MaxValue || fatEntry == 0x00000000) {
						abortEx = true; // Indicates the last sector of the array.
						break;
					}
					this.sectorIds.Add(fatEntry);
				}
				if (abortEx) return;
				uint nextSecNumInEx = this.acva.adln();
				// A link of uint.MaxValue or uint.MaxValue-1 ends the chain.
				if (nextSecNumInEx == uint.MaxValue || nextSecNumInEx == uint.MaxValue - 1) return;
				// Append the FAT sector that has been just read into this.difatSectors.
				this.difatSectors.Add(nextSecNumInEx);
				// Move the relative reader position to the nextSecNumInEx.
				this.acva.adlf(nextSecNumInEx);
			} while (this.difatSectors.Count <= this.acuz.GetDataOffset()); // Total count of entries should be less than or equal to cfat field described in the DIFAT sectors. 
			// Reached only when the chain links more sectors than the header count allows, which
			// also keeps a looping chain from running forever.
			throw new CorruptDataException(ResourceStrings.GetString(-1865396676));
		}
		
		private void Validate() {
			// Both counts must match the header exactly: visited DIFAT sectors against
			// GetDataOffset, and collected sector numbers against GetDataLength.
			if (this.difatSectors.Count != this.acuz.GetDataOffset() || this.sectorIds.Count != this.acuz.GetDataLength())
				throw new CorruptDataException(ResourceStrings.GetString(-1865396704));
		}
	}
	
	/// <summary>
	/// Immutable drawing operation that holds a brush, a 4x4 transform and a Size2. CreateProcessor
	/// passes itself to jbz&lt;TPixel&gt;, which can read these values through the getters.
	/// </summary>
	internal sealed class TransformedBrush : DrawingOperation {
		internal TransformedBrush(Matrix4x4 matrix, IBrush resampler, Size2 hints) {
			Guard.NotNull<IBrush>(resampler, ResourceStrings.GetString(-1865161849));
			Guard.ccmj<IBrush>(resampler, ResourceStrings.GetString(-1865161849));
			// A degenerate matrix is rejected here with InvalidMatrixException, so no processor is
			// ever built for one.
			if (MatrixHelper.IsDegenerate(matrix))
				throw new InvalidMatrixException(ResourceStrings.GetString(-1865158941));
			this.brush = resampler;
			this.transform = matrix;
			this.options = hints;
		}
		
		public IBrush GetBrush() {
			return this.brush;
		}
		
		public Matrix4x4 GetTransform() {
			return this.transform;
		}
		
		public Size2 GetOptions() {
			return this.options;
		}
		
		public override ProcessorResult<TPixel> CreateProcessor<TPixel>(ExecutionSettings source, Image<TPixel> destination, Context operationsRunner) {
			return new jbz<TPixel>(source, this, destination, operationsRunner);
		}
		
		private readonly IBrush brush;
		private readonly Matrix4x4 transform;
		private readonly Size2 options;
	}
	
	/// <summary>
	/// Represents the functions that can be used for resampling transforms.
	/// </summary>
	internal readonly struct MitchellNetravaliKernel : IBrush {
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly float b;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly float c;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly float radius;
		
		/// <summary>
		/// The argument order is radius, then p stored as b, then beta stored as c. Weight reads b
		/// and c but never radius.
		/// </summary>
		public MitchellNetravaliKernel(float radius, float p, float beta) {
			this.radius = radius;
			this.b = p;
			this.c = beta;
		}
		
		/// <summary>
		/// Every preset uses radius 2, which matches Weight returning 0 for |x| of 2 or more.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static MitchellNetravaliKernel CatmullRom = new MitchellNetravaliKernel(2F, 0F, 1F / 2);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static MitchellNetravaliKernel Hermite = new MitchellNetravaliKernel(2F, 0F, 0F);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static MitchellNetravaliKernel Mitchell = new MitchellNetravaliKernel(2F, 1F / 3F, 1F / 3F);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static MitchellNetravaliKernel Robidoux = new MitchellNetravaliKernel(2F, 0.37821576F, 0.31089213F);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static MitchellNetravaliKernel RobidouxSharp = new MitchellNetravaliKernel(2F, 0.2620145F, 0.36899275F);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static MitchellNetravaliKernel CubicBSpline = new MitchellNetravaliKernel(2F, 1F, 0F);
		
		public float GetRadius() {
			return this.radius;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public float Weight(float x) {
			float p = this.b, beta = this.c;
			// Folding the sign makes the weight symmetric, so Weight(-x) equals Weight(x).
			if (x < 0f)
				x = -x;
			float x2 = x * x;
			if (x < 1f) {
				x = ((12 - 9 * p - 6 * beta) * (x * x2)) + ((-18 + 12 * p + 6 * beta) * x2) + (6 - 2 * p);
				return x / 6;
			}
			if (x < 2f) {
				x = ((-p - 6 * beta) * (x * x2)) + ((6 * p + 30 * beta) * x2) + (-(12 * p + 48 * beta) * x) + (8 * p + 24 * beta);
				return x / 6;
			}
			return 0f;
		}
		
		/// <summary>
		/// Passes this kernel by readonly reference, typed as MitchellNetravaliKernel, to the
		/// frame's generic ApplyTransform.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void ApplyTo<TPixel>(ImageFrame<TPixel> transformer) where TPixel : unmanaged, IPixel<TPixel> => transformer.ApplyTransform<MitchellNetravaliKernel>(in this);
	}
	
	internal static class PdfPermissionsHelper {
		/// <summary>Gets the set of the allowed permissions.</summary>
		public static DocumentPermissions AllPermissions = (DocumentPermissions)3900;
		
		/// <summary>
		/// Bit i of value, for i from 1 to 7, adds bitPermissions[i] to the result. Bit 0 and bits
		/// above 7 are ignored.
		/// </summary>
		public static DocumentPermissions ToPermissions(int value) {
			if (value == 0)
				return DocumentPermissions.None;
			// 0xFE returns the AllPermissions constant directly rather than the union the loop
			// would build.
			if (value == 0xFE)
				return PdfPermissionsHelper.AllPermissions;
			DocumentPermissions permission = DocumentPermissions.None;
			// Example with value 6: i=1 shifts to 3 (odd) and adds Print, i=2 shifts to 1 and adds
			// PrintHighResolution, and i=3 shifts to 0 and breaks.
			for (int i = 1; i < PdfPermissionsHelper.bitPermissions.Length; i++) {
				int signBack;
				// Once the shifted value reaches zero no higher bits remain, so the loop ends
				// early. A negative value never shifts to zero, so all seven bits are checked.
				if ((signBack = value >> i) == 0)
					break;
				if ((signBack & 0x00000001) != 0x00)
					permission |= PdfPermissionsHelper.bitPermissions[i];
			}
			return permission;
		}
		
		/// <summary>
		/// Index i matches bit i of the input. Slot 0 is None and the loop never reads it.
		/// </summary>
		private static readonly DocumentPermissions[] bitPermissions = new DocumentPermissions[] { DocumentPermissions.None, DocumentPermissions.Print, DocumentPermissions.PrintHighResolution, DocumentPermissions.ChangeContent, DocumentPermissions.CopyContent, DocumentPermissions.CopyContentForAccessibility, DocumentPermissions.AssembleDocument, DocumentPermissions.CommentAndFillForm };
		
		public static RelationshipInfo CreateEntry(IDigestSigner inputStream, string protocol, string host, string userInfo, string path, string query) {
			return new RelationshipInfo(inputStream, protocol, host, userInfo, path, query);
		}
		
		/// <summary>
		/// A plain cast: any int, including one with no named member, is returned unchanged.
		/// </summary>
		public static DocumentSettings2 ToEnumValue(int value) {
			return (DocumentSettings2)value;
		}
	}
	
	internal sealed partial class PdfWidgetDictionary : CidSystemInfoBase {
		/// <summary>
		/// Each descriptor pairs a key name with an object type, a number and a requirement. The
		/// setters below pass these descriptors to SetInheritableValue.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyDescriptor rotationKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222237), PdfObjectType2.Number, 417, PdfVersion.PDF_1_0, PdfRequirement.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyDescriptor borderColorKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088596), PdfObjectType2.Array, 417, PdfVersion.PDF_1_0, PdfRequirement.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyDescriptor backgroundColorKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088621), PdfObjectType2.Array, 417, PdfVersion.PDF_1_0, PdfRequirement.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyDescriptor characteristicsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865336073), PdfObjectType2.Dictionary, 418, PdfVersion.PDF_1_0, PdfRequirement.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyDescriptor captionLayoutKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088614), PdfObjectType2.Number, 418, PdfVersion.PDF_1_0, PdfRequirement.Optional);

		/// <summary>
		/// captionKeys and appearanceKeys each hold three descriptors indexed by
		/// (int)AppearanceState. Any state that does not convert to 0, 1 or 2 makes the setters
		/// throw IndexOutOfRangeException.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyDescriptor[] captionKeys = new PdfKeyDescriptor[] { new PdfKeyDescriptor(ResourceStrings.GetString(-1865088646), PdfObjectType2.String, 417, PdfVersion.PDF_1_0, PdfRequirement.Optional)
													   , new PdfKeyDescriptor(ResourceStrings.GetString(-1865088639), PdfObjectType2.String, 417, PdfVersion.PDF_1_0, PdfRequirement.Optional)
													   , new PdfKeyDescriptor(ResourceStrings.GetString(-1865046160), PdfObjectType2.String, 417, PdfVersion.PDF_1_0, PdfRequirement.Optional) };
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfKeyDescriptor[] appearanceKeys = new PdfKeyDescriptor[] { new PdfKeyDescriptor(ResourceStrings.GetString(-1865224082), PdfObjectType2.Stream, 418, PdfVersion.PDF_1_0, PdfRequirement.Indirect)
													   , new PdfKeyDescriptor(ResourceStrings.GetString(-1865088632), PdfObjectType2.Stream, 418, PdfVersion.PDF_1_0, PdfRequirement.Indirect)
													   , new PdfKeyDescriptor(ResourceStrings.GetString(-1865413022), PdfObjectType2.Stream, 418, PdfVersion.PDF_1_0, PdfRequirement.Indirect) };
		
		/// <summary>
		/// Registers a factory with DataSource2.bnmd that wraps an existing PdfDictionary. It runs
		/// once, before the type is first used.
		/// </summary>
		static PdfWidgetDictionary() {
			DataSource2.bnmd(TypeFactory.axri<PdfWidgetDictionary>(new Func<PdfDictionary, PdfWidgetDictionary>(dictionary => new PdfWidgetDictionary(dictionary))));
		}
		
		private PdfWidgetDictionary(PdfDictionary dictionary) {
			this.inner = dictionary;
			// Stores this wrapper on the dictionary (cyty), linking the raw dictionary back to its
			// wrapper.
			this.inner.cyty = this;
		}
		
		internal static PdfWidgetDictionary Create() {
			return new PdfWidgetDictionary(PdfDictionary.Create());
		}
		
		internal override DataSource2 Source => this.inner;
		
		[SpecialName]
		internal override PdfDictionary GetPdfObject() {
			return this.inner;
		}
		
		/// <summary>
		/// A rotation of 0 is written as null; any other value is stored through
		/// CachedNumber.FromInt32.
		/// </summary>
		public void SetRotation(int s) => this.inner.SetInheritableValue(rotationKey, s != 0 ? CachedNumber.FromInt32(s) : null);
		
		/// <summary>
		/// A missing color writes null; otherwise the color's ToArray result is stored.
		/// </summary>
		public void SetBorderColor(ColorValue4? listNumLeftIndentData) => this.inner.SetInheritableValue(PdfWidgetDictionary.borderColorKey, listNumLeftIndentData.HasValue ? listNumLeftIndentData.Value.ToArray() : null);
		
		public void SetBackgroundColor(ColorValue4? numIndentData) => this.inner.SetInheritableValue(PdfWidgetDictionary.backgroundColorKey, numIndentData.HasValue ? numIndentData.Value.ToArray() : null);
		
		/// <summary>
		/// Passing null writes null for the characteristics key; otherwise the annotation
		/// dictionary returned by cpuf(false) is stored.
		/// </summary>
		private void SetCharacteristics(WidgetAnnotation td) => this.inner.SetInheritableValue(characteristicsKey, td?.Dictionary().cpuf(false));

		/// <summary>
		/// Getters read through acjz() and fall back to a default when it returns null: Always
		/// here, true for GetHidden, WidgetAnnotation.CenterPoint for GetRotationAngle and false
		/// for GetNoRotate.
		/// </summary>
		public HighlightMode2 GetHighlightMode() => this.acjz()?.cika() ?? HighlightMode2.Always;
		
		/// <summary>
		/// Each setter gets its object from ackb() and updates it. It then writes null for the
		/// characteristics entry when the new value equals the getter's default and
		/// IsDefaultState() holds.
		/// </summary>
		public void SetHighlightMode(HighlightMode2 leader) {
			var td = this.ackb();
			td.SetMode(leader);
			if (leader == HighlightMode2.Always && td.IsDefaultState())
				this.SetCharacteristics(null);
		}
		
		public bool GetHidden() => this.acjz()?.cikc() ?? true;
		
		public void SetHidden(bool deleted) {
			var td = this.ackb();
			// Clearing happens when deleted is true, because true is GetHidden's default.
			td.SetState(deleted);
			if (deleted && td.IsDefaultState())
				this.SetCharacteristics(null);
		}
		
		public Point2D GetRotationAngle() => this.acjz()?.GetCenter() ?? WidgetAnnotation.CenterPoint;
		
		public void SetRotationAngle(Point2D level) {
			var td = this.ackb();
			td.SetCenter(level);
			if (level == WidgetAnnotation.CenterPoint && td.IsDefaultState())
				this.SetCharacteristics(null);
		}
		
		public bool GetNoRotate() => this.acjz()?.cikj() ?? false;
		
		public void SetNoRotate(bool flip) {
			var td = this.ackb();
			td.SetChecked(flip);
			if (!flip && td.IsDefaultState())
				this.SetCharacteristics(null);
		}
		
		/// <summary>
		/// A CaptionLayout of 0 is written as null.
		/// </summary>
		public void SetCaptionLayout(CaptionLayout size) => this.inner.SetInheritableValue(captionLayoutKey, size != 0 ? CachedNumber.FromInt32((int)size) : null);
		
		/// <summary>
		/// True only when every check passes: acjt() is zero, acjv() and acjx() are null, no
		/// caption or appearance is set for any of the three states, the characteristics are absent
		/// or default, and the layout is TextOnly.
		/// </summary>
		public bool IsTextOnly() => this.acjt() == 0 &&
			  this.acjv() == null &&
			  this.acjx() == null &&
			  this.ackn(AppearanceState.Normal) == null && this.ackn(AppearanceState.Rollover) == null && this.ackn(AppearanceState.Down) == null &&
			  this.ackp(AppearanceState.Normal) == null && this.ackp(AppearanceState.Rollover) == null && this.ackp(AppearanceState.Down) == null &&
			  (this.acjz()?.IsDefaultState() ?? true) &&
			  this.ackk() == CaptionLayout.TextOnly;
		
		public void SetCaption(AppearanceState which, ByteSequence value) => this.inner.SetInheritableValue(captionKeys[(int)which], value);
		
		/// <summary>
		/// A null FormXObject writes null; otherwise its underlying stream is stored.
		/// </summary>
		public void SetAppearance(AppearanceState which, FormXObject value) => this.inner.SetInheritableValue(appearanceKeys[(int)which], value?.GetPdfObject().StreamValue);
		
		private readonly PdfDictionary inner;
	}
	
	/// <summary>
	/// Wraps the XmlWriter in an XmlContentWriter, picks an exporter from options.HtmlType and runs
	/// it through one fixed sequence. Dispose disposes only the wrapper.
	/// </summary>
	internal sealed class DocumentHtmlWriter : IDisposable {
		public DocumentHtmlWriter(DocumentModel document, XmlWriter writer, HtmlSaveOptions options, string resFilesFolderPath) {
			// The wrapper must exist before CreateExporter runs, because each exporter is
			// constructed with it.
			this.writer = new XmlContentWriter(writer);
			this.CreateExporter(document, options, resFilesFolderPath);
		}
		
		public void WriteDocument() {
			// The four exporter calls run in this order, and the wrapper is flushed after them.
			this.exporter.__n1ebc2c3bdee176a18e24ea20();
			this.exporter.BeginElement();
			this.exporter.EndElement();
			this.exporter.EndDocument();
			this.writer.Flush();
		}
		
		public void Dispose() => this.writer.Dispose();
		
		private void CreateExporter(DocumentModel documentModel, HtmlSaveOptions options, string resFilesFolderPath) {
			// Html and Xhtml share HtmlImageSaver and Mhtml uses MhtmlWriter. Any other HtmlType
			// leaves exporter null.
			switch (options.HtmlType) {
				case HtmlType.Html:
				case HtmlType.Xhtml:
					this.exporter = new HtmlImageSaver(documentModel, options, this.writer, resFilesFolderPath);
					break;
				case HtmlType.Mhtml:
					this.exporter = new MhtmlWriter(documentModel, options, this.writer, resFilesFolderPath);
					break;
			}
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly XmlContentWriter writer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private HtmlExportBase exporter;
	}
	
	/// <summary>
	/// A run within a line, linked to its neighbours through previous and next. Its position is
	/// found by building on the bounds of the runs before it.
	/// </summary>
	internal sealed class TextLayoutRun : IRecordSource {
		internal TextLayoutRun(TextGlyphCollection tabLayout, ref ByteSlice cluster, StringEncodingKind element, double widthAvailable) {
			FontMetrics handler = tabLayout.blco().lpb().arjb();
			this.line = tabLayout;
			this.format = element;
			// cluster is passed by reference and may be moved by this call. position keeps its
			// value after the call, and text is derived from the same glyph index and cluster.
			this.glyphIndex = handler.__n4b183c33ab52d8cc2df1d075(ref cluster);
			this.position = cluster;
			this.text = handler.__n7378c31c29936bf1548eceea(this.GetGlyphIndex(), cluster);
			// The width is scaled by 0.001, so 500 becomes a duration of 0.5.
			this.SetDuration(widthAvailable * 0.001);
		}
		
		internal StringEncodingKind GetFormat() {
			return this.format;
		}
		
		internal ByteSlice GetPosition() {
			return this.position;
		}
		
		public double GetDuration() {
			return this.duration;
		}
		
		internal void SetDuration(double value) {
			this.duration = value;
		}
		
		public int GetGlyphIndex() {
			return this.glyphIndex;
		}
		
		public string Text {
			get => this.text;
		}
		
		public TextGlyphCollection GetLine() {
			return this.line;
		}
		
		public TextLayoutRun GetPrevious() {
			// The run equal to line.blcf reports no predecessor, and GetNext stops before
			// returning line.blcf, so a walk in either direction stops at it.
			return this.previous != null && this != this.line.blcf ? this.previous : null;
		}
		
		public TextLayoutRun GetNext() {
			return this.next != null && this.next != this.line.blcf ? this.next : null;
		}
		
		internal void Detach() {
			this.line = null;
			this.previous = this.next = null;
		}
		
		[SpecialName]
		public Quad GetBounds() {
			DoubleRect baseOrigin = this.ResolveBounds();
			return this.GetLine().blco().los(null).btly(baseOrigin, this.GetLine().blcm());
		}
		
		internal Quad GetBoundsWithOffsets(out Point2D extent, out Point2D inset) {
			DoubleRect baseOrigin = this.ResolveBounds();
			return this.GetLine().blco().los(null).btly(baseOrigin, this.GetLine().blcm(), out extent, out inset);
		}
		
		/// <summary>
		/// Bounds are computed once and cached. SetDuration and Detach leave the cache as it is.
		/// </summary>
		internal DoubleRect ResolveBounds() => this.cachedBounds ?? (this.cachedBounds = this.ComputeBounds()).Value;
		
		private DoubleRect ComputeBounds() {
			EvaluationContext a = this.GetLine().blco();
			TextLayoutRun predecessor = this.GetPrevious();
			// The predecessor's bounds are resolved first, recursively through any uncached runs
			// before it. A first run uses a zeroed rectangle, so its offset is only its own
			// progression.
			DoubleRect baseOrigin = predecessor?.ResolveBounds() ?? default(DoubleRect);
			DoubleRect itemOrigin = a.los(null).btmb(this.GetGlyphIndex(), null), layoutOrigin = itemOrigin;
			double codeLead = 0;
			// Extra lead is a.lot() when there is a predecessor, plus a.lov() when the text equals
			// one particular resource string.
			if (predecessor != null)
				codeLead += a.lot();
			if (this.Text == ResourceStrings.GetString(-1865220374))
				codeLead += a.lov();
				
			double layoutProgression = this.GetDuration();
			if (codeLead != 0) {
				// An lpd() of zero is replaced by 1. Example: duration 0.5, lead 2 and lpd 4 give
				// a progression of 1.0.
				double offsetSpacing = a.lpd() == 0 ? 1 : a.lpd();
				layoutProgression += codeLead / offsetSpacing;
			}
			// When the flag is set, runs stack downward from the predecessor's bottom; otherwise
			// they move right from its right edge. A predecessor right edge of 10 with progression
			// 1.0 puts the left edge at the item's left + 11.
			if (a.lpb().__nf6c2b1ee51ca810a94ee2fbd())
				layoutOrigin = new DoubleRect(itemOrigin.GetLeft(), itemOrigin.GetTop() + baseOrigin.GetBottom() + layoutProgression, itemOrigin.GetWidth(), itemOrigin.GetHeight());
			else
				layoutOrigin = new DoubleRect(itemOrigin.GetLeft() + baseOrigin.GetRight() + layoutProgression, itemOrigin.GetTop(), itemOrigin.GetWidth(), itemOrigin.GetHeight());
				
			return layoutOrigin;
		}
		
		public override string ToString() {
			return this.Text;
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal TextGlyphCollection line;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal TextLayoutRun previous;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal TextLayoutRun next;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal DoubleRect? cachedBounds;
		private readonly StringEncodingKind format;
		private readonly ByteSlice position;
		private double duration;
		private readonly int glyphIndex;
		private readonly string text;
	}
	
	/// <summary>
	/// Holds the two 16-bit coordinates of a window-origin record, reads and writes them in binary,
	/// describes them as text, and passes them to a draw context.
	/// </summary>
	[External.Wmf.WmfRecord(Type = MetafileRecordType.META_SETWINDOWORG, Size = 5u)]
	internal sealed class WmfSetWindowOrgRecord : WmfRecord2 {
		public WmfSetWindowOrgRecord() {}
		
		public short GetX() {
			return this.x;
		}
		
		public void SetX(short value) {
			this.x = value;
		}
		
		public short GetY() {
			return this.y;
		}
		
		public void SetY(short value) {
			this.y = value;
		}
		
		public override void ReadFrom(BinaryReader reader) {
			// The stored order is Y then X, and WriteTo and AppendDetails keep that order.
			// Changing one side alone would swap the coordinates on a round trip.
			this.SetY(reader.ReadInt16());
			this.SetX(reader.ReadInt16());
		}
		
		public override void WriteTo(BinaryWriter stream) {
			// The base part is written first, followed by the two fields.
			base.WriteTo(stream);
			stream.Write(this.GetY());
			stream.Write(this.GetX());
		}
		
		protected override void AppendDetails(StringBuilder output) {
			base.AppendDetails(output);
			output.AppendLine(ResourceStrings.GetString(-1865301234) + this.GetY().ToString());
			output.AppendLine(ResourceStrings.GetString(-1865301132) + this.GetX().ToString());
		}
		
		public override void __nff746b11ce04fafd0e72961b(DrawContext graphicsContext) {
			// The draw call takes X first, which is the reverse of the stored order.
			graphicsContext.cwwd(this.GetX(), this.GetY());
		}
		
		private short x;
		private short y;
	}
}
