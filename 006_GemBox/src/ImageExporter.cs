/*
 * Renders page 0 of an object map into an enhanced metafile and writes it to a stream. RenderPage
 * configures the canvas, builds the header and setup records, and then lets the map store its
 * content into the metafile.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Numerics;

internal sealed class ImageExporter : DrawingWriter3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected readonly CanvasContext canvas;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PageSource pageSource;

	public ImageExporter(PageSource pageSource, CanvasContext canvas)
	{
		this.canvas = canvas;
		this.pageSource = pageSource ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865244285));
	}

	public void Write(IObjectMap dg, string pt, Stream str)
	{
		RenderPage(dg, 0, pageSource, canvas)
			.Write(str);
	}

	/// <summary>
	/// Returns default bounds when the margins contain NaN. Otherwise, the width and height are the
	/// entry size minus the margins. For example, a width of 100 with left 10 and right 5 gives 85.
	/// </summary>
	protected static Bounds GetElementBounds(IObjectMap dg, int index, object context)
	{
		BoundingBox6 margins = dg.Lookup(index, context);
		if (margins.HasNaN())
		{
			return default(Bounds);
		}
		SizeD size = dg.GetEntry(index);
		return new Bounds((float)margins.GetLeft(), (float)margins.GetBottom(), (float)(size.anzz() - (margins.GetLeft() + margins.GetRight())), (float)(size.aoab() - (margins.GetBottom() + margins.GetTop())));
	}

	/// <summary>
	/// The context must be a CanvasContext, or the cast throws. The canvas size is the page size
	/// times 1000, rounded up, so 8.5 becomes 8500.
	/// </summary>
	protected static EmfFile RenderPage(IObjectMap dg, int index, PageSource source, object context)
	{
		SizeD size = dg.GetEntry(index);
		Vector2 dpi = new Vector2((float)DpiInfo.chqq(source), (float)DpiInfo.chqr(source));
		CanvasContext lc = (CanvasContext)context;
		Vector2 scale = new Vector2(1000f, 1000f);
		lc.bnes(scale);
		lc.bneu(dpi);
		lc.bnew(IntSize.Create((int)Math.Ceiling(size.anzz() * scale.X), (int)Math.Ceiling(size.aoab() * scale.Y)));
		EnhancedMetafileHeader header = EnhancedMetafileHeader.CreateForDevice(size, dpi);
		BoundingBox3 bounds = header.GetBounds();
		EmfFile emf = EmfFile.Create(header, null, null);
		// The setup records are added before dg.Store, so the stored content follows them in the
		// record list.
		emf.GetRecords().Add(MapModeRecord.Create(MappingMode2.MM_ANISOTROPIC));
		emf.GetRecords().Add(ClipOption.bjln(PixelPoint.Create(0, 0)));
		emf.GetRecords().Add(DrawOptions3.cctr(lc.bnev()));
		emf.GetRecords().Add(SetViewportOriginRecord.FromOrigin(PixelPoint.Create(0, 0)));
		emf.GetRecords().Add(SizeOption.bute(IntSize.Create(bounds.amfl(), bounds.amfm())));
		emf.GetRecords().Add(FillRuleOption.bqnk(FillRule2.WINDING));
		emf.GetRecords().Add(ImageTag.swy(2147483662u));
		dg.Store(index, emf, context);
		return emf;
	}
}
