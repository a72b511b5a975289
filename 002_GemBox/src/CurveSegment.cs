/// <summary>
/// Pairs a StatusCode with parallel arrays of points and index rows, and gives it structural
/// equality. The constructor validates the arrays. Equals compares the face, then the points
/// element by element, then each index row in turn. The getters return the stored arrays
/// themselves, so a caller that changes them changes this instance and its equality.
/// </summary>
internal sealed class CurveSegment : System.IEquatable<CurveSegment>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly StatusCode fontFace;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector3[] vertices;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly WeightedIndex[][] facets;

    public CurveSegment(StatusCode face, System.Numerics.Vector3[] points, WeightedIndex[][] indices)
    {
        // Points and indices must both be non-null and of equal length, and that length must lie
        // in the range bounded by 1 and 15; for example, three points need exactly three index
        // rows.
        Guard2.RequireNotNull<System.Numerics.Vector3[]>(points, ResourceStrings.ResolveString(1898409111));
        Guard2.RequireNotNull<WeightedIndex[][]>(indices, ResourceStrings.ResolveString(1898409095));
        Guard2.RequireTrue(points.Length == indices.Length, ResourceStrings.ResolveString(1898409132), ResourceStrings.ResolveString(1898409171));
        Guard2.RequireInRange(points.Length, 1, 15, ResourceStrings.ResolveString(1898409111));
        fontFace = face;
        vertices = points;
        facets = indices;
    }

    public StatusCode GetFontFace()
    {
        return fontFace;
    }

    public System.Numerics.Vector3[] GetVertices()
    {
        return vertices;
    }

    public WeightedIndex[][] GetFacets()
    {
        return facets;
    }

    public bool Equals(CurveSegment other)
    {
        if (other == null)
        {
            return false;
        }

        if (this == other)
        {
            return true;
        }

        // Reference equality short-circuits. Otherwise the face, the point sequence and every
        // index row must match, so two segments built from separate arrays with equal contents are
        // equal.
        return GetFontFace() == other.GetFontFace() && System.MemoryExtensions.SequenceEqual<System.Numerics.Vector3>(System.MemoryExtensions.AsSpan<System.Numerics.Vector3>(GetVertices()), (System.ReadOnlySpan<System.Numerics.Vector3>)other.GetVertices()) && FacetsEqual(other);
    }

    public override bool Equals(object obj)
    {
        CurveSegment segment = obj as CurveSegment;
        return segment != null && Equals(segment);
    }

    public override int GetHashCode()
    {
        // Hashes only the face and the two array lengths, which equal instances always share;
        // segments that differ only in point values collide but still compare unequal.
        return System.HashCode.Combine<StatusCode, int, int>(GetFontFace(), GetVertices().Length, GetFacets().Length);
    }

    private bool FacetsEqual(CurveSegment other)
    {
        if (GetFacets().Length != other.GetFacets().Length)
        {
            return false;
        }

        for (int index = 0; index < GetFacets().Length; index++)
        {
            // Rows are compared pairwise by position; AsSpan turns a null row into an empty span,
            // so a null row and an empty row compare equal.
            if (!System.MemoryExtensions.SequenceEqual<WeightedIndex>(System.MemoryExtensions.AsSpan<WeightedIndex>(GetFacets()[index]), (System.ReadOnlySpan<WeightedIndex>)other.GetFacets()[index]))
            {
                return false;
            }
        }

        return true;
    }
}
