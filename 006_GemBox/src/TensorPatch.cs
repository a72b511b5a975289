/// <summary>
/// Views one patch of a patch mesh held in a PatchMeshData. The struct keeps only indices, and
/// every getter and setter reads or writes through that data. Corner points and their colors come
/// from caller-given indices. The other control points, the optional tensor points and their colors
/// sit at offsets computed from BaseIndex and the stored patch flag. For tensor meshes the four
/// interior points are filled lazily from values derived from the boundary points. CreateSampler
/// turns the patch into a sampler, or returns null when the patch is degenerate.
/// </summary>
internal struct TensorPatch : IShadingPatch
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PatchMeshData data;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int BaseIndex;

    /// <summary>
    /// Absolute indices of the four corner points, supplied by the caller rather than derived from
    /// BaseIndex.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int Point0Index;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int Point1Index;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int Point2Index;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int Point3Index;

    /// <summary>
    /// Indices of the colors or parameters paired with Point0Index and Point3Index. Point1 and
    /// Point2 have no paired value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int Color0Index;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int Color1Index;

    /// <summary>
    /// Nothing is validated here. Each index is used exactly as given by every later read and
    /// write.
    /// </summary>
    internal TensorPatch(PatchMeshData data, int baseIndex, int point0Index, int point1Index, int point2Index, int point3Index, int color0Index, int color1Index)
    {
        this.data = data;
        BaseIndex = baseIndex;
        Point0Index = point0Index;
        Point1Index = point1Index;
        Point2Index = point2Index;
        Point3Index = point3Index;
        Color0Index = color0Index;
        Color1Index = color1Index;
    }

    /// <summary>
    /// Control points start 9 slots past BaseIndex when the flag is 0 and 1 slot past it otherwise.
    /// For example, BaseIndex 40 gives 49 or 41.
    /// </summary>
    private int GetControlPointsOffset()
    {
        return BaseIndex + ((int)GetFlag() == 0 ? 9 : 1);
    }

    internal PatchMeshData GetSource()
    {
        return data;
    }

    /// <summary>
    /// Each point spans two slots, so the offset helpers step by 2. With a start of 41, GetOffset2
    /// through GetOffset14 give 43 to 55.
    /// </summary>
    internal int GetStartOffset()
    {
        return GetControlPointsOffset();
    }

    internal int GetOffset2()
    {
        return GetControlPointsOffset() + 2;
    }

    internal int GetOffset4()
    {
        return GetControlPointsOffset() + 4;
    }

    internal int GetOffset6()
    {
        return GetControlPointsOffset() + 6;
    }

    internal int GetOffset8()
    {
        return GetControlPointsOffset() + 8;
    }

    internal int GetOffset10()
    {
        return GetControlPointsOffset() + 10;
    }

    internal int GetOffset12()
    {
        return GetControlPointsOffset() + 12;
    }

    internal int GetOffset14()
    {
        return GetControlPointsOffset() + 14;
    }

    /// <summary>
    /// The four tensor offsets continue the same two-slot step past offset 14. They exist only in
    /// tensor meshes, and for any other kind they throw InvalidOperationException before computing
    /// anything.
    /// </summary>
    internal int GetTensorOffset16()
    {
        if (data.GetKind() != ContentKind2.TensorPatchMesh)
        {
            throw new System.InvalidOperationException();
        }

        return GetControlPointsOffset() + 16;
    }

    internal int GetTensorOffset18()
    {
        if (data.GetKind() != ContentKind2.TensorPatchMesh)
        {
            throw new System.InvalidOperationException();
        }

        return GetControlPointsOffset() + 18;
    }

    internal int GetTensorOffset20()
    {
        if (data.GetKind() != ContentKind2.TensorPatchMesh)
        {
            throw new System.InvalidOperationException();
        }

        return GetControlPointsOffset() + 20;
    }

    internal int GetTensorOffset22()
    {
        if (data.GetKind() != ContentKind2.TensorPatchMesh)
        {
            throw new System.InvalidOperationException();
        }

        return GetControlPointsOffset() + 22;
    }

    /// <summary>
    /// Colors start right after the last point slot. Without tensor points that is 1 + 16 = 17, and
    /// with them it is 25. A flag of 0 shifts the start by 8 more and by twice the component count.
    /// Example: a non-tensor mesh, flag 0, BaseIndex 40 and 3 components gives 40 + 25 + 6 = 71.
    /// </summary>
    private int GetColorsOffset()
    {
        return BaseIndex + ((int)GetFlag() == 0 ? (data.GetKind() == ContentKind2.TensorPatchMesh ? 33 : 25) + 2 * data.GetComponentCount() : (data.GetKind() == ContentKind2.TensorPatchMesh ? 25 : 17));
    }

    /// <summary>
    /// First color block, read and written by the pair at offset 4.
    /// </summary>
    internal int GetDataEndOffset()
    {
        return GetColorsOffset();
    }

    /// <summary>
    /// The second color block follows the first one component count later, e.g. 71 + 3 = 74 in the
    /// example above. The pair at offset 10 uses it.
    /// </summary>
    internal int GetColorDataOffset()
    {
        return GetColorsOffset() + data.GetComponentCount();
    }

    /// <summary>
    /// The flag lives in the data at BaseIndex, so rewriting that slot moves every computed offset
    /// of this patch.
    /// </summary>
    public PatchFlag GetFlag()
    {
        return data.ReadFlag(BaseIndex);
    }

    /// <summary>
    /// The mesh, not the vertex, decides whether the paired value is a color or a single parameter.
    /// Both kinds are read from the same Color0Index slot.
    /// </summary>
    public PatchVertex GetPoint0Pair()
    {
        if (!data.HasParametricColors())
        {
            return new PatchVertex(data.ReadPoint(Point0Index), data.ReadColor(Color0Index));
        }

        return new PatchVertex(data.ReadPoint(Point0Index), data.ReadParameter(Color0Index));
    }

    /// <summary>
    /// The point is written before the vertex kind is checked. A vertex whose parametric state does
    /// not match the mesh throws ArgumentException after its point has already been stored.
    /// </summary>
    internal void SetPoint0Pair(PatchVertex vertex)
    {
        data.WritePoint(Point0Index, vertex.GetPoint());
        if (data.HasParametricColors())
        {
            if (!vertex.IsParametric())
            {
                throw new System.ArgumentException(ResourceStrings.GetString(-1864700217), ResourceStrings.GetString(-1864703853));
            }

            data.WriteParameter(Color0Index, vertex.GetParameter());
        }
        else
        {
            if (vertex.IsParametric())
            {
                throw new System.ArgumentException(ResourceStrings.GetString(-1864700439), ResourceStrings.GetString(-1864703853));
            }

            data.WriteColor(Color0Index, vertex.GetColor());
        }
    }

    /// <summary>
    /// Point1 and Point2 are plain points at their given indices, with no paired value.
    /// </summary>
    public Point2D GetPoint1()
    {
        return data.ReadPoint(Point1Index);
    }

    internal void SetPoint1(Point2D point)
    {
        data.WritePoint(Point1Index, point);
    }

    public Point2D GetPoint2()
    {
        return data.ReadPoint(Point2Index);
    }

    internal void SetPoint2(Point2D point)
    {
        data.WritePoint(Point2Index, point);
    }

    /// <summary>
    /// Mirrors GetPoint0Pair for the other value-carrying corner, reading its value at Color1Index.
    /// </summary>
    public PatchVertex GetPoint3Pair()
    {
        if (!data.HasParametricColors())
        {
            return new PatchVertex(data.ReadPoint(Point3Index), data.ReadColor(Color1Index));
        }

        return new PatchVertex(data.ReadPoint(Point3Index), data.ReadParameter(Color1Index));
    }

    /// <summary>
    /// Uses the same write-then-check order as SetPoint0Pair, so a rejected vertex still leaves
    /// Point3 updated.
    /// </summary>
    internal void SetPoint3Pair(PatchVertex vertex)
    {
        data.WritePoint(Point3Index, vertex.GetPoint());
        if (data.HasParametricColors())
        {
            if (!vertex.IsParametric())
            {
                throw new System.ArgumentException(ResourceStrings.GetString(-1864700217), ResourceStrings.GetString(-1864703868));
            }

            data.WriteParameter(Color1Index, vertex.GetParameter());
        }
        else
        {
            if (vertex.IsParametric())
            {
                throw new System.ArgumentException(ResourceStrings.GetString(-1864700439), ResourceStrings.GetString(-1864703868));
            }

            data.WriteColor(Color1Index, vertex.GetColor());
        }
    }

    /// <summary>
    /// The boundary control points follow in storage order at offsets 0, 2, 4 and so on up to 14.
    /// Those at 4 and 10 also carry values from the color blocks.
    /// </summary>
    public Point2D GetControlPoint0()
    {
        return data.ReadPoint(GetStartOffset());
    }

    internal void SetControlPoint0(Point2D point)
    {
        data.WritePoint(GetStartOffset(), point);
    }

    public Point2D GetControlPoint1()
    {
        return data.ReadPoint(GetOffset2());
    }

    internal void SetControlPoint1(Point2D point)
    {
        data.WritePoint(GetOffset2(), point);
    }

    /// <summary>
    /// Pairs the point at offset 4 with the first color block. In a parametric mesh, a parameter is
    /// read from that same slot.
    /// </summary>
    public PatchVertex GetControlPointPair0()
    {
        if (!data.HasParametricColors())
        {
            return new PatchVertex(data.ReadPoint(GetOffset4()), data.ReadColor(GetDataEndOffset()));
        }

        return new PatchVertex(data.ReadPoint(GetOffset4()), data.ReadParameter(GetDataEndOffset()));
    }

    /// <summary>
    /// Same write-then-check order as SetPoint0Pair: the point is stored before a mismatched vertex
    /// is rejected.
    /// </summary>
    internal void SetControlPointPair0(PatchVertex vertex)
    {
        data.WritePoint(GetOffset4(), vertex.GetPoint());
        if (data.HasParametricColors())
        {
            if (!vertex.IsParametric())
            {
                throw new System.ArgumentException(ResourceStrings.GetString(-1864700217), ResourceStrings.GetString(-1864703755));
            }

            data.WriteParameter(GetDataEndOffset(), vertex.GetParameter());
        }
        else
        {
            if (vertex.IsParametric())
            {
                throw new System.ArgumentException(ResourceStrings.GetString(-1864700439), ResourceStrings.GetString(-1864703755));
            }

            data.WriteColor(GetDataEndOffset(), vertex.GetColor());
        }
    }

    public Point2D GetControlPoint2()
    {
        return data.ReadPoint(GetOffset6());
    }

    internal void SetControlPoint2(Point2D point)
    {
        data.WritePoint(GetOffset6(), point);
    }

    public Point2D GetControlPoint3()
    {
        return data.ReadPoint(GetOffset8());
    }

    internal void SetControlPoint3(Point2D point)
    {
        data.WritePoint(GetOffset8(), point);
    }

    /// <summary>
    /// Pairs the point at offset 10 with the second color block, which starts one component count
    /// after the first.
    /// </summary>
    public PatchVertex GetControlPointPair1()
    {
        if (!data.HasParametricColors())
        {
            return new PatchVertex(data.ReadPoint(GetOffset10()), data.ReadColor(GetColorDataOffset()));
        }

        return new PatchVertex(data.ReadPoint(GetOffset10()), data.ReadParameter(GetColorDataOffset()));
    }

    /// <summary>
    /// Writes the point at offset 10 first, then a parameter or a color at the second block, after
    /// checking the vertex kind against the mesh.
    /// </summary>
    internal void SetControlPointPair1(PatchVertex vertex)
    {
        data.WritePoint(GetOffset10(), vertex.GetPoint());
        if (data.HasParametricColors())
        {
            if (!vertex.IsParametric())
            {
                throw new System.ArgumentException(ResourceStrings.GetString(-1864700217), ResourceStrings.GetString(-1864703770));
            }

            data.WriteParameter(GetColorDataOffset(), vertex.GetParameter());
        }
        else
        {
            if (vertex.IsParametric())
            {
                throw new System.ArgumentException(ResourceStrings.GetString(-1864700439), ResourceStrings.GetString(-1864703770));
            }

            data.WriteColor(GetColorDataOffset(), vertex.GetColor());
        }
    }

    /// <summary>
    /// Offsets 12 and 14 hold the last two boundary control points. Both feed the interior point
    /// computations below.
    /// </summary>
    public Point2D GetControlPoint4()
    {
        return data.ReadPoint(GetOffset12());
    }

    internal void SetControlPoint4(Point2D point)
    {
        data.WritePoint(GetOffset12(), point);
    }

    public Point2D GetControlPoint5()
    {
        return data.ReadPoint(GetOffset14());
    }

    internal void SetControlPoint5(Point2D point)
    {
        data.WritePoint(GetOffset14(), point);
    }

    /// <summary>
    /// In a tensor mesh the slot is filled lazily. If HasPoint reports nothing at offset 16, the
    /// value computed from the boundary is stored there and returned, so later calls read that
    /// stored value even after boundary points change. Other kinds recompute on every call and
    /// store nothing.
    /// </summary>
    public Point2D GetCachedPoint0()
    {
        Point2D point;
        if (data.GetKind() == ContentKind2.TensorPatchMesh)
        {
            if (data.HasPoint(GetTensorOffset16()))
            {
                point = data.ReadPoint(GetTensorOffset16());
            }
            else
            {
                data.StorePoint(GetTensorOffset16(), point = TypeConversions.ToPoint(ComputeCorner0()));
            }
        }
        else
        {
            point = TypeConversions.ToPoint(ComputeCorner0());
        }
        return point;
    }

    /// <summary>
    /// Only tensor meshes accept an explicit interior point. Any other kind ends in
    /// InvalidOperationException.
    /// </summary>
    internal void SetCachedPoint0(Point2D point)
    {
        PatchMeshData target = data;
        int index = GetTensorOffset16();
        if (data.GetKind() != ContentKind2.TensorPatchMesh)
        {
            throw new System.InvalidOperationException(ResourceStrings.GetString(-1864703785));
        }

        target.WritePoint(index, point);
    }

    /// <summary>
    /// Same lazy fill as GetCachedPoint0, at offset 18 with ComputeCorner1.
    /// </summary>
    public Point2D GetCachedPoint1()
    {
        Point2D point;
        if (data.GetKind() == ContentKind2.TensorPatchMesh)
        {
            if (data.HasPoint(GetTensorOffset18()))
            {
                point = data.ReadPoint(GetTensorOffset18());
            }
            else
            {
                data.StorePoint(GetTensorOffset18(), point = TypeConversions.ToPoint(ComputeCorner1()));
            }
        }
        else
        {
            point = TypeConversions.ToPoint(ComputeCorner1());
        }
        return point;
    }

    internal void SetCachedPoint1(Point2D point)
    {
        PatchMeshData target = data;
        int index = GetTensorOffset18();
        if (data.GetKind() != ContentKind2.TensorPatchMesh)
        {
            throw new System.InvalidOperationException(ResourceStrings.GetString(-1864703785));
        }

        target.WritePoint(index, point);
    }

    /// <summary>
    /// Same lazy fill as GetCachedPoint0, at offset 20 with ComputeCorner2.
    /// </summary>
    public Point2D GetCachedPoint2()
    {
        Point2D point;
        if (data.GetKind() == ContentKind2.TensorPatchMesh)
        {
            if (data.HasPoint(GetTensorOffset20()))
            {
                point = data.ReadPoint(GetTensorOffset20());
            }
            else
            {
                data.StorePoint(GetTensorOffset20(), point = TypeConversions.ToPoint(ComputeCorner2()));
            }
        }
        else
        {
            point = TypeConversions.ToPoint(ComputeCorner2());
        }
        return point;
    }

    internal void SetCachedPoint2(Point2D point)
    {
        PatchMeshData target = data;
        int index = GetTensorOffset20();
        if (data.GetKind() != ContentKind2.TensorPatchMesh)
        {
            throw new System.InvalidOperationException(ResourceStrings.GetString(-1864703785));
        }

        target.WritePoint(index, point);
    }

    /// <summary>
    /// Same lazy fill as GetCachedPoint0, at offset 22 with ComputeCorner3.
    /// </summary>
    public Point2D GetCachedPoint3()
    {
        Point2D point;
        if (data.GetKind() == ContentKind2.TensorPatchMesh)
        {
            if (data.HasPoint(GetTensorOffset22()))
            {
                point = data.ReadPoint(GetTensorOffset22());
            }
            else
            {
                data.StorePoint(GetTensorOffset22(), point = TypeConversions.ToPoint(ComputeCorner3()));
            }
        }
        else
        {
            point = TypeConversions.ToPoint(ComputeCorner3());
        }
        return point;
    }

    internal void SetCachedPoint3(Point2D point)
    {
        PatchMeshData target = data;
        int index = GetTensorOffset22();
        if (data.GetKind() != ContentKind2.TensorPatchMesh)
        {
            throw new System.InvalidOperationException(ResourceStrings.GetString(-1864703785));
        }

        target.WritePoint(index, point);
    }

    /// <summary>
    /// Weights traced for this corner: Point0 gets -4, Point1 and offset 14 get 6, Point3 and
    /// offset 10 get -2, offsets 8 and 0 get 3, and offset 4 gets -1.
    /// </summary>
    internal System.Numerics.Vector2 ComputeCorner0()
    {
        return this.ComputeInteriorPoint(Point0Index, Point1Index, GetOffset14(), Point3Index, GetOffset10(), GetOffset8(), GetStartOffset(), GetOffset4());
    }

    /// <summary>
    /// Same weighting rotated to center on Point3, with -1 going to offset 10.
    /// </summary>
    internal System.Numerics.Vector2 ComputeCorner1()
    {
        return this.ComputeInteriorPoint(Point3Index, Point2Index, GetStartOffset(), Point0Index, GetOffset4(), GetOffset6(), GetOffset14(), GetOffset10());
    }

    /// <summary>
    /// Same weighting rotated to center on offset 4, with -1 going to Point0.
    /// </summary>
    internal System.Numerics.Vector2 ComputeCorner2()
    {
        return this.ComputeInteriorPoint(GetOffset4(), GetOffset6(), GetOffset2(), GetOffset10(), Point3Index, Point2Index, GetOffset12(), Point0Index);
    }

    /// <summary>
    /// Same weighting rotated to center on offset 10, with -1 going to Point3.
    /// </summary>
    internal System.Numerics.Vector2 ComputeCorner3()
    {
        return this.ComputeInteriorPoint(GetOffset10(), GetOffset8(), GetOffset12(), GetOffset4(), Point0Index, Point1Index, GetOffset2(), Point3Index);
    }

    /// <summary>
    /// Coons meshes always pass. Otherwise each cached point is compared with a fresh computation
    /// converted to Point2D. GetCachedPoint fills an empty tensor slot with exactly that value, so
    /// only slots already holding a point can make the result false, and a call may store points as
    /// a side effect.
    /// </summary>
    internal bool HasConsistentCorners()
    {
        return data.GetKind() == ContentKind2.CoonsPatchMesh
            || (GetCachedPoint0() == TypeConversions.ToPoint(ComputeCorner0())
                && GetCachedPoint1() == TypeConversions.ToPoint(ComputeCorner1())
                && GetCachedPoint2() == TypeConversions.ToPoint(ComputeCorner2())
                && GetCachedPoint3() == TypeConversions.ToPoint(ComputeCorner3()));
    }

    /// <summary>
    /// Reads the eight points by index and converts them to Vector2, so the weighting below runs in
    /// float precision.
    /// </summary>
    private System.Numerics.Vector2 ComputeInteriorPoint(int corner, int adjacent1, int adjacent2, int opposite1, int opposite2, int edge1, int edge2, int far)
    {
        return ComputeInteriorPoint(data.ReadPoint(corner).ToVector2(), data.ReadPoint(adjacent1).ToVector2(), data.ReadPoint(adjacent2).ToVector2(), data.ReadPoint(opposite1).ToVector2(), data.ReadPoint(opposite2).ToVector2(), data.ReadPoint(edge1).ToVector2(), data.ReadPoint(edge2).ToVector2(), data.ReadPoint(far).ToVector2());
    }

    /// <summary>
    /// The weights -4, 6, 6, -2, -2, 3, 3 and -1 sum to 9, so dividing by 9 gives an affine
    /// combination. If all eight inputs equal (2, 5), the result is (2, 5).
    /// </summary>
    private static System.Numerics.Vector2 ComputeInteriorPoint(System.Numerics.Vector2 corner, System.Numerics.Vector2 adjacent1, System.Numerics.Vector2 adjacent2, System.Numerics.Vector2 opposite1, System.Numerics.Vector2 opposite2, System.Numerics.Vector2 edge1, System.Numerics.Vector2 edge2, System.Numerics.Vector2 far)
    {
        return 1.0f / 9.0f * (-4f * corner + 6f * (adjacent1 + adjacent2) - 2f * (opposite1 + opposite2) + 3f * (edge1 + edge2) - far);
    }

    /// <summary>
    /// Returns the rectangle spanned by the min and max out values of BezierPatch.IsDegenerate. The
    /// boolean result is ignored, so a degenerate patch still yields a rectangle.
    /// </summary>
    internal DoubleRect SubdividePatch()
    {
        ComponentKind min;
        ComponentKind max;
        new BezierPatch(in this).IsDegenerate(out min, out max);
        return new DoubleRect(min.X, max.X, min.GetY(), max.GetY());
    }

    /// <summary>
    /// Formats the flag and the four value-carrying vertices, each with the same vertex format and
    /// PatchVertex.FormatProvider. Plain control points are left out.
    /// </summary>
    public override string ToString()
    {
        return string.Format(PatchVertex.FormatProvider, ResourceStrings.GetString(-1864702082), new object[5] { GetFlag(), GetPoint0Pair().ToString(ResourceStrings.GetString(-1864702060), PatchVertex.FormatProvider), GetPoint3Pair().ToString(ResourceStrings.GetString(-1864702060), PatchVertex.FormatProvider), GetControlPointPair0().ToString(ResourceStrings.GetString(-1864702060), PatchVertex.FormatProvider), GetControlPointPair1().ToString(ResourceStrings.GetString(-1864702060), PatchVertex.FormatProvider) });
    }

    /// <summary>
    /// The returned object is meant for CreateSampler's parameters argument. CreateSampler casts it
    /// back to ComponentTable, so any other type there throws InvalidCastException.
    /// </summary>
    internal static object CreateSmoothingParameters(bool enabled)
    {
        return new ComponentTable(enabled, 8, 0.05);
    }

    BoundedShape IShadingPatch.CreateSampler(bool parametric, ColorTransform transform, ColorSpace3 colorSpace, object parameters)
    {
        PatchVertex vertex0 = GetPoint0Pair();
        PatchVertex vertex3 = GetPoint3Pair();
        PatchVertex pair0 = GetControlPointPair0();
        PatchVertex pair1 = GetControlPointPair1();
        // The patch receives the pair-1 point before the pair-0 point. The sampler values below
        // are passed in the order vertex0, vertex3, pair0, pair1.
        BezierPatch patch = new BezierPatch(in this, vertex0.GetPoint(), vertex3.GetPoint(), pair1.GetPoint(), pair0.GetPoint());
        ComponentTable table = (ComponentTable)parameters;
        // A degenerate patch yields no sampler, and callers get null. Otherwise min and max from
        // this test become the sampler's bounds.
        if (patch.IsDegenerate(out var min, out var max))
        {
            return null;
        }

        // The caller decides parametric, not the mesh. It selects whether each vertex supplies a
        // parameter or a color.
        if (parametric)
        {
            return new CubicBezierSampler(min, max, in patch, table, vertex0.GetParameter(), vertex3.GetParameter(), pair0.GetParameter(), pair1.GetParameter(), transform);
        }

        ComponentKind start = min;
        ComponentKind end = max;
        ComponentTable samplerTable = table;
        ColorSpace3 space0 = colorSpace;
        ColorValue4 color = vertex0.GetColor();
        // Each vertex color is converted into colorSpace and copied to a double array, giving the
        // sampler one component array per vertex.
        double[] components0 = space0.Convert(color.GetComponents()).ToDoubleArray();
        ColorSpace3 space1 = colorSpace;
        color = vertex3.GetColor();
        double[] components1 = space1.Convert(color.GetComponents()).ToDoubleArray();
        ColorSpace3 space2 = colorSpace;
        color = pair0.GetColor();
        double[] components2 = space2.Convert(color.GetComponents()).ToDoubleArray();
        ColorSpace3 space3 = colorSpace;
        color = pair1.GetColor();
        return new ColorPatchSampler(start, end, in patch, samplerTable, components0, components1, components2, space3.Convert(color.GetComponents()).ToDoubleArray());
    }
}
