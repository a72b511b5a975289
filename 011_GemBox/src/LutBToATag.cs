/*
 * Holds a B-to-A transform as optional stages: B curves, a 3×3 matrix with a three-element bias, M
 * curves, a colour lookup table and A curves. The constructor checks the matrix, bias and curve
 * types, then matches the stages present to one of four layouts, from fullest to barest. From that
 * layout it derives the input and output channel counts, and it throws if no layout fits. Getters
 * expose the stored stages. Equality compares the kind, counts, matrix, bias and table, and
 * compares each curve array element by element.
 */
using System;
using System.Linq;
using System.Numerics;
internal sealed class LutBToATag : DataBase, IEquatable<LutBToATag>
{
    /// <summary>
    /// Delegates with the colour space set to ColorSpaceKind2.Unknown.
    /// </summary>
    public LutBToATag(DataBase[] bCurves, float[,]? matrix, float[]? bias, DataBase[]? mCurves, ClutTable? clut, DataBase[]? aCurves) : this(bCurves, matrix, bias, mCurves, clut, aCurves, ColorSpaceKind2.Unknown) { }
    public LutBToATag(DataBase[] bCurves, float[,]? matrix, float[]? bias, DataBase[]? mCurves, ClutTable? clut, DataBase[]? aCurves, ColorSpaceKind2 colorSpace) : base(DataKind.LutBToA, colorSpace)
    {
        // Shape and type checks run before any layout test, so a malformed matrix, bias or curve
        // entry fails first.
        ValidateMatrixAndBias(matrix, bias);
        ValidateCurves(aCurves, StringTable.bvwc(-1060743616));
        ValidateCurves(bCurves, StringTable.bvwc(-1060743595));
        ValidateCurves(mCurves, StringTable.bvwc(-1060743254));
        this.matrix = ToMatrix(matrix);
        this.bias = ToVector(bias);
        this.aCurves = aCurves;
        this.bCurves = bCurves;
        this.mCurves = mCurves;
        // clut may be null and is stored as given.
        this.clut = clut!;
        // Layouts are tested from fullest to barest because a full set of stages also satisfies
        // every later test. Example: three B curves, matrix, bias, three M curves, a table and
        // four A curves give 3 inputs and 4 outputs, and the table's xry and xrz must return 3 and
        // 4.
        if (IsFullPipeline())
        {
            Guard.IsTrue(this.bCurves!.Length == 3, StringTable.bvwc(-1060743233), StringTable.bvwc(-1060743284));
            Guard.IsTrue(this.mCurves!.Length == 3, StringTable.bvwc(-1060743195), StringTable.bvwc(-1060743174));
            Guard.InRange(this.aCurves!.Length, 1, 15, StringTable.bvwc(-1060743213));
            this.inputChannels = 3;
            this.outputChannels = aCurves!.Length;
            Guard.IsTrue(this.GetInputChannelCount() == clut!.xry(), StringTable.bvwc(-1060743913), StringTable.bvwc(-1060743840));
            Guard.IsTrue(this.GetOutputChannelCount() == clut.xrz(), StringTable.bvwc(-1060743913), StringTable.bvwc(-1060743505));
        }
        else if (IsMatrixPipeline())
        {
            // In the matrix layout without table or A curves, both curve sets need exactly three
            // entries, giving three channels in and three out.
            Guard.IsTrue(this.bCurves!.Length == 3, StringTable.bvwc(-1060743233), StringTable.bvwc(-1060743284));
            Guard.IsTrue(this.mCurves!.Length == 3, StringTable.bvwc(-1060743195), StringTable.bvwc(-1060743174));
            this.inputChannels = this.outputChannels = 3;
        }
        else if (IsClutPipeline())
        {
            // In the table layout, the B and A counts, each 1 to 15, set input and output, and the
            // table must agree with them. A matrix given without a bias or without M curves falls
            // to this layout or to curves-only; it is still stored but does not shape the counts.
            Guard.InRange(this.aCurves!.Length, 1, 15, StringTable.bvwc(-1060743213));
            Guard.InRange(this.bCurves!.Length, 1, 15, StringTable.bvwc(-1060743233));
            this.inputChannels = bCurves.Length;
            this.outputChannels = aCurves!.Length;
            Guard.IsTrue(this.GetInputChannelCount() == clut!.xry(), StringTable.bvwc(-1060743913), StringTable.bvwc(-1060743840));
            Guard.IsTrue(this.GetOutputChannelCount() == clut.xrz(), StringTable.bvwc(-1060743913), StringTable.bvwc(-1060743505));
        }
        else if (IsCurvesOnly())
        {
            // Only B curves are required here, and their count sets both channel counts with no
            // range check.
            this.inputChannels = this.outputChannels = this.bCurves!.Length;
        }
        else
        {
            // Reached only when bCurves is null.
            throw new ArgumentException(StringTable.bvwc(-1060743392));
        }
    }
    /// <summary>
    /// Channel counts are fixed by the constructor from the matched layout.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int inputChannels;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int outputChannels;
    /// <summary>
    /// The matrix is held as the Matrix4x4 built by ToMatrix, and is null when no matrix was given.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Matrix4x4? matrix;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Vector3? bias;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ClutTable clut;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DataBase[]? bCurves;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DataBase[]? mCurves;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DataBase[]? aCurves;
    public int GetInputChannelCount()
    {
        return this.inputChannels;
    }
    public int GetOutputChannelCount()
    {
        return this.outputChannels;
    }
    public Matrix4x4? GetMatrix()
    {
        return this.matrix;
    }
    public Vector3? GetBias()
    {
        return this.bias;
    }
    public ClutTable GetClut()
    {
        return this.clut;
    }
    public DataBase[]? GetBCurves()
    {
        return this.bCurves;
    }
    public DataBase[]? GetMCurves()
    {
        return this.mCurves;
    }
    public DataBase[]? GetACurves()
    {
        return this.aCurves;
    }
    public override bool Equals(DataBase other)
    {
        return other is LutBToATag lutTypeInfo && Equals(lutTypeInfo);
    }
    public bool Equals(LutBToATag other)
    {
        if (other == null)
            return false;

        if (object.ReferenceEquals(this, other))
            return true;

        // Curve arrays are compared through CurvesEqual, element by element, and the table is
        // compared with a null check on this side.
        return
            base.Equals(other) &&
            this.GetInputChannelCount() == other.GetInputChannelCount() &&
            this.GetOutputChannelCount() == other.GetOutputChannelCount() &&
            this.GetMatrix().Equals(other.GetMatrix()) &&
            this.GetBias().Equals(other.GetBias()) &&
            (this.GetClut() == null ? other.GetClut() == null : this.GetClut().Equals(other.GetClut())) &&
            this.CurvesEqual(this.GetBCurves(), other.GetBCurves()) &&
            this.CurvesEqual(this.GetMCurves(), other.GetMCurves()) &&
            this.CurvesEqual(this.GetACurves(), other.GetACurves());
    }
    public override bool Equals(object? obj)
    {
        return obj is LutBToATag lutTypeInfo && Equals(lutTypeInfo);
    }
    public override int GetHashCode()
    {
        // Mixes the kind from bbzg, the two counts, matrix, bias and table, and the three curve
        // arrays added as whole objects.
        HashCode hashCode = default;
        hashCode.Add<DataKind>(this.bbzg());
        hashCode.Add<int>(this.GetInputChannelCount());
        hashCode.Add<int>(this.GetOutputChannelCount());
        hashCode.Add<Matrix4x4?>(this.GetMatrix());
        hashCode.Add<Vector3?>(this.GetBias());
        hashCode.Add<ClutTable>(this.GetClut());
        hashCode.Add<DataBase[]>(this.GetBCurves());
        hashCode.Add<DataBase[]>(this.GetMCurves());
        hashCode.Add<DataBase[]>(this.GetACurves());
        return hashCode.ToHashCode();
    }
    private bool CurvesEqual(DataBase[]? arr1, DataBase[]? arr2)
    {
        bool xNull = arr1 == null;
        bool yNull = arr2 == null;

        // If both are null, they are equal.
        if (xNull && yNull)
            return true;

        // If only the second one is null, they are not equal.
        if (yNull)
            return false;

        // A null first array becomes an empty span here, so it matches an empty second array.
        // Otherwise elements are compared pairwise with their Equals.
        return arr1.AsSpan().SequenceEqual(arr2);
    }
    private bool IsFullPipeline()
    {
        // True only when every stage is present.
        return this.GetBCurves() != null && this.GetMatrix().HasValue && this.GetBias().HasValue && this.GetMCurves() != null && this.GetClut() != null && this.GetACurves() != null;
    }
    private bool IsMatrixPipeline()
    {
        return this.GetBCurves() != null && this.GetMatrix().HasValue && this.GetBias().HasValue && this.GetMCurves() != null;
    }
    private bool IsClutPipeline()
    {
        return this.GetBCurves() != null && this.GetClut() != null && this.GetACurves() != null;
    }
    private bool IsCurvesOnly()
    {
        // Needs only B curves, so any tag with bCurves set reaches at least this layout.
        return this.GetBCurves() != null;
    }
    private void ValidateCurves(DataBase[]? tagList, string paramName)
    {
        if (tagList != null)
            Guard.IsFalse(tagList.Any(x => !(x is CurveTag) && !(x is ParametricCurveTag)), StringTable.bvwc(-1060723753), StringTable.bvwc(-1060743398));
    }
    private void ValidateMatrixAndBias(float[,]? matrix, float[]? vector)
    {
        // Both arguments are optional, but when given the bias must have three elements and the
        // matrix must be 3 by 3.
        if (vector != null)
            Guard.IsTrue(vector.Length == 3, StringTable.bvwc(-1060755292), StringTable.bvwc(-1060755276));

        if (matrix != null)
            Guard.IsTrue(matrix.GetLength(0) == 3 && matrix.GetLength(1) == 3, StringTable.bvwc(-1060755309), StringTable.bvwc(-1060743738));
    }
    private Vector3? ToVector(float[]? vector)
    {
        if (vector == null)
            return null;

        return new Vector3(vector[0], vector[1], vector[2]);
    }
    private Matrix4x4? ToMatrix(float[,]? matrix)
    {
        if (matrix == null)
            return null;

        // The rows of the 3×3 input fill the upper-left block, and the fourth row and column are
        // identity, so the bias stays separate.
        return new Matrix4x4(
            matrix[0, 0], matrix[0, 1], matrix[0, 2], 0,
            matrix[1, 0], matrix[1, 1], matrix[1, 2], 0,
            matrix[2, 0], matrix[2, 1], matrix[2, 2], 0,
            0, 0, 0, 1);
    }
}
