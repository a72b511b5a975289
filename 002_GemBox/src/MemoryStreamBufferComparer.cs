/// <summary>
/// Compares MemoryStream instances by the buffer region they expose rather than by their contents.
/// Two streams are equal when they are the same object, or when StreamExtensions.GetBufferSegment
/// gives the same array, offset and count for both. A shared Instance stands in for construction.
/// TextEntry beside it holds a settable title together with a key and an index fixed at
/// construction.
/// </summary>
internal sealed class MemoryStreamBufferComparer : System.Collections.Generic.IEqualityComparer<System.IO.MemoryStream>
{
    private MemoryStreamBufferComparer () {
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly MemoryStreamBufferComparer Instance = new MemoryStreamBufferComparer () ;

    public bool Equals ( System.IO.MemoryStream x , System.IO.MemoryStream y ) {
        if ( System.Object.ReferenceEquals ( x , y ) )
            return true ;
        System.ArraySegment<byte> first = StreamExtensions.GetBufferSegment ( x ) ;
        System.ArraySegment<byte> second = StreamExtensions.GetBufferSegment ( y ) ;
        return System.Object.ReferenceEquals ( first.Array , second.Array ) && first.Offset == second.Offset && first.Count == second.Count ;
    }

    public int GetHashCode ( [System.Diagnostics.CodeAnalysis.DisallowNull] System.IO.MemoryStream obj ) {
        // Hashes by the underlying array alone, so streams over one array share a hash even when
        // their segments differ. When the segment has no array, the stream's own hash is used.
        return StreamExtensions.GetBufferSegment ( obj ).Array?.GetHashCode () ?? obj.GetHashCode () ;
    }
}

internal sealed class TextEntry
{
    private string title ;

    private readonly string key ;
    private readonly int index ;

    public TextEntry ( string title , string key , int index ) {
        SetTitle ( title );
        this.key = key ;
        this.index = index ;
    }

    public string GetTitle () {
        return title ;
    }

    public void SetTitle ( string value ) {
        title = value ;
    }

    public string GetKey () {
        return key ;
    }

    public int GetIndex () {
        return index ;
    }
}
