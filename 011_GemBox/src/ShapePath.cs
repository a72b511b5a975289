/*
 * Represents a drawable path element. Its figures live in an ElementCollector created over the
 * supplied PathSegment list; the Add and Close methods append to it and return this for chaining;
 * and BuildPath turns the figures into bounds, optionally under a transform. Three bits in flags
 * control filling, stroking and clipping and are exposed through the IsVisible, IsHitTestable and
 * IsPickable overrides, while FillBrush and StrokeBrush hold the fill and outline modes. The
 * explicit ElementFilter members forward to the same state, and MatchesShape compares two paths
 * field by field.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

internal sealed class ShapePath : ShapeElement, ElementFilter
{
	/// <summary>
	/// A bit set tested with FlagHelper.bexg; Fill, Stroke and Clip drive GetRenderer and the
	/// visibility overrides.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal FillRule2 flags;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal FillMode FillBrush;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal FillMode StrokeBrush;
	private readonly ElementCollector pathBuilder;
	/// <summary>
	/// The collector receives this path as its filter together with the segment list.
	/// </summary>
	internal ShapePath(ContentElementCollection owner, ColorSpace3 colorSpace, List<PathSegment> segments) : base(owner,colorSpace) { this.pathBuilder = new ElementCollector((ElementFilter)this,segments); }
	/// <summary>
	/// Builds with the identity matrix, so no transform is applied.
	/// </summary>
	internal Geometry2 GetGeometry() { ElementCollector builder = this.GetPathBuilder(); Matrix3x2 matrix = Matrix3x2.Identity; return builder.bwgr(in matrix,false); }
	/// <summary>
	/// Makes a factory copy that carries this path's transform, resolved properties and brushes,
	/// but uses the given flags instead of its own.
	/// </summary>
	private ShapePath CopyWithFlags(FillRule2 newFlags)
	{
		ShapePath copy = ShapeFactory.bcxa(this.bued());
		copy.Transform = this.Transform;
		copy.Properties = GraphicsStateExtensions.ResolveState(this,ref this.Properties);
		copy.flags = newFlags;
		copy.FillBrush = this.FillBrush;
		copy.StrokeBrush = this.StrokeBrush;
		return copy;
	}
	public ElementCollector GetPathBuilder() { return this.pathBuilder; }
	public override PageElementKind GetDrawKind() { return PageElementKind.Path; }
	/// <summary>
	/// Bounds under the element's own Transform; GetTransformedPath below passes an empty transform
	/// instead, leaving coordinates as stored.
	/// </summary>
	public override Bounds4 __ndefb53d45c90311eca0c3602() { return new Bounds4(BuildPath(this.GetPathBuilder(),in this.Transform)); }
	internal override BoundsRect GetTransformedPath()
	{
		ElementCollector builder = this.GetPathBuilder();
		AffineTransform2 transform = AffineTransform2.GetEmpty();
		return BuildPath(builder,in transform);
	}
	/// <summary>
	/// An empty collector yields default(BoundsRect) without building anything. A non-empty
	/// transform wraps the builder in a sink that applies its matrix; otherwise points go straight
	/// to the builder. Each segment opens a figure at its anal() point. Each curve then adds a line
	/// when azlj() is true, or a cubic Bezier through two control points otherwise. The result is
	/// read from the builder even when a wrapping sink received the points.
	/// </summary>
	private static BoundsRect BuildPath(ElementCollector segments, in AffineTransform2 transform)
	{
		if (segments.Count == 0)
		{
			return default(BoundsRect);
		}
		Geometry2.GeometryStreamBuilder builder = new Geometry2.GeometryStreamBuilder();
		Geometry2.GeometrySink sink;
		AffineTransform2 local = transform;
		if (!local.IsEmpty())
		{
			Geometry2.GeometrySink inner = builder.asfo();
			local = transform;
			sink = inner.__nda6a22ef9c59fea1fa356746(local.ToMatrix3x2());
		}
		else
		{
			sink = builder;
		}
		for (int figureIndex = 0; figureIndex < segments.Count; figureIndex++)
		{
			PathSegment segment = segments[figureIndex];
			Point4 point = segment.anal();
			sink.__nd69e46067f7bf0f8ef327c42(point.bslg(), true, false);
			for (int curveIndex = 0; curveIndex < segment.anak().Count; curveIndex++)
			{
				CurveSegment curve = segment.anak()[curveIndex];
				if (curve.azlj())
				{
					point = curve.azlg();
					sink.__nf9111e99a0b975f590d32df1(point.bslg(), true, false);
				}
				else
				{
					point = curve.azlh();
					Vector2 firstControl = point.bslg();
					point = curve.azli();
					Vector2 secondControl = point.bslg();
					point = curve.azlg();
					sink.__n7487dd6be96f439573e879b7(firstControl, secondControl, point.bslg(), true, false);
				}
			}
		}
		return TypeConversionExtensions.ToElementList(builder.asdv());
	}
	public ShapePath AddFigure(Point4 start) { return this.AddFigure(start,false); }
	public ShapePath AddFigure(double x, double y) { return this.AddFigure(new Point4(x,y),false); }
	/// <summary>
	/// Each figure starts a new PathSegment; AddLine, AddCurve and Close act on the segment
	/// returned by bwgy().
	/// </summary>
	public ShapePath AddFigure(Point4 start, bool isClosed) { this.GetPathBuilder().Add(new PathSegment(start,isClosed)); return this; }
	public ShapePath AddFigure(double x, double y, bool isClosed) { return this.AddFigure(new Point4(x,y),isClosed); }
	public ShapePath AddLine(Point4 point) { this.GetPathBuilder().bwgy().anak().Add(new CurveSegment(point)); return this; }
	public ShapePath AddLine(double x, double y) { return this.AddLine(new Point4(x,y)); }
	public ShapePath AddCurve(Point4 firstControl, Point4 secondControl, Point4 end) { this.GetPathBuilder().bwgy().anak().Add(new CurveSegment(firstControl,secondControl,end)); return this; }
	public ShapePath AddCurve(double x1, double y1, double x2, double y2, double x3, double y3) { return this.AddCurve(new Point4(x1,y1),new Point4(x2,y2),new Point4(x3,y3)); }
	/// <summary>
	/// isLargeArc is negated before it reaches the builder, while isSweep and rotation pass through
	/// unchanged; width and height come from the size's bzcg() and bzch().
	/// </summary>
	public ShapePath AddArc(Size3 size, Point4 end, bool isLargeArc, bool isSweep, double rotation) { this.GetPathBuilder().bwgq().__n65fca6511b65d701a17b6541(new PageSize(size.bzcg(),size.bzch()),end.bslg(),!isLargeArc,isSweep,rotation,true,false); return this; }
	public ShapePath AddArc(double width, double height, double x, double y, bool isLargeArc, bool isSweep, double rotation) { return this.AddArc(new Size3(width,height),new Point4(x,y),isLargeArc,isSweep,rotation); }
	public ShapePath Close() { this.GetPathBuilder().bwgy().anao(true); return this; }
	/// <summary>
	/// Adds the rectangle as its own figure, passing true as the final argument.
	/// </summary>
	public ShapePath AddRectangle(Point4 location, Size3 size) { this.GetPathBuilder().Add(new PathSegment(location,size.bzcg(),size.bzch(),true)); return this; }
	public ShapePath AddRectangle(double x, double y, double width, double height) { return this.AddRectangle(new Point4(x,y),new Size3(width,height)); }
	public ShapePath AddEllipse(Point4 center, Size3 radius) { this.GetPathBuilder().bwgq().asfs(center.bslg(),new PageSize(radius.bzcg(),radius.bzch()),true,true); return this; }
	public ShapePath AddEllipse(double x, double y, double width, double height) { return this.AddEllipse(new Point4(x,y),new Size3(width,height)); }
	/// <summary>
	/// Collects Fill and Stroke from flags and adds Device whenever either is set: Fill alone gives
	/// Fill | Device, and no bits give None.
	/// </summary>
	internal override ColorUsage GetRenderer()
	{
		ColorUsage usage = ColorUsage.None;
		if (FlagHelper.bexg(this.flags,FillRule2.Fill))
		{
			usage |= ColorUsage.Fill;
		}
		if (FlagHelper.bexg(this.flags,FillRule2.Stroke))
		{
			usage |= ColorUsage.Stroke;
		}
		if (usage != ColorUsage.None)
		{
			usage |= ColorUsage.Device;
		}
		return usage;
	}
	/// <summary>
	/// These overrides map onto flag bits: IsVisible to Fill, IsHitTestable to Stroke and
	/// IsPickable to Clip. The setters go through SetFlag.
	/// </summary>
	internal override bool IsVisible() { return FlagHelper.bexg(this.flags,FillRule2.Fill); }
	internal override void IsVisible(bool value) { this.SetFlag(FillRule2.Fill,value); }
	internal override FillMode Fill() { return this.FillBrush; }
	internal override void Fill(FillMode value) { this.bueh<FillMode>(ref this.FillBrush,value); }
	internal override bool IsHitTestable() { return FlagHelper.bexg(this.flags,FillRule2.Stroke); }
	internal override void IsHitTestable(bool value) { this.SetFlag(FillRule2.Stroke,value); }
	internal override bool IsPickable() { return FlagHelper.bexg(this.flags,FillRule2.Clip); }
	internal override void IsPickable(bool value) { this.SetFlag(FillRule2.Clip,value); }
	internal override FillMode Outline() { return this.StrokeBrush; }
	internal override void Outline(FillMode value) { this.bueh<FillMode>(ref this.StrokeBrush,value); }
	private protected override CloneResult CloneInternal(ContentElementCollection owner, AttachMode mode) { return Clone(owner,mode); }
	/// <summary>
	/// The copy gets the collector's bwgx() segments, ColorSpace3.bdab, and this path's flags and
	/// brushes; CopyFrom then copies the rest according to mode.
	/// </summary>
	internal ShapePath Clone(ContentElementCollection owner, AttachMode mode)
	{
		ShapePath copy = new ShapePath(owner,ColorSpace3.bdab,this.GetPathBuilder().bwgx()){flags=this.flags,FillBrush=this.FillBrush,StrokeBrush=this.StrokeBrush};
		copy.CopyFrom(this,mode);
		return copy;
	}
	FillRule2 ElementFilter.__n40a8cc725cfafbd3cf87a5c4() { return this.flags; }
	FillMode ElementFilter.__n84e209dc35046b5ec1853954() { return this.Fill(); }
	void ElementFilter.__nfe9d23b7c8ab78bdff0d6e89(FillMode value) { this.Fill(value); }
	FillMode ElementFilter.__n636609f4f4b330298133d072() { return this.Outline(); }
	void ElementFilter.__n0c64e050a51f456581889133(FillMode value) { this.Outline(value); }
	LineCap2 ElementFilter.__na892e708f4c938ee58b8d5a7() { return this.Properties.bdaj().bfzi(); }
	void ElementFilter.__n5a8e1041a5daaf33e5e6746b() { this.buei(); }
	/// <summary>
	/// Computes the new bit set with FlagHelper.bexh and stores it through bueh, as the brush
	/// setters do.
	/// </summary>
	private void SetFlag(FillRule2 flag, bool enabled) { this.bueh<FillRule2>(ref this.flags,FlagHelper.bexh(this.flags,flag,enabled)); }
	/// <summary>
	/// Any flag bit inside the mask 5 rules out a match at once. Otherwise flags, fill and stroke
	/// must all be equal, and TryGetTransform must succeed for the given color space and transform.
	/// </summary>
	internal bool MatchesShape(ColorSpace3 colorSpace, ref AffineTransform2 transform, FillRule2 otherFlags, FillMode fill, FillMode stroke) { if ((this.flags & (FillRule2)5) != 0) { return false; } return this.flags == otherFlags && this.FillBrush == fill && this.StrokeBrush == stroke && this.TryGetTransform(colorSpace,ref transform); }
	/// <summary>
	/// Compares against another path using that path's Properties, Transform, flags and brushes.
	/// </summary>
	internal bool MatchesShape(ShapePath other) { return this.MatchesShape(other.Properties,ref other.Transform,other.flags,other.FillBrush,other.StrokeBrush); }
}
