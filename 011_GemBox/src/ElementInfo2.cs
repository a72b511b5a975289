/*
 * Wraps three points that live in a shared sample storage at three fixed offsets, and turns them
 * into a shading curve. Each point is a sample pair at its offset, followed by trailing data at
 * offset + 2. Whether storage.HasRange() holds decides how that trailing data is read and written.
 * The setters reject a point whose baxe() result does not fit that mode. The IShapeFactory method
 * gets no curve from a degenerate triangle. For any other triangle it builds a ChannelEvaluator,
 * or a PerspectiveTransform when perspective is requested.
 */
using System;
using System.Diagnostics;

internal struct ElementInfo2 : IShapeFactory
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly SampledFunction3 storage;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EdgeFlag parent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int firstOffset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int secondOffset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int thirdOffset;

	internal ElementInfo2(SampledFunction3 storage, EdgeFlag parent, int firstOffset, int secondOffset, int thirdOffset)
	{
		this.storage = storage;
		this.parent = parent;
		this.firstOffset = firstOffset;
		this.secondOffset = secondOffset;
		this.thirdOffset = thirdOffset;
	}

	internal SampledFunction3 GetStorage()
	{
		return storage;
	}

	public EdgeFlag GetParent()
	{
		return parent;
	}

	public Point3 GetFirstPoint()
	{
		// Without a range, the trailing data is read as a samples view; with a range, it is read
		// as one sample, through GetSampleOrNaN.
		if (!storage.HasRange())
		{
			return new Point3(storage.GetSamplePair(firstOffset), storage.GetSamplesView(firstOffset + 2));
		}
		return new Point3(storage.GetSamplePair(firstOffset), storage.GetSampleOrNaN(firstOffset + 2));
	}

	internal void SetFirstPoint(Point3 point)
	{
		storage.SetSamplePair(firstOffset, point.baxc());
		// A storage with a range accepts only points whose baxe() is true, and stores baxh();
		// otherwise it accepts only points whose baxe() is false, and stores baxf(); a mismatch
		// throws ArgumentException.
		if (storage.HasRange())
		{
			if (!point.baxe())
			{
				throw new ArgumentException(StringTable.bvwc(-1061097492), StringTable.bvwc(-1061100011));
			}
			storage.SetSampleChecked(firstOffset + 2, point.baxh());
		}
		else
		{
			if (point.baxe())
			{
				throw new ArgumentException(StringTable.bvwc(-1061101438), StringTable.bvwc(-1061100011));
			}
			storage.SetSamplesFrom(firstOffset + 2, point.baxf());
		}
	}

	/// <summary>
	/// Same layout and HasRange split as GetFirstPoint, read at secondOffset.
	/// </summary>
	public Point3 GetSecondPoint()
	{
		if (!storage.HasRange())
		{
			return new Point3(storage.GetSamplePair(secondOffset), storage.GetSamplesView(secondOffset + 2));
		}
		return new Point3(storage.GetSamplePair(secondOffset), storage.GetSampleOrNaN(secondOffset + 2));
	}

	internal void SetSecondPoint(Point3 point)
	{
		storage.SetSamplePair(secondOffset, point.baxc());
		if (storage.HasRange())
		{
			if (!point.baxe())
			{
				throw new ArgumentException(StringTable.bvwc(-1061097492), StringTable.bvwc(-1061099925));
			}
			storage.SetSampleChecked(secondOffset + 2, point.baxh());
		}
		else
		{
			if (point.baxe())
			{
				throw new ArgumentException(StringTable.bvwc(-1061101438), StringTable.bvwc(-1061099925));
			}
			storage.SetSamplesFrom(secondOffset + 2, point.baxf());
		}
	}

	/// <summary>
	/// Same layout and HasRange split as GetFirstPoint, read at thirdOffset.
	/// </summary>
	public Point3 GetThirdPoint()
	{
		if (!storage.HasRange())
		{
			return new Point3(storage.GetSamplePair(thirdOffset), storage.GetSamplesView(thirdOffset + 2));
		}
		return new Point3(storage.GetSamplePair(thirdOffset), storage.GetSampleOrNaN(thirdOffset + 2));
	}

	internal void SetThirdPoint(Point3 point)
	{
		storage.SetSamplePair(thirdOffset, point.baxc());
		if (storage.HasRange())
		{
			if (!point.baxe())
			{
				throw new ArgumentException(StringTable.bvwc(-1061097492), StringTable.bvwc(-1061099911));
			}
			storage.SetSampleChecked(thirdOffset + 2, point.baxh());
		}
		else
		{
			if (point.baxe())
			{
				throw new ArgumentException(StringTable.bvwc(-1061101438), StringTable.bvwc(-1061099911));
			}
			storage.SetSamplesFrom(thirdOffset + 2, point.baxf());
		}
	}

	public override string ToString()
	{
		// The parent and all three points are formatted with Point3.baww as the format provider,
		// so the text does not follow the current culture.
		return string.Format(Point3.baww, StringTable.bvwc(-1061099953), new object[4]
		{
			GetParent(),
			GetFirstPoint().ToString(StringTable.bvwc(-1061100193), Point3.baww),
			GetSecondPoint().ToString(StringTable.bvwc(-1061100193), Point3.baww),
			GetThirdPoint().ToString(StringTable.bvwc(-1061100193), Point3.baww)
		});
	}

	CurveBase IShapeFactory.__n40b39e58b88bca0ed22d1df5(bool perspective, VectorOperation operation, ColorSpace colorSpace, object state)
	{
		Point3 first = GetFirstPoint();
		Point3 second = GetSecondPoint();
		Point3 third = GetThirdPoint();
		double x1 = first.baxc().bslh();
		double y1 = first.baxc().bsli();
		double x2 = second.baxc().bslh();
		double y2 = second.baxc().bsli();
		double x3 = third.baxc().bslh();
		double y3 = third.baxc().bsli();
		double dx21 = x2 - x1;
		double dx13 = x1 - x3;
		double dy21 = y2 - y1;
		double dy13 = y1 - y3;
		// Twice the signed triangle area; for (0,0), (1,0), (0,1) it is 0*0 - 1*(-1) = 1, and for
		// the collinear (0,0), (1,1), (2,2) it is -2*1 - 1*(-2) = 0.
		double determinant = dx13 * dy21 - dx21 * dy13;
		if (determinant == 0.0)
		{
			// Collinear or coincident points give no curve, so callers must handle a null result.
			return null;
		}
		// The reciprocal is computed once and handed to either curve, so they can multiply instead
		// of divide.
		double inverse = 1.0 / determinant;
		// The plain path normalizes each point's baxf() samples through colorSpace; the
		// perspective path passes the baxh() values together with the operation.
		if (!perspective)
		{
			return new ChannelEvaluator(inverse, x1, y1, x2, y2, x3, y3, dx21, dx13, dy21, dy13,
				colorSpace.Normalize(first.baxf().mkk()).ambk(),
				colorSpace.Normalize(second.baxf().mkk()).ambk(),
				colorSpace.Normalize(third.baxf().mkk()).ambk());
		}
		return new PerspectiveTransform(inverse, x1, y1, x2, y2, x3, y3, dx21, dx13, dy21, dy13, first.baxh(), second.baxh(), third.baxh(), operation);
	}
}
