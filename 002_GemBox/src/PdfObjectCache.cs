/// <summary>
/// Shares equal graphics-state values between users and tracks recently used content streams for a
/// document. SetCurrentObject queues a stream each time the current one changes, and a repeat of
/// the same stream is ignored. Once the queue reaches 5000 entries, the oldest is dequeued and
/// passed to GraphicsStateExtensions.ResolveState, which leaves 4999 queued. GetOrAdd returns the
/// item itself when its ahal() check is true. Otherwise it returns an equal item already stored, or
/// calls ahao() on the new item and stores it as its own key. TrimCaches empties each of the six
/// dictionaries that has reached maxSize, and ClearCaches uses 62851.
/// </summary>
internal sealed class PdfObjectCache {
	private ContentStream currentObject;
	private readonly System.Collections.Generic.Queue<ContentStream> recentObjects = new System.Collections.Generic.Queue<ContentStream>(5000);
	private readonly GemBox.Pdf.PdfDocument document;

	private readonly System.Collections.Generic.Dictionary<TextAppearance, TextAppearance> textAppearances = new System.Collections.Generic.Dictionary<TextAppearance, TextAppearance>(4861);
	private readonly System.Collections.Generic.Dictionary<FillColorState, FillColorState> fillColorStates = new System.Collections.Generic.Dictionary<FillColorState, FillColorState>(4861);
	private readonly System.Collections.Generic.Dictionary<StrokeStyle3, StrokeStyle3> strokeStyles = new System.Collections.Generic.Dictionary<StrokeStyle3, StrokeStyle3>(4861);
	private readonly System.Collections.Generic.Dictionary<TextState, TextState> textStates = new System.Collections.Generic.Dictionary<TextState, TextState>(4861);
	private readonly System.Collections.Generic.Dictionary<ExtGState, ExtGState> extGStates = new System.Collections.Generic.Dictionary<ExtGState, ExtGState>(4861);
	private readonly System.Collections.Generic.Dictionary<BorderStyle, BorderStyle> borderStyles = new System.Collections.Generic.Dictionary<BorderStyle, BorderStyle>(4861);

	internal PdfObjectCache(GemBox.Pdf.PdfDocument document) {
		this.document = document;
	}

	public void SetCurrentObject(ContentStream newScope) {
		if (!ReferenceEquals(newScope, currentObject)) {
			recentObjects.Enqueue(currentObject = newScope);

			if (recentObjects.Count >= 5000) {
				GraphicsStateExtensions.ResolveState(recentObjects.Dequeue());
			}
		}
	}

	internal void ClearCaches() {
		this.TrimCaches(62851);
	}

	internal void TrimCaches(int maxSize) {
		TrimCache(textAppearances, maxSize);
		TrimCache(fillColorStates, maxSize);
		TrimCache(strokeStyles, maxSize);
		TrimCache(textStates, maxSize);
		TrimCache(extGStates, maxSize);
		TrimCache(borderStyles, maxSize);
	}

	private static T GetOrAdd<T>(T guest, System.Collections.Generic.IDictionary<T, T> references) where T : CacheableItem<T> {
		if (guest.ahal()) {
			return guest;
		}

		if (!references.TryGetValue(guest, out var key)) {
			guest.ahao();
			references.Add(guest, key = guest);
		}
		return key;
	}

	private static void TrimCache<T>(System.Collections.Generic.IDictionary<T, T> dict, int maxSize) {
		if (dict.Count >= maxSize) {
			dict.Clear();
		}
	}
}
