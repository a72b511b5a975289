/// <summary>
/// Immutable key of three cvp values with value equality. Equals compares the three in order
/// through their own Equals, == and != delegate to it, and the hash combines all three with
/// HashCode.Combine. Order matters, so (a, b, c) and (b, a, c) are different keys unless the
/// swapped values are themselves equal.
/// </summary>
internal readonly struct TripleKey2 : System.IEquatable<TripleKey2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly cvp first ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly cvp second ;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly cvp third ;

    public TripleKey2 ( cvp first , cvp second , cvp third ) {
        this.first = first ;
        this.second = second ;
        this.third = third ;
    }

    public cvp GetFirst () {
        return first ;
    }

    public cvp GetSecond () {
        return second ;
    }

    public cvp GetThird () {
        return third ;
    }

    public static bool operator == ( TripleKey2 left , TripleKey2 right ) {
        return left.Equals ( right );
    }

    public static bool operator != ( TripleKey2 left , TripleKey2 right ) {
        return !left.Equals ( right );
    }

    public override bool Equals ( object obj ) {
        // Null and objects of any other type return false.
        if ( obj is not TripleKey2 )
            return false ;
        TripleKey2 key = ( TripleKey2 ) obj ;
        return Equals ( key );
    }

    public bool Equals ( TripleKey2 other ) {
        return GetFirst ().Equals ( other.GetFirst () ) && GetSecond ().Equals ( other.GetSecond () ) && GetThird ().Equals ( other.GetThird () );
    }

    public override int GetHashCode () {
        // Equal keys hash alike as long as cvp's GetHashCode agrees with its Equals.
        return System.HashCode.Combine ( GetFirst () , GetSecond () , GetThird () );
    }
}
