/// <summary>
/// Bounds provider for a glyph run drawn under a matrix. The run's path geometry is built on
/// demand, and its bounds are computed once and cached in the struct.
/// </summary>
internal struct StrokeShape : BoundsProvider
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GlyphRun4 glyphRun ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Matrix3x2 transform ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PathGeometry4 geometry ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PreciseRect bounds ;

    public StrokeShape ( in GlyphRun4 run , in System.Numerics.Matrix3x2 matrix ) {
        geometry = null ;
        glyphRun = run ;
        transform = matrix ;
        bounds = PreciseRect.bgot ;
    }

    internal PathGeometry4 GetGeometryCache () {
        return geometry ;
    }

    public void NotifyChanged ( bool value ) {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PreciseRect StrokeOutline () {
        // A negative rect means the bounds are not yet computed. Because this is a struct, the
        // cache lives only in the variable the call is made on, so calling through a copy
        // recomputes each time.
        if ( bounds.IsNegative () )
         {
            if ( geometry == null )
                geometry = glyphRun.ToGeometry ( transform );
            ref StrokeShape self = ref this ;
            PreciseRect result ;
            // Depending on a flag reached through the run's context, the bounds are either the
            // geometry's own or those of the geometry stroked at 0.01 times a context value, with
            // flat caps and miter joins.
            if ( !glyphRun.Context.lyl ().baam ().avjo ().__n9183cb5d553adf3ab4ce8f2f () ) {
                result = geometry.afsm ();
            } else {
                PathGeometry4 path = geometry ;
                Stroke stroke = new Stroke ( PresetColors.ahys , 0.01 * glyphRun.Context.lyl ().baao () , StrokeCap.Flat , StrokeJoin.Miter , 10d , default ( DashPattern ) );
                result = path.afsp ( in stroke , true , 0.25 );
            }
            self.bounds = result ;
        }
        return bounds ;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Numerics.Matrix3x2 __n7afbece169e7a21a5eacb298 () {
        return System.Numerics.Matrix3x2.Identity ;
    }
}
