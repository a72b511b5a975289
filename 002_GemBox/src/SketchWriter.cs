/// <summary>
/// Serializes a ResourceBundle as XML through XmlWriterHelper. WriteSketch emits a fixed sequence
/// of wrapper elements, all passing one shared second argument to WriteStartElement. Primary items
/// and sources always get a wrapper, while secondary items, brushes, fonts and quad options get one
/// only when they are non-empty or non-default. Each collection goes through a plural helper that
/// calls a per-item writer, and points are written as x and y attribute pairs, either through
/// WritePointAttributes or inline. Scopes are released in finally blocks or using statements, and
/// WritePath carries one flag across segments to place each figure's close marker.
/// </summary>
internal static class SketchWriter {
	public static void WriteSketch(XmlWriterHelper writer, ResourceBundle bundle) {
		// The first wrapper is emitted even when there are no primary items; only its contents
		// depend on the count.
		XmlWriterHelper.ElementScope scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898170988), ResourceStrings.ResolveString(1898170937));
		try {
			if (bundle.GetPrimaryItems().Length != 0)
				SketchWriter.WriteAnnotations(writer, bundle.GetPrimaryItems());
		} finally {
			// The scope is disposed in finally, so it is released even if WriteAnnotations throws
			// partway through the items.
			scope.Dispose();
		}
		// Unlike the first wrapper, the next four are written only when their collection is
		// non-empty, so an empty collection leaves no element at all.
		if (bundle.GetSecondaryItems().Length != 0) {
			scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898170976), ResourceStrings.ResolveString(1898170937));
			try {
				SketchWriter.WriteAnnotations(writer, bundle.GetSecondaryItems());
			} finally {
				scope.Dispose();
			}
		}
		if (bundle.GetBrushes().Length != 0) {
			scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171028), ResourceStrings.ResolveString(1898170937));
			try {
				SketchWriter.WriteBrushes(writer, bundle.GetBrushes());
			} finally {
				scope.Dispose();
			}
		}
		if (bundle.GetFonts().Length != 0) {
			scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171016), ResourceStrings.ResolveString(1898170937));
			try {
				SketchWriter.WriteElementDefinitions(writer, bundle.GetFonts());
			} finally {
				scope.Dispose();
			}
		}
		// Options are compared against the default ShapeQuad, and a default value produces no
		// element. WriteQuad adds only attributes, and they land on the wrapper opened here.
		if (bundle.GetOptions() != default(ShapeQuad)) {
			scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171069), ResourceStrings.ResolveString(1898170937));
			try {
				SketchWriter.WriteQuad(writer, bundle.GetOptions());
			} finally {
				scope.Dispose();
			}
		}
		// The sources wrapper is written unconditionally and comes last, after every optional
		// wrapper.
		scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171056), ResourceStrings.ResolveString(1898170937));
		try {
			SketchWriter.WritePaths(writer, bundle.GetSources());
		} finally {
			scope.Dispose();
		}
	}

	/// <summary>
	/// Writes one element per key, in enumeration order, into whatever element is currently open.
	/// An empty sequence writes nothing.
	/// </summary>
	public static void WriteAnnotations(XmlWriterHelper writer, global::System.Collections.Generic.IEnumerable<FontLookupKey> keys) {
		foreach (FontLookupKey key in keys)
			SketchWriter.WriteFontKey(writer, key);
	}

	private static void WriteFontKey(XmlWriterHelper writer, FontLookupKey key) {
		using (XmlWriterHelper.ElementScope scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898313778), ResourceStrings.ResolveString(1898170937))) {
			writer.WriteAttribute<string>(ResourceStrings.ResolveString(1898439842), key.GetFontName());
			// The style goes through ToXmlValue and is then written as a string attribute.
			writer.WriteAttribute<string>(ResourceStrings.ResolveString(1898171172), key.GetStyle().ToXmlValue());
		}
	}

	private static void WriteBrushes(XmlWriterHelper writer, global::System.Collections.Generic.IEnumerable<FourPartValue> brushes) {
		// Brushes are dispatched on their coordinate mode. Any kind other than XY or Polar falls
		// to the default case and writes nothing.
		foreach (FourPartValue brush in brushes)
			switch (brush.GetKind()) {
				case CoordinateMode.XY:
					SketchWriter.WriteCartesianBrush(writer, brush);
					break;
				case CoordinateMode.Polar:
					SketchWriter.WritePolarBrush(writer, brush);
					break;
				default:
					break;
			}
	}

	/// <summary>
	/// The first two coordinates become name, x and y attributes, and the third becomes a nested
	/// point element. The attributes come first because XML attributes must be written before any
	/// child content.
	/// </summary>
	private static void WriteCartesianBrush(XmlWriterHelper writer, FourPartValue brush) {
		using (XmlWriterHelper.ElementScope scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171046), ResourceStrings.ResolveString(1898170937))) {
			Coordinate first = brush.GetFirst();
			Coordinate second = brush.GetSecond();
			writer.WriteAttribute<string>(ResourceStrings.ResolveString(1898171231), first.GetName());
			writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898171212), first.GetX().GetValue());
			writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898171207), first.GetY().GetValue());
			writer.WriteAttribute<string>(ResourceStrings.ResolveString(1898171258), second.GetName());
			writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898171247), second.GetX().GetValue());
			writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898171234), second.GetY().GetValue());
			SketchWriter.WritePoint(writer, brush.GetThird());
		}
	}

	/// <summary>
	/// This has the same layout as WriteCartesianBrush but uses a different element name and
	/// different attribute names.
	/// </summary>
	private static void WritePolarBrush(XmlWriterHelper writer, FourPartValue brush) {
		using (XmlWriterHelper.ElementScope scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171097), ResourceStrings.ResolveString(1898170937))) {
			Coordinate first = brush.GetFirst();
			Coordinate second = brush.GetSecond();
			writer.WriteAttribute<string>(ResourceStrings.ResolveString(1898171285), first.GetName());
			writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898171274), first.GetX().GetValue());
			writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898171325), first.GetY().GetValue());
			writer.WriteAttribute<string>(ResourceStrings.ResolveString(1898171312), second.GetName());
			writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898171303), second.GetX().GetValue());
			writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898171348), second.GetY().GetValue());
			SketchWriter.WritePoint(writer, brush.GetThird());
		}
	}

	private static void WriteElementDefinitions(XmlWriterHelper writer, global::System.Collections.Generic.IEnumerable<ElementDefinition> definitions) {
		foreach (ElementDefinition definition in definitions)
			SketchWriter.WriteElementDefinition(writer, definition);
	}

	private static void WriteElementDefinition(XmlWriterHelper writer, ElementDefinition definition) {
		using (XmlWriterHelper.ElementScope scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171087), ResourceStrings.ResolveString(1898170937))) {
			// The index is an attribute of the definition element, while its location becomes a
			// child element that carries only x and y attributes.
			writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898307410), definition.GetIndex().GetValue());
			using (XmlWriterHelper.ElementScope locationScope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171073), ResourceStrings.ResolveString(1898170937)))
				SketchWriter.WritePointAttributes(writer, definition.GetLocation());
		}
	}

	/// <summary>
	/// This writes only attributes, so it must run while the caller's wrapper is open and before
	/// any child content is written.
	/// </summary>
	private static void WriteQuad(XmlWriterHelper writer, ShapeQuad quad) {
		writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898417529), quad.GetFirstCorner().GetValue());
		writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898417545), quad.GetSecondCorner().GetValue());
		writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898438987), quad.GetThirdCorner().GetValue());
		writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898417409), quad.GetFourthCorner().GetValue());
	}

	private static void WritePaths(XmlWriterHelper writer, global::System.Collections.Generic.IEnumerable<PathGeometry3> paths) {
		foreach (PathGeometry3 path in paths)
			SketchWriter.WritePath(writer, path);
	}

	private static void WritePath(XmlWriterHelper writer, PathGeometry3 path) {
		using (XmlWriterHelper.ElementScope scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898438979), ResourceStrings.ResolveString(1898170937))) {
			// The scale, smoothing, closed and filled values are attributes of the path element,
			// so they are written before any segment child.
			writer.WriteAttribute<long>(ResourceStrings.ResolveString(1898417585), path.GetScaleX());
			writer.WriteAttribute<long>(ResourceStrings.ResolveString(1898417489), path.GetScaleY());
			writer.WriteAttribute<BlendModeXml>(ResourceStrings.ResolveString(1898321982), path.GetSmoothing());
			writer.WriteAttribute<bool>(ResourceStrings.ResolveString(1898321969), path.GetIsClosed());
			writer.WriteAttribute<bool>(ResourceStrings.ResolveString(1898171337), path.GetIsFilled());
			// pendingClose holds back a figure's close marker until the next figure starts or the
			// path ends, so the marker follows that figure's segments instead of its start point.
			bool pendingClose = false;
			using (PathGeometry3.SegmentEnumerator segments = path.GetSegmentEnumerator())
				while (segments.MoveNext()) {
					PathGeometry3.PathSegment segment = segments.Current;
					// Segment kinds without a case here are skipped and write nothing.
					switch (segment.GetKind()) {
						case PathGeometry3.SegmentKind.Figure:
							// A previous figure that was flagged for closing gets its empty close
							// element here, before the new figure opens.
							if (pendingClose) {
								pendingClose = false;
								writer.WriteEmptyElement(ResourceStrings.ResolveString(1898171131), ResourceStrings.ResolveString(1898170937));
							}
							using (XmlWriterHelper.ElementScope figureScope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171119), ResourceStrings.ResolveString(1898170937)))
								SketchWriter.WritePoints(writer, new Point2[] {segment.GetPoint(0)});
							// For example, segments Figure(closed), Line, Line, Figure produce
							// figure, line, line, close, figure; the flag takes effect only at the
							// following figure or after the loop.
							if (segment.HasCloseFlag())
								pendingClose = true;
							break;
						case PathGeometry3.SegmentKind.Line:
							using (XmlWriterHelper.ElementScope lineScope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171164), ResourceStrings.ResolveString(1898170937)))
								SketchWriter.WritePoints(writer, new Point2[] {segment.GetPoint(0)});
							break;
						// The point count follows the segment kind: one for a figure start or a
						// line, two for a quadratic, and three for a cubic Bezier.
						case PathGeometry3.SegmentKind.QuadraticBezier:
							using (XmlWriterHelper.ElementScope quadraticScope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171147), ResourceStrings.ResolveString(1898170937)))
								SketchWriter.WritePoints(writer, new Point2[] {segment.GetPoint(0), segment.GetPoint(1)});
							break;
						case PathGeometry3.SegmentKind.Bezier:
							using (XmlWriterHelper.ElementScope bezierScope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171195), ResourceStrings.ResolveString(1898170937)))
								SketchWriter.WritePoints(writer, new Point2[] {segment.GetPoint(0), segment.GetPoint(1), segment.GetPoint(2)});
							break;
						// Arc endpoints are written as four attributes on the arc element rather
						// than as nested point elements.
						case PathGeometry3.SegmentKind.Arc:
							using (XmlWriterHelper.ElementScope arcScope = writer.WriteStartElement(ResourceStrings.ResolveString(1898171159), ResourceStrings.ResolveString(1898170937))) {
								Point2 start = segment.GetPoint(0);
								Point2 end = segment.GetPoint(1);
								writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898171387), start.GetX().GetValue());
								writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898171372), start.GetY().GetValue());
								writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898171365), end.GetX().GetValue());
								writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898170393), end.GetY().GetValue());
							}
							break;
					}
				}
			// This writes the close marker for the last figure, since no later figure start will
			// emit it.
			if (pendingClose)
				writer.WriteEmptyElement(ResourceStrings.ResolveString(1898171131), ResourceStrings.ResolveString(1898170937));
		}
	}

	/// <summary>
	/// Each point becomes its own point element, in array order.
	/// </summary>
	private static void WritePoints(XmlWriterHelper writer, Point2[] points) {
		foreach (Point2 point in points)
			SketchWriter.WritePoint(writer, point);
	}

	private static void WritePoint(XmlWriterHelper writer, Point2 point) {
		using (XmlWriterHelper.ElementScope scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898346050), ResourceStrings.ResolveString(1898170937)))
			SketchWriter.WritePointAttributes(writer, point);
	}

	/// <summary>
	/// Writes only the x and y attributes, so the element they belong to must be the one most
	/// recently opened.
	/// </summary>
	private static void WritePointAttributes(XmlWriterHelper writer, Point2 point) {
		writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898420862), point.GetX().GetValue());
		writer.WriteAttribute<object>(ResourceStrings.ResolveString(1898417577), point.GetY().GetValue());
	}
}
