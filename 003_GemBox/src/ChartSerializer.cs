/*
 * Writes a chart model through a ChartWriter as nested sections. Each bvms call returns a
 * disposable scope that its using block closes, so the writes made inside a block fall between its
 * opening and its closing. WriteChart fixes the order of the sections and hands labels, points,
 * shapes, bounds and paths to helpers. Those helpers pass coordinates through WriteSegment and
 * WriteCoordinates. Moving a write outside its using block changes the structure of the output.
 */
using System.Collections.Generic;
internal static class ChartSerializer
{
	public static void WriteChart(ChartWriter a, ChartData b)
	{
		using (a.bvms(StringTable.GetLabel(-535385251), StringTable.GetLabel(-535385118)))
		{
			// The first section is opened even when there are no labels, unlike the four sections
			// after it, which are skipped when empty.
			if (b.bqmo().Length != 0)
			{
				WriteLabels(a, b.bqmo());
			}
		}
		if (b.bqmq().Length != 0)
		{
			using (a.bvms(StringTable.GetLabel(-535385271), StringTable.GetLabel(-535385118)))
			{
				WriteLabels(a, b.bqmq());
			}
		}
		if (b.bqms().Length != 0)
		{
			using (a.bvms(StringTable.GetLabel(-535385275), StringTable.GetLabel(-535385118)))
			{
				WritePoints(a, b.bqms());
			}
		}
		if (b.bqmu().Length != 0)
		{
			using (a.bvms(StringTable.GetLabel(-535385231), StringTable.GetLabel(-535385118)))
			{
				WriteShapes(a, b.bqmu());
			}
		}
		// Bounds are skipped only when they equal the default BoundsData value.
		if (b.bqmw() != default(BoundsData))
		{
			using (a.bvms(StringTable.GetLabel(-535385234), StringTable.GetLabel(-535385118)))
			{
				WriteBounds(a, b.bqmw());
			}
		}
		// The paths section is always written, even when there are no paths.
		using (a.bvms(StringTable.GetLabel(-535385447), StringTable.GetLabel(-535385118)))
		{
			WritePaths(a, b.bqmy());
		}
	}

	public static void WriteLabels(ChartWriter a, IEnumerable<CacheKey2> b)
	{
		foreach (CacheKey2 item in b)
		{
			WriteLabel(a, item);
		}
	}

	private static void WriteLabel(ChartWriter a, CacheKey2 b)
	{
		using (a.bvms(StringTable.GetLabel(-535812394), StringTable.GetLabel(-535385118)))
		{
			a.bvmv(StringTable.GetLabel(-535606557), b.GetName());
			a.bvmv(StringTable.GetLabel(-535385579), b.GetScope().bzqz());
		}
	}

	private static void WritePoints(ChartWriter a, IEnumerable<PointItem> b)
	{
		foreach (PointItem item in b)
		{
			// Items whose coordinate system is neither XY nor Polar are skipped, and nothing is
			// written for them.
			switch (item.bbmd())
			{
			case CoordinateSystem.XY:
				WriteXYPoint(a, item);
				break;
			case CoordinateSystem.Polar:
				WritePolarPoint(a, item);
				break;
			}
		}
	}

	private static void WriteXYPoint(ChartWriter a, PointItem b)
	{
		// Writes the name and two values of each of the two amr parts, then the item's segment;
		// WritePolarPoint does the same under a different set of labels.
		using (a.bvms(StringTable.GetLabel(-535385449), StringTable.GetLabel(-535385118)))
		{
			amr first = b.bbme();
			amr second = b.bbmf();
			a.bvmv(StringTable.GetLabel(-535385600), first.Name());
			a.bvmv(StringTable.GetLabel(-535385539), first.First().GetValue());
			a.bvmv(StringTable.GetLabel(-535385560), first.Second().GetValue());
			a.bvmv(StringTable.GetLabel(-535385565), second.Name());
			a.bvmv(StringTable.GetLabel(-535385520), second.First().GetValue());
			a.bvmv(StringTable.GetLabel(-535385525), second.Second().GetValue());
			WriteSegment(a, b.bbmg());
		}
	}

	private static void WritePolarPoint(ChartWriter a, PointItem b)
	{
		using (a.bvms(StringTable.GetLabel(-535385470), StringTable.GetLabel(-535385118)))
		{
			amr first = b.bbme();
			amr second = b.bbmf();
			a.bvmv(StringTable.GetLabel(-535385530), first.Name());
			a.bvmv(StringTable.GetLabel(-535385485), first.First().GetValue());
			a.bvmv(StringTable.GetLabel(-535385490), first.Second().GetValue());
			a.bvmv(StringTable.GetLabel(-535384679), second.Name());
			a.bvmv(StringTable.GetLabel(-535384696), second.First().GetValue());
			a.bvmv(StringTable.GetLabel(-535384699), second.Second().GetValue());
			WriteSegment(a, b.bbmg());
		}
	}

	private static void WriteShapes(ChartWriter a, IEnumerable<ShapeItem> b)
	{
		foreach (ShapeItem item in b)
		{
			WriteShape(a, item);
		}
	}

	private static void WriteShape(ChartWriter a, ShapeItem b)
	{
		using (a.bvms(StringTable.GetLabel(-535385424), StringTable.GetLabel(-535385118)))
		{
			// The shape's value comes first, then its coordinates in a nested section, without the
			// segment wrapper that WriteSegment adds.
			a.bvmv(StringTable.GetLabel(-535777641), b.bggd().GetValue());
			using (a.bvms(StringTable.GetLabel(-535385430), StringTable.GetLabel(-535385118)))
			{
				WriteCoordinates(a, b.bgge());
			}
		}
	}

	private static void WriteBounds(ChartWriter a, BoundsData b)
	{
		a.bvmv(StringTable.GetLabel(-535599854), b.aqxo().GetValue());
		a.bvmv(StringTable.GetLabel(-535599838), b.aqxp().GetValue());
		a.bvmv(StringTable.GetLabel(-535606900), b.aqxq().GetValue());
		a.bvmv(StringTable.GetLabel(-535599654), b.aqxr().GetValue());
	}

	private static void WritePaths(ChartWriter a, IEnumerable<PathItem> b)
	{
		foreach (PathItem item in b)
		{
			WritePath(a, item);
		}
	}

	private static void WritePath(ChartWriter a, PathItem b)
	{
		using (a.bvms(StringTable.GetLabel(-535606908), StringTable.GetLabel(-535385118)))
		{
			a.bvmv(StringTable.GetLabel(-535599798), b.airo());
			a.bvmv(StringTable.GetLabel(-535599638), b.airq());
			a.bvmv(StringTable.GetLabel(-535794300), b.airs());
			a.bvmv(StringTable.GetLabel(-535794241), b.airu());
			a.bvmv(StringTable.GetLabel(-535384654), b.airw());
			// flag records that the last Figure reported aitr() as true. The matching bvmu call is
			// put off until the next Figure starts or the path ends, so any Line and curve records
			// in between are written first.
			bool flag = false;
			PathItem.cor enumerator = b.aisa();
			while (enumerator.MoveNext())
			{
				PathItem.cou current = enumerator.Current;
				PathItem.coq kind = current.aitq();
				switch (kind)
				{
				case PathItem.coq.Figure:
					if (flag)
					{
						flag = false;
						a.bvmu(StringTable.GetLabel(-535385436), StringTable.GetLabel(-535385118));
					}
					using (a.bvms(StringTable.GetLabel(-535385392), StringTable.GetLabel(-535385118)))
					{
						// Figure and Line records carry one segment, QuadraticBezier two and
						// Bezier three, each read by index through aits.
						WriteSegments(a, new Segment[1] { current.aits(0) });
					}
					if (current.aitr())
					{
						flag = true;
					}
					break;
				case PathItem.coq.Line:
					using (a.bvms(StringTable.GetLabel(-535385395), StringTable.GetLabel(-535385118)))
					{
						WriteSegments(a, new Segment[1] { current.aits(0) });
					}
					break;
				case PathItem.coq.QuadraticBezier:
					using (a.bvms(StringTable.GetLabel(-535385356), StringTable.GetLabel(-535385118)))
					{
						WriteSegments(a, new Segment[2]
						{
							current.aits(0),
							current.aits(1)
						});
					}
					break;
				case PathItem.coq.Bezier:
					using (a.bvms(StringTable.GetLabel(-535385372), StringTable.GetLabel(-535385118)))
					{
						WriteSegments(a, new Segment[3]
						{
							current.aits(0),
							current.aits(1),
							current.aits(2)
						});
					}
					break;
				case PathItem.coq.Arc:
					using (a.bvms(StringTable.GetLabel(-535385352), StringTable.GetLabel(-535385118)))
					{
						// An Arc writes the two values of its first two segments directly under
						// four labels instead of nesting them as segment sections.
						Segment start = current.aits(0);
						Segment end = current.aits(1);
						a.bvmv(StringTable.GetLabel(-535384668), start.buvy().GetValue());
						a.bvmv(StringTable.GetLabel(-535384611), start.buvz().GetValue());
						a.bvmv(StringTable.GetLabel(-535384618), end.buvy().GetValue());
						a.bvmv(StringTable.GetLabel(-535384638), end.buvz().GetValue());
					}
					break;
				}
			}
			// Example: Figure F1 with aitr true, Line L, then Figure F2 with aitr false gives F1,
			// L, a bvmu call, F2, and no call here at the end.
			if (flag)
			{
				a.bvmu(StringTable.GetLabel(-535385436), StringTable.GetLabel(-535385118));
			}
		}
	}

	private static void WriteSegments(ChartWriter a, Segment[] b)
	{
		foreach (Segment segment in b)
		{
			WriteSegment(a, segment);
		}
	}

	private static void WriteSegment(ChartWriter a, Segment b)
	{
		// Each segment gets its own section, which holds its two coordinate values.
		using (a.bvms(StringTable.GetLabel(-535810400), StringTable.GetLabel(-535385118)))
		{
			WriteCoordinates(a, b);
		}
	}

	private static void WriteCoordinates(ChartWriter a, Segment b)
	{
		a.bvmv(StringTable.GetLabel(-535606028), b.buvy().GetValue());
		a.bvmv(StringTable.GetLabel(-535599806), b.buvz().GetValue());
	}
}
