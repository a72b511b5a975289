/*
 * Collects outlines. IPathBuilder callbacks are forwarded to a PathBuilder2, and the current pen
 * position is tracked here because its segment calls take an explicit start point. Each EndPath
 * turns the builder's contents into a drawable and keeps it unless ShouldKeepPath rejects it.
 * TryGetBounds stores the paint and clears the builder before a path begins, and AppendArc later
 * reads that paint to draw decoration bars. Subclasses change behaviour through the protected
 * hooks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime;
using System.Runtime.CompilerServices;
internal class TextRunBase2:IPathBuilder,IDisposable
{
    #region Fields of the TextRunBase2 class
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Vector2 currentPoint;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Paint paint;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected bool disposed;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<DrawOptions> recordedPaths=new List<DrawOptions>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PathBuilder2 pathBuilder;
    #endregion
    #region Constructors of the TextRunBase2 class
    public TextRunBase2 ()
    {
        pathBuilder=new PathBuilder2();}
    public TextRunBase2 (Matrix3x2 transform)
    {
        pathBuilder=new PathBuilder2(transform);}
    #endregion
    #region Methods of the TextRunBase2 class
    public IPathSequence GetGeometry()
    {
        return new LayoutCollection(recordedPaths);}
    internal List<DrawOptions> GetRecordedPaths()
    {
        return recordedPaths;}
    protected PathBuilder2 GetPathBuilder()
    {
        return pathBuilder;}
    #endregion
    #region Methods of the TextRunBase2 class implementing IPathBuilder
    void IPathBuilder.Reset()
    {Reset();}
    void IPathBuilder.AddSegment(in Rect2 rect)
    {
        AddSegment(in rect);}
    bool IPathBuilder.TryGetBounds(in Rect2 rect,in Paint source)
    {
        // The paint is stored before the hook runs, so AppendArc and ToGeometry use the paint from
        // the most recent call; clearing the builder makes the next path start empty.
        paint=source;
        GetPathBuilder().Clear();
        return TryGetBounds(in rect,in source);}
    void IPathBuilder.__nb6828f4e9d8819b461cbab4f()
    {
        GetPathBuilder().StartNewFigure();}
    void IPathBuilder.__nefe8556232993c3870ae365b(Vector2 control1,Vector2 control2,Vector2 end)
    {
        GetPathBuilder().AddCubicCurve((FloatPoint2)currentPoint,(FloatPoint2)control1,(FloatPoint2)control2,(FloatPoint2)end);
        currentPoint=end;}
    void IPathBuilder.EndPath()
    {
        // The drawable is added before the EndPath hook runs, so the hook can see it in the list;
        // if ShouldKeepPath then returns false, the drawable is removed again.
        recordedPaths.Add(GetPathBuilder().ToDrawable());
        EndPath();
        if(!ShouldKeepPath())
            recordedPaths.RemoveAt(recordedPaths.Count-1);}
    void IPathBuilder.CloseFigure()
    {
        GetPathBuilder().CloseFigure();}
    void IPathBuilder.LineToSmooth(Vector2 point)
    {
        GetPathBuilder().AddLine((FloatPoint2)currentPoint,(FloatPoint2)point);
        currentPoint=point;}
    void IPathBuilder.__n89c1d804122c6f55f5cefa94(Vector2 point)
    {
        // Starts a new figure and moves the pen without drawing, so the next line or curve begins
        // at this point.
        GetPathBuilder().StartNewFigure();
        currentPoint=point;}
    void IPathBuilder.LineTo(Vector2 control,Vector2 end)
    {
        GetPathBuilder().AddQuadraticCurve((FloatPoint2)currentPoint,(FloatPoint2)control,(FloatPoint2)end);
        currentPoint=end;}
    #endregion
    #region Overridable methods of the TextRunBase2 class
    protected virtual void AddSegment(in Rect2 rect)
    { }
    protected virtual bool TryGetBounds(in Rect2 rect,in Paint source)
    {
        return true;}
    protected virtual void EndPath()
    { }
    protected virtual bool ShouldKeepPath()
    {
        return true;}
    protected virtual void Reset()
    { }
    public virtual DecorationKind3 ToGeometry()
    {
        return paint.GetHandle().ajfp();}
    public virtual void AppendArc(DecorationKind3 kind,Vector2 start,Vector2 end,System.Single thickness)
    {
        // Zero thickness draws nothing. Any other value is rounded and raised to at least 1, so
        // 2.4 becomes 2 and 0.3 becomes 1.
        if(thickness==0)
            return;
        thickness=MathF.Max(1,(Single)Math.Round(thickness));
        IPathBuilder builder=this;
        Vector2 offset;
        BaselineKind baseline=paint.GetSource();
        Boolean vertical=baseline==BaselineKind.UtoR||baseline==BaselineKind.DtoL;
        Vector2 halfWidth=vertical?new Vector2(thickness*0.5f,0):new Vector2(0,thickness*0.5f);
        // Endpoints are truncated to whole pixels and, for odd thickness, shifted half a pixel
        // across the bar so both edges land on pixel boundaries. Thickness 3 at y = 10.7 becomes
        // 10.5 with edges at 9 and 12; thickness 2 gives y = 10 with edges at 9 and 11.
        start=(Vector2)SnapToPixel((FloatPoint2)start,(System.Int32)thickness,vertical);
        end=(Vector2)SnapToPixel((FloatPoint2)end,(System.Int32)thickness,vertical);
        Vector2 corner1=start-halfWidth,corner2=start+halfWidth,corner3=end+halfWidth,corner4=end-halfWidth;
        offset=Vector2.Zero;
        // Overline shifts the bar half its thickness toward negative y (positive x when vertical),
        // and underline shifts it the opposite way; other kinds stay centred on the line.
        if(kind==DecorationKind3.Overline)
        {
            offset=vertical?new Vector2(thickness*0.5f,0):new Vector2(0,-(thickness*0.5f));
        }else if(kind==DecorationKind3.Underline)
        {
            offset=vertical?new Vector2(-(thickness*0.5f),0):new Vector2(0,thickness*0.5f);
        }
        // The four corners are truncated to pixels and traced as one closed figure.
        builder.__nb6828f4e9d8819b461cbab4f();
        builder.__n89c1d804122c6f55f5cefa94((Vector2)ToPixelPoint((FloatPoint2)(corner1+offset)));
        builder.LineToSmooth((Vector2)ToPixelPoint((FloatPoint2)(corner2+offset)));
        builder.LineToSmooth((Vector2)ToPixelPoint((FloatPoint2)(corner3+offset)));
        builder.LineToSmooth((Vector2)ToPixelPoint((FloatPoint2)(corner4+offset)));
        builder.CloseFigure();}
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static IntPoint ToPixelPoint(FloatPoint2 point)
    {
        return IntPoint.Truncate(point);}
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static FloatPoint2 SnapToPixel(FloatPoint2 point,System.Int32 thickness,System.Boolean vertical)
    {
        if ((thickness&1)==0)
            return (FloatPoint2)IntPoint.Truncate(point);
        return vertical?(FloatPoint2)((Vector2)IntPoint.Truncate(point)+new Vector2(0.5f,0)):(FloatPoint2)((Vector2)IntPoint.Truncate(point)+new Vector2(0,0.5f));}
    protected virtual void DisposeManaged(System.Boolean disposing)
    {
        // The disposed flag ensures the builder is disposed only once, even when Dispose is called
        // again.
        if (disposed)
            return;
        if (disposing)
            GetPathBuilder().Dispose();
        disposed=true;}
    public void Dispose()
    {
        if (disposed)
            return;
        DisposeManaged(true);
        GC.SuppressFinalize(this);}
    #endregion
}
