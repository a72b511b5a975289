/*
 * Parses an XML subtree into ChartData by walking direct children and dispatching on each child's
 * name, but only when the child's title equals one fixed label; other children are skipped. Each
 * section (entries, extra entries, points, shapes, bounds, paths) has its own method, and those
 * methods repeat the same filter one level down. They read values through the node indexer and
 * parse them mostly with StringOrNumber.Parse. The ElementNames label list is registered with
 * PropertyRegistry and used to build a shared name table.
 */
using System;
using System.Collections.Generic;

internal static partial class PointReader
{
	internal static class ElementNames
	{
		/// <summary>
		/// Built once when ElementNames is first used; many of these labels are the same ones the
		/// parse methods compare child names against.
		/// </summary>
		public static readonly IEnumerable<string> Names = PropertyRegistry.Register(typeof(ElementNames), new string[]
		{
			StringTable.GetLabel(-535385118), StringTable.GetLabel(-535385298), StringTable.GetLabel(-535385251), StringTable.GetLabel(-535385271), StringTable.GetLabel(-535385275), StringTable.GetLabel(-535385231), StringTable.GetLabel(-535385234), StringTable.GetLabel(-535385447), StringTable.GetLabel(-535812394), StringTable.GetLabel(-535385449),
			StringTable.GetLabel(-535385470), StringTable.GetLabel(-535385424), StringTable.GetLabel(-535606908), StringTable.GetLabel(-535385430), StringTable.GetLabel(-535385436), StringTable.GetLabel(-535385392), StringTable.GetLabel(-535385395), StringTable.GetLabel(-535385352), StringTable.GetLabel(-535385356), StringTable.GetLabel(-535385372),
			StringTable.GetLabel(-535810400), StringTable.GetLabel(-535606557), StringTable.GetLabel(-535385579), StringTable.GetLabel(-535385600), StringTable.GetLabel(-535385539), StringTable.GetLabel(-535385560), StringTable.GetLabel(-535385565), StringTable.GetLabel(-535385520), StringTable.GetLabel(-535385525), StringTable.GetLabel(-535385530),
			StringTable.GetLabel(-535385485), StringTable.GetLabel(-535385490), StringTable.GetLabel(-535384679), StringTable.GetLabel(-535384696), StringTable.GetLabel(-535384699), StringTable.GetLabel(-535777641), StringTable.GetLabel(-535599854), StringTable.GetLabel(-535599838), StringTable.GetLabel(-535606900), StringTable.GetLabel(-535599654),
			StringTable.GetLabel(-535599798), StringTable.GetLabel(-535599638), StringTable.GetLabel(-535794300), StringTable.GetLabel(-535794241), StringTable.GetLabel(-535384654), StringTable.GetLabel(-535384668), StringTable.GetLabel(-535384611), StringTable.GetLabel(-535384618), StringTable.GetLabel(-535384638), StringTable.GetLabel(-535606028),
			StringTable.GetLabel(-535599806)
		});
	}

	private static class ParserHolder
	{
		/// <summary>
		/// A static delegate slot shared by every user of this type.
		/// </summary>
		public static Func<XmlNodeCursor, ChartData> Parser;
	}

	private static readonly NameTable _nameTable = NameTable.Create(new IEnumerable<string>[1] { ElementNames.Names });

	/// <summary>
	/// Sections absent from the XML stay null (arrays) or default (bounds) in the result. If a
	/// section appears twice, the later one replaces the earlier.
	/// </summary>
	public static ChartData Parse(XmlNodeCursor node)
	{
		CacheKey2[] entries = null;
		CacheKey2[] extraEntries = null;
		PointItem[] points = null;
		ShapeItem[] shapes = null;
		PathItem[] paths = null;
		BoundsData bounds = default(BoundsData);
		using (NodeEnumerator2 children = node.CreateEnumerator())
		{
			while (children.MoveNext())
			{
				XmlNodeCursor item = children.Current;
				if (item.GetAttributes().GetTitle() == StringTable.GetLabel(-535385118))
				{
					string name = item.GetAttributes().GetSurname();
					if (name == StringTable.GetLabel(-535385251))
					{
						entries = ParseEntries(item);
					}
					else if (name == StringTable.GetLabel(-535385271))
					{
						extraEntries = ParseEntries(item);
					}
					else if (name == StringTable.GetLabel(-535385275))
					{
						points = ParsePoints(item);
					}
					else if (name == StringTable.GetLabel(-535385231))
					{
						shapes = ParseShapes(item);
					}
					else if (name == StringTable.GetLabel(-535385234))
					{
						bounds = ParseBounds(item);
					}
					else if (name == StringTable.GetLabel(-535385447))
					{
						paths = ParsePaths(item);
					}
				}
			}
		}
		return new ChartData(paths, entries, extraEntries, points, shapes, bounds);
	}

	/// <summary>
	/// Keeps only children whose name and title both match; the result is empty, not null, when
	/// none match.
	/// </summary>
	public static CacheKey2[] ParseEntries(XmlNodeCursor node)
	{
		List<CacheKey2> list = new List<CacheKey2>();
		using (NodeEnumerator2 children = node.CreateEnumerator())
		{
			while (children.MoveNext())
			{
				XmlNodeCursor item = children.Current;
				if (item.GetAttributes().GetSurname() == StringTable.GetLabel(-535812394) && item.GetAttributes().GetTitle() == StringTable.GetLabel(-535385118))
				{
					list.Add(ParseEntry(item));
				}
			}
		}
		return list.ToArray();
	}

	private static CacheKey2 ParseEntry(XmlNodeCursor node)
	{
		// The key text is used as is, while the value goes through NumberMath.Parse, so that
		// method's parsing rules apply.
		return new CacheKey2(node[StringTable.GetLabel(-535606557)], NumberMath.Parse(node[StringTable.GetLabel(-535385579)]));
	}

	/// <summary>
	/// Two child names are accepted, one read as an XY point and the other as a polar point, kept
	/// in document order; other names are ignored.
	/// </summary>
	private static PointItem[] ParsePoints(XmlNodeCursor node)
	{
		List<PointItem> list = new List<PointItem>();
		using (NodeEnumerator2 children = node.CreateEnumerator())
		{
			while (children.MoveNext())
			{
				XmlNodeCursor item = children.Current;
				if (item.GetAttributes().GetTitle() != StringTable.GetLabel(-535385118))
				{
					continue;
				}
				string name = item.GetAttributes().GetSurname();
				if (name == StringTable.GetLabel(-535385449))
				{
					list.Add(ParseCartesianPoint(item));
				}
				else if (name == StringTable.GetLabel(-535385470))
				{
					list.Add(ParsePolarPoint(item));
				}
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Each coordinate is built from three keyed values, two of them parsed by
	/// StringOrNumber.Parse. Only the first matching segment child is used, and without one the
	/// segment stays default.
	/// </summary>
	private static PointItem ParseCartesianPoint(XmlNodeCursor node)
	{
		PointCoordinate first = new PointCoordinate(node[StringTable.GetLabel(-535385600)], StringOrNumber.Parse(node[StringTable.GetLabel(-535385539)]), StringOrNumber.Parse(node[StringTable.GetLabel(-535385560)]));
		PointCoordinate second = new PointCoordinate(node[StringTable.GetLabel(-535385565)], StringOrNumber.Parse(node[StringTable.GetLabel(-535385520)]), StringOrNumber.Parse(node[StringTable.GetLabel(-535385525)]));
		Segment segment = default(Segment);
		using (NodeEnumerator2 children = node.CreateEnumerator())
		{
			while (children.MoveNext())
			{
				XmlNodeCursor item = children.Current;
				if (item.GetAttributes().GetSurname() == StringTable.GetLabel(-535385430) && item.GetAttributes().GetTitle() == StringTable.GetLabel(-535385118))
				{
					segment = ParseSegment(item);
					break;
				}
			}
		}
		return new PointItem(CoordinateSystem.XY, first, second, segment);
	}

	/// <summary>
	/// Same layout as ParseCartesianPoint but with a different set of keys, and tagged Polar.
	/// </summary>
	private static PointItem ParsePolarPoint(XmlNodeCursor node)
	{
		PointCoordinate first = new PointCoordinate(node[StringTable.GetLabel(-535385530)], StringOrNumber.Parse(node[StringTable.GetLabel(-535385485)]), StringOrNumber.Parse(node[StringTable.GetLabel(-535385490)]));
		PointCoordinate second = new PointCoordinate(node[StringTable.GetLabel(-535384679)], StringOrNumber.Parse(node[StringTable.GetLabel(-535384696)]), StringOrNumber.Parse(node[StringTable.GetLabel(-535384699)]));
		Segment segment = default(Segment);
		using (NodeEnumerator2 children = node.CreateEnumerator())
		{
			while (children.MoveNext())
			{
				XmlNodeCursor item = children.Current;
				if (item.GetAttributes().GetSurname() == StringTable.GetLabel(-535385430) && item.GetAttributes().GetTitle() == StringTable.GetLabel(-535385118))
				{
					segment = ParseSegment(item);
					break;
				}
			}
		}
		return new PointItem(CoordinateSystem.Polar, first, second, segment);
	}

	private static ShapeItem[] ParseShapes(XmlNodeCursor node)
	{
		List<ShapeItem> list = new List<ShapeItem>();
		using (NodeEnumerator2 children = node.CreateEnumerator())
		{
			while (children.MoveNext())
			{
				XmlNodeCursor item = children.Current;
				if (item.GetAttributes().GetSurname() == StringTable.GetLabel(-535385424) && item.GetAttributes().GetTitle() == StringTable.GetLabel(-535385118))
				{
					list.Add(ParseShape(item));
				}
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Reads one value plus the first matching segment child; the segment stays default when no
	/// such child exists.
	/// </summary>
	private static ShapeItem ParseShape(XmlNodeCursor node)
	{
		StringOrNumber value = StringOrNumber.Parse(node[StringTable.GetLabel(-535777641)]);
		Segment segment = default(Segment);
		using (NodeEnumerator2 children = node.CreateEnumerator())
		{
			while (children.MoveNext())
			{
				XmlNodeCursor item = children.Current;
				if (item.GetAttributes().GetSurname() == StringTable.GetLabel(-535385430) && item.GetAttributes().GetTitle() == StringTable.GetLabel(-535385118))
				{
					segment = ParseSegment(item);
					break;
				}
			}
		}
		return new ShapeItem(value, segment);
	}

	/// <summary>
	/// Reads four keyed values, each parsed by StringOrNumber.Parse, in the order the BoundsData
	/// constructor takes them.
	/// </summary>
	private static BoundsData ParseBounds(XmlNodeCursor node)
	{
		return new BoundsData(StringOrNumber.Parse(node[StringTable.GetLabel(-535599854)]), StringOrNumber.Parse(node[StringTable.GetLabel(-535599838)]), StringOrNumber.Parse(node[StringTable.GetLabel(-535606900)]), StringOrNumber.Parse(node[StringTable.GetLabel(-535599654)]));
	}

	/// <summary>
	/// Each matching child is handed to ParsePath, and the array keeps document order.
	/// </summary>
	private static PathItem[] ParsePaths(XmlNodeCursor node)
	{
		List<PathItem> list = new List<PathItem>();
		using (NodeEnumerator2 children = node.CreateEnumerator())
		{
			while (children.MoveNext())
			{
				XmlNodeCursor item = children.Current;
				if (item.GetAttributes().GetSurname() == StringTable.GetLabel(-535606908) && item.GetAttributes().GetTitle() == StringTable.GetLabel(-535385118))
				{
					list.Add(ParsePath(item));
				}
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Fills segments from index 0 in document order. The caller must size the array to at least
	/// the number of matching children, otherwise the write past its end throws
	/// IndexOutOfRangeException. Slots beyond the matches keep their previous contents.
	/// </summary>
	private static void ParseSegments(XmlNodeCursor node, Segment[] segments)
	{
		int index = 0;
		using (NodeEnumerator2 children = node.CreateEnumerator())
		{
			while (children.MoveNext())
			{
				XmlNodeCursor item = children.Current;
				if (item.GetAttributes().GetSurname() == StringTable.GetLabel(-535810400) && item.GetAttributes().GetTitle() == StringTable.GetLabel(-535385118))
				{
					segments[index++] = ParseSegment(item);
				}
			}
		}
	}

	/// <summary>
	/// A segment is two keyed values, each parsed by StringOrNumber.Parse.
	/// </summary>
	private static Segment ParseSegment(XmlNodeCursor node)
	{
		return new Segment(StringOrNumber.Parse(node[StringTable.GetLabel(-535606028)]), StringOrNumber.Parse(node[StringTable.GetLabel(-535599806)]));
	}
}
