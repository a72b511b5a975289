/*
 * Gives typed access to one mesh patch record stored in a shared EvaluationContext, addressed by
 * offsets that start at baseOffset. The edge stored at baseOffset decides where the record's eight
 * vector slots begin. Tensor meshes add four interior slots after them, and per-point value data
 * follows the last vector. Points carry a color expression or, when the context uses a function, a
 * constant parameter, and WritePoint enforces which one is required. Interior points are derived
 * from the boundary by a fixed formula; tensor meshes cache or store them. Evaluate turns the
 * patch into Coons or tensor shading geometry.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal struct MeshPatch : ICellValueProcessor
{
	/// <summary>
	/// The shared store that every offset indexes into; the struct keeps no patch values of its
	/// own.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EvaluationContext context;
	/// <summary>
	/// Start of this patch's record. GetFlag reads the edge here, and every derived offset counts
	/// from it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int baseOffset;
	/// <summary>
	/// Context offsets supplied by the creator. tangentIndexA and tangentIndexB act as the value
	/// slots paired with pointIndexA and pointIndexB in ReadPoint and WritePoint.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int pointIndexA;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int valueIndexA;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int valueIndexB;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int pointIndexB;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int tangentIndexA;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int tangentIndexB;

	internal MeshPatch(EvaluationContext context, int baseOffset, int pointIndexA, int valueIndexA, int valueIndexB, int pointIndexB, int tangentIndexA, int tangentIndexB)
	{
		this.context = context;
		this.baseOffset = baseOffset;
		this.pointIndexA = pointIndexA;
		this.valueIndexA = valueIndexA;
		this.valueIndexB = valueIndexB;
		this.pointIndexB = pointIndexB;
		this.tangentIndexA = tangentIndexA;
		this.tangentIndexB = tangentIndexB;
	}

	private bool IsTensor()
	{
		return context.GetMeshKind() == MeshKind.TensorPatchMesh;
	}

	private int GetDataOffset()
	{
		// Example: with baseOffset 100, an edge of 0 puts data at 109, and any other edge puts it
		// at 101.
		return baseOffset + ((int)GetFlag() == 0 ? 9 : 1);
	}

	/// <summary>
	/// Throws for non-tensor meshes, so GetOffset16 through GetOffset22 exist only on tensor
	/// patches.
	/// </summary>
	private int GetTensorOffset(int delta)
	{
		if (!IsTensor())
			throw new InvalidOperationException();

		return GetDataOffset() + delta;
	}

	internal EvaluationContext GetData()
	{
		return context;
	}

	/// <summary>
	/// The eight boundary vectors sit two slots apart, at data offset +0 through +14.
	/// </summary>
	internal int GetOffset0() => GetDataOffset();

	internal int GetOffset2() => GetDataOffset() + 2;

	internal int GetOffset4() => GetDataOffset() + 4;

	internal int GetOffset6() => GetDataOffset() + 6;

	internal int GetOffset8() => GetDataOffset() + 8;

	internal int GetOffset10() => GetDataOffset() + 10;

	internal int GetOffset12() => GetDataOffset() + 12;

	internal int GetOffset14() => GetDataOffset() + 14;

	internal int GetOffset16() => GetTensorOffset(16);

	internal int GetOffset18() => GetTensorOffset(18);

	internal int GetOffset20() => GetTensorOffset(20);

	internal int GetOffset22() => GetTensorOffset(22);

	/// <summary>
	/// Extra data starts right after the last vector: 9 + 16 = 25 or 1 + 16 = 17, and 9 + 24 = 33
	/// or 1 + 24 = 25 for tensor. An edge of 0 adds 2 * component count, e.g. a non-tensor patch at
	/// base 100 with 3 components gives 100 + 25 + 6 = 131.
	/// </summary>
	private int GetExtraDataOffset()
	{
		if ((int)GetFlag() == 0)
			return baseOffset + (IsTensor() ? 33 : 25) + 2 * context.GetComponentCount();

		return baseOffset + (IsTensor() ? 25 : 17);
	}

	internal int GetTangentDataOffset()
	{
		return GetExtraDataOffset();
	}

	/// <summary>
	/// Value data follows the tangent data by one component count, e.g. 117 + 3 = 120.
	/// </summary>
	internal int GetValueDataOffset()
	{
		return GetExtraDataOffset() + context.GetComponentCount();
	}

	public ConnectorEdge GetFlag()
	{
		return context.GetEdge(baseOffset);
	}

	/// <summary>
	/// In function mode the value slot is read as a scalar parameter; otherwise it is read as a
	/// color.
	/// </summary>
	private PointValue ReadPoint(int vectorOffset, int valueOffset)
	{
		if (!context.UsesFunction())
			return new PointValue(context.GetVector(vectorOffset), context.GetColor(valueOffset));

		return new PointValue(context.GetVector(vectorOffset), context.GetParameter(valueOffset));
	}

	/// <summary>
	/// The vector is written before the value is checked, so a rejected value still leaves the new
	/// position stored. Function mode requires a constant; color mode rejects one.
	/// </summary>
	private void WritePoint(int vectorOffset, int valueOffset, PointValue value, string parameterName)
	{
		context.SetVector(vectorOffset, value.GetPoint());
		if (context.UsesFunction())
		{
			if (!value.HasConstant())
				throw new ArgumentException(StringTable.GetLabel(-535450785), parameterName);

			context.SetParameter(valueOffset, value.GetConstant());
			return;
		}

		if (value.HasConstant())
			throw new ArgumentException(StringTable.GetLabel(-535451091), parameterName);

		context.SetColor(valueOffset, value.GetExpression());
	}

	public PointValue GetPointA()
	{
		return ReadPoint(pointIndexA, tangentIndexA);
	}

	internal void SetPointA(PointValue value)
	{
		WritePoint(pointIndexA, tangentIndexA, value, StringTable.GetLabel(-535449117));
	}

	public ColorValue GetValueA()
	{
		return context.GetVector(valueIndexA);
	}

	internal void SetValueA(ColorValue value)
	{
		context.SetVector(valueIndexA, value);
	}

	public ColorValue GetValueB()
	{
		return context.GetVector(valueIndexB);
	}

	internal void SetValueB(ColorValue value)
	{
		context.SetVector(valueIndexB, value);
	}

	public PointValue GetPointB()
	{
		return ReadPoint(pointIndexB, tangentIndexB);
	}

	internal void SetPointB(PointValue value)
	{
		WritePoint(pointIndexB, tangentIndexB, value, StringTable.GetLabel(-535449326));
	}

	public ColorValue GetCornerValue0()
	{
		return context.GetVector(GetOffset0());
	}

	internal void SetCornerValue0(ColorValue value)
	{
		context.SetVector(GetOffset0(), value);
	}

	public ColorValue GetCornerValue1()
	{
		return context.GetVector(GetOffset2());
	}

	internal void SetCornerValue1(ColorValue value)
	{
		context.SetVector(GetOffset2(), value);
	}

	/// <summary>
	/// TangentA keeps its value at the tangent data offset and TangentB keeps its value at the
	/// value data offset, not at a vector slot.
	/// </summary>
	public PointValue GetTangentA()
	{
		return ReadPoint(GetOffset4(), GetTangentDataOffset());
	}

	internal void SetTangentA(PointValue value)
	{
		WritePoint(GetOffset4(), GetTangentDataOffset(), value, StringTable.GetLabel(-535449343));
	}

	public ColorValue GetCornerValue2()
	{
		return context.GetVector(GetOffset6());
	}

	internal void SetCornerValue2(ColorValue value)
	{
		context.SetVector(GetOffset6(), value);
	}

	public ColorValue GetCornerValue3()
	{
		return context.GetVector(GetOffset8());
	}

	internal void SetCornerValue3(ColorValue value)
	{
		context.SetVector(GetOffset8(), value);
	}

	public PointValue GetTangentB()
	{
		return ReadPoint(GetOffset10(), GetValueDataOffset());
	}

	internal void SetTangentB(PointValue value)
	{
		WritePoint(GetOffset10(), GetValueDataOffset(), value, StringTable.GetLabel(-535449296));
	}

	public ColorValue GetCornerValue4()
	{
		return context.GetVector(GetOffset12());
	}

	internal void SetCornerValue4(ColorValue value)
	{
		context.SetVector(GetOffset12(), value);
	}

	public ColorValue GetCornerValue5()
	{
		return context.GetVector(GetOffset14());
	}

	internal void SetCornerValue5(ColorValue value)
	{
		context.SetVector(GetOffset14(), value);
	}

	/// <summary>
	/// Non-tensor meshes recompute this on every call. Tensor meshes return the stored vector or
	/// compute and cache it once, so later boundary edits do not change a cached point.
	/// </summary>
	public ColorValue GetInteriorPoint0()
	{
		if (!IsTensor())
			return GraphicsExtensions.ToPointF(ComputeControlPoint0());

		int offset = GetOffset16();
		if (context.HasVector(offset))
			return context.GetVector(offset);

		ColorValue point = GraphicsExtensions.ToPointF(ComputeControlPoint0());
		context.CacheVector(offset, point);
		return point;
	}

	internal void SetInteriorPoint0(ColorValue value)
	{
		SetTensorPoint(GetOffset16(), value);
	}

	public ColorValue GetInteriorPoint1()
	{
		if (!IsTensor())
			return GraphicsExtensions.ToPointF(ComputeControlPoint1());

		int offset = GetOffset18();
		if (context.HasVector(offset))
			return context.GetVector(offset);

		ColorValue point = GraphicsExtensions.ToPointF(ComputeControlPoint1());
		context.CacheVector(offset, point);
		return point;
	}

	internal void SetInteriorPoint1(ColorValue value)
	{
		SetTensorPoint(GetOffset18(), value);
	}

	public ColorValue GetInteriorPoint2()
	{
		if (!IsTensor())
			return GraphicsExtensions.ToPointF(ComputeControlPoint2());

		int offset = GetOffset20();
		if (context.HasVector(offset))
			return context.GetVector(offset);

		ColorValue point = GraphicsExtensions.ToPointF(ComputeControlPoint2());
		context.CacheVector(offset, point);
		return point;
	}

	internal void SetInteriorPoint2(ColorValue value)
	{
		SetTensorPoint(GetOffset20(), value);
	}

	public ColorValue GetInteriorPoint3()
	{
		if (!IsTensor())
			return GraphicsExtensions.ToPointF(ComputeControlPoint3());

		int offset = GetOffset22();
		if (context.HasVector(offset))
			return context.GetVector(offset);

		ColorValue point = GraphicsExtensions.ToPointF(ComputeControlPoint3());
		context.CacheVector(offset, point);
		return point;
	}

	internal void SetInteriorPoint3(ColorValue value)
	{
		SetTensorPoint(GetOffset22(), value);
	}

	private void SetTensorPoint(int offset, ColorValue value)
	{
		if (!IsTensor())
			throw new InvalidOperationException(StringTable.GetLabel(-535449297));

		context.SetVector(offset, value);
	}

	/// <summary>
	/// Each of the four interior points passes its own corner, the two neighbours, the two farther
	/// boundary points, the opposite pair and the diagonal into the same formula.
	/// </summary>
	internal Vector2 ComputeControlPoint0()
	{
		return ComputeInteriorPoint(pointIndexA, valueIndexA, GetOffset14(), pointIndexB, GetOffset10(), GetOffset8(), GetOffset0(), GetOffset4());
	}

	internal Vector2 ComputeControlPoint1()
	{
		return ComputeInteriorPoint(pointIndexB, valueIndexB, GetOffset0(), pointIndexA, GetOffset4(), GetOffset6(), GetOffset14(), GetOffset10());
	}

	internal Vector2 ComputeControlPoint2()
	{
		return ComputeInteriorPoint(GetOffset4(), GetOffset6(), GetOffset2(), GetOffset10(), pointIndexB, valueIndexB, GetOffset12(), pointIndexA);
	}

	internal Vector2 ComputeControlPoint3()
	{
		return ComputeInteriorPoint(GetOffset10(), GetOffset8(), GetOffset12(), GetOffset4(), pointIndexA, valueIndexA, GetOffset2(), pointIndexB);
	}

	/// <summary>
	/// &amp;&amp; binds tighter than ||, so a Coons mesh is always flat. Other meshes are flat only
	/// when all four interior points equal their computed values.
	/// </summary>
	internal bool IsFlat()
	{
		return context.GetMeshKind() == MeshKind.CoonsPatchMesh
			|| GetInteriorPoint0() == GraphicsExtensions.ToPointF(ComputeControlPoint0())
			&& GetInteriorPoint1() == GraphicsExtensions.ToPointF(ComputeControlPoint1())
			&& GetInteriorPoint2() == GraphicsExtensions.ToPointF(ComputeControlPoint2())
			&& GetInteriorPoint3() == GraphicsExtensions.ToPointF(ComputeControlPoint3());
	}

	private Vector2 ComputeInteriorPoint(int corner, int adjacent1, int adjacent2, int far1, int far2, int opposite1, int opposite2, int diagonal)
	{
		return ComputeInteriorPoint(
			context.GetVector(corner).ToVector2(),
			context.GetVector(adjacent1).ToVector2(),
			context.GetVector(adjacent2).ToVector2(),
			context.GetVector(far1).ToVector2(),
			context.GetVector(far2).ToVector2(),
			context.GetVector(opposite1).ToVector2(),
			context.GetVector(opposite2).ToVector2(),
			context.GetVector(diagonal).ToVector2());
	}

	private static Vector2 ComputeInteriorPoint(Vector2 corner, Vector2 adjacent1, Vector2 adjacent2, Vector2 far1, Vector2 far2, Vector2 opposite1, Vector2 opposite2, Vector2 diagonal)
	{
		// This computes (-4c + 6(a1+a2) - 2(f1+f2) + 3(o1+o2) - d) / 9. The weights sum to 9/9, so
		// if all eight inputs equal p the result is p.
		return 0.11111111f * (-4f * corner + 6f * (adjacent1 + adjacent2) - 2f * (far1 + far2) + 3f * (opposite1 + opposite2) - diagonal);
	}

	internal BoundingRect GetBounds()
	{
		// The empty result is ignored; the rectangle is built from whatever min and max the
		// checker writes.
		new BoundsChecker(in this).IsEmpty(out Corner2 min, out Corner2 max);
		return new BoundingRect(min.X, max.X, min.GetY(), max.GetY());
	}

	public override string ToString()
	{
		string pointFormat = StringTable.GetLabel(-535449374);
		return string.Format(PointValue.InvariantProvider, StringTable.GetLabel(-535449416), new object[]
		{
			GetFlag(),
			GetPointA().ToString(pointFormat, PointValue.InvariantProvider),
			GetPointB().ToString(pointFormat, PointValue.InvariantProvider),
			GetTangentA().ToString(pointFormat, PointValue.InvariantProvider),
			GetTangentB().ToString(pointFormat, PointValue.InvariantProvider)
		});
	}

	/// <summary>
	/// The returned object is what Evaluate later receives as state and casts back to Sampler.
	/// </summary>
	internal static object CreateSampler(bool useFunction)
	{
		return new Sampler(useFunction, 8, 0.05);
	}

	private static double[] ToComponents(ColorSpaceConverter converter, PointValue point)
	{
		return converter.Convert(point.GetExpression().GetComponents()).ToDoubleArray();
	}

	/// <summary>
	/// Returns null when the bounds are empty. Color mode converts each point's expression through
	/// the converter into doubles for CoonsPatchShading. Function mode passes the constants and the
	/// evaluator to TensorPatchShading. The checker is given tangentB before tangentA, unlike the
	/// shading constructors.
	/// </summary>
	BoundedGeometry ICellValueProcessor.Evaluate(bool useFunction, IEvaluator evaluator, ColorSpaceConverter converter, object state)
	{
		PointValue pointA = GetPointA();
		PointValue pointB = GetPointB();
		PointValue tangentA = GetTangentA();
		PointValue tangentB = GetTangentB();
		var checker = new BoundsChecker(in this, pointA.GetPoint(), pointB.GetPoint(), tangentB.GetPoint(), tangentA.GetPoint());
		var sampler = (Sampler)state;

		if (checker.IsEmpty(out Corner2 min, out Corner2 max))
			return null;

		if (!useFunction)
		{
			return new CoonsPatchShading(min, max, in checker, sampler,
				ToComponents(converter, pointA),
				ToComponents(converter, pointB),
				ToComponents(converter, tangentA),
				ToComponents(converter, tangentB));
		}

		return new TensorPatchShading(min, max, in checker, sampler,
			pointA.GetConstant(), pointB.GetConstant(), tangentA.GetConstant(), tangentB.GetConstant(), evaluator);
	}
}
