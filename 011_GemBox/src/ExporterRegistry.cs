internal partial class ExporterRegistry
{
	/// <summary>
	/// Exporters in the order they are tried; ThrowAllFailed indexes this array alongside its
	/// per-exporter error array, so both share length and order.
	/// </summary>
	private readonly IExporter[] exporters;

	/// <summary>
	/// Uses every exporter in AllExporters and logs each name with one of two strings picked by
	/// IsAvailable.
	/// </summary>
	private ExporterRegistry () : this (AllExporters)
	{
		ConsoleLogger.GetInstance ().WriteLine (StringTable.Get (-1060796506));
		foreach (IExporter c in AllExporters) {
			ConsoleLogger.GetInstance ().WriteLine (StringTable.Get (-1060796518), (object)c.GetName (), (object)(c.IsAvailable () ? StringTable.Get (-1060796421) : StringTable.Get (-1060796439)));
		}
	}

	internal ExporterRegistry (params IExporter[] a)
	{
		exporters = a;
	}

	/// <summary>
	/// Without WPF loaded, both WPF slots get a FallbackExporter built from the same two strings;
	/// with WPF, the two proxies differ only in the flag passed to ProxyExporter.
	/// </summary>
	internal static readonly IExporter PrimaryExporter = WpfSupport.IsWpfLoaded ? ExporterRegistry.CreateProxyExporter (true) : (new FallbackExporter (StringTable.Get (-1060796469), StringTable.Get (-1060796451)));
	internal static readonly IExporter SecondaryExporter = WpfSupport.IsWpfLoaded ? ExporterRegistry.CreateProxyExporter (false) : (new FallbackExporter (StringTable.Get (-1060796469), StringTable.Get (-1060796451)));
	internal static readonly IExporter ImageExporter = FeatureFlagA.IsEnabled ? ExporterRegistry.CreateImageExporter () : (new FallbackExporter (StringTable.Get (-1060796672), StringTable.Get (-1060796563)));
	internal static readonly IExporter BitmapExporter = FeatureFlagB.IsEnabled ? ExporterRegistry.CreateBitmapExporter () : (new FallbackExporter (StringTable.Get (-1060792146), StringTable.Get (-1060792130)));
	internal static readonly IExporter DefaultExporter = ExporterRegistry.CreateDefaultExporter ();
	internal static readonly IExporter PlainExporter = new PlainExporterImpl ();

	/// <summary>
	/// Static initializers run in textual order, so this array and the registries below must stay
	/// after the exporter fields they reference, or they would capture null entries.
	/// </summary>
	internal static readonly IExporter[] AllExporters = new IExporter[] { DefaultExporter, PrimaryExporter, BitmapExporter, ImageExporter, PlainExporter };
	internal static readonly ExporterRegistry Default = new ExporterRegistry ();
	internal static readonly ExporterRegistry Full = new ExporterRegistry (DefaultExporter, PrimaryExporter, BitmapExporter, ImageExporter, PlainExporter);
	internal static readonly ExporterRegistry Basic = new ExporterRegistry (DefaultExporter, PlainExporter);
	internal static readonly ExporterRegistry OrderedRegistry = new ExporterRegistry (BitmapExporter, DefaultExporter, PlainExporter);
	/// <summary>
	/// Same instance as Basic, not a separate registry.
	/// </summary>
	internal static readonly ExporterRegistry Minimal = Basic;
	internal static readonly ExporterRegistry PreferWpf = new ExporterRegistry (PrimaryExporter, ImageExporter, DefaultExporter, PlainExporter, BitmapExporter);

	private static IExporter CreateProxyExporter (bool a)
	{
		return new ProxyExporter (a);
	}

	private static IExporter CreateImageExporter ()
	{
		return new ImageExporterImpl ();
	}

	private static IExporter CreateBitmapExporter ()
	{
		return new BitmapExporterImpl ();
	}

	private static IExporter CreateDefaultExporter ()
	{
		return new DefaultExporterImpl ();
	}

	/// <summary>
	/// Gets image read/write providers.
	/// </summary>
	/// <value>Image read/write providers.</value>
	internal IExporter[] GetExporters ()
	{
		return exporters;
	}

	public AlphaDetector ReadDocument (System.IO.Stream a)
	{
		ImageFormat2 b;
		DocumentBuilder c;
		string d;

		b = AlphaDetector.DetectFormat (a, out d);
		DocumentBuilder e = new DocumentBuilder ();
		e.SetFormat (b);
		e.SetStream (a);
		c = e;

		return LoadDocument (c);
	}

	/// <summary>
	/// Each SaveWith method wraps the matching exporter method in an Accepts delegate and passes a
	/// label string that TryExporters uses in its log lines and failure message.
	/// </summary>
	public void SaveWithImageOptions (DrawContext2 a)
	{
		this.TryExporters<DrawContext2> (a, a1 => new Accepts<DrawContext2> (a1.SaveImage), StringTable.Get (-1060792076));
	}

	public void SaveWithPdfOptions (DrawState a)
	{
		this.TryExporters<DrawState> (a, a1 => new Accepts<DrawState> (a1.SavePdf), StringTable.Get (-1060792279));
	}

	public void SaveWithSpreadsheetOptions (SpreadsheetSaveOptions a)
	{
		this.TryExporters<SpreadsheetSaveOptions> (a, a1 => new Accepts<SpreadsheetSaveOptions> (a1.SaveSpreadsheet), StringTable.Get (-1060792265));
	}

	public void SaveWithDocumentOptions (DocumentSaveOptions a)
	{
		this.TryExporters<DocumentSaveOptions> (a, a1 => new Accepts<DocumentSaveOptions> (a1.SaveDocument), StringTable.Get (-1060792300));
	}

	public void SaveWithMarkupOptions (MarkupSaveOptions a)
	{
		this.TryExporters<MarkupSaveOptions> (a, a1 => new Accepts<MarkupSaveOptions> (a1.SaveMarkup), StringTable.Get (-1060792223));
	}

	public void SaveWithHtmlOptions (HtmlSaveOptions a)
	{
		this.TryExporters<HtmlSaveOptions> (a, a1 => new Accepts<HtmlSaveOptions> (a1.SaveHtml), StringTable.Get (-1060792241));
	}

	public void SaveWithSvgOptions (SvgSaveOptions a)
	{
		this.TryExporters<SvgSaveOptions> (a, a1 => new Accepts<SvgSaveOptions> (a1.SaveSvg), StringTable.Get (-1060791890));
	}

	/// <summary>
	/// Saves the first frame as a Bgra32 PNG into a new memory stream. The tuple carries the
	/// padding, the adjustment for CopyPixels, the buffer pool and the registry that does the
	/// saving. Padding is applied inside the CopyPixels callback.
	/// </summary>
	private static System.IO.Stream RenderToPng (AlphaDetector a, (Padding, Adjustment, System.Buffers.ArrayPool<byte>, ExporterRegistry) b)
	{
		BitmapInfo frame = a.GetFrames ().GetFrame (0);
		int width = frame.GetWidth ();
		int height = frame.GetHeight ();

		bool padded = ExporterRegistry.ComputePadding (width, height, b.Item1, out int paddedWidth, out int paddedHeight, out BlitOptions blit, out int left, out int top, out int right, out int bottom);

		// Capacity is four bytes per Bgra32 pixel of the padded size.
		System.IO.MemoryStream output = new System.IO.MemoryStream (paddedWidth * paddedHeight * 4);
		System.Buffers.ArrayPool<byte> pool = b.Item3;

		frame.CopyPixels (new System.Action<System.ArraySegment<byte>> (segment => {
			BufferLease<byte> lease = MemoryOwner<byte>.Create (segment, (System.Buffers.ArrayPool<byte>)null, false);
			try {
				// Only outward margins, signalled by ComputePadding returning true, need a copy
				// into a larger rented buffer; a pure crop is handled by passing blit to
				// CopyPixels.
				if (padded) {
					int size = 4 * paddedWidth * paddedHeight;
					byte[] buffer = pool.Rent (size);

					// When a crop is set, AddPadding is given the crop rectangle's size instead of
					// the frame's, matching the rectangle passed to CopyPixels.
					if (!blit.IsEmpty ()) {
						width = blit.GetWidth ();
						height = blit.GetHeight ();
					}

					PackedSamples.AddPadding (segment.Array, segment.Offset, buffer, 0, width, height, top, left, right, bottom);
					segment = new System.ArraySegment<byte> (buffer, 0, size);
					lease = MemoryOwner<byte>.Create (segment, (System.Buffers.ArrayPool<byte>)null, true);
				}

				// The colour profile is kept only when the source pixel format normalizes to the
				// RGB colour model.
				BitmapInfo image = BitmapInfo.Create (paddedWidth, paddedHeight, PixelFormat2.Bgra32, lease, null,
					PixelFormatExtensions.GetNormalizedColorSpace (frame.GetPixelFormat ()) == ColorModel.Rgb ? frame.GetColorProfile () : null,
					frame.GetDpiX (), frame.GetDpiY (), null);

				b.Item4.SaveWithImageOptions<BitmapInfo> (new DrawContext2 ((System.IO.Stream)output, ImageFormat2.Png, 0, false), image,
					(ExportContext d, BitmapInfo e) => d.WriteFrame (e, null, PixelFormat2.Default, null, null));
			} finally {
				lease.Dispose ();
			}
		}), PixelFormat2.Bgra32, b.Item2, blit, pool);
		// Rewinds so the caller reads the PNG from its start.
		output.Position = 0;

		return output;
	}

	/// <summary>
	/// Splits a into bytes from most to least significant and builds two colours that share the
	/// lower three bytes. For 0x80112233 they are (0x11, 0x22, 0x33, 0x80) and (0x11, 0x22, 0x33,
	/// 0).
	/// </summary>
	private static ColorPair CreateColorPair (int a)
	{
		byte b = (byte)(a >> 24);
		byte c = (byte)(a >> 16);
		byte d = (byte)(a >> 8);
		byte e = (byte)(a);

		return new ColorPair (
			new ColorValue3 (c, d, e, b),
			new ColorValue3 (c, d, e, 0));
	}

	/// <summary>
	/// Turns padding fractions of width a and height b into pixel counts by adding 0.5 and
	/// truncating toward zero. Positive counts shrink the crop rectangle f. Negative counts are
	/// clamped to 0 and become margins g, h, i, j that enlarge the output size d by e. Returns true
	/// only when a margin is added. Example: 200 by 100 with left 0.1, right 0.05 and top -0.2
	/// gives k 20, m 10, crop width 170. Then l is (int)(-19.5), which is -19, so margin h is 19
	/// and e is 119.
	/// </summary>
	private static bool ComputePadding (int a, int b, Padding c, out int d, out int e, out BlitOptions f, out int g, out int h, out int i, out int j)
	{
		if (c == default (Padding)) {
			d = a;
			e = b;
			f = default (BlitOptions);
			g = 0;
			h = 0;
			i = 0;
			j = 0;
			return false;
		} else {
			int k = (int)(c.GetLeft () * a + 0.5);
			int l = (int)(c.GetTop () * b + 0.5);
			int m = (int)(c.GetRight () * a + 0.5);
			int n = (int)(c.GetBottom () * b + 0.5);

			// Non-short-circuit | makes all four clamps run, so every out margin is assigned even
			// after one returns true.
			bool q =
				ClampToZero (ref k, out g) |
				ClampToZero (ref l, out h) |
				ClampToZero (ref m, out i) |
				ClampToZero (ref n, out j);

			f = new BlitOptions (k, l, a - k - m, b - l - n);
			d = f.GetWidth ();
			e = f.GetHeight ();

			// A crop covering the whole image is reset to the default value, so no crop rectangle
			// is reported.
			if (f == new BlitOptions (0, 0, a, b)) {
				f = default (BlitOptions);
			}

			if (q) {
				d = d + (g + i);
				e = e + (h + j);
			}

			return q;
		}
	}

	/// <summary>
	/// Moves a negative value's magnitude into b and zeroes a, so -19 becomes a = 0 and b = 19 and
	/// the method returns true; non-negative input is kept, with b = 0.
	/// </summary>
	private static bool ClampToZero (ref int a, out int b)
	{
		if (a < 0) {
			b = -a;
			a = 0;

			return true;
		} else {
			b = 0;

			return false;
		}
	}

	/// <summary>
	/// Lazily yields exporters in two passes, each putting the preferred exporter first when this
	/// registry holds it and then the others in array order. For A, B, C with B preferred this
	/// gives B, A, C, B, A, C. ResetAttempts runs on the first MoveNext, not at the call.
	/// </summary>
	private System.Collections.Generic.IEnumerable<IExporter> GetCandidates<TOptions> (TOptions a) where TOptions : IExportOptions
	{
		a.ResetAttempts ();

		while (a.GetAttempt () < 2) {
			IExporter c = a.GetPreferredExporter ();

			if (c != null && System.Linq.Enumerable.Contains (this.exporters, c)) {
				yield return c;
			}

			// Compares by reference so the preferred exporter is not yielded twice in a pass; when
			// it is absent from this registry, all exporters are yielded here.
			foreach (IExporter d in this.exporters)
				if ((object)d != (object)c)
					yield return d;

			a.NextAttempt ();
		}
	}

	/// <summary>
	/// Tries candidates until one accepts, then records it as preferred and returns; unavailable
	/// ones are skipped. An ExporterException stops the search by rethrowing its inner exception
	/// with its original stack trace. Any other exception is logged and stored at the exporter's
	/// index, with a second-pass failure replacing the first. If none accepts, ThrowAllFailed
	/// throws.
	/// </summary>
	private void TryExporters<TOptions> (TOptions a, System.Func<IExporter, Accepts<TOptions>> b, string c) where TOptions : IExportOptions
	{
		ConsoleLogger.GetInstance ().WriteLine (StringTable.Get (-1060791888), (object)c);

		System.Exception[] d = null;
		foreach (IExporter e in this.GetCandidates<TOptions> (a)) {
			try {
				if (!e.IsAvailable ()) {
					continue;
				}

				ConsoleLogger.GetInstance ().Write (StringTable.Get (-1060792028), (object)(a.GetAttempt () + 1), (object)e.GetName ());

				if (b (e) (a)) {
					a.SetPreferredExporter (e);

					ConsoleLogger.GetInstance ().WriteLine (StringTable.Get (-1060792052));
					return;
				} else {
					ConsoleLogger.GetInstance ().WriteLine (StringTable.Get (-1060792034));
				}
			} catch (ExporterException g) {
				ConsoleLogger.GetInstance ().WriteLine (StringTable.Get (-1060791963), (object)g.InnerException.Message);
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (g.InnerException).Throw ();
			} catch (System.Exception h) {
				ConsoleLogger.GetInstance ().WriteLine (StringTable.Get (-1060791963), (object)h.Message);

				if (d == null) {
					d = new System.Exception[this.exporters.Length];
				}

				int f = System.Array.IndexOf (this.exporters, e);
				if (f >= 0) {
					d[f] = h;
				}
			}
		}

		ThrowAllFailed<object> (d, c);
	}

	/// <summary>
	/// Adapts a TryFunc into Accepts by capturing g, so each attempt writes its out value there;
	/// since the search stops at the first success, the accepting exporter's result is returned.
	/// </summary>
	private TResult TryExporters<TOptions, TResult> (TOptions a, System.Func<IExporter, TryFunc<TOptions, TResult>> b, string c) where TOptions : IExportOptions
	{
		TResult g = default (TResult);

		System.Func<IExporter, Accepts<TOptions>> d = e => {
			TryFunc<TOptions, TResult> f = b (e);

			return h => f (h, out g);
		};

		this.TryExporters<TOptions> (a, d, c);

		return g;
	}

	/// <summary>
	/// Always throws InvalidOperationException. The message lists each registry exporter in order:
	/// a failed one shows name, exception type and message, and the first failure also gets a
	/// marker and becomes the inner exception. The others show only a name for proxies, or a name
	/// and version. A null array counts as no failures.
	/// </summary>
	private T ThrowAllFailed<T> (System.Exception[] a, string b)
	{
		if (a == null) {
			a = new System.Exception[this.exporters.Length];
		}

		System.Text.StringBuilder c = StringBuilderPool.Rent (16);
		c.Append (b).Append (StringTable.Get (-1060791985));

		System.Exception e = null;
		for (int d = 0; d < a.Length; d++) {
			System.Exception f = a[d];
			IExporter exporter = this.exporters[d];

			if (f != null) {
				c.AppendFormat (System.Globalization.CultureInfo.InvariantCulture, StringTable.Get (-1060791969), exporter.GetName (), f.GetType (), f.Message);

				if (e == null) {
					e = f;
					c.Append (StringTable.Get (-1060791659));
				}
			} else {
				if (exporter is ProxyExporter) {
					c.AppendFormat (System.Globalization.CultureInfo.InvariantCulture, StringTable.Get (-1060791597), exporter.GetName ());
				} else {
					c.AppendFormat (System.Globalization.CultureInfo.InvariantCulture, StringTable.Get (-1060791532), exporter.GetName (), exporter.GetVersion ());
				}
			}
		}

		if (c.Length > 0) {
			c.Length -= 1;
		}

		throw new System.InvalidOperationException (
			StringBuilderPool.ToStringAndReturn (c),
			e);
	}

	/// <summary>
	/// Returns null when the image already has the target format; otherwise points b's output at a
	/// new memory stream and writes the first frame into it through the generic
	/// SaveWithImageOptions.
	/// </summary>
	private System.IO.MemoryStream Reencode (AlphaDetector a, DrawContext2 b)
	{
		if (a.GetFormat () == b.GetFormat ()) {
			return null;
		}

		System.IO.MemoryStream c = new System.IO.MemoryStream ();
		b.SetOutput (c);

		this.SaveWithImageOptions<AlphaDetector> (b, a, (ExportContext d, AlphaDetector e) => d.WriteFrame (e.GetFrames ().GetFrame (0), null, PixelFormat2.Default, null, null));

		return c;
	}

	private readonly struct OptionalValue<T>
	{
		[System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly bool HasValue;
		[System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly T Value;

		public OptionalValue (bool a)
		{
			HasValue = a;
			Value = default (T);
		}

		public OptionalValue (bool a, T b) : this (a)
		{
			Value = b;
		}
	}

	private readonly struct ExportResult<T>
	{
		[System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly T Value;
		[System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly System.Exception Exception;

		public ExportResult (T a)
		{
			Value = a;
			Exception = null;
		}

		public ExportResult (System.Exception a)
		{
			Value = default (T);
			Exception = a;
		}
	}

	private delegate bool TryFunc<TInput, TResult> (TInput p0, out TResult p1);

	private delegate bool Accepts<TInput> (TInput p0);
}
