/// <summary>
/// Holds a metafile as an ordered list of serializable records and elements, which is both what
/// gets loaded and what gets written back. The constructor seeds a header, an info block and three
/// setup records. LoadFromStream replaces the list with records pulled one by one from
/// ElementReader until an end record. SaveToStream stamps the header checksum, keeps a single end
/// record last and writes every element through HeaderWriter. The Add methods append drawing
/// records in call order, so the order of calls is the order of the output, and only AddMoveTo
/// updates the tracked current position.
/// </summary>
internal sealed class ElementDocument
{
    private global::System.Collections.Generic.List<global::IBinarySerializable> elements;
    public ElementDocument()
    {
        SetElements(new global::System.Collections.Generic.List<global::IBinarySerializable>());
        GetElements().Add(new global::RegionHeader());
        GetElements().Add(new global::InfoElement());
        GetElements().Add(new global::SetMapModeRecord());
        GetElements().Add(new global::WmfSetWindowOrgRecord());
        GetElements().Add(new global::SetWindowExtRecord());
    }

    /// <summary>
    /// Last point passed to AddMoveTo; AddLine and the shape methods leave it unchanged.
    /// </summary>
    private global::System.Numerics.Vector2 currentPosition;
    public global::System.Numerics.Vector2 GetCurrentPosition() => currentPosition;

    private void SetCurrentPosition(global::System.Numerics.Vector2 position) => currentPosition = position;

    public global::System.Collections.Generic.List<global::IBinarySerializable> GetElements() => elements;

    public void SetElements(global::System.Collections.Generic.List<global::IBinarySerializable> value) => elements = value;

    /// <summary>
    /// Returns the first RegionHeader in the list, or null if there is none; the size accessors,
    /// the load and the save dereference it without a check, so the list must keep a header.
    /// </summary>
    public global::RegionHeader GetHeaderElement() => global::System.Linq.Enumerable.FirstOrDefault(global::System.Linq.Enumerable.OfType<global::RegionHeader>(GetElements()));

    public global::InfoElement GetInfoElement() => global::System.Linq.Enumerable.FirstOrDefault(global::System.Linq.Enumerable.OfType<global::InfoElement>(GetElements()));

    public int GetWidth() => GetHeaderElement().GetWidth();

    public void SetWidth(int width)
    {
        GetHeaderElement().SetWidth(width);
        // The width goes to the window extent's Y component, the same pairing LoadFromStream uses
        // when it copies GetWindowExtY into Right; with no extent record only the header changes,
        // and in an unchecked context the cast to short keeps the low 16 bits, so 40000 becomes
        // -25536.
        global::System.Linq.Enumerable.FirstOrDefault(global::System.Linq.Enumerable.OfType<global::SetWindowExtRecord>(GetElements()))?.SetWindowExtY((short)width);
    }

    public int GetHeight() => GetHeaderElement().GetHeight();

    public void SetHeight(int height)
    {
        GetHeaderElement().SetHeight(height);
        // Height pairs with the X component, matching the Bottom assignment in LoadFromStream.
        global::System.Linq.Enumerable.FirstOrDefault(global::System.Linq.Enumerable.OfType<global::SetWindowExtRecord>(GetElements()))?.SetWindowExtX((short)height);
    }

    public static bool TryReadHeader(global::System.IO.Stream stream, out global::SizeD size) =>
        TryReadHeader(stream, out size, out var dpi);

    public static bool TryReadHeader(global::System.IO.Stream stream, out global::SizeD size, out double dpi)
    {
        try
        {
            // A seekable stream is rewound so the signature is read from its first byte; a
            // non-seekable one is read from where it stands.
            if (stream.CanSeek && stream.Position != 0)
                stream.Position = 0;

            // ElementReader builds its BinaryReader with leaveOpen set, so the caller still owns
            // the stream after this block.
            using (var reader = new global::ElementReader(stream))
            {
                var header = reader.ReadFileHeader();
                size = header.ToPointSize();
                dpi = header.GetDpi();
                return true;
            }
        }
        catch (global::System.Exception)
        {
            // Any failure, including an unrecognised signature, yields false with an empty size
            // and a NaN resolution instead of throwing.
            size = default;
            dpi = double.NaN;
            return false;
        }
    }

    public void LoadFromFile(string path)
    {
        // The file is opened for reading only and closed once loading finishes or throws.
        using (var stream = global::System.IO.File.OpenRead(path))
            LoadFromStream(stream);
    }

    /// <exception cref="global::System.IO.IOException"></exception>
    public void LoadFromStream(global::System.IO.Stream stream)
    {
        // The old list is dropped first, so the default records from the constructor never mix
        // with loaded ones.
        SetElements(new global::System.Collections.Generic.List<global::IBinarySerializable>());

        // A stream that ends without an end record is accepted as long as a header was already
        // read; an early end before any header, or any other exception, propagates to the caller.
        var endReached = false;
        try
        {
            using (var reader = new global::ElementReader(stream))
                while (!endReached)
                {
                    // The reader returns the file header first, then the info block, then one
                    // record per call; the end record is kept in the list, so a later save reuses
                    // it.
                    if (reader.ReadNext() is global::IBinarySerializable record)
                    {
                        if (record is global::EndOfFileRecord)
                            endReached = true;

                        GetElements().Add(record);
                    }
                }
        }
        catch (global::System.IO.EndOfStreamException) when (GetHeaderElement() is not null) { }

        var header = GetHeaderElement();
        // When the header's reserved field is zero, its bounds are filled from the last
        // window-extent record read, Y extent to Right and X extent to Bottom, provided the field
        // still reads zero after ComputeChecksum and such a record exists.
        if (header.GetReserved() == 0)
        {
            var windowExtent = global::System.Linq.Enumerable.LastOrDefault(global::System.Linq.Enumerable.OfType<global::SetWindowExtRecord>(GetElements()));
            header.ComputeChecksum();
            if (header.GetReserved() == 0 && windowExtent is not null)
            {
                header.SetRight(windowExtent.GetWindowExtY());
                header.SetBottom(windowExtent.GetWindowExtX());
            }
        }
    }

    /// <exception cref="global::System.IO.IOException"></exception>
    public void SaveToFile(string path)
    {
        // FileMode.Create overwrites an existing file, so the result holds only the new content.
        using (var stream = new global::System.IO.FileStream(path, global::System.IO.FileMode.Create, global::System.IO.FileAccess.ReadWrite))
            SaveToStream(stream);
    }

    /// <exception cref="global::System.IO.IOException"></exception>
    public void SaveToStream(global::System.IO.Stream stream)
    {
        var header = GetHeaderElement();
        // The checksum is stored before any bytes are written, so the header goes out with its
        // final value.
        header.SetReserved(header.ComputeChecksum());

        // Any existing end record is moved to the end of the list, and one is appended only when
        // none exists, so saving twice does not add a second one.
        var endRecord = global::System.Linq.Enumerable.FirstOrDefault(global::System.Linq.Enumerable.OfType<global::EndOfFileRecord>(GetElements())) ?? new global::EndOfFileRecord();
        GetElements().RemoveAll(e => e is global::EndOfFileRecord);
        GetElements().Add(endRecord);

        using (var writer = new global::HeaderWriter(stream))
        {
            foreach (var element in GetElements())
                writer.WriteHeader(element);

            // Both finishing calls run once, after the last element is written and before the
            // writer is disposed.
            writer.UpdateHeader();
            writer.PadToEven();
        }
    }

    public string ToText()
    {
        var builder = new global::System.Text.StringBuilder();
        // Each element contributes its label line and then a blank line, so two elements give four
        // lines.
        foreach (var element in GetElements())
        {
            builder.AppendLine(element.GetLabel());
            builder.AppendLine();
        }

        return builder.ToString();
    }

    public void AddMoveTo(global::System.Numerics.Vector2 point)
    {
        var moveTo = new global::WmfMoveTo();
        moveTo.SetPoint(point);

        GetElements().Add(moveTo);
        // Only this method moves the tracked position, which AddLineSegment relies on to restore
        // it.
        SetCurrentPosition(point);
    }


    public void AddBlendMode(int index)
    {
        var list = GetElements();
        var element = new global::BlendModeElement();
        // The index is narrowed to ushort, so negative values or values above 65535 wrap in an
        // unchecked context; AddClipMode narrows its mode the same way.
        element.SetObjectIndex((ushort)index);

        list.Add(element);
    }

    public void AddClipMode(int mode)
    {
        var list = GetElements();
        var element = new global::ClipModeElement();
        element.SetMode((ushort)mode);

        list.Add(element);
    }

    public void AddLineSegment(global::System.Numerics.Vector2 start, global::System.Numerics.Vector2 end)
    {
        // The segment is drawn as move, line, move back, so later calls see the same position;
        // from (0,0), a segment (1,1) to (5,5) appends MoveTo(1,1), Line(5,5), MoveTo(0,0).
        var previousPosition = GetCurrentPosition();

        AddMoveTo(start);
        AddLine(end.X, end.Y);
        AddMoveTo(previousPosition);
    }

    internal global::LineElement AddLine(float x, float y)
    {
        var line = new global::LineElement();
        line.SetPoint(new global::System.Numerics.Vector2(x, y));

        GetElements().Add(line);
        return line;
    }

    internal global::PolylineRecord AddPolygon(global::System.Collections.Generic.IEnumerable<global::System.Numerics.Vector2> points)
    {
        // Materialising the points once keeps the stored count equal to the stored points and
        // reads the source a single time; the count is narrowed to short.
        var items = global::System.Linq.Enumerable.ToList(points);

        var record = new global::PolylineRecord();
        record.SetPointCount((short)items.Count);
        record.SetPoints(items);

        GetElements().Add(record);
        return record;
    }

    internal global::PolylineElement AddPolyline(global::System.Collections.Generic.IEnumerable<global::System.Numerics.Vector2> points)
    {
        var items = global::System.Linq.Enumerable.ToList(points);

        var element = new global::PolylineElement();
        element.SetPointCount((short)items.Count);
        element.SetPoints(items);

        GetElements().Add(element);
        return element;
    }

    internal global::CompoundPathElement AddCompoundPath(global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.IEnumerable<global::System.Numerics.Vector2>> paths)
    {
        // Each inner sequence adds one entry to the point counts and its points to one flat list
        // in order; polygons of 3 and 4 points give a polygon count of 2, counts [3, 4] and 7
        // points.
        var polygons = global::System.Linq.Enumerable.ToList(paths);

        var path = new global::CompoundPathElement();
        path.SetPolygonCount((short)polygons.Count);
        path.SetPointCounts(new global::System.Collections.Generic.List<int>());
        path.SetPoints(new global::System.Collections.Generic.List<global::System.Numerics.Vector2>());

        foreach (var polygon in polygons)
        {
            var points = global::System.Linq.Enumerable.ToList(polygon);
            path.GetPointCounts().Add(points.Count);

            foreach (var point in polygon)
                path.GetPoints().Add(point);
        }

        GetElements().Add(path);
        return path;
    }

    internal global::IBinarySerializable AddShapeRect(int left, int top, int right, int bottom, int radius) =>
        AddShapeRect(new global::Bounds(left, top, right, bottom), radius);

    /// <summary>
    /// Right and bottom are the location plus the size, so location (10, 20) with size 30 by 40
    /// gives bounds (10, 20, 40, 60).
    /// </summary>
    internal global::IBinarySerializable AddShapeRect(global::System.Numerics.Vector2 location, global::SizeD size, int radius) =>
        AddShapeRect(new global::Bounds(location.X, location.Y, location.X + size.GetWidth(), location.Y + size.GetHeight()), radius);

    internal global::IBinarySerializable AddShapeRect(global::Bounds bounds, int radius)
    {
        // A positive radius yields a RectangleElement carrying the radius; zero or a negative
        // radius falls back to a RectFillElement with no radius.
        if (radius > 0)
        {
            var rectangle = new global::RectangleElement();
            rectangle.SetBounds(bounds, radius);

            GetElements().Add(rectangle);
            return rectangle;
        }
        else
        {
            var rectFill = new global::RectFillElement();
            rectFill.SetBounds(bounds);

            GetElements().Add(rectFill);
            return rectFill;
        }
    }

    /// <summary>
    /// Both AddRectFill overloads append an EllipseElement: this one fits it to the given bounds,
    /// the other places it by center and per-axis radius.
    /// </summary>
    internal global::EllipseElement AddRectFill(int left, int top, int right, int bottom)
    {
        var ellipse = new global::EllipseElement();
        ellipse.SetBounds(new global::Bounds(left, top, right, bottom));

        GetElements().Add(ellipse);
        return ellipse;
    }

    internal global::EllipseElement AddRectFill(global::System.Numerics.Vector2 center, global::System.Numerics.Vector2 radius)
    {
        var ellipse = new global::EllipseElement();
        ellipse.SetCenterAndRadius(center, radius);

        GetElements().Add(ellipse);
        return ellipse;
    }

    /// <summary>
    /// The same radius is used on both axes, so AddSquare(5, 5, 3) gives an ellipse centred at (5,
    /// 5) with radius (3, 3).
    /// </summary>
    internal global::EllipseElement AddSquare(int x, int y, int radius) =>
        AddRectFill(new global::System.Numerics.Vector2(x, y), new global::System.Numerics.Vector2(radius, radius));

    internal global::EllipseElement AddSquare(global::System.Numerics.Vector2 center, int radius) =>
        AddRectFill(center, new global::System.Numerics.Vector2(radius, radius));

    internal global::ArcRecord AddTransform(global::Bounds bounds, global::System.Numerics.Vector2 start, global::System.Numerics.Vector2 end)
    {
        var arc = new global::ArcRecord();
        arc.SetCoordinates(bounds, start, end);

        GetElements().Add(arc);
        return arc;
    }

    internal global::ImageElement AddImage(global::ImageSource source)
    {
        var image = new global::ImageElement();
        image.SetImage(source);

        GetElements().Add(image);
        return image;
    }

    internal global::BrushRecord AddTextRun(global::ColorValue2 color, global::BrushStyle style, global::HatchStyle hatch)
    {
        var brush = new global::BrushRecord();
        brush.SetColor(color);
        brush.SetBrushStyle(style);
        brush.SetHatchStyle(hatch);

        GetElements().Add(brush);
        return brush;
    }

    internal global::TextFrameElement AddTextFrame(global::ColorValue2 color, global::RecordType style, int width)
    {
        var frame = new global::TextFrameElement();
        frame.SetColor(color);
        frame.SetStyle(style);
        // The single width fills both components of the size.
        frame.SetSize(new global::System.Numerics.Vector2(width, width));

        GetElements().Add(frame);
        return frame;
    }

    internal global::FontRecordElement AddFontRecord(string faceName, int height, int weight, bool italic, bool underline)
    {
        var font = new global::FontRecordElement();
        // Height and weight are narrowed to short before they are stored.
        font.SetHeight((short)height);
        font.SetWeight((short)weight);
        font.SetItalic(italic);
        font.SetUnderline(underline);
        font.FaceName = faceName;

        GetElements().Add(font);
        return font;
    }

    internal global::SetTextAlignRecord AddClipPath(global::TextAlignFlags alignment)
    {
        var record = new global::SetTextAlignRecord();
        record.SetTextAlign(alignment);

        GetElements().Add(record);
        return record;
    }

    internal global::TextBlockElement AddTextBlock(global::ColorValue2 color)
    {
        var block = new global::TextBlockElement();
        block.SetColor(color);

        GetElements().Add(block);
        return block;
    }

    internal global::TextElement2 AddText(string text, int x, int y)
    {
        var element = new global::TextElement2();
        element.SetText(text);
        element.SetX((short)x);
        element.SetY((short)y);

        GetElements().Add(element);
        return element;
    }

    /// <summary>
    /// Coordinates are truncated toward zero before narrowing to short, so (2.7, -1.5) becomes (2,
    /// -1).
    /// </summary>
    internal global::TextElement2 AddText(string text, global::System.Numerics.Vector2 position) =>
        AddText(text, (int)position.X, (int)position.Y);
}
