/*
 * Describes a LutAToB stage chain made of up to six optional parts: A curves, a 3×3 matrix with a
 * bias vector, M curves, a ColorLookupTable held in curveSet, and a clutElements curve array. The
 * constructor checks curve element types and the matrix and bias sizes, stores the parts, then
 * picks the first matching layout (all stages, matrix path, lookup path, A curves only). That
 * layout fixes and checks the input and output channel counts. Equality and hashing cover the base
 * state, both channel counts and every part, with the curve arrays compared element by element.
 */
using System;
using System.Linq;
using System.Numerics;

internal sealed class LutAToBTag : ColorSpaceBase, IEquatable<LutAToBTag>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int inputChannels;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int outputChannels;
    /// <summary>
    /// Built from the 3×3 input by ConvertMatrix; null when no matrix was given. The bias below is
    /// null in the same way.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Matrix4x4? matrix;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Vector3? bias;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorLookupTable curveSet;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorSpaceBase[] aCurves;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorSpaceBase[] mCurves;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorSpaceBase[] clutElements;

    public LutAToBTag(ColorSpaceBase[] aFuncs, float[,] matrix, float[] mBias, ColorSpaceBase[] mCurve, ColorLookupTable clut, ColorSpaceBase[] mCurve2)
        : this(aFuncs, matrix, mBias, mCurve, clut, mCurve2, ColorProfileKind.Unknown)
    {
    }

    public LutAToBTag(ColorSpaceBase[] aFuncs, float[,] matrix, float[] mBias, ColorSpaceBase[] mCurve, ColorLookupTable clut, ColorSpaceBase[] mCurve2, ColorProfileKind intent)
        : base(ArrayKind.LutAToB, intent)
    {
        // The size checks run on the raw arrays before ConvertMatrix and ConvertToVector3 read
        // elements 0 to 2 of them.
        Validate(matrix, mBias);
        Validate(mCurve2, StringTable.GetLabel(-535576867));
        Validate(aFuncs, StringTable.GetLabel(-535576886));
        Validate(mCurve, StringTable.GetLabel(-535576889));
        this.matrix = ConvertMatrix(matrix);
        bias = ConvertToVector3(mBias);
        clutElements = mCurve2;
        aCurves = aFuncs;
        mCurves = mCurve;
        curveSet = clut;
        // Layouts are tested from most to least complete, since a full set of parts also satisfies
        // HasMatrixStages and HasClutStages. Every layout needs A curves, so the throw at the end
        // is reached only when aCurves is null.
        if (HasAllStages())
        {
            Guard.IsTrue(GetACurves().Length == 3, StringTable.GetLabel(-535576844), StringTable.GetLabel(-535576863));
            Guard.IsTrue(GetMCurves().Length == 3, StringTable.GetLabel(-535577030), StringTable.GetLabel(-535577033));
            // Input channels come from the clutElements length, checked against the range 1 to 15,
            // and must equal curveSet.ahtm(). Output is fixed at 3 and must equal curveSet.ahtn().
            Guard.CheckRange(GetClutElements().Length, 1, 15, StringTable.GetLabel(-535577024));
            inputChannels = mCurve2.Length;
            outputChannels = 3;
            Guard.IsTrue(GetInputChannels() == clut.ahtm(), StringTable.GetLabel(-535576692), StringTable.GetLabel(-535576643));
            Guard.IsTrue(GetOutputChannels() == clut.ahtn(), StringTable.GetLabel(-535576692), StringTable.GetLabel(-535576636));
            return;
        }
        // Matrix layout: A curves, matrix, bias and M curves are present, but curveSet or
        // clutElements is missing. The 3×3 matrix forces 3 channels in and 3 out.
        if (HasMatrixStages())
        {
            Guard.IsTrue(GetACurves().Length == 3, StringTable.GetLabel(-535576844), StringTable.GetLabel(-535576863));
            Guard.IsTrue(GetMCurves().Length == 3, StringTable.GetLabel(-535577030), StringTable.GetLabel(-535577033));
            inputChannels = (outputChannels = 3);
            return;
        }
        // Lookup layout without the matrix path. For example, four clutElements curves and three A
        // curves give 4 input and 3 output channels, which curveSet.ahtm() and ahtn() must report
        // as 4 and 3.
        if (HasClutStages())
        {
            Guard.CheckRange(GetClutElements().Length, 1, 15, StringTable.GetLabel(-535577024));
            Guard.CheckRange(GetACurves().Length, 1, 15, StringTable.GetLabel(-535576844));
            inputChannels = mCurve2.Length;
            outputChannels = aFuncs.Length;
            Guard.IsTrue(GetInputChannels() == clut.ahtm(), StringTable.GetLabel(-535576692), StringTable.GetLabel(-535576643));
            Guard.IsTrue(GetOutputChannels() == clut.ahtn(), StringTable.GetLabel(-535576692), StringTable.GetLabel(-535576636));
            return;
        }
        // Only A curves are present, one per channel, so three curves give 3 channels in and 3
        // out.
        if (HasACurvesOnly())
        {
            inputChannels = (outputChannels = GetACurves().Length);
            return;
        }
        throw new ArgumentException(StringTable.GetLabel(-535576963));
    }

    public int GetInputChannels()
    {
        return inputChannels;
    }

    public int GetOutputChannels()
    {
        return outputChannels;
    }

    public Matrix4x4? GetMatrix()
    {
        return matrix;
    }

    public Vector3? GetBias()
    {
        return bias;
    }

    public ColorLookupTable GetCurveSet()
    {
        return curveSet;
    }

    public ColorSpaceBase[] GetACurves()
    {
        return aCurves;
    }

    public ColorSpaceBase[] GetMCurves()
    {
        return mCurves;
    }

    public ColorSpaceBase[] GetClutElements()
    {
        return clutElements;
    }

    /// <summary>
    /// Routes any ColorSpaceBase to the typed Equals; an object of another type is never equal.
    /// </summary>
    public override bool Equals(ColorSpaceBase other)
    {
        LutAToBTag lut2 = other as LutAToBTag;
        return lut2 != null && Equals(lut2);
    }

    public bool Equals(LutAToBTag other)
    {
        if (other == null)
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        // Matrix and bias are compared as boxed nullables, so two nulls count as equal.
        if (base.Equals((ColorSpaceBase)other) && GetInputChannels() == other.GetInputChannels() && GetOutputChannels() == other.GetOutputChannels() && GetMatrix().Equals((object)other.GetMatrix()) && GetBias().Equals((object)other.GetBias()) && object.Equals(GetCurveSet(), other.GetCurveSet()) && SequenceEquals(GetACurves(), other.GetACurves()) && SequenceEquals(GetMCurves(), other.GetMCurves()) && SequenceEquals(GetClutElements(), other.GetClutElements()))
        {
            return true;
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        LutAToBTag lut2 = obj as LutAToBTag;
        return lut2 != null && Equals(lut2);
    }

    /// <summary>
    /// Mixes the same values Equals compares, starting with zym(), so equal instances hash alike.
    /// The three curve arrays are added element by element.
    /// </summary>
    public override int GetHashCode()
    {
        HashBuilder hashCode = default(HashBuilder);
        hashCode.bjpe(zym());
        hashCode.bjpe(GetInputChannels());
        hashCode.bjpe(GetOutputChannels());
        hashCode.bjpe(GetMatrix());
        hashCode.bjpe(GetBias());
        hashCode.bjpe(GetCurveSet());
        AddCurves(ref hashCode, GetACurves());
        AddCurves(ref hashCode, GetMCurves());
        AddCurves(ref hashCode, GetClutElements());
        return hashCode.bjpf();
    }

    private static void AddCurves(ref HashBuilder hashCode, ColorSpaceBase[] curves)
    {
        // A null array adds nothing to the hash, so it hashes the same as an empty array.
        if (curves == null)
        {
            return;
        }
        foreach (ColorSpaceBase curve in curves)
        {
            hashCode.bjpe(curve);
        }
    }

    /// <summary>
    /// Two nulls are equal, and a null second array is unequal. Otherwise the arrays are compared
    /// as spans with each element's Equals, so length and order must match.
    /// </summary>
    private static bool SequenceEquals(ColorSpaceBase[] array1, ColorSpaceBase[] array2)
    {
        bool num = array1 == null;
        bool flag = array2 == null;
        if (num && flag)
        {
            return true;
        }
        if (flag)
        {
            return false;
        }
        return System.MemoryExtensions.SequenceEqual<ColorSpaceBase>((ReadOnlySpan<ColorSpaceBase>)array1, (ReadOnlySpan<ColorSpaceBase>)array2);
    }

    private bool HasAllStages()
    {
        if (GetACurves() != null && GetMatrix() != null && GetBias() != null && GetMCurves() != null && GetCurveSet() != null)
        {
            return GetClutElements() != null;
        }
        return false;
    }

    private bool HasMatrixStages()
    {
        if (GetACurves() != null && GetMatrix() != null && GetBias() != null)
        {
            return GetMCurves() != null;
        }
        return false;
    }

    private bool HasClutStages()
    {
        return GetACurves() != null && GetCurveSet() != null && GetClutElements() != null;
    }

    private bool HasACurvesOnly()
    {
        return GetACurves() != null;
    }

    private void Validate(ColorSpaceBase[] array, string errorString)
    {
        if (array != null)
        {
            // The Any result is passed to Guard.rqh with two labels. It is true when the array
            // holds any element that is neither a ParametricCurveValue nor a CurveTag.
            Guard.rqh(array.Any((ColorSpaceBase element) => !(element is ParametricCurveValue) && !(element is CurveTag)), StringTable.GetLabel(-535606557), StringTable.GetLabel(-535576169));
        }
    }

    private void Validate(float[,] matrix, float[] bias)
    {
	    if (bias != null)
	    {
				Guard.IsTrue(bias.Length == 3, StringTable.GetLabel(-535576071), StringTable.GetLabel(-535576087));
	    }
	    if (matrix != null)
	    {
				// The matrix must be exactly 3 by 3 and the bias exactly 3 long. A null matrix or
				// null bias is allowed and later becomes a null property.
				Guard.IsTrue(matrix.GetLength(0) == 3 && matrix.GetLength(1) == 3, StringTable.GetLabel(-535576320), StringTable.GetLabel(-535577509));
	    }
    }

    private Vector3? ConvertToVector3(float[] vector)
    {
        if (vector == null)
        {
            return null;
        }
        // Reads only the first three elements; Validate has already checked that a non-null bias
        // has length 3.
        return new Vector3(vector[0], vector[1], vector[2]);
    }

    private Matrix4x4? ConvertMatrix(float[,] matrix)
    {
        if (matrix == null)
        {
            return null;
        }
        // The 3×3 values fill the upper-left block row by row. The fourth row and column are zero
        // except M44, which is 1, so the bias stays separate in its own Vector3 rather than being
        // placed in the translation row.
        return new Matrix4x4(matrix[0, 0], matrix[0, 1], matrix[0, 2], 0f, matrix[1, 0], matrix[1, 1], matrix[1, 2], 0f, matrix[2, 0], matrix[2, 1], matrix[2, 2], 0f, 0f, 0f, 0f, 1f);
    }
}
