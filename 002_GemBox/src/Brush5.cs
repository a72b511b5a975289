using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
/// <summary>Defines an integer rectangle.</summary>
internal struct Brush5
{
    #region Fields of the Brush5 structure
    /// <summary>
    /// The x-coordinate of the left edge of the rectangle.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Int64 MinX;
    /// <summary>
    /// The y-coordinate of the top edge of the rectangle.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Int64 MinY;
    /// <summary>
    /// The x-coordinate of the right edge of the rectangle.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Int64 MaxX;
    /// <summary>
    /// The y-coordinate of the bottom edge of the rectangle.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Int64 MaxY;
    #endregion
    #region Constructors of the Brush5 structure
    /// <summary>
    /// Initializes a new instance of the <see cref="Brush5"/> structure.
    /// </summary>
    /// <param name="left">The x-coordinate of the left edge of the rectangle.</param>
    /// <param name="top">The y-coordinate of the top edge of the rectangle.</param>
    /// <param name="right">The x-coordinate of the right edge of the rectangle.</param>
    /// <param name="bottom">The y-coordinate of the bottom edge of the rectangle.</param>
    public Brush5(Int64 left,Int64 top,Int64 right,Int64 bottom)
    {
        MinX=left;
        MinY=top;
        MaxX=right;
        MaxY=bottom;}
    /// <summary>
    /// Initializes a new instance of the <see cref="Brush5"/> structure.
    /// </summary>
    /// <param name="isValid">
    /// If <see langword="true"/>, the rectangle is initialized in valid rectangle size (empty rectangle).
    /// Otherwise, the rectangle is initialized in invalid rectangle size.
    /// </param>
    public Brush5(Boolean isValid)
    {
        // The invalid form puts the minimums at Int64.MaxValue and the maximums at Int64.MinValue.
        // The first min/max accumulation therefore replaces them, and IsEmpty reports true. The
        // valid form is all zero and is also empty.
        if (isValid)
        {
            MinX=0;
            MinY=0;
            MaxX=0;
            MaxY=0;
            return;}
        MinX=Int64.MaxValue;
        MinY=Int64.MaxValue;
        MaxX=Int64.MinValue;
        MaxY=Int64.MinValue;}
    /// <summary>
    /// Initializes a new instance of the <see cref="Brush5"/> structure as a copy of another rectangle.
    /// </summary>
    /// <param name="other">The rectangle to copy.</param>
    public Brush5(Brush5 other)
    {
        MinX=other.MinX;
        MinY=other.MinY;
        MaxX=other.MaxX;
        MaxY=other.MaxY;}
    #endregion
    #region Properties of the Brush5 structure
    /// <summary>
    /// Gets the width of the rectangle.
    /// </summary>
    public readonly Int64 Width()
    {
        // For the invalid form the subtraction overflows. In an unchecked context it wraps to 1,
        // so test IsEmpty first.
        return MaxX-MinX;}
    /// <summary>
    /// Sets the width of the rectangle.
    /// </summary>
    public void SetWidth(Int64 width)
    {
        // Keeps the left edge and moves the right edge. SetHeight likewise keeps the top edge.
        MaxX=MinX+width;}
    /// <summary>
    /// Gets the height of the rectangle.
    /// </summary>
    public readonly Int64 Height()
    {
        return MaxY-MinY;}
    /// <summary>
    /// Sets the height of the rectangle.
    /// </summary>
    public void SetHeight(Int64 height)
    {
        MaxY=MinY+height;}
    /// <summary>
    /// Gets a value indicating whether the rectangle has no positive size.
    /// </summary>
    public readonly Boolean IsEmpty()
    {
        // Zero or negative extent on either axis counts as empty, so inverted boxes are empty.
        return MaxY<=MinY||MaxX<=MinX;}
    /// <summary>
    /// Gets the position of the rectangle's center.
    /// </summary>
    public readonly ItemValue Center()
    {
        // Integer division truncates toward zero: (1 + 4) / 2 is 2 and (-5 + 0) / 2 is -2. The sum
        // can overflow for extreme coordinates.
        return new ItemValue((MinX+MaxX)/2,(MinY+MaxY)/2,0);}
    #endregion
    #region Methods of the Brush5 structure
    /// <summary>
    /// Determines whether a point is in the rectangle.
    /// </summary>
    [DebuggerStepThrough]
    public readonly Boolean ContainsPoint(ItemValue point)
    {
        // Edges are exclusive, so a point on the border is outside. ContainsBox and Intersects are
        // inclusive, so boxes that only touch along an edge still intersect.
        return point.avsd>MinX&&point.avsd<MaxX&&point.avse>MinY&&point.avse<MaxY;}
    /// <summary>
    /// Determines whether this rectangle contains a specified rectangle.
    /// </summary>
    [DebuggerStepThrough]
    public readonly Boolean ContainsBox(Brush5 other)
    {
        return other.MinX>=MinX&&other.MaxX<=MaxX&&other.MinY>=MinY&&other.MaxY<=MaxY;}
    /// <summary>
    /// Determines whether this rectangle intersects the specified rectangle.
    /// </summary>
    [DebuggerStepThrough]
    public readonly Boolean Intersects(Brush5 other)
    {
        return Math.Max(MinX,other.MinX)<=Math.Min(MaxX,other.MaxX)&&Math.Max(MinY,other.MinY)<=Math.Min(MaxY,other.MaxY);}
    /// <summary>
    /// Gets the four corners of the rectangle.
    /// </summary>
    /// <returns>The collection containing the four rectangle corners coordinates: top-left, top-right, bottom-right, bottom-left.</returns>
    [DebuggerStepThrough]
    public readonly PointList3 GetCorners()
    {
        PointList3 corners=new PointList3(4);
        corners.Add(new ItemValue(MinX,MinY,0));
        corners.Add(new ItemValue(MaxX,MinY,0));
        corners.Add(new ItemValue(MaxX,MaxY,0));
        corners.Add(new ItemValue(MinX,MaxY,0));
        return corners;}
    #endregion
}
