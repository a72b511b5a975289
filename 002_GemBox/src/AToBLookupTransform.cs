/*
 * Holds the stages of an element tagged IccTagType.LutAToB: A curves, a 3x3 matrix with offset, M
 * curves, a color lookup grid and B curves. The constructor checks array shapes and curve types,
 * converts the matrix and offset to System.Numerics values and stores the stages. It then tests
 * the pipeline shapes from most to least complete; the first match fixes the input and output
 * channel counts, and if none matches it throws. Equality and hashing cover the tag key, both
 * counts and every stage, with curve arrays compared element by element.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Numerics;

sealed class AToBLookupTransform : ElementBase, IEquatable<AToBLookupTransform>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly int inputChannelCount;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly int outputChannelCount;
	/// <summary>
	/// Null when no matrix was given; otherwise the 3x3 values sit in the upper-left of an
	/// otherwise identity 4x4 matrix.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Matrix4x4? matrix;
	/// <summary>
	/// Null when no offset was given; otherwise built from exactly three values.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Vector3? offset;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly NormalizedGrid clut;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly ElementBase[] curvesA;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly ElementBase[] curvesM;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly ElementBase[] curvesB;

	/// <summary>
	/// Initializes a new instance of the <see cref="AToBLookupTransform"/> class.
	/// </summary>
	/// <param name="curvesA">A curves.</param>
	/// <param name="matrix">3x3 matrix.</param>
	/// <param name="offset">Matrix offset.</param>
	/// <param name="curvesM">M curves.</param>
	/// <param name="clut">Color lookup table.</param>
	/// <param name="curvesB">B curves.</param>
	public AToBLookupTransform(ElementBase[] curvesA, float[,] matrix, float[] offset, ElementBase[] curvesM, NormalizedGrid clut, ElementBase[] curvesB) : this(curvesA, matrix, offset, curvesM, clut, curvesB, CurveKind.Unknown)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AToBLookupTransform"/> class.
	/// </summary>
	/// <param name="curvesA">A curves.</param>
	/// <param name="matrix">3x3 matrix.</param>
	/// <param name="offset">Matrix offset.</param>
	/// <param name="curvesM">M curves.</param>
	/// <param name="clut">Color lookup table.</param>
	/// <param name="curvesB">B curves.</param>
	/// <param name="kind">Kind of the element.</param>
	public AToBLookupTransform(ElementBase[] curvesA, float[,] matrix, float[] offset, ElementBase[] curvesM, NormalizedGrid clut, ElementBase[] curvesB, CurveKind kind) : base(IccTagType.LutAToB, kind)
	{
		// Shape checks must run before ToMatrix and ToVector, which index up to [2,2] and [2] with
		// no bounds checks of their own.
		ValidateMatrixAndOffset(matrix, offset);
		// Each curve array may be null; a non-null one must hold only ParametricCurve or ToneCurve
		// entries.
		ValidateCurves(curvesB, ResourceStrings.ResolveString(1898407975));
		ValidateCurves(curvesA, ResourceStrings.ResolveString(1898408020));
		ValidateCurves(curvesM, ResourceStrings.ResolveString(1898408009));

		this.matrix = ToMatrix(matrix);
		this.offset = ToVector(offset);

		this.curvesB = curvesB;
		this.curvesA = curvesA;
		this.curvesM = curvesM;
		this.clut = clut;

		// The shape tests overlap: a full pipeline also passes the matrix and CLUT tests, and
		// every shape needs A curves. Testing from most to least complete decides which branch
		// runs.
		if (HasFullPipeline())
		{
			Guard2.RequireTrue(CurvesA().Length == 3, ResourceStrings.ResolveString(1898408062), ResourceStrings.ResolveString(1898408051));
			Guard2.RequireTrue(CurvesM().Length == 3, ResourceStrings.ResolveString(1898408068), ResourceStrings.ResolveString(1898408121));
			Guard2.RequireInRange(CurvesB().Length, 1, 15, ResourceStrings.ResolveString(1898408146));

			// Input count comes from the B curves and output is fixed at 3; for example, 4 B
			// curves require a grid with lookup size 4 and rows of 3 values.
			inputChannelCount = curvesB.Length;
			outputChannelCount = 3;

			Guard2.RequireTrue(InputChannelCount() == clut.LookupSize(), ResourceStrings.ResolveString(1898408726), ResourceStrings.ResolveString(1898408711));
			Guard2.RequireTrue(OutputChannelCount() == clut.RowLength(), ResourceStrings.ResolveString(1898408726), ResourceStrings.ResolveString(1898408782));
			return;
		}

		// Reached when the matrix stages are present but the grid or B curves are missing; the
		// transform is then 3 in and 3 out.
		if (HasMatrixPipeline())
		{
			Guard2.RequireTrue(CurvesA().Length == 3, ResourceStrings.ResolveString(1898408062), ResourceStrings.ResolveString(1898408051));
			Guard2.RequireTrue(CurvesM().Length == 3, ResourceStrings.ResolveString(1898408068), ResourceStrings.ResolveString(1898408121));

			inputChannelCount = outputChannelCount = 3;
			return;
		}

		// Reached when A curves, grid and B curves are present but the matrix, offset or M curves
		// are missing. Counts come from the B and A arrays, each 1 to 15 long; for example, 3 B
		// curves and 4 A curves give 3 in and 4 out, and the grid must agree.
		if (HasClutPipeline())
		{
			Guard2.RequireInRange(CurvesB().Length, 1, 15, ResourceStrings.ResolveString(1898408146));
			Guard2.RequireInRange(CurvesA().Length, 1, 15, ResourceStrings.ResolveString(1898408062));

			inputChannelCount = curvesB.Length;
			outputChannelCount = curvesA.Length;

			Guard2.RequireTrue(InputChannelCount() == clut.LookupSize(), ResourceStrings.ResolveString(1898408726), ResourceStrings.ResolveString(1898408711));
			Guard2.RequireTrue(OutputChannelCount() == clut.RowLength(), ResourceStrings.ResolveString(1898408726), ResourceStrings.ResolveString(1898408782));
			return;
		}

		// Only the A curves are present in a usable shape here, so both counts equal their length;
		// one curve gives a 1-in, 1-out transform.
		if (HasCurvesOnly())
		{
			inputChannelCount = outputChannelCount = CurvesA().Length;
			return;
		}

		// Reached only when the A curves are null, since every other branch requires them.
		throw new ArgumentException(ResourceStrings.ResolveString(1898408135));
	}

	public int InputChannelCount()
	{
		return this.inputChannelCount;
	}

	public int OutputChannelCount()
	{
		return this.outputChannelCount;
	}

	public Matrix4x4? Matrix()
	{
		return this.matrix;
	}

	public Vector3? Offset()
	{
		return this.offset;
	}

	public NormalizedGrid Clut()
	{
		return this.clut;
	}

	public ElementBase[] CurvesA()
	{
		return this.curvesA;
	}

	public ElementBase[] CurvesM()
	{
		return this.curvesM;
	}

	public ElementBase[] CurvesB()
	{
		return this.curvesB;
	}

	/// <summary>
	/// Gets a value indicating whether this instance is equal to a given <see cref="ElementBase"/>.
	/// </summary>
	/// <param name="other">The element to compare with.</param>
	public override bool Equals(ElementBase other)
	{
		AToBLookupTransform transform = other as AToBLookupTransform;
		return transform != null && Equals(transform);
	}

	/// <summary>
	/// Gets a value indicating whether this instance is equal to a given <see cref="AToBLookupTransform"/>.
	/// </summary>
	/// <param name="other">The transform to compare with.</param>
	public bool Equals(AToBLookupTransform other)
	{
		if (other == null)
			return false;

		if ((object)this == (object)other)
			return true;

		// Checks run from cheap to costly: key and kind through the base, then channel counts,
		// then matrix and offset, the grid through object.Equals, and finally each curve array.
		if (base.Equals((ElementBase)other) && this.InputChannelCount() == other.InputChannelCount() && this.OutputChannelCount() == other.OutputChannelCount())
		{
			// Nullable equality: two absent matrices are equal, while absent and present are not.
			if (this.Matrix().Equals(other.Matrix()))
			{
				if (this.Offset().Equals(other.Offset()) && object.Equals(this.Clut(), other.Clut()) && ArraysEqual(this.CurvesA(), other.CurvesA()) && ArraysEqual(this.CurvesM(), other.CurvesM()))
				{
					return ArraysEqual(this.CurvesB(), other.CurvesB());
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns a value that indicates whether this instance is equal to a specified object.
	/// </summary>
	/// <param name="obj">An object to compare with this instance, or null.</param>
	public override bool Equals(object obj)
	{
		AToBLookupTransform transform = obj as AToBLookupTransform;
		return transform != null && Equals(transform);
	}

	/// <summary>
	/// Returns the hash code for this instance.
	/// </summary>
	public override int GetHashCode()
	{
		// Mixes the same fields that Equals compares, so equal transforms get equal hash codes.
		HashCode hashCode = default;
		hashCode.Add<IccTagType>(this.GetKey());
		hashCode.Add<int>(this.InputChannelCount());
		hashCode.Add<int>(this.OutputChannelCount());
		hashCode.Add<Matrix4x4?>(this.Matrix());
		hashCode.Add<Vector3?>(this.Offset());
		hashCode.Add<NormalizedGrid>(this.Clut());
		AddCurves(ref hashCode, this.CurvesA());
		AddCurves(ref hashCode, this.CurvesM());
		AddCurves(ref hashCode, this.CurvesB());
		return hashCode.ToHashCode();
	}

	private static void AddCurves(ref HashCode hashCode, ElementBase[] arr)
	{
		// A null array adds nothing, so it hashes like an empty array.
		if (arr == null)
			return;
		foreach (ElementBase curve in arr)
			hashCode.Add<ElementBase>(curve);
	}

	private static bool ArraysEqual(ElementBase[] arr1, ElementBase[] arr2)
	{
		bool arr1IsNull = arr1 == null;
		bool arr2IsNull = arr2 == null;

		if (arr1IsNull && arr2IsNull)
		{
			return true;
		}
		else if (arr2IsNull)
		{
			return false;
		}

		// Compares in order using each element's Equals, so the same curves in a different order
		// are unequal.
		return ((ReadOnlySpan<ElementBase>)arr1).SequenceEqual(arr2);
	}

	private bool HasFullPipeline()
	{
		return this.CurvesA() != null && this.Matrix().HasValue && this.Offset().HasValue && this.CurvesM() != null && this.Clut() != null && this.CurvesB() != null;
	}

	private bool HasMatrixPipeline()
	{
		return this.CurvesA() != null && this.Matrix().HasValue && this.Offset().HasValue && this.CurvesM() != null;
	}

	private bool HasClutPipeline()
	{
		return this.CurvesA() != null && this.Clut() != null && this.CurvesB() != null;
	}

	private bool HasCurvesOnly()
	{
		return this.CurvesA() != null;
	}

	private void ValidateCurves(ElementBase[] arr, string paramName)
	{
		if (arr != null)
		{
			// A null entry is neither type, so it is rejected like any other type.
			Guard2.RequireFalse(arr.Any((curve) => {
				return !(curve is ParametricCurve) && !(curve is ToneCurve);
			}), ResourceStrings.ResolveString(1898439842), ResourceStrings.ResolveString(1898408217));
		}
	}

	private void ValidateMatrixAndOffset(float[,] matrix, float[] offset)
	{
		if (offset != null)
			Guard2.RequireTrue(offset.Length == 3, ResourceStrings.ResolveString(1898408267), ResourceStrings.ResolveString(1898408315));

		if (matrix != null)
			Guard2.RequireTrue(matrix.GetLength(0) == 3 && matrix.GetLength(1) == 3, ResourceStrings.ResolveString(1898408338), ResourceStrings.ResolveString(1898408613));
	}

	private Vector3? ToVector(float[] A)
	{
		if (A == null)
			return null;
		return new Vector3(A[0], A[1], A[2]);
	}

	private Matrix4x4? ToMatrix(float[,] matrix)
	{
		if (matrix == null)
			return null;
		// Copies row by row: matrix[r, c] becomes M(r+1)(c+1), and the fourth row and column are
		// those of the identity.
		return new Matrix4x4(matrix[0, 0], matrix[0, 1], matrix[0, 2], 0, matrix[1, 0], matrix[1, 1], matrix[1, 2], 0, matrix[2, 0], matrix[2, 1], matrix[2, 2], 0, 0, 0, 0, 1);
	}
}
