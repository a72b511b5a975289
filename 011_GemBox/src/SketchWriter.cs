/// <summary>
/// Writes a drawing as nested XML elements. The sections always come in the same fixed order, and a
/// reader that expects that order depends on it staying this way.
/// </summary>
internal static class SketchWriter {
	public static void WriteDocument (XmlWriter2 writer, FontProgram source)
	{
		XmlWriter2.WriteScope scope;
		// This first section is written even when the list is empty, so its wrapper element is
		// always present. The later optional sections are skipped entirely when they have nothing
		// in them.
		scope = writer.rkg (StringTable.bvwc (-1060869303), StringTable.bvwc (-1060680867));
		try {
			if (source.bqns ().Length != 0) {
				WriteTagList (writer, source.bqns ());
			}
		} finally {
			scope.Dispose ();
		}
		if (source.bqnu ().Length != 0) {
			scope = writer.rkg (StringTable.bvwc (-1060897651), StringTable.bvwc (-1060680867));
			try {
				WriteTagList (writer, source.bqnu ());
			} finally {
				scope.Dispose ();
			}
		}
		if (source.bqnw ().Length != 0) {
			scope = writer.rkg (StringTable.bvwc (-1060897663), StringTable.bvwc (-1060680867));
			try {
				WriteDimensions (writer, source.bqnw ());
			} finally {
				scope.Dispose ();
			}
		}
		if (source.bqny ().Length != 0) {
			scope = writer.rkg (StringTable.bvwc (-1060868262), StringTable.bvwc (-1060680867));
			try {
				WriteAnnotations (writer, source.bqny ());
			} finally {
				scope.Dispose ();
			}
		}
		// Margins equal to the default value produce no element at all. A drawing whose margins
		// are all zero therefore cannot be told apart from one that has no margins.
		if (source.bqoa () != default (Margins)) {
			scope = writer.rkg (StringTable.bvwc (-1060838211), StringTable.bvwc (-1060680867));
			try {
				WriteMargins (writer, source.bqoa ());
			} finally {
				scope.Dispose ();
			}
		}
		// The paths section is written unconditionally. An empty path list still yields its
		// wrapper element.
		scope = writer.rkg (StringTable.bvwc (-1060872031), StringTable.bvwc (-1060680867));
		try {
			WritePaths (writer, source.bqoc ());
		} finally {
			scope.Dispose ();
		}
	}
	public static void WriteTagList (XmlWriter2 writer, System.Collections.Generic.IEnumerable<Tag> tags)
	{
		foreach (Tag element in tags) {
			WriteTag (writer, element);
		}
	}
	private static void WriteTag (XmlWriter2 writer, Tag tag)
	{
		using (writer.rkg (StringTable.bvwc (-1060868883), StringTable.bvwc (-1060680867))) {
			writer.rkj<string> (StringTable.bvwc (-1060723753), tag.cajc ());
			writer.rkj<string> (StringTable.bvwc (-1060868872), tag.cajd ().vqv ());
		}
	}
	/// <summary>
	/// Dimensions of any other kind are skipped without writing anything. A dimension list that
	/// holds only such kinds still produces an empty wrapper element.
	/// </summary>
	private static void WriteDimensions (XmlWriter2 writer, System.Collections.Generic.IEnumerable<Dimension> dimensions)
	{
		foreach (Dimension element in dimensions) {
			switch (element.ajnr ()) {
				case DimensionKind.XY:
					WriteXYDimension (writer, element);
					break;

				case DimensionKind.Polar:
					WritePolarDimension (writer, element);
					break;
			}
		}
	}
	/// <summary>
	/// Writes the dimension's two endpoints as attributes. The start endpoint comes first, then the
	/// end, and each gives its string value followed by its two numeric values. The dimension's
	/// point is written last, as a child element, because attributes have to come before any child
	/// content.
	/// </summary>
	private static void WriteXYDimension (XmlWriter2 writer, Dimension dimension)
	{
		using (writer.rkg (StringTable.bvwc (-1060897643), StringTable.bvwc (-1060680867))) {
			Endpoint start = dimension.ajns ();
			Endpoint end = dimension.ajnt ();
			writer.rkj<string> (StringTable.bvwc (-1060897598), start.biuu ());
			writer.rkj<object> (StringTable.bvwc (-1060897577), start.bius ().bozq ());
			writer.rkj<object> (StringTable.bvwc (-1060897750), start.biut ().bozq ());
			writer.rkj<string> (StringTable.bvwc (-1060897731), end.biuu ());
			writer.rkj<object> (StringTable.bvwc (-1060897742), end.bius ().bozq ());
			writer.rkj<object> (StringTable.bvwc (-1060897787), end.biut ().bozq ());
			WritePointElement (writer, dimension.ajnu ());
		}
	}
	/// <summary>
	/// Has the same layout as the XY form but uses its own element and attribute names. A change to
	/// one writer must be matched in the other, or the two layouts drift apart.
	/// </summary>
	private static void WritePolarDimension (XmlWriter2 writer, Dimension dimension)
	{
		using (writer.rkg (StringTable.bvwc (-1060897560), StringTable.bvwc (-1060680867))) {
			Endpoint start = dimension.ajns ();
			Endpoint end = dimension.ajnt ();
			writer.rkj<string> (StringTable.bvwc (-1060897768), start.biuu ());
			writer.rkj<object> (StringTable.bvwc (-1060897683), start.bius ().bozq ());
			writer.rkj<object> (StringTable.bvwc (-1060897696), start.biut ().bozq ());
			writer.rkj<string> (StringTable.bvwc (-1060897669), end.biuu ());
			writer.rkj<object> (StringTable.bvwc (-1060897718), end.bius ().bozq ());
			writer.rkj<object> (StringTable.bvwc (-1060897697), end.biut ().bozq ());
			WritePointElement (writer, dimension.ajnu ());
		}
	}
	private static void WriteAnnotations (XmlWriter2 writer, System.Collections.Generic.IEnumerable<Annotation3> annotations)
	{
		foreach (Annotation3 element in annotations) {
			WriteAnnotation (writer, element);
		}
	}
	private static void WriteAnnotation (XmlWriter2 writer, Annotation3 annotation)
	{
		// The annotation's own value is written as an attribute before the nested point element is
		// opened. Writing it afterwards would attach it to the wrong element.
		using (writer.rkg (StringTable.bvwc (-1060872017), StringTable.bvwc (-1060680867))) {
			writer.rkj<object> (StringTable.bvwc (-1060859374), annotation.blom ().bozq ());
			using (writer.rkg (StringTable.bvwc (-1060859747), StringTable.bvwc (-1060680867))) {
				WritePointAttributes (writer, annotation.blon ());
			}
		}
	}
	/// <summary>
	/// Writes only attributes, so it has to be called right after its enclosing element is opened
	/// and before any child element is written.
	/// </summary>
	private static void WriteMargins (XmlWriter2 writer, Margins margins)
	{
		writer.rkj<object> (StringTable.bvwc (-1060729714), margins.wzo ().bozq ());
		writer.rkj<object> (StringTable.bvwc (-1060729602), margins.wzp ().bozq ());
		writer.rkj<object> (StringTable.bvwc (-1060724552), margins.wzq ().bozq ());
		writer.rkj<object> (StringTable.bvwc (-1060729994), margins.wzr ().bozq ());
	}
	private static void WritePaths (XmlWriter2 writer, System.Collections.Generic.IEnumerable<Path2> paths)
	{
		foreach (Path2 element in paths) {
			WritePath (writer, element);
		}
	}
	private static void WritePath (XmlWriter2 writer, Path2 path)
	{
		using (writer.rkg (StringTable.bvwc (-1060724560), StringTable.bvwc (-1060680867))) {
			// All attributes of the path come before the segment loop, since segments are written
			// as child elements.
			writer.rkj<long> (StringTable.bvwc (-1060729658), path.tsx ());
			writer.rkj<long> (StringTable.bvwc (-1060729690), path.tsz ());
			writer.rkj<BlendMode2> (StringTable.bvwc (-1060862547), path.ttb ());
			writer.rkj<bool> (StringTable.bvwc (-1060866519), path.ttd ());
			writer.rkj<bool> (StringTable.bvwc (-1060897364), path.ttf ());
			// A figure whose flag was set gets its closing element only once the figure has ended.
			// The next figure starts with that element, or the end of the path emits it. The
			// element therefore always falls after every segment of that figure and before the
			// next figure's start point.
			bool needMoveTo = false;
			using (Path2.SegmentEnumerator textSegmentEnumerator = path.ttj ()) {
				while (textSegmentEnumerator.MoveNext ()) {
					Path2.Segment textSegment = textSegmentEnumerator.Current;
					Path2.SegmentKind type = textSegment.ttr ();
					switch (type) {
						case Path2.SegmentKind.Figure: {
							// This closes the previous figure, and it must run before the new
							// figure's start point is written. If it ran after the point instead,
							// the point would land inside the figure that is being closed.
							if (needMoveTo) {
								needMoveTo = false;
								writer.rki (StringTable.bvwc (-1060871967), StringTable.bvwc (-1060680867));
							}
							using (writer.rkg (StringTable.bvwc (-1060872009), StringTable.bvwc (-1060680867))) {
								WritePoints (writer, new Point2 [] {
	textSegment.ttt (0),
});
							}
							// The flag is read after the start point has been written. It decides
							// whether this figure needs a closing element later, once its last
							// segment is done.
							needMoveTo = textSegment.tts ();
							break;
						}
						case Path2.SegmentKind.Line: {
							using (writer.rkg (StringTable.bvwc (-1060872035), StringTable.bvwc (-1060680867))) {
								// A line carries only its end point. The start point is wherever
								// the previous segment stopped.
								WritePoints (writer, new Point2 [] {
	textSegment.ttt (0),
});
							}
							break;
						}
						case Path2.SegmentKind.QuadraticBezier: {
							using (writer.rkg (StringTable.bvwc (-1060897550), StringTable.bvwc (-1060680867))) {
								// A quadratic segment writes two points, a control point and then
								// its end point, in the order they come from the segment. A cubic
								// segment writes three.
								WritePoints (writer, new Point2 [] {
	textSegment.ttt (0),
	textSegment.ttt (1),
});
							}
							break;
						}
						case Path2.SegmentKind.Bezier: {
							using (writer.rkg (StringTable.bvwc (-1060872048), StringTable.bvwc (-1060680867))) {
								WritePoints (writer, new Point2 [] {
	textSegment.ttt (0),
	textSegment.ttt (1),
	textSegment.ttt (2),
});
							}
							break;
						}
						// An arc is written as four plain attributes, not as point child elements.
						// Its two points are flattened into separate coordinates.
						case Path2.SegmentKind.Arc: {
							using (writer.rkg (StringTable.bvwc (-1060897538), StringTable.bvwc (-1060680867))) {
								Point2 start = textSegment.ttt (0);
								Point2 end = textSegment.ttt (1);
								writer.rkj<object> (StringTable.bvwc (-1060897346), start.aajn ().bozq ());
								writer.rkj<object> (StringTable.bvwc (-1060897353), start.aajo ().bozq ());
								writer.rkj<object> (StringTable.bvwc (-1060897400), end.aajn ().bozq ());
								writer.rkj<object> (StringTable.bvwc (-1060897380), end.aajo ().bozq ());
							}
							break;
						}
					}
				}
			}
			// This handles a figure that was the last in the path and was flagged. No later figure
			// will emit its closing element, so it is written here. That keeps each flagged figure
			// closed exactly once.
			if (needMoveTo) {
				writer.rki (StringTable.bvwc (-1060871967), StringTable.bvwc (-1060680867));
			}
		}
	}
	/// <summary>
	/// Each point becomes its own child element, and the order of the array is kept. Segment
	/// readers rely on that order to tell control points from end points.
	/// </summary>
	private static void WritePoints (XmlWriter2 writer, Point2 [] points)
	{
		foreach (Point2 element in points) {
			WritePointElement (writer, element);
		}
	}
	/// <summary>
	/// Wraps the coordinate attributes in a child element of their own. Annotations instead call
	/// the attribute writer inside an element that they supply themselves.
	/// </summary>
	private static void WritePointElement (XmlWriter2 writer, Point2 point)
	{
		using (writer.rkg (StringTable.bvwc (-1060872060), StringTable.bvwc (-1060680867))) {
			WritePointAttributes (writer, point);
		}
	}
	private static void WritePointAttributes (XmlWriter2 writer, Point2 point)
	{
		writer.rkj<object> (StringTable.bvwc (-1060723277), point.aajn ().bozq ());
		writer.rkj<object> (StringTable.bvwc (-1060729634), point.aajo ().bozq ());
	}
}
