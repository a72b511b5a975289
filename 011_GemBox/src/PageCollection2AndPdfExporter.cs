/*
 * Two classes are defined here. PageCollection2 presents the owner's geometry, stored as a flat
 * series of numbers, as a list of points with two numbers per point. It calls an optional changed
 * callback after each edit and drops the owner's geometry once the series is empty. PdfExporter
 * picks a rendering backend from the chosen mode and platform checks. It then saves the document
 * through a WPF or Skia pipeline, scaled from a DPI setting.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed partial class PageCollection2 : EnumerableView<Point4>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IGeometryHolder owner;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Action changed;

	internal PageCollection2(IGeometryHolder owner, Action changed = null)
		: base(null)
	{
		this.owner = owner;
		this.changed = changed;
	}

	internal override IGeometryHolder GetOwner()
	{
		return owner;
	}

	internal override ObjectSource Source => throw new NotSupportedException();

	internal override PdfArray GetItemList()
	{
		return owner.GetGeometry();
	}

	private protected override int GetPairCount()
	{
		NumberSeries numbers = GetNumbers();
		if (numbers == null)
		{
			return 0;
		}
		// Integer division drops an odd trailing number, so a series of 7 numbers gives 3 pairs.
		return numbers.Count / 2;
	}

	private protected override int SourceCount()
	{
		return owner.GetGeometry()?.GetCount() ?? 0;
	}

	private protected override Point4 GetPair(int index)
	{
		if (index < 0 || index >= GetPairCount())
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060954643), index, RangeFormatter.FormatRange(0, GetPairCount() - 1));
		}
		NumberSeries numbers = GetNumbers();
		// Pair index i maps to slots 2i (x) and 2i+1 (y), so pair 3 reads numbers 6 and 7.
		index *= 2;
		return new Point4(numbers[index], numbers[index + 1]);
	}

	private protected override void SetPair(int index, Point4 value)
	{
		if (index < 0 || index >= GetPairCount())
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060954656), index, RangeFormatter.FormatRange(0, GetPairCount() - 1));
		}
		NumberSeries numbers = GetNumbers();
		index *= 2;
		numbers[index] = value.GetX();
		numbers[index + 1] = value.GetY();
		changed?.Invoke();
	}

	private protected override void InsertPair(int index, Point4 value)
	{
		// The index may equal the count, which appends a point after the last one.
		if (index < 0 || index > GetPairCount())
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060954629), index, RangeFormatter.FormatRange(0, GetPairCount()));
		}
		// The series is created here if absent, so the first point can be added to empty geometry;
		// inserting x at 2i and then y at 2i+1 keeps the pairs aligned.
		NumberSeries numbers = GetOrCreateNumbers();
		index *= 2;
		numbers.Insert(index, value.GetX());
		numbers.Insert(index + 1, value.GetY());
		changed?.Invoke();
	}

	private protected override void RemovePair(int index)
	{
		NumberSeries numbers = GetNumbers();
		if (numbers != null)
		{
			index *= 2;
			// The y slot is removed before the x slot, so index still points at x when it is
			// removed. This method does no range check of its own.
			numbers.RemoveAt(index + 1);
			numbers.RemoveAt(index);
			// Removing the last point sets the owner's geometry to null rather than leaving an
			// empty series.
			if (numbers.Count == 0)
			{
				owner.SetGeometry(null);
			}
			changed?.Invoke();
		}
	}

	private protected override void ClearPairs()
	{
		// With no series present, clearing does nothing and the changed callback is not invoked.
		NumberSeries numbers = GetNumbers();
		if (numbers != null)
		{
			numbers.Clear();
			GetOwner().SetGeometry(null);
			changed?.Invoke();
		}
	}

	private protected override int IndexOfPair(Point4 value)
	{
		// This is a linear scan that rereads the count on each pass; GetPair also checks bounds on
		// each call.
		for (int i = 0; i < GetPairCount(); i++)
		{
			if (value.Equals(GetPair(i)))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Points are not converted from single entries; the collection reads and writes the numbers in
	/// pairs.
	/// </summary>
	private protected override Point4 PairFromEntry(PdfValue value)
	{
		throw new NotSupportedException();
	}

	private protected override PdfValue EntryFromPair(Point4 value)
	{
		throw new NotSupportedException();
	}
}

internal sealed class PdfExporter : SaveFormat
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ObjectSource2 renderMode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double dpi = double.NaN;

	public PdfExporter()
	{
	}

	public double GetDpi()
	{
		return dpi;
	}

	public void SetDpi(double value)
	{
		if (value <= 0.0)
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1061137742), value, RangeFormatter.FormatGreaterThan(0));
		}
		dpi = value;
	}

	private double GetScale()
	{
		// DPI is divided by 72 units per inch: unset gives 300/72 ≈ 4.17, and 144 DPI gives 2.
		return ((dpi > 0.0) ? dpi : 300.0) / 72.0;
	}

	public ObjectSource2 GetRenderMode()
	{
		return renderMode;
	}

	public void SetRenderMode(ObjectSource2 value)
	{
		// Each mode's requirement is checked when it is set, so an unavailable backend fails here
		// instead of at save time; Native is refused.
		switch (value)
		{
		case ObjectSource2.WPF:
			WpfSupport.RequireSupport(false);
			break;
		case ObjectSource2.Skia:
			FeatureFlagB.RequireAvailable();
			break;
		case ObjectSource2.Default:
			break;
		case ObjectSource2.Native:
			throw new NotSupportedException(StringTable.GetString(-1061123827));
		default:
			throw new NotSupportedException();
		}
		renderMode = value;
	}

	/// <summary>
	/// For Default, WPF rendering is tried first, then Skia if it is available and the platform
	/// supports it, then WPF with the fallback flag set.
	/// </summary>
	private ObjectSource2 ResolveRenderMode(out bool useFallback)
	{
		useFallback = false;
		switch (renderMode)
		{
		case ObjectSource2.WPF:
			return renderMode;
		case ObjectSource2.Skia:
			if (!PlatformSupport.IsSupported)
			{
				throw new PlatformNotSupportedException(Messages2.GetTitle() + StringTable.GetString(-1061137787));
			}
			return renderMode;
		case ObjectSource2.Default:
			if (WpfSupport.IsRenderingSupported())
			{
				return ObjectSource2.WPF;
			}
			if (FeatureFlagB.IsAvailable() && PlatformSupport.IsSupported)
			{
				return ObjectSource2.Skia;
			}
			if (WpfSupport.AllowFallback())
			{
				useFallback = true;
				return ObjectSource2.WPF;
			}
			// When no backend is usable, these checks raise the reason; Skia is returned only if
			// all of them pass.
			WpfSupport.RequireSupport(false);
			if (!PlatformSupport.IsSupported)
			{
				throw new PlatformNotSupportedException(Messages2.GetTitle() + StringTable.GetString(-1061137787));
			}
			FeatureFlagB.RequireAvailable();
			return ObjectSource2.Skia;
		case ObjectSource2.Native:
			return renderMode;
		default:
			throw new NotSupportedException();
		}
	}

	internal override void Save(PdfDocument document, Stream stream, string path)
	{
		bool useFallback;
		// The mode is resolved first, so an unsupported platform throws before the document is
		// prepared or any scope is opened.
		ObjectSource2 mode = ResolveRenderMode(out useFallback);
		document.PrepareForWrite();
		using DocumentGuard guard = new DocumentGuard(document);
		using AttachmentScope scope = new AttachmentScope(document);
		using Canvas2 canvas = Canvas2.Create(document);
		// The guard, scope and canvas stay open for the whole dispatch and are disposed in reverse
		// order afterwards; Native writes nothing here.
		switch (mode)
		{
		case ObjectSource2.WPF:
			if (useFallback)
			{
				// In fallback mode the same WPF save runs through ComputeBase.RunIsolated with the
				// same arguments.
				ComputeBase.RunIsolated<PdfDocument, Stream, string>(SaveWithWpf, document, stream, path, false);
			}
			else
			{
				SaveWithWpf(document, stream, path);
			}
			break;
		case ObjectSource2.Skia:
			SaveWithSkia(document, stream, path);
			break;
		case ObjectSource2.Native:
			break;
		default:
			throw new NotSupportedException();
		}
	}

	private void SaveWithWpf(PdfDocument document, Stream stream, string path)
	{
		using (DrawingSession session = new DrawingSession(document, this, ObjectSource2.WPF, DocumentPartKind.None, DeviceKind.Screen, true, true))
		{
			GlyphDrawingContext context = new GlyphDrawingContext(new RenderOptions2(null, TextEncodings.WpfDefault), session, false, false, true, true);
			// The scale must be set on the context before export so that pages render at the
			// chosen DPI.
			context.SetScale(GetScale());
			ExportHelper.Export(new XpsDocumentWriter(context), document, stream, path);
		}
	}

	private void SaveWithSkia(PdfDocument document, Stream stream, string path)
	{
		using (DrawingSession session = new DrawingSession(document, this, ObjectSource2.Skia, null, DeviceKind.Screen, true, false))
		{
			CanvasRenderer renderer = new CanvasRenderer(new RenderOptions2(null, TextEncodings.SkiaDefault), false, false);
			renderer.SetScale(GetScale());
			// The renderer is disposed inside the session block, before the session itself.
			using (renderer)
			{
				ExportHelper.Export(new SkiaPipeline(renderer), document, stream, path);
			}
		}
	}
}
