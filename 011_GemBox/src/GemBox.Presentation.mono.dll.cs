/// <summary>
/// Tracks what an EMF-style record stream has already defined and selected, so records are written
/// only when needed. Brushes, pens and fonts get 1-based indices in an object table, and some
/// brushes and pens are moved to high-bit indices in a separate map, with no creation record
/// written. A stack of states holds the current selections, so a selection record is added only
/// when the requested object differs from the selected one. Bitmap records are cached by image data
/// and transform and repositioned when reused. The constructor pushes a base state, and Dispose
/// pops it and requires every later push to have been popped.
/// </summary>
internal sealed class DrawingContextCache : DrawingContextBase, System.IDisposable {
	/// <summary>
	/// Multiplies geometry into device units: X scales pen widths, Y scales font heights, and the
	/// whole vector sizes image rectangles through IntRect.Create.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Numerics.Vector2 scale;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Numerics.Vector2 origin;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private cgn clipPath;

	/// <summary>
	/// The constructor pushes one base state, so GetCurrent always has a top until Dispose pops it.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DrawingContextCache.CacheStateStack states = new DrawingContextCache.CacheStateStack();

	/// <summary>
	/// Keyed by image data and transform together, so the same image drawn under two transforms
	/// gets two cached records.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.Dictionary<(are, System.Numerics.Matrix3x2), cya> bitmapRecords = new System.Collections.Generic.Dictionary<(are, System.Numerics.Matrix3x2), cya>();

	/// <summary>
	/// Dictionary.Add is used to fill this, so caching a key twice throws.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.Dictionary<object, IContentBox> cachedObjects = new System.Collections.Generic.Dictionary<object, IContentBox>();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.Dictionary<are, object> imageObjects = new System.Collections.Generic.Dictionary<are, object>();

	/// <summary>
	/// Position i holds the object whose index is i + 1. Equal objects, as judged by IndexOf, share
	/// one index.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.List<object> objectTable = new System.Collections.Generic.List<object>();

	/// <summary>
	/// Holds objects given fixed high-bit indices instead of an objectTable slot. TryGetObjectIndex
	/// checks it after objectTable.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.Dictionary<object, uint> stockObjects = new System.Collections.Generic.Dictionary<object, uint>();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.Dictionary<(BackgroundType, System.Numerics.Matrix3x2), object> brushObjects = new System.Collections.Generic.Dictionary<(BackgroundType, System.Numerics.Matrix3x2), object>();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.Dictionary<Bounds, dnm> penObjects = new System.Collections.Generic.Dictionary<Bounds, dnm>();

	/// <summary>
	/// Selections in effect for one nesting level. The nullable fields start as null, so the first
	/// request for each kind always counts as a change. Clone is a shallow MemberwiseClone, so a
	/// nested state starts out with the same selections and transform as its parent.
	/// </summary>
	private sealed class CacheState {
		internal BackgroundType? fillBrush;

		internal Bounds? pen;

		internal fvd font;

		internal hkj? gradient;

		internal eno? shading;

		internal BackgroundType? strokeBrush;

		internal System.Numerics.Matrix3x2 transform;

		public CacheState()
		{
		}

		public DrawingContextCache.CacheState Clone()
		{
			return (DrawingContextCache.CacheState)MemberwiseClone();
		}
	}

	/// <summary>
	/// Push copies the top state, or creates a fresh one when the stack is empty. Pop therefore
	/// restores the parent's selections exactly, and the next request is compared against them.
	/// </summary>
	private sealed class CacheStateStack {
		private readonly System.Collections.Generic.Stack<DrawingContextCache.CacheState> stack = new System.Collections.Generic.Stack<DrawingContextCache.CacheState>();

		public CacheStateStack()
		{
		}

		public bool IsEmpty()
		{
			return stack.Count == 0;
		}

		public DrawingContextCache.CacheState GetCurrent()
		{
			return stack.Peek();
		}

		public void Push()
		{
			stack.Push(IsEmpty() ? new DrawingContextCache.CacheState() : GetCurrent().Clone());
		}

		public void Pop()
		{
			// Popping an empty stack throws, so unbalanced PopState calls fail here rather than
			// silently.
			if (IsEmpty())
				throw new System.InvalidOperationException(StringTable.bvwc(-1060706318));
			stack.Pop();
		}
	}

	/// <summary>
	/// flag3 is accepted but not passed on or stored. The base state is pushed here so the Add*
	/// methods can read GetCurrentState right away.
	/// </summary>
	public DrawingContextCache(RenderOptions2 options, bool flag1 = false, bool flag2 = false, bool flag3 = false) : base(options, flag1, flag2)
	{
		states.Push();
	}

	public System.Numerics.Vector2 GetScale()
	{
		return scale;
	}

	public void SetScale(System.Numerics.Vector2 value)
	{
		scale = value;
	}

	public System.Numerics.Vector2 GetOrigin()
	{
		return origin;
	}

	public void SetOrigin(System.Numerics.Vector2 value)
	{
		origin = value;
	}

	public cgn GetClipPath()
	{
		return clipPath;
	}

	public void SetClipPath(cgn value)
	{
		clipPath = value;
	}

	/// <summary>
	/// Stack.Peek throws InvalidOperationException when the stack is empty, which happens after
	/// Dispose or after popping the base state.
	/// </summary>
	private DrawingContextCache.CacheState GetCurrentState()
	{
		return states.GetCurrent();
	}

	public System.Numerics.Matrix3x2 GetTransform()
	{
		return GetCurrentState().transform;
	}

	/// <summary>
	/// Only an EmfDocument target gets a context. Any other target yields null.
	/// </summary>
	protected override RenderTarget CreateDrawingContextCore(object target)
	{
		EmfDocument document = target as EmfDocument;
		if (document != null)
			return new XpsDrawingContext(document, this);
		return null;
	}

	/// <summary>
	/// Pops the base state and clears the caches before checking for balance. A leftover PushState
	/// therefore still clears the caches and then throws.
	/// </summary>
	public void Dispose()
	{
		states.Pop();
		bitmapRecords.Clear();
		cachedObjects.Clear();
		imageObjects.Clear();
		brushObjects.Clear();
		penObjects.Clear();
		if (!states.IsEmpty())
			throw new System.InvalidOperationException(StringTable.bvwc(-1060706344));
	}

	/// <summary>
	/// Returns true when value is already known, from either objectTable or stockObjects. Otherwise
	/// it appends value and returns false with its new index. For example, on an empty table the
	/// first brush gets 1 and false, and asking again for an equal brush gives 1 and true. The
	/// lookup in objectTable is a linear search.
	/// </summary>
	private bool TryGetObjectIndex(object value, out uint index)
	{
		int position = objectTable.IndexOf(value);
		if (position != -1) {
			index = (uint)(position + 1);
			return true;
		}
		if (stockObjects.TryGetValue(value, out index))
			return true;
		// The count + 1 is taken before the Add, so it equals the new position + 1 afterwards.
		index = (uint)(objectTable.Count + 1);
		objectTable.Add(value);
		return false;
	}

	/// <summary>
	/// Stores value and returns true when nothing is recorded yet or the recorded value differs by
	/// the default equality. For example, with current null and value X it stores X and returns
	/// true, and a second call with X returns false.
	/// </summary>
	private static bool SetIfChanged<T>(ref T? current, ref T value) where T : struct
	{
		if (current.HasValue && System.Collections.Generic.EqualityComparer<T>.Default.Equals(current.Value, value))
			return false;
		current = value;
		return true;
	}

	/// <summary>
	/// Two nulls compare equal here, so selecting null when nothing is selected returns false and
	/// writes nothing.
	/// </summary>
	private static bool SetIfChanged<T>(ref T current, T value) where T : class
	{
		if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(current, value))
			return false;
		current = value;
		return true;
	}

	/// <summary>
	/// A new brush either becomes a high-bit index or gets a creation record at its table index.
	/// After that, a selection record is added only if the current fill brush differs.
	/// </summary>
	public void AddBrushCommands(BackgroundType brush, System.Collections.Generic.List<EmfRecord> records)
	{
		if (!TryGetObjectIndex((object)brush, out var index)) {
			uint originalIndex = index;
			if (brush.zlc())
				index = 2147483653u;
			else if (brush == NamedColors.White)
				index = 2147483648u;
			else if (brush == NamedColors.Black)
				index = 2147483652u;
			if (originalIndex != index) {
				// The slot was appended by TryGetObjectIndex just before this, so it is the last
				// one, and removing it leaves every other index valid.
				objectTable.RemoveAt((int)originalIndex - 1);
				stockObjects.Add((object)brush, index);
			}
			else {
				// The creating record is written only when the brush is not a stock object.
				records.Add((EmfRecord)bnn.aame(index, (ec)brush));
			}
		}
		// index here is either the table index or the high-bit index, and both are selected the
		// same way.
		if (SetIfChanged<BackgroundType>(ref GetCurrentState().fillBrush, ref brush))
			records.Add((EmfRecord)iub.bwic(index));
	}

	/// <summary>
	/// A new pen is converted to a geometric pen style built from its dash array, cap and join.
	/// Plain solid pens with width 0 or 1 may instead get a high-bit index.
	/// </summary>
	public void AddPenCommands(Bounds pen, System.Collections.Generic.List<EmfRecord> records)
	{
		if (!TryGetObjectIndex((object)pen, out var index)) {
			ComponentVector dashes = pen.aegw();
			PenStyle dashStyle = PenStyle.PS_COSMETIC;
			int dashCount = dashes.loa();
			// The dash count selects a pattern. For example, [3, 1] gives PS_DASH because the
			// first dash is at least 2, and [1, 1] gives PS_DOT. A count of 4 or 6 matches only
			// when the later dashes are 1. Any other count stays at PS_COSMETIC, which the check
			// at the stock test treats as solid.
			switch (dashCount) {
				case 2:
					dashStyle = ((!(dashes[0] >= 2.0)) ? PenStyle.PS_DOT : PenStyle.PS_DASH);
					break;
				case 4:
					if (dashes[0] >= 2.0 && dashes[2] == 1.0)
						dashStyle = PenStyle.PS_DASHDOT;
					break;
				case 6:
					if (dashes[0] >= 2.0 && dashes[2] == 1.0 && dashes[4] == 1.0)
						dashStyle = PenStyle.PS_DASHDOTDOT;
					break;
			}

			// Round caps and round joins map to PS_COSMETIC, which contributes no bits when OR-ed
			// into lineStyle, like the solid dash case.
			PenStyle endCap = pen.aegt() switch {
				LineCap.Round => PenStyle.PS_COSMETIC,
				LineCap.Square => PenStyle.PS_ENDCAP_SQUARE,
				_ => PenStyle.PS_ENDCAP_FLAT
			};
			PenStyle join = pen.aegu() switch {
				LineJoin.Round => PenStyle.PS_COSMETIC,
				LineJoin.Bevel => PenStyle.PS_JOIN_BEVEL,
				_ => PenStyle.PS_JOIN_MITER
			};
			uint originalIndex = index;
			// Only a solid, flat-capped, mitered pen of width 0 or 1 is considered. A true aegr()
			// or a zero width takes the first index, and otherwise only white or black match. Any
			// other pen keeps its table index.
			if (dashStyle == 0 && endCap == PenStyle.PS_ENDCAP_FLAT && join == PenStyle.PS_JOIN_MITER && (pen.aegq() == 0.0 || pen.aegq() == 1.0)) {
				if (pen.aegr() || pen.aegq() == 0.0)
					index = 2147483656u;
				else if (pen.aegp() == NamedColors.White)
					index = 2147483654u;
				else if (pen.aegp() == NamedColors.Black)
					index = 2147483655u;
			}
			if (originalIndex != index) {
				objectTable.RemoveAt((int)originalIndex - 1);
				stockObjects.Add((object)pen, index);
			}
			else {
				PenStyle lineStyle = dashStyle | endCap | join | PenStyle.PS_GEOMETRIC;
				// The width is scaled by scale.X and truncated. For example, a width of 1.5 at
				// scale 2 gives 3, and a width of 0.4 at scale 2 gives 0.
				Pen2 item = Pen2.bjhp(index, lineStyle, (int)(pen.aegq() * GetScale().X), (ec)pen.aegp());
				records.Add((EmfRecord)item);
			}
		}
		if (SetIfChanged<Bounds>(ref GetCurrentState().pen, ref pen))
			records.Add((EmfRecord)iub.bwic(index));
	}

	/// <summary>
	/// Fonts always get a creation record, with no high-bit path. Bold and italic are each set by
	/// either the entry flag or the text style.
	/// </summary>
	public void AddFontCommands(fvd font, System.Collections.Generic.List<EmfRecord> records)
	{
		if (!TryGetObjectIndex((object)font, out var index)) {
			FontEntry entry = font.bdbm();
			TextStyle fontStyle = entry.kpu();
			string faceName = entry.kqe();
			int weight = (entry.kqg() || fontStyle.__n9fa6836ac2f94279a3718bd4() ? GemBox.Drawing.FontWeights.Bold : GemBox.Drawing.FontWeights.Normal).bsys();
			bool isItalic = entry.kqf() || fontStyle.__ncb1e3a956bb3606fc8439982();
			// The height is scaled by scale.Y and truncated, then passed negated. For example, a
			// size of 12 at scale 1.25 gives 15, which is written as -15.
			int height = (int)(font.bdbo() * GetScale().Y);
			dta item = dta.apbb(index, faceName, 0, -height, weight, isItalic);
			records.Add((EmfRecord)item);
		}
		// This uses the reference-type overload, because font is a class field rather than a
		// nullable struct.
		if (SetIfChanged<fvd>(ref GetCurrentState().font, font))
			records.Add((EmfRecord)iub.bwic(index));
	}

	/// <summary>
	/// Gradients and shadings are not put in the object table. Their record is added only when the
	/// value differs from the current state's value.
	/// </summary>
	public void AddGradientCommands(hkj gradient, System.Collections.Generic.List<EmfRecord> records)
	{
		if (SetIfChanged<hkj>(ref GetCurrentState().gradient, ref gradient))
			records.Add((EmfRecord)jla.caug(gradient));
	}

	public void AddShadingCommands(eno shading, System.Collections.Generic.List<EmfRecord> records)
	{
		if (SetIfChanged<eno>(ref GetCurrentState().shading, ref shading))
			records.Add((EmfRecord)aju.sjr(shading));
	}

	/// <summary>
	/// The change check uses the strokeBrush field, not fillBrush. A brush can therefore add its
	/// first record here while AddBrushCommands skips the selection, or the other way round.
	/// </summary>
	public void AddFillCommands(BackgroundType brush, System.Collections.Generic.List<EmfRecord> records)
	{
		if (SetIfChanged<BackgroundType>(ref GetCurrentState().strokeBrush, ref brush))
			records.Add((EmfRecord)edr.artr((ec)brush));
		AddBrushCommands(brush, records);
	}

	/// <summary>
	/// A missing key returns null rather than throwing.
	/// </summary>
	public IContentBox GetCachedObject(object key)
	{
		if (!cachedObjects.TryGetValue(key, out var value))
			return null;
		return value;
	}

	public void CacheObject(object key, IContentBox value)
	{
		cachedObjects.Add(key, value);
	}

	/// <summary>
	/// Adds one bitmap record for the image, or nothing when no data is found or decoding fails. A
	/// failed decode is not cached, so it is tried again on the next call.
	/// </summary>
	public void AddImageCommands(ImageItem image, Bounds3 bounds, System.Numerics.Matrix3x2 transform, System.Collections.Generic.List<EmfRecord> records)
	{
		are data = ykm()[image];
		if (data == null)
			return;
		IntRect rect = IntRect.Create(bounds, GetScale());
		if (bitmapRecords.TryGetValue((data, transform), out var record)) {
			// The derived record takes the new rectangle, position and size. The dictionary keeps
			// the record that was first stored.
			cya copy = record.__n93ee7e131b1a0bce99459eca();
			copy.ajzi(rect);
			copy.ajzk(rect.Left());
			copy.ajzm(rect.Top());
			copy.ajzy(rect.Width());
			copy.akaa(rect.Height());
			record = copy;
		}
		else {
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data.uhq());
			record = CreateBitmapRecord(ExporterRegistry.butg.ReadDocument(memoryStream), memoryStream, rect, transform);
			if (record == null)
				return;
			bitmapRecords.Add((data, transform), record);
		}
		records.Add((EmfRecord)record);
	}

	/// <summary>
	/// Brings the image into BMP form, then splits off the 40-byte info header and the remaining
	/// bits after the 14-byte file header. For example, a 1078-byte BMP yields 1024 bytes of bits.
	/// Width and height come from the first frame. Any exception, including a stream shorter than
	/// 54 bytes that makes the bits size negative, returns null.
	/// </summary>
	private static cya CreateBitmapRecord(AlphaDetector document, System.IO.MemoryStream stream, IntRect bounds, System.Numerics.Matrix3x2 transform)
	{
		try {
			BitmapInfo bitmap = document.xcr().xdm(0);
			bks decoder = new bks(bitmap, null);
			int width = bitmap.__n5938d88a174279a64180e20d();
			int height = bitmap.__ne32ca760cf7a20f2481cd73e();
			if (document.xcq() != ImageFormat2.Bmp) {
				System.IO.MemoryStream bmpStream = new System.IO.MemoryStream();
				DrawContext2 options = new DrawContext2();
				options.bnxm(ImageFormat2.Bmp);
				options.cfuq = new System.Collections.Generic.List<IBitmapDecoder>(1) { (IBitmapDecoder)decoder };
				options.bnxk(bmpStream);
				ExporterRegistry.butg.SaveWithImageOptions(options);
				// The passed stream is disposed and replaced by the BMP stream, which is rewound
				// for the header reads below.
				stream.Dispose();
				stream = bmpStream;
				stream.Position = 0L;
			}
			byte[] header = new byte[40];
			byte[] bits = new byte[stream.Length - header.Length - 14];
			stream.Position = 14L;
			stream.Read(header, 0, header.Length);
			stream.Read(bits, 0, bits.Length);
			return cya.akae(bounds, width, height, header, bits);
		}
		catch {
			return null;
		}
	}

	/// <summary>
	/// PushState and PopState must be paired. Popping the base state makes every later Add* call
	/// and Dispose throw.
	/// </summary>
	public void PushState()
	{
		states.Push();
	}

	public void PopState()
	{
		states.Pop();
	}

	/// <summary>
	/// The current state's transform is updated in place, so a PopState undoes the change.
	/// </summary>
	public void SetTransform(System.Numerics.Matrix3x2 transform)
	{
		MatrixHelper.bvjk(ref GetCurrentState().transform, in transform);
	}
}

/// <summary>
/// Exposes a PDF resource dictionary as three lazily created collections of images, patterns and
/// fonts. Each collection is bound to one array key. The lookup and the name map are created on
/// first request and shared.
/// </summary>
internal sealed class PageResources : ObjectBase {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly NodeFactory node;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PageResources.LazyResourceList<CertificateWrapper> images;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PageResources.LazyResourceList<DocumentSource> patterns;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PageResources.LazyResourceList<OutlineItem2> fonts;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bmu lookup;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private SignatureValidator nameMap;

	internal PageResources(NodeFactory node)
	{
		this.node = node;
		PdfObjectHelper.aomb(this, this.node.__n134d211ec1f5141df25a11ca());
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal override ObjectSource Source {
		get {
			return node.__n134d211ec1f5141df25a11ca();
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal override NodeFactory Document {
		get {
			return node;
		}
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal override PdfDictionary GetResourceDictionary()
	{
		return node.__n134d211ec1f5141df25a11ca();
	}

	internal bmu GetOrCreateLookup()
	{
		if (lookup == null)
			lookup = new bmu();
		return lookup;
	}

	/// <summary>
	/// The name map wraps the shared lookup, so creating it also creates the lookup.
	/// </summary>
	internal SignatureValidator GetOrCreateNameMap()
	{
		if (nameMap == null)
			nameMap = new SignatureValidator(GetOrCreateLookup());
		return nameMap;
	}

	/// <summary>
	/// True when there is no dictionary or none of the three keys is present.
	/// </summary>
	internal bool HasNoResources()
	{
		PdfDictionary dictionary = GetResourceDictionary();
		if (dictionary != null && (dictionary.ContainsKey(PageResources.ImagesKey.GetName()) || dictionary.ContainsKey(PageResources.PatternsKey.GetName()) || dictionary.ContainsKey(PageResources.FontsKey.GetName())))
			return false;
		return true;
	}

	/// <summary>
	/// Built on first call and then reused. The reader delegate is created once and kept in a
	/// static field. Image bytes are written through the handle's kjc().
	/// </summary>
	public EnumerableView<CertificateWrapper> GetImages()
	{
		if (images == null)
			images = new PageResources.LazyResourceList<CertificateWrapper>(this, CollectionBinding.Create(this, PageResources.ImagesKey), PageResources.ResourceConverters.ReadImage ?? (PageResources.ResourceConverters.ReadImage = PageResources.ResourceConverters.Instance.CreateImage), (CertificateWrapper image) => image.GetHandle().kjc());
		return images;
	}

	public EnumerableView<DocumentSource> GetPatterns()
	{
		if (patterns == null)
			patterns = new PageResources.LazyResourceList<DocumentSource>(this, CollectionBinding.Create(this, PageResources.PatternsKey), PageResources.ResourceConverters.ReadPattern ?? (PageResources.ResourceConverters.ReadPattern = PageResources.ResourceConverters.Instance.CreatePattern), PageResources.ResourceConverters.WritePattern ?? (PageResources.ResourceConverters.WritePattern = PageResources.ResourceConverters.Instance.GetPatternBytes));
		return patterns;
	}

	public EnumerableView<OutlineItem2> GetFonts()
	{
		if (fonts == null)
			fonts = new PageResources.LazyResourceList<OutlineItem2>(this, CollectionBinding.Create(this, PageResources.FontsKey), PageResources.ResourceConverters.ReadFont ?? (PageResources.ResourceConverters.ReadFont = PageResources.ResourceConverters.Instance.CreateFont), PageResources.ResourceConverters.WriteFont ?? (PageResources.ResourceConverters.WriteFont = PageResources.ResourceConverters.Instance.GetFontBytes));
		return fonts;
	}

	public ItemCollections AddImage(CertificateWrapper image)
	{
		Guard2.NotNull(image, StringTable.bvwc(-1061135826));
		return GetOrCreateLookup().aaie(image);
	}

	/// <summary>
	/// Merges the signature's items and, when present, those of the certificate reached through
	/// cfxp.
	/// </summary>
	public void MergeResources(SignatureDictionary signature)
	{
		Guard2.NotNull(signature, StringTable.bvwc(-1061135816));
		MergeResources(GetOrCreateLookup().aaie(signature.GetSignature().bwjw()));
		CertificateWrapper certificate = signature.GetSignature().cfxp?.bwjw();
		if (certificate != null)
			MergeResources(GetOrCreateLookup().aaie(certificate));
	}

	/// <summary>
	/// Adds only missing entries. Images are matched with Contains, while patterns and fonts are
	/// matched by their bytes. Because each candidate is checked against the target after earlier
	/// additions, duplicates inside items are added only once. An empty group never creates its
	/// collection.
	/// </summary>
	public void MergeResources(ItemCollections items)
	{
		Guard2.NotNull(items, StringTable.bvwc(-1061135864));
		if (items.GetPrimaryItems().Count > 0) {
			EnumerableView<CertificateWrapper> targetImages = GetImages();
			foreach (CertificateWrapper item in items.GetPrimaryItems())
				if (!targetImages.Contains(item))
					targetImages.Add(item);
		}
		if (items.GetSecondaryItems().Count > 0) {
			EnumerableView<DocumentSource> targetPatterns = GetPatterns();
			foreach (DocumentSource item in items.GetSecondaryItems()) {
				PageResources.ExistingEntryMatcher matcher = new PageResources.ExistingEntryMatcher();
				matcher.candidate = item;
				if (!System.Linq.Enumerable.Any<DocumentSource>(targetPatterns, matcher.MatchesCandidate))
					targetPatterns.Add(matcher.candidate);
			}
		}
		if (items.GetTertiaryItems().Count <= 0)
			return;
		EnumerableView<OutlineItem2> targetFonts = GetFonts();
		foreach (OutlineItem2 item in items.GetTertiaryItems()) {
			PageResources.ExistingItemMatcher matcher = new PageResources.ExistingItemMatcher();
			matcher.candidate = item;
			if (!System.Linq.Enumerable.Any<OutlineItem2>(targetFonts, matcher.MatchesCandidate))
				targetFonts.Add(matcher.candidate);
		}
	}

	/// <summary>
	/// Only collections that were already created are cleared, and node is given null only when a
	/// dictionary exists.
	/// </summary>
	public void ClearCaches()
	{
		images?.Clear();
		patterns?.Clear();
		fonts?.Clear();
		if (GetResourceDictionary() != null)
			node.__nd96561f027fec3c5208576dd((object)null);
	}

	/// <summary>
	/// The counts are read through GetImages, GetPatterns and GetFonts, so calling ToString creates
	/// all three collections.
	/// </summary>
	public override string ToString()
	{
		return string.Format((System.IFormatProvider)null, StringTable.bvwc(-1061117791), (object)GetImages().Count, (object)GetPatterns().Count, (object)GetFonts().Count);
	}

	/// <summary>
	/// Matches a pattern entry whose bytes equal the candidate's bytes.
	/// </summary>
	private sealed class ExistingEntryMatcher {
		public DocumentSource candidate;

		public ExistingEntryMatcher()
		{
		}

		internal bool MatchesCandidate(DocumentSource entry)
		{
			return ByteArrays.ArraysEqual(entry.GetBytes(), candidate.GetBytes());
		}
	}

	/// <summary>
	/// Matches a font entry whose azkd() bytes equal the candidate's.
	/// </summary>
	private sealed class ExistingItemMatcher {
		public OutlineItem2 candidate;

		public ExistingItemMatcher()
		{
		}

		internal bool MatchesCandidate(OutlineItem2 item)
		{
			return ByteArrays.ArraysEqual(item.azkd(), candidate.azkd());
		}
	}

	/// <summary>
	/// A list backed by a PDF array of streams. The items list mirrors the array slot for slot, and
	/// a null slot means that entry has not been decoded yet.
	/// </summary>
	private sealed class LazyResourceList<T> : ItemCollectionBase<T> where T : class {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly PageResources owner;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly System.Func<byte[], T> reader;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly System.Func<T, byte[]> writer;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly System.Collections.Generic.List<T> items;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly TypedEntry EntryType = new TypedEntry(PdfObjectType.Stream, 0, ReferenceFlags.Required, null);

		internal LazyResourceList(PageResources owner, IGeometryHolder binding, System.Func<byte[], T> reader, System.Func<T, byte[]> writer)
			: base(binding, PageResources.LazyResourceList<T>.EntryType)
		{
			this.owner = owner;
			this.reader = reader;
			this.writer = writer;
			// One null placeholder per existing array entry keeps the indices aligned, so entry i
			// is decoded only when first read.
			PdfArray array = __nd01322ba0922f4b8935de1cc();
			if (array != null) {
				items = new System.Collections.Generic.List<T>(array.Count);
				for (int i = 0; i < array.Count; i++)
					items.Add(default(T));
			}
			else
				items = new System.Collections.Generic.List<T>();
		}

		private protected override T ReadItem(PdfValue value)
		{
			// The decoded stream bytes are handed to the reader delegate.
			using (System.IO.Stream stream = ((object)value as PdfStream).OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default)) {
				return reader(StreamHelper.rur(stream));
			}
		}

		/// <summary>
		/// Data longer than 256 bytes is stored with FlateDecode. For example, 300 bytes are
		/// compressed and 200 bytes are not.
		/// </summary>
		private protected override PdfValue WriteItem(T item)
		{
			byte[] data = writer(item);
			PdfStream stream = PdfStream.Create();
			if (data.Length > 256)
				stream.GetPrimaryAccessor().akfu(FilterName.FlateDecode);
			using (System.IO.Stream output = stream.OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default)) {
				output.Write(data, 0, data.Length);
			}
			stream.SetDecodedLength(default(int?));
			return stream;
		}

		/// <summary>
		/// Decodes on first access and stores the result, so later reads of the same index reuse
		/// that object.
		/// </summary>
		private protected override T GetItemAt(int index)
		{
			T item = items[index];
			if (item == null)
				items[index] = item = base.GetItemAt(index);
			return item;
		}

		/// <summary>
		/// Each mutation changes the base array first and then the mirror, keeping both the same
		/// length and order.
		/// </summary>
		private protected override void SetItemAt(int index, T item)
		{
			base.SetItemAt(index, item);
			items[index] = item;
		}

		private protected override void __naedd0ce2bd76ab91d37c8c25(int index, T item)
		{
			base.__naedd0ce2bd76ab91d37c8c25(index, item);
			items.Insert(index, item);
		}

		private protected override void RemoveItemAt(int index)
		{
			base.RemoveItemAt(index);
			items.RemoveAt(index);
		}

		/// <summary>
		/// The index comes from the mirror, so the item is found only if it is the decoded or added
		/// instance in that slot.
		/// </summary>
		private protected override bool RemoveItem(T item)
		{
			int index = IndexOfItem(item);
			if (index >= 0) {
				RemoveItemAt(index);
				return true;
			}
			return false;
		}

		private protected override void ClearItems()
		{
			base.ClearItems();
			items.Clear();
		}

		private protected override int IndexOfItem(T item)
		{
			return items.IndexOf(item);
		}

		/// <summary>
		/// This checks only the mirror, so entries never read are still null and do not match a
		/// non-null item.
		/// </summary>
		private protected override bool ContainsItem(T item)
		{
			return items.Contains(item);
		}

		/// <summary>
		/// Null is refused because a null slot in the mirror marks an entry that has not been
		/// decoded yet.
		/// </summary>
		private protected override void ValidateItem(int index, T item, bool replacing)
		{
			Guard2.NotNull((object)item, StringTable.bvwc(-1060848248));
		}

		/// <summary>
		/// After the base work, node is given null once none of the three resource keys remain.
		/// </summary>
		private protected override void __nd39261e1af06b017247aaca1()
		{
			base.__nd39261e1af06b017247aaca1();
			if (owner.HasNoResources())
				owner.Document.__nd96561f027fec3c5208576dd(null);
		}
	}

	/// <summary>
	/// All three keys are optional arrays tagged with PDF 2.0.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName ImagesKey = new VersionedName(StringTable.bvwc(-1061135629), PdfObjectType.Array, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName FontsKey = new VersionedName(StringTable.bvwc(-1061135673), PdfObjectType.Array, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly VersionedName PatternsKey = new VersionedName(StringTable.bvwc(-1061135653), PdfObjectType.Array, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);

	/// <summary>
	/// The static delegate fields are filled on first use by the Get* methods and then reused by
	/// every list.
	/// </summary>
	private sealed class ResourceConverters {
		public static System.Func<byte[], CertificateWrapper> ReadImage;

		public static System.Func<CertificateWrapper, byte[]> WriteImage;

		public static System.Func<byte[], DocumentSource> ReadPattern;

		public static System.Func<DocumentSource, byte[]> WritePattern;

		public static System.Func<byte[], OutlineItem2> ReadFont;

		public static System.Func<OutlineItem2, byte[]> WriteFont;

		public static readonly PageResources.ResourceConverters Instance;

		static ResourceConverters()
		{
			Instance = new PageResources.ResourceConverters();
		}

		public ResourceConverters()
		{
		}

		internal CertificateWrapper CreateImage(byte[] data)
		{
			return new CertificateWrapper(data);
		}

		internal DocumentSource CreatePattern(byte[] data)
		{
			return new DocumentSource(data);
		}

		internal byte[] GetPatternBytes(DocumentSource pattern)
		{
			return pattern.GetBytes();
		}

		internal OutlineItem2 CreateFont(byte[] data)
		{
			return new OutlineItem2(data);
		}

		internal byte[] GetFontBytes(OutlineItem2 font)
		{
			return font.azkd();
		}
	}
}

/// <summary>
/// Keeps the bytes seen by the filter step as raw data, together with optional decoded bytes set by
/// the caller. Getters return clones, and SetDecodedData stores a clone, so callers cannot change
/// the stored decoded array. SetRawData stores the reference as given.
/// </summary>
internal sealed class EncodedImageStream : CertificateKey {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private byte[] rawData;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private byte[] decodedData;

	private bool isEnabled = true;

	/// <summary>
	/// A null certificate throws before the base constructor runs.
	/// </summary>
	public EncodedImageStream(CertificateWrapper certificate)
		: base(certificate ?? throw new System.ArgumentNullException(StringTable.bvwc(-1061136312)))
	{
	}

	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}

	public byte[] GetRawData()
	{
		return (byte[])rawData?.Clone();
	}

	internal void SetRawData(byte[] value)
	{
		rawData = value;
	}

	public byte[] GetDecodedData()
	{
		return (byte[])decodedData?.Clone();
	}

	public void SetDecodedData([System.Diagnostics.CodeAnalysis.DisallowNull] byte[] value)
	{
		if (value == null)
			throw new System.ArgumentNullException(StringTable.bvwc(-1061136317));
		decodedData = (byte[])value.Clone();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal override bool IsMachineBound()
	{
		// Stays true until decoded data has been set.
		return decodedData == null;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal override bool IsExportable()
	{
		return GetIsEnabled();
	}

	/// <summary>
	/// Records the incoming bytes as raw data. It returns the decoded bytes when they are set, and
	/// otherwise a zero-filled array whose length is given by kjj for the key id.
	/// </summary>
	private protected override byte[] ApplyFilter(byte[] data, string filter, object options)
	{
		SetRawData(data);
		return decodedData ?? new byte[Handle.GetHandle().kjj(Handle.GetKeyId())];
	}
}

/// <summary>
/// Grayscale, bit-depth and color-matrix helpers. The three weights sum to 1, so white maps to full
/// intensity.
/// </summary>
internal static class PixelMath {
	private static readonly System.Numerics.Vector4 LuminanceWeights = new System.Numerics.Vector4(0.2126f, 0.7152f, 0.0722f, 0f);

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int LuminanceIndex(ref System.Numerics.Vector4 color, int levels)
	{
		// Alpha has weight 0 and is ignored. For example, white (1, 1, 1) with 256 levels gives a
		// dot product of 1, which scales to 255.
		return (int)global::System.MathF.Round(System.Numerics.Vector4.Dot(color, LuminanceWeights) * (levels - 1));
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static byte ToGrayByte(byte red, byte green, byte blue)
	{
		// Adding 0.5 before truncation rounds to the nearest value. For example, (100, 150, 200)
		// gives 142.98 + 0.5, which becomes 143, and white gives 255.5, which becomes 255.
		return (byte)(red * 0.2126f + green * 0.7152f + blue * 0.0722f + 0.5f);
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static ushort ToGrayUshort(ushort red, ushort green, ushort blue)
	{
		return (ushort)(red * 0.2126f + green * 0.7152f + blue * 0.0722f + 0.5f);
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static ushort ToGrayUshort(float red, float green, float blue)
	{
		return (ushort)(red * 0.2126f + green * 0.7152f + blue * 0.0722f + 0.5f);
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static byte UshortToByte(ushort value)
	{
		// Scales a 16-bit value to 8 bits with rounding. For example, 65535 gives 16744320 >> 16 =
		// 255, 257 gives 1, and 0 gives 0.
		return (byte)(value * 255 + 32895 >> 16);
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static ushort ByteToUshort(byte value)
	{
		// Multiplying by 257 maps 255 to 65535 and 1 to 257, which UshortToByte maps back exactly.
		return (ushort)(value * 257);
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int BitsNeeded(int count)
	{
		// Ceiling of log2, with a floor of 1. For example, 1 and 2 give 1, 5 gives 3, and 256
		// gives 8.
		return global::System.Math.Max(1, (int)global::System.Math.Ceiling(global::System.Math.Log(count, 2.0)));
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static int PowerOfTwo(int exponent)
	{
		// Exponents 0 to 30 give the expected power. 31 gives int.MinValue, and C# takes the shift
		// count modulo 32.
		return 1 << exponent;
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static void TransformColor(ref System.Numerics.Vector4 color, ref ColorMatrix matrix)
	{
		// The inputs are copied first because each output row reads all four original components.
		// The last matrix term of each row is a constant offset added after the weighted sum.
		float x = color.X;
		float y = color.Y;
		float z = color.Z;
		float w = color.W;
		color.X = x * matrix.bxil + y * matrix.bxip + z * matrix.bxit + w * matrix.bxix + matrix.bxjb;
		color.Y = x * matrix.bxim + y * matrix.bxiq + z * matrix.bxiu + w * matrix.bxiy + matrix.bxjc;
		color.Z = x * matrix.bxin + y * matrix.bxir + z * matrix.bxiv + w * matrix.bxiz + matrix.bxjd;
		color.W = x * matrix.bxio + y * matrix.bxis + z * matrix.bxiw + w * matrix.bxja + matrix.bxje;
	}

	[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static void TransformColor(System.Span<System.Numerics.Vector4> colors, ref ColorMatrix matrix)
	{
		// The span is walked by reference, so every element is transformed in place. An empty span
		// does nothing.
		ref System.Numerics.Vector4 reference = ref global::System.Runtime.InteropServices.MemoryMarshal.GetReference<System.Numerics.Vector4>(colors);
		for (int i = 0; i < colors.Length; i++)
			TransformColor(ref global::System.Runtime.CompilerServices.Unsafe.Add<System.Numerics.Vector4>(ref reference, i), ref matrix);
	}
}
