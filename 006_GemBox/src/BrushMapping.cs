/*
 * Describes a brush mapping as a background alignment, a viewport, a viewbox with its units and a
 * transform, and builds such mappings from other fills. Create turns the page crop into the
 * viewport, places the viewbox according to the source fill's mapping mode, then adjusts for
 * negative crop and for the requested units. Degenerate input at any stage yields the shared Empty
 * instance. Equality, hashing and formatting cover the same five values, and the
 * transform-combining override returns a new mapping instead of changing this one.
 */
using System;
using System.Buffers;
using System.IO.Compression;
using System.Linq;
using System.Numerics;


internal sealed class BrushMapping : Brush4
{
	static BrushMapping()
	{
		
		// The sentinel uses a null background, Bounds.baho for both boxes, and default units and
		// matrix; IsEmpty recognises only this exact instance.
		Empty = new BrushMapping(default(Alignment?), in Bounds.baho, in Bounds.baho, default, default);
	}
	
	public BrushMapping(Alignment? background, in Bounds viewport, in Bounds viewbox, BrushUnits units, in Matrix3x2 transform)
	{
		
		SetBackground(background);
		SetViewport(viewport);
		SetViewbox(viewbox);
		SetViewboxUnits(units);
		Transform = transform;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public override MappingMode GetMappingMode()
	{
		
		return MappingMode.Bounded;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsEmpty()
	{
		
		// Reference check, so a separately built mapping with identical values is not empty even
		// though EqualsMapping would report it equal.
		return ReferenceEquals(this, Empty);
	}
	
	public Alignment? GetBackground()
	{
		
		return background;
	}
	
	public void SetBackground(Alignment? value)
	{
		
		background = value;
	}
	
	public Bounds GetViewport()
	{
		
		return viewport;
	}
	
	public void SetViewport(Bounds value)
	{
		
		viewport = value;
	}
	
	public Bounds GetViewbox()
	{
		
		return viewbox;
	}
	
	public void SetViewbox(Bounds value)
	{
		
		viewbox = value;
	}
	
	public BrushUnits GetViewboxUnits()
	{
		
		return viewboxUnits;
	}
	
	public void SetViewboxUnits(BrushUnits value)
	{
		
		viewboxUnits = value;
	}
	
	internal override Brush4 __ne1b75adecabc967fcfb3e6bd(in Matrix3x2 transform)
	{
		
		// With System.Numerics row vectors, this mapping's Transform is applied first and the
		// argument second; all other values carry over unchanged.
		return new BrushMapping(GetBackground(), GetViewport(), GetViewbox(), GetViewboxUnits(), Transform * transform);
	}
	
	internal override void AddToHash(ref HashCombiner sb)
	{
		
		sb.Add(GetBackground().GetHashCode());
		GetViewport().bajd(ref sb);
		GetViewbox().bajd(ref sb);
		sb.Add((int)(GetViewboxUnits()));
		sb.Add(Transform.GetHashCode());
	}

	public override bool Equals(Brush4 other)
	{
		
		return EqualsMapping(other as BrushMapping);
	}
	
	public bool EqualsMapping(BrushMapping other)
	{
		
		return other != null &&
		       
		       GetViewboxUnits() == other.GetViewboxUnits() &&
		       GetBackground() == other.GetBackground() &&
		       GetViewport() == other.GetViewport() &&
		       GetViewbox() == other.GetViewbox() &&
		       Transform == other.Transform;
	}
	
	public override string __n25117ecadde28658a781c3e4(string format, IFormatProvider provider)
	{
		
		return string.Format(provider, ResourceStrings.GetString(-1865143784),
			GetBackground().ToString(),
			GetViewport().ToString(format, provider),
			GetViewbox().ToString(format, provider),
			GetViewboxUnits().ToString(),
			MatrixExtensions.ToFormattedString(in Transform, format, provider));
	}
	
	public static BrushMapping Create(ref ImageSource2 page, Brush4 fill, in Bounds layout, BrushUnits repeatKind, in Matrix3x2 transform)
	{
		
		if (layout.baid())
			return Empty;
		
		var crop = page.Crop;
		Bounds viewport;
		
		// Without a crop the viewport is Bounds.bahp; otherwise it comes from the crop insets,
		// with negative insets clamped to zero here and handled after the mode switch.
		if (crop == default(BoundingBox6))
			viewport = Bounds.bahp;
		else
		{
			if (crop.IsOversized())
				return Empty;
			
			viewport = new(
				System.Math.Max(crop.GetLeft(), 0), System.Math.Max(crop.GetBottom(), 0),
				1, 1);
			
			viewport.bahz(viewport.bahy() - (viewport.baii() + System.Math.Max(crop.GetRight(), 0)));
			viewport.baib(viewport.baia() - (viewport.baij() + System.Math.Max(crop.GetTop(), 0)));

			// page is passed by ref, so the caller's image loses its crop; from here on the crop
			// lives only in the viewport.
			page = page.WithCrop(default(BoundingBox6));
		}
		
		Alignment? background;
		Bounds repeatFit;
		
		var repeatType = fill.GetMappingMode();
		if (repeatType == MappingMode.Stretched)
		{
			var imageFill = (StretchFill) fill;
			
			var clipped = imageFill.bueh();
			if (clipped.IsOversized())
				return Empty;
			
			background = null;

			// Insets the layout by the clipped fractions, e.g. bahy() 100 with left 0.1 and right
			// 0.2 gives an x of 10 and a size of 100 * 0.7 = 70.
			repeatFit = new(
				layout.bahy() * clipped.GetLeft(),
				layout.baia() * clipped.GetBottom(),
				layout.bahy() * (1 - (clipped.GetLeft() + clipped.GetRight())),
				layout.baia() * (1 - (clipped.GetBottom() + clipped.GetTop())));
		}
		else if (repeatType == MappingMode.Tiled)
		{
			var tiledFill = (TileBrushSource) fill;
			background = tiledFill.pho();
			
			// When the page cannot report bounds for php() there is no tile size, so the mapping
			// is Empty.
			if (!page.TryGetBounds(tiledFill.php(), out repeatFit))
				return Empty;

			// Positions the tile within the spare layout space by phq() and then adds phr(); e.g.
			// layout bahy() 100, tile bahy() 40 and phq().X 0.5 give 30 plus phr().X.
			repeatFit.baif(PolygonGeometry2.CreateVector(
				(layout.bahy() - repeatFit.bahy()) * tiledFill.phq().X,
				(layout.baia() - repeatFit.baia()) * tiledFill.phq().Y) + tiledFill.phr());
		}
		else if (repeatType == MappingMode.Stacked)
		{
			var stackedFill = (StackBrushSource) fill;
			background = Alignment.None;
			
			if (stackedFill.bmjj())
			{
				// When bmjl() is set, the free dimension is the layout's other dimension times the
				// page's size ratio; otherwise bmjk() gives it directly.
				repeatFit = new(0, 0, !stackedFill.bmjl() ? stackedFill.bmjk() : layout.baia() * page.Size.aoad(), layout.baia());
			}
			else
			{
				repeatFit = new(0, 0, layout.bahy(), !stackedFill.bmjl() ? stackedFill.bmjk() : layout.bahy() * page.Size.aoae());
				// Offsets the box by the layout's baia() minus its own, placing it against the far
				// edge of the layout.
				repeatFit.bahx(layout.baia() - repeatFit.baia());
			}
		}
		else if (repeatType == MappingMode.Bounded)
		{
			var boundedFill = (BrushMapping) fill;
			if (boundedFill.IsEmpty())
				return Empty;
			
			background = boundedFill.GetBackground();
			var repeatedArea = layout;
			repeatFit = boundedFill.GetViewbox();

			// An absolute viewbox is rebased relative to the layout origin; a relative one is
			// scaled into layout units by multiplying both position and size.
			if (boundedFill.GetViewboxUnits() == BrushUnits.Absolute)
			{
				repeatFit.bahv(repeatFit.bahu() - repeatedArea.bahu());
				repeatFit.bahx(repeatFit.bahw() - repeatedArea.bahw());
			}
			else
			{
				repeatFit.bahv(repeatFit.bahu() * repeatedArea.bahy());
				repeatFit.bahz(repeatFit.bahy() * repeatedArea.bahy());
				
				repeatFit.bahx(repeatFit.bahw() * repeatedArea.baia());
				repeatFit.baib(repeatFit.baia() * repeatedArea.baia());
			}

			var repeatedAreaScaleX = layout.bahy() / repeatedArea.bahy();
			var repeatedAreaScaleY = layout.baia() / repeatedArea.baia();

			// Scale the rect to the fill rect.
			repeatFit = new(
				repeatFit.bahu() * repeatedAreaScaleX, repeatFit.bahw() * repeatedAreaScaleY,
				repeatFit.bahy() * repeatedAreaScaleX, repeatFit.baia() * repeatedAreaScaleY);
		}
		else
			return Empty;
		
		
		// Negative insets pad the page outward; e.g. left -0.1 and right -0.2 with viewport bahy()
		// 1 give pageWidth 1.3, so the box is divided by 1.3, shifted by 0.1 of its new size, then
		// scaled by the viewport.
		if (crop.HasNegative())
		{
			var pageWidth = System.Math.Max(-crop.GetLeft(), 0) + viewport.bahy() + System.Math.Max(-crop.GetRight(), 0);
			var pageHeight = System.Math.Max(-crop.GetBottom(), 0) + viewport.baia() + System.Math.Max(-crop.GetTop(), 0);
			
			// Factor in layout borders
			repeatFit.bahz(repeatFit.bahy() * (1 / pageWidth));
			repeatFit.baib(repeatFit.baia() * (1 / pageHeight));
			repeatFit.bahv(repeatFit.bahu() + System.Math.Max(-crop.GetLeft(), 0) * repeatFit.bahy());
			repeatFit.bahx(repeatFit.bahw() + System.Math.Max(-crop.GetBottom(), 0) * repeatFit.baia());

			// Scale the rect to the page with borders size.
			repeatFit.bahz(repeatFit.bahy() * viewport.bahy());
			repeatFit.baib(repeatFit.baia() * viewport.baia());
		}
		

		// Absolute units keep layout coordinates by adding the layout origin; relative units
		// express the box as fractions of the layout size.
		if (repeatKind == BrushUnits.Absolute)
		{
			repeatFit.bahv(repeatFit.bahu() + layout.bahu());
			repeatFit.bahx(repeatFit.bahw() + layout.bahw());
		}
		else
		{
			// left = left / width
			repeatFit.bahv(repeatFit.bahu() / layout.bahy());
			
			// width = width / width
			repeatFit.bahz(repeatFit.bahy() / layout.bahy());
			
			// top = top / height
			repeatFit.bahx(repeatFit.bahw() / layout.baia());
			
			// height = height / height
			repeatFit.baib(repeatFit.baia() / layout.baia());
		}

		
		return new(background, in viewport, in repeatFit, repeatKind, in transform);
	}
	
	

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Alignment? background;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Bounds viewport;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Bounds viewbox;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private BrushUnits viewboxUnits;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly BrushMapping Empty;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Matrix3x2 Transform;
}
