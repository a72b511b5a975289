/*
 * A small value type that keeps a location, a size, a thickness and optional precomputed Bounds.
 * Its bounds are computed on first demand and then kept in cachedBounds, while GetMatrix always
 * reports the identity matrix.
 */
using System.Diagnostics;
using System.Numerics;

internal struct ArcSegment
    : IBounded
{
    #region Constructor

    public ArcSegment( Vector2 location,  SizeD line,  double otherwiseRadius,  Bounds previous)
    {
        center = location;
        size = line;
        thickness = otherwiseRadius;
        baseBounds = previous;
        // Starts from Bounds.baho; GetBounds recomputes while cachedBounds.baic() is true.
        cachedBounds = Bounds.baho;
    }
    public ArcSegment( Vector2 location,  SizeD line,  double otherwiseRadius) : this(location, line,
        otherwiseRadius, Bounds.baho)
    {
    }

    #endregion

    #region Fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 center;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly SizeD size;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double thickness;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Bounds baseBounds;

    #endregion

    #region Public methods

    public void __nfad9fd6d645618c2cfb19cbb( bool value) { } // Ignore
    #endregion

    #region Explicit interface implementations
    [System.Runtime.CompilerServices.SpecialName]
    public Bounds GetBounds()
    {
        if (cachedBounds.baic())
        {
            // Uses baseBounds unless baseBounds.baic() holds, in which case the bounds come from
            // LayoutBounds.ComputeBounds on center and size; either way Bounds.baja receives half
            // the thickness, so a thickness of 4 passes 2.
            cachedBounds = Bounds.baja(baseBounds.baic() ? LayoutBounds.ComputeBounds(center, size) : baseBounds, thickness/2);
        }
        return cachedBounds;
    }
    #endregion


    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Bounds cachedBounds;


    #region Explicit interface implementations
     [System.Runtime.CompilerServices.SpecialName]
    public Matrix3x2 GetMatrix() => Matrix3x2.Identity;
    #endregion
}
