/*
 * Gathers helpers for layout, drawing and loading. ZoomState exposes a layout's horizontal scale.
 * RecordingCanvas captures drawing calls as an ordered list of operation kinds, each with an index
 * into a per-kind list in a RecordingStorage, and later replays them onto a real canvas.
 * CultureFormatter maps built-in number format ids to format codes, preferring a culture's
 * language-group table, and decides whether a format denotes a date. DocumentLoader registers read
 * jobs before a single load, then walks a stream's entries and hands each named entry to the jobs
 * registered for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using System.Threading;

/// <summary>
/// Adapts a LayoutParameters object to ContextBase. The scale read and written here is the layout's
/// X scale, so SetScale changes are seen by anyone else holding the same layout.
/// </summary>
internal sealed class ZoomState : ContextBase
{
	private readonly LayoutParameters layout;
	
	public ZoomState(LayoutParameters layout, bool flag) : base(flag)
	{
		this.layout = layout;
	}
	
	public double Scale()
	{
		return layout.GetScaleX();
	}
	
	public override bool __n8fbfb7cebeeb0fe09a699ea6()
	{
		return layout.IsEnabled();
	}
	
	/// <summary>
	/// The magnitude of this context is its horizontal scale alone.
	/// </summary>
	public override double Magnitude()
	{
		return Scale();
	}
	
	#region Methods
	
	public void SetScale(double value)
	{
		layout.SetScaleX(value);
	}
	
	/// <summary>
	/// Invariant culture keeps the output format the same whatever the current culture is.
	/// </summary>
	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535805143), Scale(), __n8fbfb7cebeeb0fe09a699ea6(), wug());
	}
	#endregion Methods
}

/// <summary>
/// An image source whose content is a list of recorded drawing operations rather than encoded
/// pixels, so the ImageSource data members below all throw NotSupportedException.
/// </summary>
internal sealed class RecordingCanvas : ImageSource
{
	private readonly TextStyleKey documentSource;
	private readonly RecordingStorage storage;
	private RecordingMetadata metadata;
	/// <summary>
	/// Each entry pairs an operation kind with the index of its arguments in the matching storage
	/// list. Kinds without arguments store 0. Entries are only appended, so list order is replay
	/// order.
	/// </summary>
	private readonly List<(RecordedOperation, int)> operations = new List<(RecordedOperation, int)>();
	
	internal RecordingCanvas(TextStyleKey documentSource, RecordingStorage storage)
	{
		this.documentSource = documentSource;
		this.storage = storage;
	}
	
	public TextStyleKey GetDocumentSource()
	{
		return documentSource;
	}
	
	public RecordingMetadata GetMetadata()
	{
		return metadata;
	}
	
	internal void SetMetadata(RecordingMetadata value)
	{
		metadata = value;
	}
	
	#region Methods
	
	/// <summary>
	/// Every context created here writes into this canvas's operation list and storage, so several
	/// contexts append to one recording.
	/// </summary>
	public RecordingContext CreateContext()
	{
		return new RecordingContext(this);
	}
	
	/// <summary>
	/// Replays operations in recorded order and reads each one's arguments back from storage by its
	/// saved index. Rectangles, images that are not recordings, and layer pops go to the context;
	/// every other kind goes to the canvas.
	/// </summary>
	public void Replay(DrawingCanvas canvas, DrawingContext2 context)
	{
		for (int i = 0; i < operations.Count; i++) {
			(RecordedOperation, int) operation = operations[i];
			int index = operation.Item2;
			
			switch (operation.Item1) {
				case RecordedOperation.DrawRectangle:
				var rectangle = storage.bboz[index];
				context.DrawRectangle(rectangle.Item1, rectangle.Item2, rectangle.Item3);
				break;
				
				case RecordedOperation.DrawPath:
				var path = storage.bbpa[index];
				canvas.bdsr(path.Item1, path.Item2, path.Item3);
				break;
				
				case RecordedOperation.DrawGlyphRunWithTransformAndPen:
				var glyphRun = storage.bbpb[index];
				canvas.bdsq(glyphRun.Item1, glyphRun.Item2, glyphRun.Item3);
				break;
				
				case RecordedOperation.DrawImage:
				var image = storage.bbpc[index];
				// A nested recording goes to the canvas as a whole instead of through
				// context.DrawImage.
				var recording = image.Item1 as RecordingCanvas;
				if (recording != null) {
					canvas.bdsv(recording, image.Item2);
				}
				else {
					context.DrawImage(image.Item1, image.Item2);
				}
				break;
				
				case RecordedOperation.DrawShading:
				var shading = storage.bbpi[index];
				canvas.bdsy(shading.Item1, shading.Item2, shading.Item3);
				break;
				
				case RecordedOperation.PushLayer:
				var layer = storage.bbpj[index];
				canvas.bdtd(layer.Item1, layer.Item2);
				break;
				
				case RecordedOperation.PopLayer:
				context.PopLayer();
				break;
				
				case RecordedOperation.Push:
				canvas.bdte();
				break;
				
				case RecordedOperation.Pop:
				canvas.bdtf();
				break;
				
				case RecordedOperation.PrependTransform:
				Matrix3x2 transform = storage.bbpd[index];
				canvas.bdtg(in transform);
				break;
				
				case RecordedOperation.IntersectClipWithRectangle:
				ClipRegion clip = storage.bbpe[index];
				canvas.bdti(in clip);
				break;
				
				case RecordedOperation.IntersectClipWithPath:
				canvas.bdti(storage.bbpf[index]);
				break;
				
				case RecordedOperation.IntersectClipWithSequenceOfTransformedGlyphRuns:
				var range = storage.bbph[index];
				// The stored pair is (start, count) in the shared glyph-run list. For example, (3,
				// 2) replays the runs at positions 3 and 4.
				canvas.bdti((IEnumerable<(GlyphRun3, Matrix3x2)>)storage.bbpg.GetRange(range.Item1, range.Item2), context.deml);
				break;
				
				default:
				// Reached only for a value outside the enumeration, because every defined kind has
				// a case.
				throw new NotSupportedException();
			}
		}
	}
	
	public override string ToString()
	{
		return $"{typeof(RecordingCanvas)}{StringTable.GetLabel(-535541386)}{operations.Count}";
	}
	
	/// <summary>
	/// These ImageSource members have no meaning for a recording and throw NotSupportedException.
	/// </summary>
	object ImageSource.DataKey
	{
		get { throw new NotSupportedException(); }
	}
	
	ImageCodec ImageSource.__n59ced1bab6c71a52dfd04537()
	{
		throw new NotSupportedException();
	}
	
	Stream ImageSource.__nccf6b25b4385b0fe88954e46()
	{
		throw new NotSupportedException();
	}
	
	double ImageSource.__n8f46ca9a91c880aa6d72f76f()
	{
		throw new NotSupportedException();
	}
	
	double ImageSource.__nc0b8d37c6f2aec5ff772d7c5()
	{
		throw new NotSupportedException();
	}
	
	double ImageSource.__ndd495fe1d2237bce0b8f6032()
	{
		throw new NotSupportedException();
	}
	#endregion Methods
	
	/// <summary>
	/// A drawing context that records instead of drawing. Only calls with a matching
	/// RecordedOperation are supported; every other member throws NotSupportedException.
	/// </summary>
	public sealed class RecordingContext : DrawingContext2
	{
		private readonly RecordingCanvas owner;
		
		internal RecordingContext(RecordingCanvas owner)
		{
			this.owner = owner;
		}
		
		/// <summary>
		/// Creates the storage list on first use, which is why the field is passed by reference,
		/// and returns the new item's position. Example: adding to a list that holds 2 items
		/// returns 2.
		/// </summary>
		private static int AddEntry<T>(ref List<T> list, T item)
		{
			(list ?? (list = new List<T>())).Add(item);
			return list.Count - 1;
		}
		
		public override int PageNumber
		{
			get { throw new NotSupportedException(); }
		}
		
		public override int LineNumber
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}
		
		#region Methods
		
		/// <summary>
		/// Operations are stored as they arrive, so closing has nothing to do, and the recording
		/// stays available for Replay.
		/// </summary>
		public override void Close()
		{
		}
		
		public override void Clear(Brush3 brush)
		{
			throw new NotSupportedException();
		}
		
		public override void DrawLine(Pen pen, Vector2 start, Vector2 end)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// The arguments are stored as one tuple in storage; the operation entry keeps only the
		/// tuple's index.
		/// </summary>
		public override void DrawRectangle(Brush3 brush, Pen pen, ClipRegion bounds)
		{
			owner.operations.Add((RecordedOperation.DrawRectangle, AddEntry(ref owner.storage.bboz, (brush, pen, bounds))));
		}
		
		public override void DrawRectangleWithOptions(Brush3 brush, Pen pen, ClipRegion bounds, ImageSize size)
		{
			throw new NotSupportedException();
		}
		
		public override void DrawEllipse(Brush3 brush, Pen pen, Vector2 center, ImageSize size)
		{
			throw new NotSupportedException();
		}
		
		public override void __nfef7fb2cd2e9cf209115342b(Pen pen, Vector2[] points)
		{
			throw new NotSupportedException();
		}
		
		public override void DrawPolygon(Brush3 brush, Pen pen, Vector2[] points, FillRule3 fillRule)
		{
			throw new NotSupportedException();
		}
		
		public override void DrawRoundedRectangle(Brush3 brush, Pen pen, ClipRegion bounds, double radiusX, double radiusY)
		{
			throw new NotSupportedException();
		}
		
		public override void DrawPath(Brush3 brush, Pen pen, PathGeometry geometry)
		{
			owner.operations.Add((RecordedOperation.DrawPath, AddEntry(ref owner.storage.bbpa, (brush, pen, geometry))));
		}
		
		private protected override void DrawPathCore(Brush3 brush, Pen pen, PathGeometry geometry)
		{
			throw new NotSupportedException();
		}
		
		public override void __n4c1a6caec1e5ad98b272e544(GemBox.Drawing.FormattedText text, Vector2 origin, float scale = 1f)
		{
			throw new NotSupportedException();
		}
		
		public override void DrawGlyphRun(GlyphRun3 glyphRun, Vector2 origin)
		{
			throw new NotSupportedException();
		}
		
		public override void DrawGlyphRun(GlyphRun3 glyphRun, Matrix3x2 transform, Pen pen)
		{
			owner.operations.Add((RecordedOperation.DrawGlyphRunWithTransformAndPen, AddEntry(ref owner.storage.bbpb, (glyphRun, transform, pen))));
		}
		
		public override void DrawImage(ImageSource image, ClipRegion bounds)
		{
			owner.operations.Add((RecordedOperation.DrawImage, AddEntry(ref owner.storage.bbpc, (image, bounds))));
		}
		
		public override void DrawImageWithBounds(Brush3 brush, Pen pen, ClipRegion bounds, double left, double top, double right, double bottom)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// This is not an override, so shading can only be recorded by a caller that holds a
		/// RecordingContext directly.
		/// </summary>
		public void DrawShading2(Shading shading, ColorValue color, bool flag)
		{
			owner.operations.Add((RecordedOperation.DrawShading, AddEntry(ref owner.storage.bbpi, (shading, color, flag))));
		}
		
		public override void PushLayer(BlendMode3 blendMode = BlendMode3.Normal, LayerFilter filter = null)
		{
			owner.operations.Add((RecordedOperation.PushLayer, AddEntry(ref owner.storage.bbpj, (blendMode, filter))));
		}
		
		/// <summary>
		/// Pops and pushes carry no arguments and store 0 as their index, which Replay does not
		/// read.
		/// </summary>
		public override void PopLayer()
		{
			owner.operations.Add((RecordedOperation.PopLayer, 0));
		}
		
		public override void Push()
		{
			owner.operations.Add((RecordedOperation.Push, 0));
		}
		
		public override void Pop()
		{
			owner.operations.Add((RecordedOperation.Pop, 0));
		}
		
		public override void PrependTransform(Matrix3x2 transform)
		{
			owner.operations.Add((RecordedOperation.PrependTransform, AddEntry(ref owner.storage.bbpd, transform)));
		}
		
		public override void IntersectClip(ClipRegion clip)
		{
			owner.operations.Add((RecordedOperation.IntersectClipWithRectangle, AddEntry(ref owner.storage.bbpe, clip)));
		}
		
		public override void IntersectClip(PathGeometry geometry)
		{
			owner.operations.Add((RecordedOperation.IntersectClipWithPath, AddEntry(ref owner.storage.bbpf, geometry)));
		}
		
		/// <summary>
		/// Adds the runs to the shared glyph-run list at once and records where they start and how
		/// many were added. Example: with 5 runs already stored and 3 new ones, the range (5, 3)
		/// goes to the range list, and the operation keeps that range's index.
		/// </summary>
		public override void IntersectClip(IEnumerable<(GlyphRun3, Matrix3x2)> glyphRuns)
		{
			RecordingStorage storage = owner.storage;
			List<(GlyphRun3, Matrix3x2)> list = storage.bbpg ?? (storage.bbpg = new List<(GlyphRun3, Matrix3x2)>());
			int start = list.Count;
			list.AddRange(glyphRuns);
			owner.operations.Add((RecordedOperation.IntersectClipWithSequenceOfTransformedGlyphRuns, AddEntry(ref owner.storage.bbph, (start, list.Count - start))));
		}
		
		public override void BeginHyperlink(string target, bool isExternal, int page, string toolTip)
		{
			throw new NotSupportedException();
		}
		
		public override void EndHyperlink(ClipRegion bounds)
		{
			throw new NotSupportedException();
		}
		
		public override bool IsSignatureAnnotation(object value)
		{
			throw new NotSupportedException();
		}
		
		public override DrawingContext2 CreateSignatureDrawingContext(ClipRegion bounds)
		{
			throw new NotSupportedException();
		}
		
		public override object SignatureDetached
		{
			get { throw new NotSupportedException(); }
		}
		
		public override bool CreateBookmarksUsingHeadings
		{
			get { throw new NotSupportedException(); }
		}
		
		public override bool CreateBookmarksUsingBookmarks
		{
			get { throw new NotSupportedException(); }
		}
		
		public override void AddBookmark(int level, string title)
		{
			throw new NotSupportedException();
		}
		
		public override ImageSource GetImageSource(object key)
		{
			throw new NotSupportedException();
		}
		
		protected override DrawingContext2 CreateImageSourceCore(object key, ImageSize size, out ImageSource image)
		{
			throw new NotSupportedException();
		}
		
		public override void WriteComment(string comment)
		{
			throw new NotSupportedException();
		}
		#endregion Methods
	}
	
	/// <summary>
	/// Each kind maps to one storage list, with two exceptions: PopLayer, Push and Pop carry no
	/// arguments, and the glyph-run clip uses both a run list and a range list.
	/// </summary>
	private enum RecordedOperation
	{
		DrawRectangle = 0,
		DrawPath = 1,
		DrawGlyphRunWithTransformAndPen = 2,
		DrawImage = 3,
		DrawShading = 4,
		PushLayer = 5,
		PopLayer = 6,
		Push = 7,
		Pop = 8,
		PrependTransform = 9,
		IntersectClipWithRectangle = 10,
		IntersectClipWithPath = 11,
		IntersectClipWithSequenceOfTransformedGlyphRuns = 12,
	}
}

/// <summary>
/// The default is read once, when the class is first used, and the same instance is returned every
/// time.
/// </summary>
internal static class DefaultFontProvider
{
	private static readonly DitherStrategy defaultFont = PropertyIdentifiers.GetIdentifier08();
	
	public static DitherStrategy GetDefaultFont()
	{
		return defaultFont;
	}
}

/// <summary>
/// Looks up format codes by id and ids by code. It tries the culture's language-group table first
/// when the culture has a group, then the standard table. It also classifies format codes as dates
/// by scanning their runs of letters.
/// </summary>
internal static class CultureFormatter
{
	/// <summary>
	/// Locale ids for the system long time and long date formats; ResolveFormat replaces them with
	/// the culture's own patterns.
	/// </summary>
	private const int SystemLongTimeFormatId = 0xF400;
	private const int SystemLongDateFormatId = 0xF800;
	
	private static readonly Dictionary<int, string> standardFormats;
	private static readonly Dictionary<string, int> standardFormatIds;
	private static readonly IDictionary<int, string> chtFormats;
	private static readonly Dictionary<string, int> chtFormatIds;
	private static readonly IDictionary<int, string> chsFormats;
	private static readonly Dictionary<string, int> chsFormatIds;
	private static readonly IDictionary<int, string> jpnFormats;
	private static readonly Dictionary<string, int> jpnFormatIds;
	private static readonly IDictionary<int, string> korFormats;
	private static readonly Dictionary<string, int> korFormatIds;
	private static readonly IDictionary<int, string> thaFormats;
	private static readonly Dictionary<string, int> thaFormatIds;
	private static IDictionary<LanguageGroup, IDictionary<int, string>> localizedFormats;
	private static IDictionary<LanguageGroup, IDictionary<string, int>> localizedFormatIds;
	
	public static bool IsBuiltIn(int builtInFormatId)
	{
		// Id 0 counts as built in even without a table entry.
		return builtInFormatId == 0 || standardFormats.ContainsKey(builtInFormatId);
	}
	
	public static bool IsBuiltIn(int builtInFormatId, string formatCode)
	{
		// For id 0, the code must be null, empty or equal to one fixed label. Any other id must
		// map to exactly this code, compared ordinally and case-sensitively.
		if (builtInFormatId == 0) {
			return string.IsNullOrEmpty(formatCode) || formatCode == StringTable.GetLabel(-535630928);
		}
		
		string predefinedFormat;
		return TryGetFormatCode(builtInFormatId, out predefinedFormat) && formatCode == predefinedFormat;
	}
	
	public static bool TryGetFormatCode(int builtInFormatId, out string formatCode)
	{
		return standardFormats.TryGetValue(builtInFormatId, out formatCode);
	}
	
	public static bool TryGetFormatCode(int builtInFormatId, CultureInfo cultureInfo, out string formatCode)
	{
		// A null culture, or one outside the five groups, uses only the standard table. A grouped
		// culture whose table lacks the id also falls back to the standard table.
		LanguageGroup languageGroup = cultureInfo != null ? GetLanguageGroup(cultureInfo) : LanguageGroup.None;
		
		if (languageGroup != LanguageGroup.None && localizedFormats[languageGroup].TryGetValue(builtInFormatId, out formatCode)) {
			return true;
		}
		
		return standardFormats.TryGetValue(builtInFormatId, out formatCode);
	}
	
	public static bool TryGetFormatId(string formatCode, out int builtInFormatId)
	{
		// A null code is looked up as an empty string, because Dictionary keys cannot be null.
		return standardFormatIds.TryGetValue(formatCode ?? string.Empty, out builtInFormatId);
	}
	
	public static bool TryGetFormatId(string formatCode, CultureInfo cultureInfo, out int builtInFormatId)
	{
		LanguageGroup languageGroup = cultureInfo != null ? GetLanguageGroup(cultureInfo) : LanguageGroup.None;
		
		if (languageGroup != LanguageGroup.None) {
			if (localizedFormatIds[languageGroup].TryGetValue(formatCode ?? string.Empty, out builtInFormatId)) {
				return true;
			}
		}
		
		return standardFormatIds.TryGetValue(formatCode ?? string.Empty, out builtInFormatId);
	}
	
	#region Methods
	
	/// <summary>
	/// Ids 14 and 22 are built from the culture's own date and time patterns, so they follow the
	/// culture even without a localized table.
	/// </summary>
	public static string GetBuiltInFormat(int formatId, CultureInfo cultureInfo)
	{
		if (cultureInfo == null) {
			cultureInfo = CultureInfo.CurrentCulture;
		}
		
		switch (formatId) {
			case 14:
			// One trailing non-letter is dropped, so a pattern like "d.M.yyyy." becomes
			// "d.M.yyyy".
			return TrimTrailingSeparator(cultureInfo.DateTimeFormat.ShortDatePattern);
			
			case 22:
			// TrimEnd strips the AM/PM designator letters and spaces from the end, so "h:mm tt"
			// becomes "h:mm".
			return TrimTrailingSeparator(cultureInfo.DateTimeFormat.ShortDatePattern) + StringTable.GetLabel(-535622646) + cultureInfo.DateTimeFormat.ShortTimePattern.TrimEnd('t', ' ');
			
			default:
			string formatCode;
			
			if (!TryGetFormatCode(formatId, cultureInfo, out formatCode)) {
				// An unknown id returns a fixed label rather than null.
				return StringTable.GetLabel(-535630928);
			}
			
			return formatCode;
		}
	}
	
	public static string ResolveFormat(string formatCode, CultureInfo cultureInfo)
	{
		if (cultureInfo == null) {
			cultureInfo = CultureInfo.CurrentCulture;
		}
		
		int localeId;
		
		// Only codes carrying one of the two system locale ids are replaced. Every other code,
		// including one with a different locale id, is returned unchanged.
		if (TryParseLocaleId(formatCode, out localeId)) {
			switch (localeId) {
				case SystemLongTimeFormatId:
				return cultureInfo.DateTimeFormat.LongTimePattern;
				
				case SystemLongDateFormatId:
				return cultureInfo.DateTimeFormat.LongDatePattern;
			}
		}
		
		return formatCode ?? StringTable.GetLabel(-535630928);
	}
	
	public static object ToDateValue(object cellValue, IntOrStringValue numberFormat, bool date1904)
	{
		// Only Int32 and Double values are converted. Null, strings and other numeric types such
		// as Int64 or Decimal are returned as they are.
		TypeCode typeCode = Convert.GetTypeCode(cellValue);
		
		if (typeCode == TypeCode.Int32 || typeCode == TypeCode.Double) {
			if (!IsDateFormat(numberFormat)) {
				return cellValue;
			}
			
			return GemBox.Spreadsheet.Utilities.GetDecodedDateTime(Convert.ToDouble(cellValue, CultureInfo.InvariantCulture), date1904);
		}
		
		return cellValue;
	}
	
	/// <summary>
	/// On a non-date format, date is set to default(DateTime) and false is returned; the number
	/// itself is never checked.
	/// </summary>
	public static bool TryGetDate(double cellValue, IntOrStringValue numberFormat, bool date1904, out DateTime date)
	{
		if (IsDateFormat(numberFormat)) {
			date = GemBox.Spreadsheet.Utilities.GetDecodedDateTime(Convert.ToDouble((object)cellValue, CultureInfo.InvariantCulture), date1904);
			return true;
		}
		
		date = default(DateTime);
		return false;
	}
	
	internal static bool IsDateFormat(IntOrStringValue numberFormat)
	{
		if (numberFormat == null) {
			return false;
		}
		
		// Ids 14 through 22 are dates outright; any other id is judged by its format text from
		// FormatValue.
		if (numberFormat.GetNumberValue().HasValue) {
			int builtInFormatId = numberFormat.GetNumberValue().Value;
			return builtInFormatId >= 14 && builtInFormatId <= 22 || IsDateFormat(numberFormat.FormatValue());
		}
		
		return IsDateFormat(numberFormat.GetTextValue());
	}
	
	/// <summary>
	/// Collects runs of letters found outside quotes and brackets, upper-cases them, and reports a
	/// date if any run passes IsDateSequence.
	/// </summary>
	internal static bool IsDateFormat(string formatCode)
	{
		if (string.IsNullOrEmpty(formatCode)) {
			return false;
		}
		
		bool lastRead = false;
		bool escape = false;
		int bracketCounter = 0;
		bool inQuotes = false;
		var letterSequenceSb = new StringBuilder();
		var letterSequences = new List<string>();
		
		foreach (char ch in formatCode) {
			
			// The character after a backslash is skipped entirely, so an escaped letter never
			// joins a run.
			if (escape) {
				escape = false;
				continue;
			}
			
			switch (ch) {
				case '\\':
				escape = true;
				lastRead = false;
				continue;
				
				case '"':
				inQuotes = !inQuotes;
				lastRead = false;
				continue;
				
				case '[':
				bracketCounter++;
				lastRead = false;
				continue;
				
				case ']':
				bracketCounter--;
				lastRead = false;
				continue;
			}
			
			// Quoted text and bracketed sections add no letters. A counter tracks the brackets, so
			// nested brackets are also skipped.
			if (!inQuotes && bracketCounter == 0) {
				if (char.IsLetter(ch)) {
					// A letter that follows a non-letter or a quote or bracket mark starts a new
					// run. For example, "yyyy-mm-dd" gives the runs YYYY, MM and DD.
					if (!lastRead) {
						lastRead = true;
						if (letterSequenceSb.Length > 0) {
							letterSequences.Add(letterSequenceSb.ToString().ToUpperInvariant());
						}
						
						letterSequenceSb.Length = 0;
					}
					
					letterSequenceSb.Append(ch);
				}
				else {
					lastRead = false;
				}
			}
		}
		
		// No separator follows the last run to flush it, so it is added here.
		if (letterSequenceSb.Length > 0) {
			letterSequences.Add(letterSequenceSb.ToString().ToUpperInvariant());
		}
		
		foreach (string letterSequence in letterSequences) {
			if (IsDateSequence(letterSequence)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Walks the run in blocks of one repeated letter. Each block's letter must appear in a fixed
	/// label and the block must have an allowed length. For example, if Y appears in the label,
	/// YYYY passes, YYY fails, and six M's fail.
	/// </summary>
	private static bool IsDateSequence(string letterSequence)
	{
		int i = 0;
		while (i < letterSequence.Length) {
			char letter = letterSequence[i];
			
			if (StringTable.GetLabel(-535161819).IndexOf(letter) >= 0) {
				int sequenceLength = CountRepeated(letterSequence, i, letter);
				
				switch (letter) {
					case 'M':
					if (sequenceLength >= 1 && sequenceLength <= 5) {
						i += sequenceLength;
						continue;
					}
					return false;
					
					case 'D':
					if (sequenceLength >= 1 && sequenceLength <= 4) {
						i += sequenceLength;
						continue;
					}
					return false;
					
					case 'Y':
					if (sequenceLength == 2 || sequenceLength == 4) {
						i += sequenceLength;
						continue;
					}
					return false;
					
					case 'H':
					case 'S':
					if (sequenceLength >= 1 && sequenceLength <= 2) {
						i += sequenceLength;
						continue;
					}
					return false;
					
					default:
					continue;
				}
			}
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Counts how many times letter repeats from index onward. Example: ("MMD", 0, 'M') returns 2.
	/// </summary>
	private static int CountRepeated(string text, int index, char letter)
	{
		int startIndex = index;
		for (; index < text.Length; index++) {
			if (text[index] != letter) {
				break;
			}
		}
		return index - startIndex;
	}
	
	private static string TrimTrailingSeparator(string pattern)
	{
		// Null, empty and letter-ended patterns come back unchanged; otherwise exactly one
		// trailing character is removed.
		if (pattern == null || pattern.Length <= 0 || char.IsLetter(pattern[pattern.Length - 1])) {
			return pattern;
		}
		return pattern.Substring(0, pattern.Length - 1);
	}
	
	/// <summary>
	/// For a code that starts with a fixed prefix, reads the hex digits between the first '-' and
	/// the first ']'. The '-' must be past index 1 and before the ']'. Example: "F400" between them
	/// gives 0xF400.
	/// </summary>
	private static bool TryParseLocaleId(string formatCode, out int localeId)
	{
		int separatorIndex = -1;
		int closingBracketIndex = -1;
		
		if (!string.IsNullOrEmpty(formatCode) && formatCode.StartsWith(StringTable.GetLabel(-535099167), StringComparison.Ordinal)) {
			if ((separatorIndex = formatCode.IndexOf('-')) > 1) {
				if ((closingBracketIndex = formatCode.IndexOf(']')) > separatorIndex) {
					return int.TryParse(formatCode.Substring(separatorIndex + 1, closingBracketIndex - 1 - separatorIndex), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out localeId);
				}
			}
		}
		
		localeId = 0;
		return false;
	}
	
	private static LanguageGroup GetLanguageGroup(CultureInfo cultureInfo)
	{
		// Groups are matched on the Windows three-letter language name, so cultures that share
		// that name share a group.
		string languageName = cultureInfo.ThreeLetterWindowsLanguageName;
		
		if (languageName == StringTable.GetLabel(-535161775)) {
			return LanguageGroup.CHT;
		}
		if (languageName == StringTable.GetLabel(-535161781)) {
			return LanguageGroup.CHS;
		}
		if (languageName == StringTable.GetLabel(-535161787)) {
			return LanguageGroup.JPN;
		}
		if (languageName == StringTable.GetLabel(-535161729)) {
			return LanguageGroup.KOR;
		}
		if (languageName == StringTable.GetLabel(-535161751)) {
			return LanguageGroup.THA;
		}
		return LanguageGroup.None;
	}
	#endregion Methods
	
	private enum LanguageGroup
	{
		None = 0,
		CHT = 1,
		CHS = 2,
		JPN = 3,
		KOR = 4,
		THA = 5,
	}
}

/// <summary>
/// Collects read jobs keyed by entry name and options, then runs one load that gives each named
/// entry of the stream to its jobs. Jobs can only be added before Load starts.
/// </summary>
internal sealed class DocumentLoader
{
	private ChangedEventHandler changed;
	private JobList jobs;
	private bool started;
	
	public DocumentLoader()
	{
		jobs = new JobList();
		started = false;
	}
	
	/// <summary>
	/// Builds a combined delegate from the value just read and installs it only if the field still
	/// holds that value, retrying otherwise. This way a concurrent add or remove is not
	/// overwritten.
	/// </summary>
	public void AddHandler(ChangedEventHandler handler)
	{
		ChangedEventHandler current = changed;
		ChangedEventHandler previous;
		do {
			previous = current;
			ChangedEventHandler combined = (ChangedEventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref changed, combined, previous);
		} while (!ReferenceEquals(current, previous));
	}
	
	/// <summary>
	/// Uses the same retry loop with Delegate.Remove; removing a handler that is not subscribed
	/// leaves the field's value unchanged.
	/// </summary>
	public void RemoveHandler(ChangedEventHandler handler)
	{
		ChangedEventHandler current = changed;
		ChangedEventHandler previous;
		do {
			previous = current;
			ChangedEventHandler remaining = (ChangedEventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref changed, remaining, previous);
		} while (!ReferenceEquals(current, previous));
	}
	
	#region Methods
	
	protected void OnProgress(ResourceEventArgs args)
	{
		if (changed != null) {
			changed(this, args);
		}
	}
	
	/// <summary>
	/// Marks the loader as started first, so any later AddJob throws. It then builds the context,
	/// entry loader and parser factory from the stream and walks the top-level entries with default
	/// options.
	/// </summary>
	public List<PathKey> Load(Stream stream)
	{
		started = true;
		var context = new PageContext(stream);
		var loader = new StreamEntryLoader(stream, context.rej());
		// The chain is built for what its constructor does with these arguments; no reference to
		// it is kept.
		new ChunkChain(context.rej(), context.rdx(), context.rdz(), context.reb(), context.reg(), (IChunkLookup)loader);
		var factory = new ParserFactory(context, loader);
		return ProcessEntries(NodeBuilder.Create(context.rej(), loader, factory.beoj(), context.rdr()), loader, factory.beoj().__nc621eae95000a083d583bbd0(), new LoadOptions2());
	}
	
	public void AddJob(ReadJob job)
	{
		if (job == null) {
			throw new NullReferenceException();
		}
		if (started) {
			throw new InvalidOperationException();
		}
		jobs.bzrl(job);
	}
	
	public void AddJob(ReadJob job, string name)
	{
		AddJob(job, (LoadOptions2)null, name);
	}
	
	public void AddJob(ReadJob job, LoadOptions2 options, string name)
	{
		// A null or empty name is rejected the same way as a null job. Null options are replaced
		// with default options.
		if (job == null || name == null || name.Length == 0) {
			throw new NullReferenceException();
		}
		if (started) {
			throw new InvalidOperationException();
		}
		jobs.bzrl(job, options == null ? new LoadOptions2() : options, name);
	}
	
	/// <summary>
	/// Recurses into container entries with options extended by the container's name, so nested
	/// entries are matched under options that include it. A leaf entry that has jobs gets one
	/// ColumnDefinition shared by all of them. Other leaves are still read from their lookup, and
	/// the result is discarded.
	/// </summary>
	private List<PathKey> ProcessEntries(IChunkLookup primary, IChunkLookup secondary, IEnumerator entries, LoadOptions2 options)
	{
		var result = new List<PathKey>();
		
		while (entries.MoveNext()) {
			var element = (Element4)entries.Current;
			string name = element.bauc();
			
			if (element.__nf3129c7791bfb6f7bf9ca3e0()) {
				var childOptions = new LoadOptions2(options, new string[] { name });
				ProcessEntries(primary, secondary, ((ElementA)(object)element).__nc621eae95000a083d583bbd0(), childOptions);
				continue;
			}
			
			int index = element.batz();
			IEnumerator entryJobs = jobs.bzrm(options, name);
			
			if (entryJobs.MoveNext()) {
				// The first MoveNext only tested whether any job exists; Reset rewinds so the loop
				// below also visits that first job.
				entryJobs.Reset();
				int size = element.__nd7d57639a29264d22e2aadb4();
				ColumnDefinition column;
				
				if (element.baua()) {
					column = new ColumnDefinition(name, primary.__n741fd0f66809f5cd9de2d3d4(index, -1), size);
				}
				else {
					column = new ColumnDefinition(name, secondary.__n741fd0f66809f5cd9de2d3d4(index, -1), size);
				}
				
				while (entryJobs.MoveNext()) {
					((ReadJob)entryJobs.Current).__nb92d36f823e4f5ba2e1a993a(new ParseRequest(new DocumentStream(column), options, name));
				}
			}
			else if (element.baua()) {
				primary.__n741fd0f66809f5cd9de2d3d4(index, -1);
			}
			else {
				secondary.__n741fd0f66809f5cd9de2d3d4(index, -1);
			}
		}
		
		return result;
	}
	#endregion Methods
}
