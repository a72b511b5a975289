/*
 * Collects internal helpers for document output. A case-insensitive registry sends font sources to
 * handlers by filter name. An image exporter routes a document to an SVG, EMF or raster backend
 * and streams its pages. A page-size table converts stored sizes and finds the nearest match. A
 * pooled buffer presents rented bytes as a typed span, and a DSA wrapper sends signing to a
 * certificate provider. The exporter's Save must run under the scopes it opens, and each backend
 * builds its own write context before pages are written.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using External.Svg;
using GemBox.Presentation;

internal static class HandlerRegistry
{
	/// <summary>
	/// Filter name to handler. The case-insensitive comparer lets two names that differ only in
	/// letter case resolve to the same handler.
	/// </summary>
	private static readonly Dictionary<string, hyv> handlers;

	/// <summary>
	/// The three handlers are registered once, when the type is first used. If two of them share a
	/// filter name, the type fails to initialize.
	/// </summary>
	static HandlerRegistry()
	{
		HandlerRegistry.handlers = new Dictionary<string, hyv>(StringComparer.OrdinalIgnoreCase);
		HandlerRegistry.Register(new FontFileDecoder());
		HandlerRegistry.Register(new ffm());
		HandlerRegistry.Register(new ghf());
	}

	/// <summary>
	/// Dictionary.Add throws on a key that is already present, so a filter name can belong to only
	/// one handler.
	/// </summary>
	private static void Register(hyv handler)
	{
		foreach (string key in handler.FilterNames())
		{
			HandlerRegistry.handlers.Add(key, handler);
		}
	}

	internal static bool IsHandled(string name)
	{
		return name != null && HandlerRegistry.handlers.ContainsKey(name);
	}

	/// <summary>
	/// The indexer throws KeyNotFoundException for a name that was never registered, so callers
	/// check IsHandled first.
	/// </summary>
	internal static aij Resolve(dsy source)
	{
		return HandlerRegistry.handlers[source.__n6cb58cab797c3ae499a5d970()].ParseFont(source);
	}
}

internal sealed class PositionAdjuster : jhc
{
	public PositionAdjuster()
	{
	}

	/// <summary>
	/// Sets both stored coordinates from the bounds. The first is the sum of two bounds values, and
	/// the second is copied directly.
	/// </summary>
	public override void __ncd84d40f508844482d2f64d5(bzi bounds)
	{
		base.bzry(bounds.acxm() + bounds.acxq());
		base.bzsa(bounds.acxn());
	}

	/// <summary>
	/// Each shift method reads one stored value, adds or subtracts the offset, and writes it back.
	/// For example, a stored 10 shifted by 2 here becomes 12.
	/// </summary>
	public override void __n8649611cd2f63922437f777c(double offset)
	{
		base.bzsa(base.bzrz() + offset);
	}

	public override void __nd239f90090a4984a1238eb53(double offset)
	{
		base.bzry(base.bzrx() - offset);
	}

	public override void __nc05a3829a5d511a42c8880e8(double offset)
	{
		base.bzsa(base.bzrz() - offset);
	}

	public override void __nafef11fb5c374e64e8ca6fa7(double offset)
	{
		base.bzry(base.bzrx() + offset);
	}
}

internal abstract class PresentationPartBase : ava
{
	public PresentationPartBase(fso owner, PackagePart part) : base(part)
	{
		this.owner = owner;
	}

	public fso GetOwner()
	{
		return this.owner;
	}

	protected sealed override dbq GetOwnerContext()
	{
		return this.GetOwner();
	}

	public PresentationDocument GetPresentationDocument()
	{
		return this.GetOwner().azzd();
	}

	protected override djc __nd52d8f417fe3dcfdafe7f708()
	{
		return djc.ajyb(PresentationPartBase.namespaces, Array.Empty<IEnumerable<string>>());
	}

	/// <summary>
	/// Returns null when vfb is false. Otherwise it scans the element's children and collects the
	/// custom XML parts they reference, together with an optional tags object.
	/// </summary>
	protected CustomerDataCollectionData BuildCustomerData(hpc element)
	{
		if (!this.vfb())
		{
			return null;
		}
		List<CustomXmlPart> list = new List<CustomXmlPart>();
		object tags = null;
		using (hbb hbb = element.bnqw())
		{
			while (hbb.MoveNext())
			{
				hpc hpc = hbb.Current;
				dei dei = hpc.bnqm();
				// Only children whose name matches the first lookup string are examined. Children
				// with any other name are skipped.
				if (dei.ajda() == StringLookup.ogo(-1325971610))
				{
					dei = hpc.bnqm();
					string text = dei.ajcz();
					// The second value read from the child chooses the branch. One value attaches
					// a custom XML part, another sets the tags, and any other value is skipped.
					if (!(text == StringLookup.ogo(-1326443317)))
					{
						if (!(text == StringLookup.ogo(-1326443270)))
						{
							continue;
						}
						// The relationship id taken from the child's attribute is resolved through
						// the part's relationships. If several children set tags, the last one
						// wins.
						tags = this.vff(this.asrm().ahru()[hpc[StringLookup.ogo(-1326149775), StringLookup.ogo(-1326148511)]]);
					}
					else
					{
						dny dny = this.asrm().ahru()[hpc[StringLookup.ogo(-1326149775), StringLookup.ogo(-1326148511)]];
						CustomXmlPart item;
						// A relationship whose target is not in the owner's custom XML dictionary
						// is skipped without an error.
						if (!this.GetOwner().azzh().TryGetValue(dny.alai(), out item))
						{
							continue;
						}
						list.Add(item);
					}
				}
			}
		}
		return new CustomerDataCollectionData(list)
		{
			Tags = tags
		};
	}

	/// <summary>
	/// Namespace sets shared by every instance and passed to djc.ajyb when the per-part namespace
	/// context is built.
	/// </summary>
	private static readonly djc namespaces = djc.ajyc(new IEnumerable<string>[]
	{
		ahy.sec,
		ekc.aqsq,
		eeh.apmv,
		hic.bltl,
		itc.bwqw
	});

	private readonly fso owner;
}

internal sealed class ContentCollections
{
	public IList<ics> GetItems()
	{
		return this.items;
	}

	public IList<dfa> GetSections()
	{
		return this.sections;
	}

	public IList<hlm> GetResources()
	{
		return this.resources;
	}

	/// <summary>
	/// Formats the three collection counts into a single lookup string.
	/// </summary>
	public override string ToString()
	{
		return string.Format(null, StringLookup.ogo(-1326402372), new object[]
		{
			this.GetItems().Count,
			this.GetSections().Count,
			this.GetResources().Count
		});
	}

	/// <summary>
	/// A null source yields the shared empty collection. A source containing any null item throws.
	/// A source with no items also yields the shared empty instance, and any other source is copied
	/// into an array and wrapped as read-only.
	/// </summary>
	private static ReadOnlyCollection<T> ToReadOnly<T>(IEnumerable<T> source, string paramName)
	{
		if (source == null)
		{
			return ibi<T>.brrp;
		}
		// The source is enumerated twice, once here and once by ToArray.
		if (source.Any((T item) => item == null))
		{
			throw new ArgumentNullException(StringLookup.ogo(-1326402316));
		}
		T[] array = source.ToArray<T>();
		if (array.Length == 0)
		{
			return ibi<T>.brrp;
		}
		return Array.AsReadOnly<T>(array);
	}

	private readonly IList<ics> items;

	private readonly IList<dfa> sections;

	private readonly IList<hlm> resources;
}

/// <summary>
/// Keeps the document context, brush settings and shape together as one image source.
/// </summary>
internal sealed class ContextHolder : ImageSourceBase
{
	public ContextHolder(ImageContext document, BrushSource settings, IShape options)
	{
		this.options = options;
		this.settings = settings;
		this.document = document;
	}

	public BrushSource GetSettings()
	{
		return this.settings;
	}

	public IShape GetOptions()
	{
		return this.options;
	}

	public ImageContext GetDocument()
	{
		return this.document;
	}

	private readonly BrushSource settings;

	private readonly IShape options;

	private readonly ImageContext document;
}

internal sealed class ImageExporter : SaveOptions2, IDimensions, ImageSource
{
	public ImageExporter()
	{
	}

	/// <summary>
	/// Sets the output format. All other settings keep the field defaults declared at the end of
	/// the class.
	/// </summary>
	public ImageExporter(ImageFormat2 format)
	{
		this.SetFormat(format);
	}

	internal bool GetRenderHint()
	{
		return this.renderHint;
	}

	internal void SetRenderHint(bool value)
	{
		this.renderHint = value;
	}

	public ImageFormat2 GetFormat()
	{
		return this.format;
	}

	public void SetFormat(ImageFormat2 value)
	{
		this.format = value;
	}

	public int GetQuality()
	{
		return this.quality;
	}

	public void SetQuality(int value)
	{
		this.quality = value;
	}

	public int GetPageIndex()
	{
		return this.pageIndex;
	}

	public void SetPageIndex(int value)
	{
		this.pageIndex = value;
	}

	public double GetWidthInches()
	{
		return this.widthInches;
	}

	public void SetWidthInches(double value)
	{
		this.widthInches = value;
	}

	public double GetHeightInches()
	{
		return this.heightInches;
	}

	public void SetHeightInches(double value)
	{
		this.heightInches = value;
	}

	public PixelFormat5 GetColorMode()
	{
		return this.colorMode;
	}

	public void SetColorMode(PixelFormat5 value)
	{
		this.colorMode = value;
	}

	public bool Dither
	{
		get
		{
			return this.dither;
		}
	}

	public void SetDither(bool value)
	{
		this.dither = value;
	}

	public ImageCompression GetCompression()
	{
		return this.compression;
	}

	public void SetCompression(ImageCompression value)
	{
		this.compression = value;
	}

	public PdfSaveMode GetRenderMode()
	{
		return this.renderMode;
	}

	/// <summary>
	/// The stored mode is normalized by eqd.asss rather than stored as given.
	/// </summary>
	public void SetRenderMode(PdfSaveMode value)
	{
		this.renderMode = eqd.asss(value);
	}

	/// <summary>
	/// Converts the stored mode into the backend that will actually run, and reports whether that
	/// backend must run through the main-thread dispatcher.
	/// </summary>
	private PdfSaveMode ResolveRenderMode(out bool useDispatcher)
	{
		return eqd.asst(this.renderMode, out useDispatcher);
	}

	public bool GetUseDefaultRender()
	{
		return this.IsUsingDefaultRender();
	}

	public void SetUseDefaultRender(bool value)
	{
		this.SetUsingDefaultRender(value);
	}

	public bool IsUsingDefaultRender()
	{
		return this.usingDefaultRender;
	}

	public void SetUsingDefaultRender(bool value)
	{
		this.usingDefaultRender = value;
	}

	public Matrix2D GetExportOptions()
	{
		return this.exportOptions;
	}

	public void SetExportOptions(Matrix2D value)
	{
		this.exportOptions = value;
	}

	public double DpiX
	{
		get
		{
			return this.dpiX;
		}
	}

	/// <summary>
	/// Rejects zero and negative values. NaN passes this check, which matches the NaN default.
	/// </summary>
	public void SetDpiX(double value)
	{
		if (value <= 0.0)
		{
			throw new ArgumentOutOfRangeException(StringLookup.ogo(-1326411224), value, ErrorMessages.yxy(0));
		}
		this.dpiX = value;
	}

	public double DpiY
	{
		get
		{
			return this.dpiY;
		}
	}

	public void SetDpiY(double value)
	{
		if (value <= 0.0)
		{
			throw new ArgumentOutOfRangeException(StringLookup.ogo(-1326411169), value, ErrorMessages.yxy(0));
		}
		this.dpiY = value;
	}

	internal bool GetEmbedFonts()
	{
		return this.embedFonts;
	}

	internal void SetEmbedFonts(bool value)
	{
		this.embedFonts = value;
	}

	/// <summary>
	/// The render mode is resolved before anything is written. Three scopes tied to the document
	/// stay open for the whole save and are disposed in reverse order.
	/// </summary>
	internal override void Save(Document2 document, Stream stream, string fileName)
	{
		bool useDispatcher;
		PdfSaveMode mode = this.ResolveRenderMode(out useDispatcher);
		document.beqj();
		using (gfs gfs = new gfs(document))
		{
			using (bmx bmx = new bmx(document))
			{
				using (bfk bfk = bfk.xnz(document))
				{
					// SVG and EMF are handled before the mode switch, whatever the mode. An Auto
					// mode is treated as WPF for both.
					switch (this.GetFormat())
					{
					case ImageFormat2.Svg:
						this.SaveSvg(document, stream, fileName, (mode == PdfSaveMode.Auto) ? PdfSaveMode.WPF : mode);
						return;
					case ImageFormat2.Emf:
						this.SaveCompact(document, stream, fileName, (mode == PdfSaveMode.Auto) ? PdfSaveMode.WPF : mode);
						return;
					}
					switch (mode)
					{
					case PdfSaveMode.WPF:
						// When the resolved mode requires it, the WPF save is handed to
						// MainThreadDispatcher instead of running on the calling thread.
						if (useDispatcher)
						{
							MainThreadDispatcher.tjt<Document2, Stream, string>(new Action<Document2, Stream, string>(this.SaveWithWpf), document, stream, fileName, false);
							return;
						}
						this.SaveWithWpf(document, stream, fileName);
						return;
					case PdfSaveMode.Skia:
						this.SaveWithSkia(document, stream, fileName);
						return;
					case PdfSaveMode.Internal:
						this.SaveWithInternal(document, stream, fileName);
						return;
					default:
						throw new NotSupportedException();
					case PdfSaveMode.Auto:
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds a WPF write context and options with height 0. It then writes the pages selected by
	/// quality and page index through a WpfEncoder.
	/// </summary>
	private void SaveWithWpf(Document2 document, Stream stream, string fileName)
	{
		using (PdfWriteContext writeContext = new PdfWriteContext(document, this, PdfSaveMode.WPF, new PdfNameScope?(PdfNameScope.Kern), IMetricsSource.Screen, false, true))
		{
			WpfOptions wpfOptions = new WpfOptions(new DrawingSurface(null, PdfTextEncoding.xxz), writeContext, !PageExtensions.IsImageSource(this), false, false, true);
			wpfOptions.SetHeight(new Nullable<double>(0.0));
			PageExtensions.SaveToTargetOrDelete(new WpfEncoder(this, wpfOptions), PageExtensions.GetPages(document, this.GetQuality(), this.GetPageIndex()), stream, fileName, this.GetEmbedFonts());
		}
	}

	private void SaveWithSkia(Document2 document, Stream stream, string fileName)
	{
		// The final bool argument is true for every format except SVG.
		using (PdfWriteContext writeContext = new PdfWriteContext(document, this, PdfSaveMode.Skia, new PdfNameScope?(PdfNameScope.Kern), IMetricsSource.Screen, this.GetFormat() != ImageFormat2.Svg, false))
		{
			using (SkiaRenderer renderer = new SkiaRenderer(new DrawingSurface(null, PdfTextEncoding.xya), !PageExtensions.IsImageSource(this), false))
			{
				renderer.SetHeight(new Nullable<double>(0.0));
				IPackageWriter writer;
				// An SVG target uses SkiaEncoder. Every other format uses SkiaStreamEncoder, and
				// both share the same renderer.
				if (this.GetFormat() == ImageFormat2.Svg)
				{
					writer = new SkiaEncoder(this, renderer);
				}
				else
				{
					writer = new SkiaStreamEncoder(this, renderer);
				}
				PageExtensions.SaveToTargetOrDelete(writer, PageExtensions.GetPages(document, this.GetQuality(), this.GetPageIndex()), stream, fileName, this.GetEmbedFonts());
			}
		}
	}

	private void SaveWithInternal(Document2 document, Stream stream, string fileName)
	{
		using (PdfWriteContext writeContext = new PdfWriteContext(document, this, PdfSaveMode.Internal, new PdfNameScope?(PdfNameScope.Kern), IMetricsSource.Screen, false, false))
		{
			using (InternalContext context = new InternalContext(new DrawingSurface(null, PdfTextEncoding.xyb), !PageExtensions.IsImageSource(this), false, false))
			{
				context.SetHeight(new Nullable<double>(0.0));
				PageExtensions.SaveToTargetOrDelete(new InternalEncoder(this, context), PageExtensions.GetPages(document, this.GetQuality(), this.GetPageIndex()), stream, fileName, this.GetEmbedFonts());
			}
		}
	}

	/// <summary>
	/// Used for EMF. Unlike the other backends it uses the Names scope, and its text encoding
	/// depends on the mode.
	/// </summary>
	private void SaveCompact(Document2 document, Stream stream, string fileName, PdfSaveMode mode)
	{
		using (PdfWriteContext writeContext = new PdfWriteContext(document, this, mode, new PdfNameScope?(PdfNameScope.Names), IMetricsSource.Screen, false, false))
		{
			using (CompactContext context = new CompactContext(new DrawingSurface(null, PdfTextEncoding.xyc(mode)), !PageExtensions.IsImageSource(this), false, false))
			{
				PageExtensions.SaveToTargetOrDelete(new CompactEncoder(this, context), PageExtensions.GetPages(document, this.GetQuality(), this.GetPageIndex()), stream, fileName, this.GetEmbedFonts());
			}
		}
	}

	/// <summary>
	/// Used for SVG. Like the compact path it uses the Names scope, and its drawing context is the
	/// SVG renderer context.
	/// </summary>
	private void SaveSvg(Document2 document, Stream stream, string fileName, PdfSaveMode mode)
	{
		using (PdfWriteContext writeContext = new PdfWriteContext(document, this, mode, new PdfNameScope?(PdfNameScope.Names), IMetricsSource.Screen, true, false))
		{
			using (SvgDrawingRendererContext svgDrawingRendererContext = new SvgDrawingRendererContext(new DrawingSurface(null, PdfTextEncoding.xyc(mode))))
			{
				PageExtensions.SaveToTargetOrDelete(new SvgWriter(this, svgDrawingRendererContext), PageExtensions.GetPages(document, this.GetQuality(), this.GetPageIndex()), stream, fileName, this.GetEmbedFonts());
			}
		}
	}

	/// <summary>
	/// Chooses the format from the path's extension, compared in upper case using the invariant
	/// culture. Jpeg and Tiff each accept two extension strings. A path with no extension, or an
	/// unrecognized one, throws InvalidOperationException.
	/// </summary>
	internal static ImageExporter FromFileExtension(string path)
	{
		ArgumentChecker.biaq(path, StringLookup.ogo(-1326011638));
		string extension = Path.GetExtension(path);
		if (string.IsNullOrEmpty(extension))
		{
			throw new InvalidOperationException(StringLookup.ogo(-1326411198));
		}
		string a = extension.ToUpperInvariant();
		if (a == StringLookup.ogo(-1326226734))
		{
			return new ImageExporter(ImageFormat2.Bmp);
		}
		if (a == StringLookup.ogo(-1326086605))
		{
			return new ImageExporter(ImageFormat2.Gif);
		}
		if (a == StringLookup.ogo(-1326086632) || a == StringLookup.ogo(-1326086641))
		{
			return new ImageExporter(ImageFormat2.Jpeg);
		}
		if (a == StringLookup.ogo(-1326086635))
		{
			return new ImageExporter(ImageFormat2.Png);
		}
		if (a == StringLookup.ogo(-1326086618) || a == StringLookup.ogo(-1326086611))
		{
			return new ImageExporter(ImageFormat2.Tiff);
		}
		if (a == StringLookup.ogo(-1326226727))
		{
			return new ImageExporter(ImageFormat2.Wmp);
		}
		if (a == StringLookup.ogo(-1326226720))
		{
			return new ImageExporter(ImageFormat2.Svg);
		}
		throw new InvalidOperationException(StringLookup.ogo(-1326411472));
	}

	bool ImageSource.__n17d1879b6727d3c37a9d9e44()
	{
		return false;
	}

	/// <summary>
	/// A NaN width means it was not set, so null is returned. The height accessor below works the
	/// same way.
	/// </summary>
	Nullable<double> ImageSource.__n180b5b2d3e52056d7daccf72()
	{
		if (!double.IsNaN(this.GetWidthInches()))
		{
			return new Nullable<double>(this.GetWidthInches());
		}
		return default(Nullable<double>);
	}

	Nullable<double> ImageSource.__n2b7e182a7ec35f766f2ba24e()
	{
		if (!double.IsNaN(this.GetHeightInches()))
		{
			return new Nullable<double>(this.GetHeightInches());
		}
		return default(Nullable<double>);
	}

	/// <summary>
	/// The color intent depends on the color mode and on whether the resolved backend is Skia.
	/// </summary>
	int ImageSource.__nc696391ff2abe5c14e6cf84e()
	{
		bool useDispatcher;
		return PageExtensions.ResolveColorIntent(this, (int)this.GetColorMode(), this.ResolveRenderMode(out useDispatcher) == PdfSaveMode.Skia);
	}

	bool ImageSource.__n80382e96f028e5520cac699d()
	{
		return this.GetRenderHint();
	}

	/// <summary>
	/// These return the enum values of format and compression as integers.
	/// </summary>
	int IDimensions.GetFirstIndex()
	{
		return (int)this.GetFormat();
	}

	int IDimensions.GetLastIndex()
	{
		return (int)this.GetCompression();
	}

	private bool renderHint;

	private ImageFormat2 format;

	private int quality;

	private PixelFormat5 colorMode;

	private ImageCompression compression;

	private bool embedFonts;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double dpiX = double.NaN;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double dpiY = double.NaN;

	/// <summary>
	/// Field defaults: page index 1, width, height and both DPI values NaN (meaning unset),
	/// dithering on, and the default-render flag on.
	/// </summary>
	private int pageIndex = 1;

	private double widthInches = double.NaN;

	private double heightInches = double.NaN;

	private bool dither = true;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfSaveMode renderMode = eqd.assw(RenderBackend.Internal);

	private bool usingDefaultRender = true;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal Matrix2D exportOptions = Matrix2D.aixs();
}

internal static class PageSizeTable
{
	/// <summary>
	/// Maps an integer size code to width and height in stored units. Each entry is in portrait
	/// order, with width not greater than height.
	/// </summary>
	private static readonly Dictionary<int, PageSizeTable.PageDimensions> sizes = new Dictionary<int, PageSizeTable.PageDimensions>
	{
		{
			1,
			new PageSizeTable.PageDimensions(12240, 15840)
		},
		{
			5,
			new PageSizeTable.PageDimensions(12240, 20160)
		},
		{
			7,
			new PageSizeTable.PageDimensions(10440, 15120)
		},
		{
			8,
			new PageSizeTable.PageDimensions(16839, 23814)
		},
		{
			9,
			new PageSizeTable.PageDimensions(11907, 16839)
		},
		{
			11,
			new PageSizeTable.PageDimensions(8391, 11907)
		},
		{
			12,
			new PageSizeTable.PageDimensions(14169, 20013)
		},
		{
			17,
			new PageSizeTable.PageDimensions(15840, 24480)
		},
		{
			27,
			new PageSizeTable.PageDimensions(6237, 12474)
		},
		{
			28,
			new PageSizeTable.PageDimensions(9185, 12984)
		},
		{
			34,
			new PageSizeTable.PageDimensions(9974, 14169)
		},
		{
			66,
			new PageSizeTable.PageDimensions(23814, 33676)
		},
		{
			70,
			new PageSizeTable.PageDimensions(5954, 8391)
		}
	};

	/// <summary>
	/// Callers use this before GetWidth, GetHeight or GetDimensions, because those throw
	/// KeyNotFoundException for a code that is not in the table.
	/// </summary>
	public static bool IsUnknownSize(int size)
	{
		return !PageSizeTable.sizes.ContainsKey(size);
	}

	/// <summary>
	/// Multiplies stored units by 1/1440. For code 1, a width of 12240 becomes 8.5.
	/// </summary>
	public static double GetWidth(int size, bool landscape)
	{
		return PageSizeTable.GetScaledWidth(PageSizeTable.sizes[size], landscape, 0.0006944444444444445);
	}

	public static double GetHeight(int size, bool landscape)
	{
		return PageSizeTable.GetScaledHeight(PageSizeTable.sizes[size], landscape, 0.0006944444444444445);
	}

	/// <summary>
	/// Multiplies stored units by 0.05. For code 1 in portrait this gives 612 by 792.
	/// </summary>
	public static void GetDimensions(int size, bool landscape, out double width, out double height)
	{
		PageSizeTable.GetScaledDimensions(PageSizeTable.sizes[size], landscape, 0.05, out width, out height);
	}

	/// <summary>
	/// Returns the code whose larger per-side error is smallest, and outputs that error in the
	/// caller's units. It returns -1 and MaxValue only when the table is empty.
	/// </summary>
	public static int FindClosestSize(double width, double height, out double difference)
	{
		// The input is swapped into portrait order to match the table. For example, 792 by 612
		// becomes 612 by 792.
		if (width > height)
		{
			cll.aejz<double>(ref width, ref height);
		}
		// Dividing by 0.05 converts to stored units, so 612 by 792 becomes 12240 by 15840.
		double num = width / 0.05;
		double num2 = height / 0.05;
		difference = double.MaxValue;
		int result = -1;
		foreach (KeyValuePair<int, PageSizeTable.PageDimensions> keyValuePair in PageSizeTable.sizes)
		{
			PageSizeTable.PageDimensions value = keyValuePair.Value;
			double num3 = Math.Abs((double)value.GetWidthUnits() - num);
			double num4 = Math.Abs((double)value.GetHeightUnits() - num2);
			// A candidate is taken only if both of its side errors are within the current best. An
			// entry that ties the best replaces it.
			if (num3 <= difference && num4 <= difference)
			{
				difference = Math.Max(num3, num4);
				result = keyValuePair.Key;
			}
			// An exact match cannot be beaten, so the search stops there.
			if (difference == 0.0)
			{
				break;
			}
		}
		// Converts the best error from stored units back into the caller's units. In the 612 by
		// 792 example the result is code 1 with a difference of 0.
		difference *= 0.05;
		return result;
	}

	private static void GetScaledDimensions(PageSizeTable.PageDimensions dimensions, bool landscape, double scale, out double width, out double height)
	{
		width = PageSizeTable.GetScaledWidth(dimensions, landscape, scale);
		height = PageSizeTable.GetScaledHeight(dimensions, landscape, scale);
	}

	private static double GetScaledWidth(PageSizeTable.PageDimensions dimensions, bool landscape, double scale)
	{
		// In landscape the stored height becomes the width. GetScaledHeight makes the matching
		// swap.
		return (double)(landscape ? dimensions.GetHeightUnits() : dimensions.GetWidthUnits()) * scale;
	}

	private static double GetScaledHeight(PageSizeTable.PageDimensions dimensions, bool landscape, double scale)
	{
		return (double)(landscape ? dimensions.GetWidthUnits() : dimensions.GetHeightUnits()) * scale;
	}

	private struct PageDimensions
	{
		public PageDimensions(int widthUnits, int heightUnits)
		{
			this.widthUnits = widthUnits;
			this.heightUnits = heightUnits;
		}

		public int GetWidthUnits()
		{
			return this.widthUnits;
		}

		public int GetHeightUnits()
		{
			return this.heightUnits;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int widthUnits;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int heightUnits;
	}
}

internal static class SpacingExtensions
{
	/// <summary>
	/// Both helpers wrap the spacing value in an adm and pass it to the same esy method. The second
	/// one also passes the quantizer options.
	/// </summary>
	public static esy WithSpacing(this esy source, float spacing)
	{
		return source.__n7b9c4d3b752461507b591f89(new adm(spacing));
	}

	public static esy WithSpacingAndOptions(this esy source, float spacing, QuantizerOptions options)
	{
		return source.__n7b9c4d3b752461507b591f89(new adm(spacing), options);
	}
}

internal sealed class PooledMemoryOwner<T> : cwx<T>, ILifecycle where T : struct
{
	/// <summary>
	/// Rents at least length times sizeof(T) bytes from the shared pool. For 10 ints that is 40
	/// bytes, and the pool may hand back a larger array.
	/// </summary>
	public PooledMemoryOwner(int length)
	{
		this.byteLength = length * Unsafe.SizeOf<T>();
		this.SetBuffer(ArrayPool<byte>.Shared.Rent(this.byteLength));
		this.returnHandle = new PooledMemoryOwner<T>.PoolReturnHandle(this.GetBuffer());
	}

	public byte[] GetBuffer()
	{
		return this.buffer;
	}

	private void SetBuffer(byte[] value)
	{
		this.buffer = value;
	}

	/// <summary>
	/// A null buffer marks the owner as already disposed, so a second Dispose does nothing.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (this.GetBuffer() == null)
		{
			return;
		}
		// The handle returns the array to the shared pool without clearing it. Old contents can
		// then appear in a later rental.
		this.returnHandle.Dispose();
		this.SetBuffer(null);
	}

	/// <summary>
	/// Slices to the requested byte length before casting, so any extra bytes in the rented array
	/// are hidden. For 40 bytes of ints the span holds 10 elements.
	/// </summary>
	public override Span<T> GetSpan()
	{
		return MemoryMarshal.Cast<byte, T>(this.GetBuffer().AsSpan(0, this.byteLength));
	}

	protected override object __nc90f2f484622bb8411f11e85()
	{
		return this.GetBuffer();
	}

	/// <summary>
	/// Start and Stop forward to the return handle's bxoa and bxob.
	/// </summary>
	public void Start()
	{
		this.returnHandle.bxoa();
	}

	public void Stop()
	{
		this.returnHandle.bxob();
	}

	/// <summary>
	/// Because of the Conditional attribute, calls to this method are removed from builds that do
	/// not define DEBUG.
	/// </summary>
	[Conditional("DEBUG")]
	private void ThrowIfDisposed()
	{
		if (this.GetBuffer() == null)
		{
			throw new ObjectDisposedException(StringLookup.ogo(-1326033090));
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int byteLength;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PooledMemoryOwner<T>.PoolReturnHandle returnHandle;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] buffer;

	/// <summary>
	/// Holds the rented array and gives it back to the pool when its own release runs, then clears
	/// its reference.
	/// </summary>
	private sealed class PoolReturnHandle : ixi
	{
		public PoolReturnHandle(byte[] buffer)
		{
			this.buffer = buffer;
		}

		protected override void __ne835d32837acd8323286d656()
		{
			ArrayPool<byte>.Shared.Return(this.buffer, false);
			this.buffer = null;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte[] buffer;
	}
}

internal sealed class DsaWrapper : DSA
{
	/// <summary>
	/// Reports exactly one legal key size, the key size of the wrapped DSA key.
	/// </summary>
	internal DsaWrapper(ICertificateProvider provider, DSA inner)
	{
		base.KeySizeValue = inner.KeySize;
		base.LegalKeySizesValue = new KeySizes[]
		{
			new KeySizes(base.KeySizeValue, base.KeySizeValue, 0)
		};
		this.provider = provider;
		this.inner = inner;
	}

	public override void ImportParameters(DSAParameters parameters)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Only public parameters can be exported, and they come from the wrapped key. Asking for
	/// private parameters throws.
	/// </summary>
	public override DSAParameters ExportParameters(bool includePrivateParameters)
	{
		if (includePrivateParameters)
		{
			throw new NotSupportedException();
		}
		return this.inner.ExportParameters(includePrivateParameters);
	}

	/// <summary>
	/// Signing is sent to the provider's Encrypt with the hash and two null arguments. The wrapped
	/// key is not used for signing.
	/// </summary>
	public override byte[] CreateSignature(byte[] hash)
	{
		return this.provider.Encrypt(hash, null, null);
	}

	/// <summary>
	/// When the provider's certificate is valid, the provider verifies the signature. Otherwise the
	/// wrapped key does.
	/// </summary>
	public override bool VerifySignature(byte[] hash, byte[] signature)
	{
		if (this.provider.IsCertificateValid())
		{
			return this.provider.Verify(hash, signature, null, null);
		}
		return this.inner.VerifySignature(hash, signature);
	}

	/// <summary>
	/// Hashing is done by akb.sse, keyed by the algorithm's name. The stream overload below works
	/// the same way.
	/// </summary>
	protected override byte[] HashData(byte[] data, int offset, int count, HashAlgorithmName hashAlgorithm)
	{
		return akb.sse(hashAlgorithm.Name, data, offset, count);
	}

	protected override byte[] HashData(Stream data, HashAlgorithmName hashAlgorithm)
	{
		return akb.sse(hashAlgorithm.Name, data);
	}

	/// <summary>
	/// Only the wrapped key is disposed, and only on an explicit Dispose. The provider is not
	/// disposed here.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			this.inner.Dispose();
		}
		base.Dispose(disposing);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ICertificateProvider provider;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DSA inner;
}

internal sealed class EventedContext : huk
{
	/// <summary>
	/// Passes both jax values, the five flags and the event handler unchanged to huk.
	/// </summary>
	internal EventedContext(jax first, jax second, bool flag1, bool flag2, bool flag3, bool flag4, bool flag5, EventHandler<cry> handler) : base(first, second, flag1, flag2, flag3, flag4, flag5, handler)
	{
	}
}
