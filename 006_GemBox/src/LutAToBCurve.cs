/*
 * Immutable curve stage built from optional A, M and B curve arrays, a 3x3 matrix with a 3-element
 * offset, and a lookup table. The constructor checks shapes and element types, then picks the
 * first pipeline that fits (full, matrix, lookup-table or curves-only) and derives the input and
 * output channel counts from it. Any other mix throws. Equality and hashing cover every stored
 * part and compare curve arrays element by element.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Numerics;

internal sealed class LutAToBCurve : CurveSetBase, IEquatable<LutAToBCurve>
{
	/// <summary>
	/// Derived in the constructor from the chosen pipeline; never passed in.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int outputChannels;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int inputChannels;

	/// <summary>
	/// Stored as 4x4 with the 3x3 values in the upper-left; null when no matrix was given.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Matrix4x4? matrix;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector3? offset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly LookupTable clut;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CurveSetBase[] curvesA;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CurveSetBase[] curvesM;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CurveSetBase[] curvesB;

	public LutAToBCurve(CurveSetBase[] curvesA, float[,] matrix, float[] offset, CurveSetBase[] curvesM, LookupTable clut, CurveSetBase[] curvesB)
		: this(curvesA, matrix, offset, curvesM, clut, curvesB, FixedDataKind.Unknown)
	{
	}

	public LutAToBCurve(CurveSetBase[] curvesA, float[,] matrix, float[] offset, CurveSetBase[] curvesM, LookupTable clut, CurveSetBase[] curvesB, FixedDataKind kind)
		: base(CurveKind.LutAToB, kind)
	{
		// Shapes are checked first, so ToMatrix and ToOffset can read indices 0 to 2 without
		// further checks.
		ValidateMatrix(matrix, offset);
		ValidateCurves(curvesB, ResourceStrings.GetString(-1865158072));
		ValidateCurves(curvesA, ResourceStrings.GetString(-1865157957));
		ValidateCurves(curvesM, ResourceStrings.GetString(-1865157970));
		this.matrix = ToMatrix(matrix);
		this.offset = ToOffset(offset);
		this.curvesB = curvesB;
		this.curvesA = curvesA;
		this.curvesM = curvesM;
		this.clut = clut;
		// The full pipeline needs all six parts. A and M must each have 3 curves and B 1 to 15,
		// and the table's data length and column count must match the output and input counts.
		if (IsFullPipeline())
		{
			Guard.IsTrue(CurvesA().Length == 3, ResourceStrings.GetString(-1865157999), ResourceStrings.GetString(-1865158012));
			Guard.IsTrue(CurvesM().Length == 3, ResourceStrings.GetString(-1865157909), ResourceStrings.GetString(-1865157922));
			Guard.InRange(CurvesB().Length, 1, 15, ResourceStrings.GetString(-1865158363));
			outputChannels = curvesB.Length;
			inputChannels = 3;
			Guard.IsTrue(OutputChannels() == clut.GetDataLength(), ResourceStrings.GetString(-1865157767), ResourceStrings.GetString(-1865157784));
			Guard.IsTrue(InputChannels() == clut.GetColumnCount(), ResourceStrings.GetString(-1865157767), ResourceStrings.GetString(-1865157727));
		}
		else if (IsMatrixPipeline())
		{
			Guard.IsTrue(CurvesA().Length == 3, ResourceStrings.GetString(-1865157999), ResourceStrings.GetString(-1865158012));
			Guard.IsTrue(CurvesM().Length == 3, ResourceStrings.GetString(-1865157909), ResourceStrings.GetString(-1865157922));
			outputChannels = (inputChannels = 3);
		}
		else
		{
			// Needs A, table and B only. E.g. 4 A curves and 3 B curves give 4 inputs and 3
			// outputs, and the table must match both.
			if (IsClutPipeline())
			{
				Guard.InRange(CurvesB().Length, 1, 15, ResourceStrings.GetString(-1865158363));
				Guard.InRange(CurvesA().Length, 1, 15, ResourceStrings.GetString(-1865157999));
				outputChannels = curvesB.Length;
				inputChannels = curvesA.Length;
				Guard.IsTrue(OutputChannels() == clut.GetDataLength(), ResourceStrings.GetString(-1865157767), ResourceStrings.GetString(-1865157784));
				Guard.IsTrue(InputChannels() == clut.GetColumnCount(), ResourceStrings.GetString(-1865157767), ResourceStrings.GetString(-1865157727));
				return;
			}
			// With only A, both counts equal its length; without A no pipeline matches and this
			// throws.
			if (!IsCurvesOnly())
			{
				throw new ArgumentException(ResourceStrings.GetString(-1865158360));
			}
			outputChannels = (inputChannels = CurvesA().Length);
		}
	}

	public int OutputChannels()
	{
		return outputChannels;
	}

	public int InputChannels()
	{
		return inputChannels;
	}

	public Matrix4x4? Matrix()
	{
		return matrix;
	}

	public Vector3? Offset()
	{
		return offset;
	}

	public LookupTable Clut()
	{
		return clut;
	}

	public CurveSetBase[] CurvesA()
	{
		return curvesA;
	}

	public CurveSetBase[] CurvesM()
	{
		return curvesM;
	}

	public CurveSetBase[] CurvesB()
	{
		return curvesB;
	}

	public override bool Equals(CurveSetBase other)
	{
		LutAToBCurve curve = other as LutAToBCurve;
		return curve != null && Equals(curve);
	}

	public bool Equals(LutAToBCurve other)
	{
		if (other == null)
		{
			return false;
		}
		if ((object)this == other)
		{
			return true;
		}
		// Clut goes through the static object.Equals, so two null tables compare equal.
		if (!base.Equals((CurveSetBase)other) || OutputChannels() != other.OutputChannels() || InputChannels() != other.InputChannels() || !Matrix().Equals(other.Matrix()) || !Offset().Equals(other.Offset()) || !Equals(Clut(), other.Clut()) || !ArraysEqual(CurvesA(), other.CurvesA()) || !ArraysEqual(CurvesM(), other.CurvesM()) || !ArraysEqual(CurvesB(), other.CurvesB()))
		{
			return false;
		}
		return true;
	}

	public override bool Equals(object other)
	{
		LutAToBCurve curve = other as LutAToBCurve;
		return curve != null && Equals(curve);
	}

	/// <summary>
	/// Hashes the same parts that Equals compares, so equal curves hash alike; null curve arrays
	/// add nothing.
	/// </summary>
	public override int GetHashCode()
	{
		HashCombiner hash = default(HashCombiner);
		hash.Add(agoa());
		hash.Add(OutputChannels());
		hash.Add(InputChannels());
		hash.Add(Matrix());
		hash.Add(Offset());
		hash.Add(Clut());
		AddCurves(ref hash, CurvesA());
		AddCurves(ref hash, CurvesM());
		AddCurves(ref hash, CurvesB());
		return hash.ToHashCode();
	}

	private static void AddCurves(ref HashCombiner hash, CurveSetBase[] curves)
	{
		if (curves == null)
		{
			return;
		}
		foreach (CurveSetBase curve in curves)
		{
			hash.Add(curve);
		}
	}

	private static bool ArraysEqual(CurveSetBase[] first, CurveSetBase[] second)
	{
		// Two null arrays are equal and a null second array makes them unequal; the remaining
		// cases go to SequenceEqual over the spans.
		bool firstIsNull = first == null;
		bool secondIsNull = second == null;
		if (firstIsNull && secondIsNull)
		{
			return true;
		}
		if (secondIsNull)
		{
			return false;
		}
		return first.AsSpan().SequenceEqual(second.AsSpan());
	}

	/// <summary>
	/// This test runs first in the constructor because the matrix test would also match a full set.
	/// </summary>
	private bool IsFullPipeline()
	{
		if (CurvesA() != null && Matrix().HasValue && Offset().HasValue && CurvesM() != null && Clut() != null)
		{
			return CurvesB() != null;
		}
		return false;
	}

	private bool IsMatrixPipeline()
	{
		if (CurvesA() != null && Matrix().HasValue && Offset().HasValue)
		{
			return CurvesM() != null;
		}
		return false;
	}

	private bool IsClutPipeline()
	{
		if (CurvesA() != null && Clut() != null)
		{
			return CurvesB() != null;
		}
		return false;
	}

	private bool IsCurvesOnly()
	{
		return CurvesA() != null;
	}

	private void ValidateCurves(CurveSetBase[] curves, string name)
	{
		if (curves != null)
		{
			// Every element must be a cbb or bni instance; a null element also fails this check.
			Guard.IsFalse(curves.Any((CurveSetBase curve) => !(curve is cbb) && !(curve is bni)), ResourceStrings.GetString(-1865257806), ResourceStrings.GetString(-1865158274));
		}
	}

	private void ValidateMatrix(float[,] matrix, float[] offset)
	{
		if (offset != null)
		{
			Guard.IsTrue(offset.Length == 3, ResourceStrings.GetString(-1865158228), ResourceStrings.GetString(-1865158244));
		}
		if (matrix != null)
		{
			Guard.IsTrue(matrix.GetLength(0) == 3 && matrix.GetLength(1) == 3, ResourceStrings.GetString(-1865158171), ResourceStrings.GetString(-1865155382));
		}
	}

	private Vector3? ToOffset(float[] values)
	{
		if (values == null)
		{
			return null;
		}
		return new Vector3(values[0], values[1], values[2]);
	}

	private Matrix4x4? ToMatrix(float[,] values)
	{
		if (values == null)
		{
			return null;
		}
		// Row-major copy: values[r, c] becomes M(r+1)(c+1), e.g. values[1, 2] goes to M23. The
		// fourth row and column are those of the identity.
		return new Matrix4x4(values[0, 0], values[0, 1], values[0, 2], 0f, values[1, 0], values[1, 1], values[1, 2], 0f, values[2, 0], values[2, 1], values[2, 2], 0f, 0f, 0f, 0f, 1f);
	}
}
