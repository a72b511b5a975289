/*
 * A path shape made of figures, each a start point followed by line or three-point curve segments,
 * with flags for fill, stroke and clipping. The Add methods either start a figure or extend one
 * and return this for chaining. Bounds come from replaying every figure into a PathBuilder,
 * optionally under a transform. Flag and paint changes go through cqum. MatchesState compares
 * these fields to test whether two shapes share a state.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

internal sealed class ShapePath : Element7, IShapeFormatting
{
	/// <summary>
	/// Fill, Stroke and Clip flags. GetFlags, the get and set pairs and MatchesState all read this
	/// one field.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PaintTarget PaintMode;

	/// <summary>
	/// Read and written through GetOutline and SetOutline, not through the Fill accessors.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal FillMode FillPaint;

	/// <summary>
	/// Read and written through GetFill and SetFill.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal FillMode StrokePaint;

	private readonly PathList figures;

	/// <summary>
	/// The PathList receives this shape as its IShapeFormatting, together with the caller's list c.
	/// </summary>
	internal ShapePath(ContentContainer a, ContentId b, List<PathShape2> c)
		: base(a, b)
	{
		figures = new PathList((IShapeFormatting)this, c);
	}

	internal PathBuilder ToGeometry()
	{
		PathList pathList = GetFigures();
		Matrix3x2 identity = Matrix3x2.Identity;
		return pathList.axzf(in identity, false);
	}

	public PathList GetFigures()
	{
		return figures;
	}

	#region Base Overrides

	public override ContentKind3 GetKind() { return ContentKind3.Path; }

	/// <summary>
	/// Uses the shape's qhk matrix, whereas GetPathData uses Matrix.byir().
	/// </summary>
	public override Quad GetGeometry()
	{
		return new Quad(ComputeBounds(GetFigures(), in qhk));
	}

	internal override DoubleRect GetPathData()
	{
		PathList pathList = GetFigures();
		Matrix identity = Matrix.byir();
		return ComputeBounds(pathList, in identity);
	}

	/// <summary>
	/// An empty list gives a default DoubleRect. When b.byiy() is true, points go straight to the
	/// builder; otherwise they pass through a figure made with byiq(). Single-value segments become
	/// one-point calls, and the rest pass their first, second and end points.
	/// </summary>
	private static DoubleRect ComputeBounds(PathList a, in Matrix b)
	{
		if (a.Count == 0)
			return default(DoubleRect);

		var builder = new PathBuilder.kzo();
		Matrix transform = b;
		PathBuilder.Figure sink = transform.byiy()
			? builder
			: builder.ctbs().__nba44777d44676ee15075ce2a(transform.byiq());

		for (int i = 0; i < a.Count; i++)
		{
			PathShape2 shape = a[i];
			sink.__n009f3fd79748a6457983b780(shape.GetStartPoint().ToVector2(), true, false);

			for (int j = 0; j < shape.GetSegments().Count; j++)
			{
				PairedValue segment = shape.GetSegments()[j];
				if (segment.IsSingle())
					sink.__nb0c926a6880f740b9459881e(segment.GetValue().ToVector2(), true, false);
				else
					sink.__n0e8689de26058429e4647ebd(segment.GetFirst().ToVector2(), segment.GetSecond().ToVector2(), segment.GetValue().ToVector2(), true, false);
			}
		}

		return TypeConversions.ToBounds(builder.ctdl());
	}

	#endregion

	#region Path Building

	public ShapePath AddPoint(Point2D a)
	{
		return AddPoint(a, false);
	}

	public ShapePath AddPoint(double a, double b)
	{
		return AddPoint(new Point2D(a, b), false);
	}

	/// <summary>
	/// Starts a new figure at a; later AddLine and AddCurve calls extend whichever figure GetLast
	/// returns.
	/// </summary>
	public ShapePath AddPoint(Point2D a, bool b)
	{
		GetFigures().Add(new PathShape2(a, b));
		return this;
	}

	public ShapePath AddPoint(double a, double b, bool c)
	{
		return AddPoint(new Point2D(a, b), c);
	}

	/// <summary>
	/// A figure must already exist, started by AddPoint or AddRectangle, because the segment is
	/// added to the figure GetLast returns.
	/// </summary>
	public ShapePath AddLine(Point2D a)
	{
		GetFigures().GetLast().GetSegments().Add(new PairedValue(a));
		return this;
	}

	public ShapePath AddLine(double a, double b)
	{
		return AddLine(new Point2D(a, b));
	}

	public ShapePath AddCurve(Point2D a, Point2D b, Point2D c)
	{
		GetFigures().GetLast().GetSegments().Add(new PairedValue(a, b, c));
		return this;
	}

	public ShapePath AddCurve(double a, double b, double c, double d, double e, double f)
	{
		return AddCurve(new Point2D(a, b), new Point2D(c, d), new Point2D(e, f));
	}

	/// <summary>
	/// The arc is fed to the sink from CreateSink rather than added to a figure directly, and c is
	/// passed negated.
	/// </summary>
	public ShapePath AddArc(PageDimensions a, Point2D b, bool c, bool d, double e)
	{
		GetFigures().CreateSink().__n19520bca292031c0591eed77(new SizeD(a.Width(), a.Height()), b.ToVector2(), !c, d, e, true, false);
		return this;
	}

	public ShapePath AddArc(double a, double b, double c, double d, bool e, bool f, double g)
	{
		return AddArc(new PageDimensions(a, b), new Point2D(c, d), e, f, g);
	}

	public ShapePath Close()
	{
		GetFigures().GetLast().SetIsClosed(true);
		return this;
	}

	public ShapePath AddRectangle(Point2D a, PageDimensions b)
	{
		GetFigures().Add(new PathShape2(a, b.Width(), b.Height(), true));
		return this;
	}

	public ShapePath AddRectangle(double a, double b, double c, double d)
	{
		return AddRectangle(new Point2D(a, b), new PageDimensions(c, d));
	}

	public ShapePath AddEllipse(Point2D a, PageDimensions b)
	{
		GetFigures().CreateSink().ctbw(a.ToVector2(), new SizeD(b.Width(), b.Height()), true, true);
		return this;
	}

	public ShapePath AddEllipse(double a, double b, double c, double d)
	{
		return AddEllipse(new Point2D(a, b), new PageDimensions(c, d));
	}

	#endregion

	#region Fill

	/// <summary>
	/// Device is added whenever Fill or Stroke is present, and Clip alone maps to None. For
	/// example, Fill | Clip gives Fill | Device.
	/// </summary>
	internal override EffectTarget GetFlags()
	{
		EffectTarget flags = EffectTarget.None;
		if (PaintModeExtensions.HasFlag(PaintMode, PaintTarget.Fill)) flags |= EffectTarget.Fill;
		if (PaintModeExtensions.HasFlag(PaintMode, PaintTarget.Stroke)) flags |= EffectTarget.Stroke;
		if (flags != EffectTarget.None) flags |= EffectTarget.Device;
		return flags;
	}

	internal override bool GetFilled()
	{
		return PaintModeExtensions.HasFlag(PaintMode, PaintTarget.Fill);
	}

	internal override void SetFilled(bool a)
	{
		UpdatePaintMode(PaintTarget.Fill, a);
	}

	internal override FillMode GetOutline()
	{
		return FillPaint;
	}

	internal override void SetOutline(FillMode a)
	{
		this.cqum(ref FillPaint, a);
	}

	#endregion

	#region Outline

	internal override bool __nbd2eb3049297ddab6f6cbc3a()
	{
		return PaintModeExtensions.HasFlag(PaintMode, PaintTarget.Stroke);
	}

	internal override void SetStroked(bool a)
	{
		UpdatePaintMode(PaintTarget.Stroke, a);
	}

	#endregion

	#region Clipping

	internal override bool GetClipped()
	{
		return PaintModeExtensions.HasFlag(PaintMode, PaintTarget.Clip);
	}

	internal override void SetClipped(bool a)
	{
		UpdatePaintMode(PaintTarget.Clip, a);
	}

	internal override FillMode GetFill()
	{
		return StrokePaint;
	}

	internal override void SetFill(FillMode a)
	{
		this.cqum(ref StrokePaint, a);
	}

	#endregion

	#region Clone

	private protected override dje_zBB9YKSXH8XHKAMRDFBE7SZD4SUM82KDEL2_ejd __n33633349820faaca984f5057(ContentContainer a, CloneOptions2 b)
	{
		return CloneShape(a, b);
	}

	/// <summary>
	/// The copy gets ContentId.arum, cloned figures and the three paint fields, and then qhu(this,
	/// b) runs on it.
	/// </summary>
	internal ShapePath CloneShape(ContentContainer a, CloneOptions2 b)
	{
		var clone = new ShapePath(a, ContentId.arum, GetFigures().CloneFigures()) { PaintMode = PaintMode, FillPaint = FillPaint, StrokePaint = StrokePaint };
		clone.qhu(this, b);
		return clone;
	}

	#endregion

	#region IShapeFormatting Members

	PaintTarget IShapeFormatting.__neb2380d421cabf67a7055462()
	{
		return PaintMode;
	}

	FillMode IShapeFormatting.GetOutline()
	{
		return GetOutline();
	}

	void IShapeFormatting.SetOutline(FillMode a)
	{
		SetOutline(a);
	}

	FillMode IShapeFormatting.GetFill()
	{
		return GetFill();
	}

	void IShapeFormatting.SetFill(FillMode a)
	{
		SetFill(a);
	}

	LineCapStyle IShapeFormatting.GetShadow()
	{
		return qhj.aruu().bbnr();
	}

	void IShapeFormatting.Clear2()
	{
		cqun();
	}

	#endregion

	#region Methods

	/// <summary>
	/// Sets or clears the single flag a and stores the new mode through cqum.
	/// </summary>
	private void UpdatePaintMode(PaintTarget a, bool b)
	{
		this.cqum(ref PaintMode, PaintModeExtensions.SetFlag(PaintMode, a, b));
	}

	/// <summary>
	/// Any Fill or Clip flag on this shape returns false at once, so only stroked or unpainted
	/// shapes can match. After that, all three fields must equal the arguments and qhs(a, ref b)
	/// must succeed. For example, a Stroke-only shape with equal paints matches exactly when qhs
	/// returns true.
	/// </summary>
	internal bool MatchesState(ContentId a, ref Matrix b, PaintTarget c, FillMode d, FillMode e)
	{
		if ((PaintMode & (PaintTarget.Fill | PaintTarget.Clip)) != 0)
			return false;

		return PaintMode == c &&
			   FillPaint == d &&
			   StrokePaint == e &&
			   qhs(a, ref b);
	}

	/// <summary>
	/// Compares against the other shape's ContentId, matrix and paint fields, passing its qhk by
	/// reference.
	/// </summary>
	internal bool MatchesState(ShapePath a)
	{
		return MatchesState(a.qhj, ref a.qhk, a.PaintMode, a.FillPaint, a.StrokePaint);
	}

	#endregion
}
