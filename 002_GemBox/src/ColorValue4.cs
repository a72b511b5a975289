/*
 * Abstract, read-only sequence of color components. Subclasses supply only the count and each
 * component, and this base builds equality, hashing, text, PDF array conversion and IList<double>
 * access on those two methods. The factory methods pick a concrete type by component count (one,
 * three, four or any other) and wrap the result with a pattern when one is given. Equality
 * combines a pattern reference check with per-component comparison through Comparers.Comparer2.
 * Every mutating collection member throws NotSupportedException, and enumeration uses a struct
 * enumerator that reads components by index.
 */
using System.Linq ;

internal abstract class ColorValue4 : System.IEquatable<ColorValue4>, System.Collections.IStructuralEquatable, System.Collections.Generic.IList<double>, System.Collections.Generic.ICollection<double>, System.Collections.Generic.IEnumerable<double>, System.Collections.IEnumerable
{
    public abstract int GetCount () ;
    protected abstract double GetComponent ( int index ) ;

    protected ColorValue4 () {
    }

    /// <summary>
    /// With no pattern the plain values come back, which is null when values is null. With a
    /// pattern, values become a PatternColor wrapping both, and missing values give a
    /// PdfPatternPaint that holds only the pattern.
    /// </summary>
    internal static ColorValue4 Create ( System.Collections.Generic.IList<double> values , GemBox.Pdf.Content.Patterns.PdfPattern pattern , bool isArray ) {
        ColorValue4 result = Create ( values , isArray );
        if ( pattern == null )
            return result;
        if ( result != null )
            return new PatternColor ( result , pattern );
        return new PdfPatternPaint ( pattern );
    }

    private static ColorValue4 Create ( System.Collections.Generic.IList<double> values , bool isArray ) {
        if ( values != null )
        {
            // A count of 4 yields CmykColorValues, while 0, 2 or 5 fall to DoubleVector. In that
            // branch an isArray of true casts the list straight to double[] without copying, so
            // the caller must pass a real double[] or the cast throws InvalidCastException.
            return values.Count switch
            {
                1 => new UnitValue ( values [ 0 ] ),
                3 => new DoubleVector3 ( values [ 0 ], values [ 1 ], values [ 2 ] ),
                4 => new CmykColorValues ( values [ 0 ], values [ 1 ], values [ 2 ], values [ 3 ] ),
                _ => new DoubleVector ( isArray ? ( double [] ) values : values.ToArray () )
            };
        }
        return null ;
    }

    internal static ColorValue4 CreateFromSpan ( System.Span<double> values , GemBox.Pdf.Content.Patterns.PdfPattern pattern ) {
        if ( pattern != null )
        {
            // Unlike the list overload, here an empty span with a pattern gives PdfPatternPaint.
            // The span's values are copied into fields or a new array, so the span need not
            // outlive the call.
            return values.Length == 0 ? new PdfPatternPaint ( pattern ) : new PatternColor ( CreateFromSpan ( values ), pattern );
        }
        return CreateFromSpan ( values );
    }

    private static ColorValue4 CreateFromSpan ( System.Span<double> values ) {
        return values.Length switch
        {
            1 => new UnitValue ( values [ 0 ] ),
            3 => new DoubleVector3 ( values [ 0 ], values [ 1 ], values [ 2 ] ),
            4 => new CmykColorValues ( values [ 0 ], values [ 1 ], values [ 2 ], values [ 3 ] ),
            _ => new DoubleVector ( values.ToArray () )
        };
    }

    internal static ColorValue4 FromPdfArray ( GemBox.Pdf.Objects.PdfArray array ) {
        // Null or empty arrays give null. A ColorValues already held in array.State is reused;
        // otherwise one is built from the array. Passing isArray false makes the default branch
        // copy through ToArray.
        if ( array == null || array.Count == 0 )
        {
            return null ;
        }
        return Create ( array.State as ColorValues ?? new ColorValues ( array , null ), null , false );
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public virtual GemBox.Pdf.Content.Patterns.PdfPattern Pattern => null ;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public virtual SoftMask ExtraData => null ;

    internal virtual bool IsPatternColor () {
        return false ;
    }

    [System.Runtime.CompilerServices.IndexerName ( "Component" )]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public double this [ int i ] => GetComponent ( i );

    internal virtual ColorValue4 ResolveForDocument ( GemBox.Pdf.PdfDocument document ) {
        return this;
    }

    internal virtual ColorValue4 ResolveForContext ( PdfDocumentCopier copier ) {
        return this;
    }

    internal GemBox.Pdf.Objects.PdfArray ToPdfArray () {
        int c = GetCount ();
        var res = GemBox.Pdf.Objects.PdfArray.Create ( c ) ;
        for ( int i = 0 ; i < c ; i ++ )
         {
            res.Add ( GemBox.Pdf.Objects.PdfNumber.Create ( GetComponent ( i ) ) );
        }
        return res ;
    }

    internal double[] ToDoubleArray () {
        int c = GetCount ();
        var res = new double [ c ] ;
        for ( int i = 0 ; i < c ; i ++ )
         {
            res [ i ] = GetComponent ( i );
        }
        return res ;
    }

    /// <summary>
    /// destination must hold at least GetCount() values; a shorter span throws
    /// IndexOutOfRangeException after the earlier slots are written.
    /// </summary>
    internal void CopyValuesTo ( System.Span<double> destination ) {
        for ( int i = 0 , c = GetCount () ; i < c ; i ++ )
         {
            destination [ i ] = this [ i ];
        }
    }

    public sealed override string ToString () {
        var res = StringBuilderPool.bfco ( 4 * 4 );
        for ( int i = 0 ; i < GetCount () ; i ++ )
        {
            res.AppendFormat ( System.Globalization.CultureInfo.InvariantCulture , ResourceStrings.ResolveString ( 1898164720 ) , this [ i ] );
        }
        // With a pattern, the pattern's text is appended after the components. Without one, the
        // last two characters are trimmed when the text has at least two.
        if ( Pattern != null )
         {
            res.AppendFormat ( System.Globalization.CultureInfo.InvariantCulture , ResourceStrings.ResolveString ( 1898164694 ) , Pattern.ToString () );
        } else {
            if ( res.Length >= 2 )
                res.Length -= 2 ;
        }
        return StringBuilderPool.bfcq ( res );
    }

    /// <summary>
    /// The checks run cheapest first: null, same reference, count, then pattern identity, and only
    /// then the virtual per-component comparison. Two distinct but similar pattern objects
    /// therefore make colors unequal.
    /// </summary>
    public bool Equals ( ColorValue4 other ) {
        if ( other == null )
            return false ;
        if ( this == other )
            return true ;
        if ( GetCount () != other.GetCount () )
            return false ;
        if ( !System.Object.ReferenceEquals ( Pattern , other.Pattern ) )
            return false ;
        return ValuesEqual ( other );
    }

    /// <summary>
    /// Walks this instance's count through Comparers.Comparer2 and relies on other having at least
    /// that many components, which Equals checks beforehand.
    /// </summary>
    protected internal virtual bool ValuesEqual ( ColorValue4 other ) {
        for ( int i = 0 ; i < GetCount () ; i ++ )
         {
            if ( !Comparers.Comparer2.Equals ( this [ i ], other [ i ] ) )
                return false ;
        }
        return true ;
    }

    public sealed override bool Equals ( object obj ) {
        return obj is ColorValue4 other && Equals ( other );
    }

    public sealed override int GetHashCode () {
        var hc = new System.HashCode () ;
        AddHashComponents ( ref hc );
        return hc.ToHashCode () ;
    }

    /// <summary>
    /// Adds each component's Comparer2 hash, then the pattern's hash when there is one. Overrides
    /// of ValuesEqual need a matching override here, or equal colors could hash differently.
    /// </summary>
    public virtual void AddHashComponents ( ref System.HashCode hash ) {
        for ( int i = 0 ; i < GetCount () ; i ++ )
         {
            hash.Add ( Comparers.Comparer2.GetHashCode ( this [ i ] ) );
        }
        if ( Pattern != null )
            hash.Add ( Pattern.GetHashCode () );
    }

    /// <summary>
    /// The comparer argument is not used. Another ColorValue4 is compared by values alone, with no
    /// pattern check. Any other IList&lt;double&gt; matches only when this color has no pattern and
    /// no ExtraData, the counts agree and each element is equal under Comparer2; for example, a
    /// plain three-component color equals a double[] holding the same three numbers.
    /// </summary>
    bool System.Collections.IStructuralEquatable.Equals ( object other , System.Collections.IEqualityComparer comparer ) {
        if ( other is ColorValue4 color )
            return ValuesEqual ( color );
        if ( other is System.Collections.Generic.IList<double> list && Pattern == null && ExtraData == null && list.Count == GetCount () )
         {
            for ( int i = 0 ; i < GetCount () ; i ++ )
             {
                if ( !Comparers.Comparer2.Equals ( this [ i ], list [ i ] ) )
                    return false ;
            }
            return true ;
        }
        return false ;
    }

    int System.Collections.IStructuralEquatable.GetHashCode ( System.Collections.IEqualityComparer comparer ) {
        // Ignores the comparer and returns the ordinary hash, which includes the pattern.
        return GetHashCode ();
    }

    /// <summary>
    /// Returning the struct type lets foreach on a ColorValue4 variable run without boxing; the
    /// interface versions below box it.
    /// </summary>
    public ValueEnumerator GetEnumerator () {
        return new ValueEnumerator ( this );
    }

    System.Collections.Generic.IEnumerator<double> System.Collections.Generic.IEnumerable<double>.GetEnumerator () {
        return GetEnumerator ();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () {
        return GetEnumerator ();
    }

    /// <summary>
    /// Reported read-only; every mutating member below, including the IList indexer setter, throws
    /// NotSupportedException.
    /// </summary>
    bool System.Collections.Generic.ICollection<double>.IsReadOnly => true ;

    int System.Collections.Generic.ICollection<double>.Count => GetCount () ;

    double System.Collections.Generic.IList<double>.this [ int index ]
    {
        get => this [ index ] ;

        set => throw new System.NotSupportedException () ;
    }

    /// <summary>
    /// Uses plain == rather than Comparer2, so NaN is never found and 0.0 matches -0.0; Contains
    /// behaves the same.
    /// </summary>
    int System.Collections.Generic.IList<double>.IndexOf ( double item ) {
        for ( int i = 0 , c = GetCount () ; i < c ; i ++ )
         {
            if ( this [ i ] == item )
                return i ;
        }
        return -1 ;
    }

    bool System.Collections.Generic.ICollection<double>.Contains ( double item ) {
        for ( int i = 0 , c = GetCount () ; i < c ; i ++ )
         {
            if ( this [ i ] == item )
                return true ;
        }
        return false ;
    }

    void System.Collections.Generic.ICollection<double>.CopyTo ( double[] array , int arrayIndex ) {
        // Room is checked only per element inside CopyValuesTo, so a short array past arrayIndex
        // throws partway through the copy.
        CopyValuesTo ( array.AsSpan ( arrayIndex ) );
    }

    void System.Collections.Generic.IList<double>.Insert ( int index , double item ) {
        throw new System.NotSupportedException () ;
    }

    void System.Collections.Generic.ICollection<double>.Add ( double item ) {
        throw new System.NotSupportedException () ;
    }

    void System.Collections.Generic.IList<double>.RemoveAt ( int index ) {
        throw new System.NotSupportedException () ;
    }

    bool System.Collections.Generic.ICollection<double>.Remove ( double item ) {
        throw new System.NotSupportedException () ;
    }

    void System.Collections.Generic.ICollection<double>.Clear () {
        throw new System.NotSupportedException () ;
    }

    /// <summary>
    /// index is the next component to read, 0 before the first MoveNext, and GetCount() + 1 marks
    /// the finished state. current is NaN whenever no component has been read.
    /// </summary>
    public struct ValueEnumerator : System.Collections.Generic.IEnumerator<double>, System.Collections.IEnumerator, System.IDisposable
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ColorValue4 owner ;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int index ;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double current ;

        internal ValueEnumerator ( ColorValue4 values ) {
            owner = values ;
            index = 0 ;
            current = double.NaN ;
        }

        public double Current => current ;

        public bool MoveNext () {
            // The unsigned comparison also treats a negative index as out of range.
            if ( ( uint ) index < ( uint ) owner.GetCount () )
            {
                current = owner [ index ];
                index ++ ;
                return true ;
            }
            return Finish () ;
        }

        private bool Finish () {
            // Moving index past the count keeps later MoveNext calls returning false and lets the
            // non-generic Current recognise the finished state.
            index = owner.GetCount () + 1 ;
            current = double.NaN ;
            return false ;
        }

        public void Dispose () {
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        object System.Collections.IEnumerator.Current
        {
            get
            {
                // Before the first MoveNext or after the end, this non-generic Current throws,
                // while the generic Current returns NaN instead.
                if ( index == 0 || index == owner.GetCount () + 1 )
                {
                    throw new System.InvalidOperationException ( ResourceStrings.ResolveString ( 1898152296 ) );
                }
                return Current;
            }
        }

        /// <summary>
        /// Resets to the initial state, so the next MoveNext reads component 0 again.
        /// </summary>
        void System.Collections.IEnumerator.Reset () {
            index = 0 ;
            current = double.NaN ;
        }
    }
}
