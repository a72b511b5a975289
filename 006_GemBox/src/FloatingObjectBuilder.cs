/*
 * Converts drawn elements of a PDF page into floating pictures, lines and rectangles that are
 * appended to the destination paragraph behind text, with positions in points anchored to the
 * page. Both public entry points walk the page content container under the page transform and
 * recurse into anchored groups and form nodes. ProcessOverlays creates nothing: it only records
 * each convertible path with its bounding box. ProcessLayers builds the objects and passes runs of
 * non-convertible elements to RestoreAmbiguousInlines. HandlePath skips any path that has an
 * active record, so running ProcessOverlays first keeps recorded paths from being drawn again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GemBox.Document;
using GemBox.Document.Drawing;

internal sealed partial class FloatingObjectBuilder
{
    private readonly PdfPage processor;
    /// <summary>
    /// Caches encoded PNG streams, so pictures that share image data and mask color are encoded
    /// only once; a cached stream is rewound before each reuse.
    /// </summary>
    private readonly Dictionary<ImageKey, MemoryStream> imageStreamMapping = new Dictionary<ImageKey, MemoryStream>();
    /// <summary>
    /// Next z-order value. Each created picture or shape takes it and increments it, so objects get
    /// increasing z-order in the order they are created.
    /// </summary>
    private int shapeId = 100;

    /// <summary>
    /// Each entry pairs a path with its scaled bounding box. An active entry makes HandlePath skip
    /// that path. The collection can be read and replaced through GetShapeRecords and
    /// SetShapeRecords.
    /// </summary>
    private ICollection<ShapeRecord> shapeRecords = new List<ShapeRecord>();

    public FloatingObjectBuilder(PdfPage processor, Paragraph destination)
    {
        this.processor = processor;
        this.destination = destination;
    }

    private DocumentModel Document => destination.Document;

    public ICollection<ShapeRecord> GetShapeRecords() => shapeRecords;

    public void SetShapeRecords(ICollection<ShapeRecord> records)
    {
        shapeRecords = records;
    }

    public void ProcessLayers()
    {
        HandleFloatingObjects(processor.GetContent().GetContainer(), processor.GetPageTransform());
    }

    private void HandleFloatingObjects(ContentContainer container, Matrix transform)
    {
        // Elements that cannot be converted collect here until the next converted element or the
        // end of the container, then go to RestoreAmbiguousInlines as one run.
        var elements = new List<Element7>();
        // Holds the image-bearing elements seen so far. Each one is added only after its own
        // check, so an element is judged only against the elements before it.
        var ambiguousInlines = new List<Element7>();
        foreach (var element in container)
        {
            switch (element)
            {
                case AnchoredShape anchored:
                    HandleFloatingElement(anchored, transform, ambiguousInlines, elements, HandleGroup);
                    break;
                case PictureElement picture:
                    HandleFloatingElement(picture, transform, ambiguousInlines, elements, HandleShape);
                    break;
                case ShapePath path:
                    HandleFloatingElement(path, transform, ambiguousInlines, elements, HandlePath);
                    break;
                case ContainerItem containerItem:
                    // A mergeable container item is neither handled nor queued here, and it does
                    // not flush the pending run.
                    if (!CanConvert(containerItem, transform, ambiguousInlines, processor.GetRectangle()))
                        elements.Add(containerItem);
                    break;
                case FormNode form:
                    // The form's content is walked recursively with this same method through
                    // InvokeForNode.
                    HandleFloatingElement(form, transform, ambiguousInlines, elements, (node, matrix) =>
                    {
                        ShapeGeometry3.InvokeForNode(node, matrix, HandleFloatingObjects);
                    });
                    break;
                case Element7 inline:
                    elements.Add(inline);
                    break;
            }

            if (element is Element7 drawn && drawn.GetHost().GetImages().HasItems())
                ambiguousInlines.Add(drawn);
        }

        // Flushes the run left over after the last converted element; if the list is empty, it is
        // still passed as is.
        RestoreAmbiguousInlines(elements, transform);
    }

    /// <summary>
    /// Converts one element or defers it. The pending elements are restored and cleared before the
    /// handler runs, so each run is restored before the converted element that ends it is handled.
    /// </summary>
    private void HandleFloatingElement<TElement>(
        TElement element,
        Matrix transform,
        IList<Element7> ambiguousInlines,
        List<Element7> elements,
        Action<TElement, Matrix> handler) where TElement : Element7
    {
        if (CanConvert(element, transform, ambiguousInlines, processor.GetRectangle()))
        {
            RestoreAmbiguousInlines(elements, transform);
            elements.Clear();
            handler(element, transform);
            return;
        }

        elements.Add(element);
    }

    public void ProcessOverlays()
    {
        ProcessOverlays(processor.GetContent().GetContainer(), processor.GetPageTransform());
    }

    /// <summary>
    /// Follows the same walk as HandleFloatingObjects but builds nothing: convertible paths are
    /// recorded, groups and forms are recursed into, and pictures and container items are ignored.
    /// </summary>
    private void ProcessOverlays(ContentContainer container, Matrix transform)
    {
        var ambiguousInlines = new List<Element7>();
        foreach (var element in container)
        {
            switch (element)
            {
                case AnchoredShape anchored:
                    if (CanConvert(anchored, transform, ambiguousInlines, processor.GetRectangle()))
                        ShapeGeometry3.InvokeWithTransform(anchored, transform, ProcessOverlays);
                    break;
                case ShapePath path:
                    if (CanConvert(path, transform, ambiguousInlines, processor.GetRectangle()))
                        RecordShape(path, transform);
                    break;
                case FormNode form:
                    if (CanConvert(form, transform, ambiguousInlines, processor.GetRectangle()))
                        ShapeGeometry3.InvokeForNode(form, transform, ProcessOverlays);
                    break;
            }

            if (element is Element7 drawn && drawn.GetHost().GetImages().HasItems())
                ambiguousInlines.Add(drawn);
        }
    }

    /// <summary>
    /// Returns true as soon as any element in the container is convertible; an empty container
    /// gives false.
    /// </summary>
    private static bool ContainsConvertible(ContentContainer container, Matrix transform, PageDimensions page)
    {
        var ambiguousInlines = new List<Element7>();
        foreach (var element in container)
        {
            if (CanConvert(element, transform, ambiguousInlines, page))
                return true;

            if (element is Element7 drawn && drawn.GetHost().GetImages().HasItems())
                ambiguousInlines.Add(drawn);
        }

        return false;
    }

    /// <summary>
    /// Dispatches on the element type. Any type not listed here cannot be converted.
    /// </summary>
    private static bool CanConvert(ContentObject element, Matrix transform, IEnumerable<Element7> ambiguousInlines, PageDimensions page)
    {
        switch (element)
        {
            case AnchoredShape anchored:
                return CanPlaceFrame(anchored, transform, ambiguousInlines, page, anchored.GetContainer());
            case PictureElement picture:
                return CanConvertPicture(picture, transform, ambiguousInlines, page);
            case ShapePath path:
                return CanConvertPath(path, transform, ambiguousInlines, page);
            case ContainerItem containerItem:
                return FloatingTextBoxBuilder.IsMergeable(containerItem, transform, ambiguousInlines, page);
            case FormNode form:
                return CanPlaceFrame(form, transform, ambiguousInlines, page, form.GetFormObject().GetContainer());
            default:
                return false;
        }
    }

    /// <summary>
    /// A frame can be placed when the element passes the full-containment check and, if it has a
    /// child container, at least one child is convertible under the transform combined with the
    /// element's local transform. An empty child container fails; a null one is not checked.
    /// </summary>
    public static bool CanPlaceFrame(Element7 element, Matrix transform, IEnumerable<Element7> ambiguousInlines, PageDimensions page, ContentContainer container)
    {
        if (!ShapeGeometry3.IsFullyContained(element, ambiguousInlines, transform, page, false))
            return false;

        if (container != null)
        {
            transform.Multiply(in element.LocalTransform);
            if (!ContainsConvertible(container, transform, page))
                return false;
        }

        return true;
    }

    private static bool CanConvertPicture(PictureElement picture, Matrix transform, IEnumerable<Element7> ambiguousInlines, PageDimensions page)
    {
        if (!ShapeGeometry3.IsFullyContained(picture, ambiguousInlines, transform, page, false))
            return false;

        // A picture with any translation in either the page transform or its own transform is left
        // unconverted.
        return ShapeGeometry3.HasZeroTranslation(transform) && ShapeGeometry3.HasZeroTranslation(picture.GetTransform());
    }

    /// <summary>
    /// The outline comes from the picture geometry under the page transform only. The picture's
    /// local transform is combined in afterwards and is used only to choose the flips.
    /// </summary>
    private void HandleShape(PictureElement picture, Matrix transform)
    {
        var outline = picture.GetGeometry();
        transform.TransformQuad(ref outline);

        var imageKey = new ImageKey(picture);

        if (!imageStreamMapping.TryGetValue(imageKey, out var pngStream))
        {
            // The initial capacity is a quarter of the outline area, rounded up: a 200 by 100
            // outline gives 5000 bytes. This is only a starting size.
            pngStream = new MemoryStream((int)Math.Ceiling((outline.MaxX() - outline.MinX()) *
                                                           (outline.MaxY() - outline.MinY()) * 0.25));

            var options = new ImageEncoderOptions();
            options.SetFormat(ImageFormat3.Png);
            options.SetKeepResolution(false);
            picture.Save(pngStream, options);
            // Rewound after encoding so the stream is read from its start.
            pngStream.Position = 0;
            imageStreamMapping.Add(imageKey, pngStream);
        }

        transform.Multiply(in picture.LocalTransform);

        var pictureTransform = new Transform();
        // A negative M11 or M22 means a mirrored axis; for example, M11 = -1 with a positive M22
        // sets only FlipHorizontal.
        if (transform.GetM11() < 0)
            pictureTransform.FlipHorizontal = true;
        if (transform.GetM22() < 0)
            pictureTransform.FlipVertical = true;

        // Rewound again so that a stream cached by an earlier call is read from its start.
        pngStream.Position = 0;
        CreateFloatingImage(outline, pngStream, pictureTransform);
    }

    private void CreateFloatingImage(Quad outline, Stream image, Transform transform)
    {
        // The size comes from the outline's extents, scaled by ScaleByFactor for this page.
        var width = ShapeGeometry3.ScaleByFactor(outline.MaxX() - outline.MinX(), processor);
        var height = ShapeGeometry3.ScaleByFactor(outline.MaxY() - outline.MinY(), processor);

        var hDelta = ShapeGeometry3.ScaleByFactor(outline.MinX(), processor);
        // The vertical offset is taken from the outline's largest Y through ComputeGap and then
        // scaled, so the picture is placed by its top edge.
        var vDelta = ShapeGeometry3.ScaleByFactor(
            ShapeGeometry3.ComputeGap(outline.MaxY(), processor), processor);

        var layout = new FloatingLayout(new HorizontalPosition(hDelta, LengthUnit.Point, HorizontalPositionAnchor.Page),
            new VerticalPosition(vDelta, LengthUnit.Point, VerticalPositionAnchor.Page), new Size(width, height));
        layout.SetZOrder(shapeId++);
        layout.WrappingStyle = TextWrappingStyle.BehindText;
        layout.Transform = transform;

        var picture = new Picture(Document, image, PictureFormat.Png, layout);

        destination.Inlines.Add(picture);
    }

    /// <summary>
    /// Accepts only paths that can be drawn as a plain line or rectangle. The host must have no
    /// images, the path must be fully contained and have no translation, the dash must be solid
    /// when the GetFonts settings are enabled, there must be no pattern color when the GetLayouts
    /// settings are enabled, and there must be exactly one figure.
    /// </summary>
    private static bool CanConvertPath(ShapePath path, Matrix transform, IEnumerable<Element7> ambiguousInlines, PageDimensions page)
    {
        if (path.GetHost().GetImages().HasItems())
            return false;

        if (!ShapeGeometry3.IsFullyContained(path, ambiguousInlines, transform, page, false))
            return false;

        if (!ShapeGeometry3.HasZeroTranslation(transform) || !ShapeGeometry3.HasZeroTranslation(path.GetTransform()))
            return false;

        if (path.GetHost().GetFonts().IsEnabled() && path.GetHost().GetFonts().GetDashKind() != DashKind.Solid)
            return false;

        if (path.GetHost().GetLayouts().IsEnabled())
        {
            if (path.GetHost().GetLayouts().GetColor().Pattern != null)
                return false;
        }

        if (path.GetFigures().Count != 1)
            return false;

        var figure = path.GetFigures()[0];
        // A single segment is accepted only if it is not a curve. Three or four segments must form
        // an axis-aligned rectangle. Any other count, such as two, is rejected.
        if (figure.GetSegments().Count == 1)
            return IsStraightLine(path);

        return (figure.GetSegments().Count == 3 || figure.GetSegments().Count == 4) &&
               ShapeGeometry3.IsAxisAlignedRectangle(path, figure, transform);
    }

    private void HandlePath(ShapePath path, Matrix transform)
    {
        // A path that ProcessOverlays recorded as active is not drawn again.
        if (GetShapeRecords().Any(record => ReferenceEquals(record.GetShape(), path) && record.IsActive()))
            return;

        var host = path.GetHost();
        // With neither the GetLayouts nor the GetFonts settings enabled, there is nothing to fill
        // or outline.
        if (!host.GetLayouts().IsEnabled() && !host.GetFonts().IsEnabled())
            return;

        var figure = path.GetFigures()[0];
        if (figure.GetSegments().Count == 1)
            CreateLine(path, transform);

        // These segment counts repeat the rule in CanConvertPath. One segment and three-or-four
        // segments cannot both hold, so at most one shape is created.
        if (figure.GetSegments().Count == 3 || figure.GetSegments().Count == 4)
            CreateRectangle(path, transform);
    }

    private static bool IsStraightLine(ShapePath path)
    {
        return !path.GetFigures()[0].GetSegments()[0].IsCurve();
    }

    private void CreateLine(ShapePath path, Matrix transform)
    {
        var host = path.GetHost();
        var corners = ShapeGeometry3.GetTransformedCorners(path, path.GetFigures()[0], transform);
        // The cage is already scaled, so its values go straight into the layout; the vertical
        // position comes from the cage's top through ComputeGap.
        var cage = GetCage(path, transform);

        var layout = new FloatingLayout(
            new HorizontalPosition(cage.GetMinX(), LengthUnit.Point, HorizontalPositionAnchor.Page),
            new VerticalPosition(ShapeGeometry3.ComputeGap(cage.GetMaxY(), processor), LengthUnit.Point, VerticalPositionAnchor.Page),
            new Size(cage.GetWidth(), cage.GetHeight()));
        layout.SetZOrder(shapeId++);
        layout.WrappingStyle = TextWrappingStyle.BehindText;
        // The flip is set when Y rises as X increases. From (0,0) to (10,5) gives true, and the
        // same line given as (10,5) to (0,0) also gives true, so the order of the endpoints does
        // not matter.
        layout.Transform.FlipHorizontal = corners[0].X() < corners[1].X()
            ? corners[0].Y() < corners[1].Y()
            : corners[1].Y() < corners[0].Y();

        var shape = new Shape(Document, ShapeType.Line, layout);
        // The outline is set only when the color yields RGB. Alpha and components are multiplied
        // by 255 and truncated, so 0.5 becomes 127. Otherwise the shape keeps its default outline.
        if (host.GetFonts().GetColor().TryGetRgb(out var red, out var green, out var blue))
        {
            shape.Outline.Width = ShapeGeometry3.ScaleByFactor(host.GetFonts().GetWidth(), processor);
            shape.Outline.Fill.SetSolid(new Color((byte)(host.GetFonts().GetAlpha() * 255),
                new Color((byte)(red * 255), (byte)(green * 255), (byte)(blue * 255))));
        }

        destination.Inlines.Add(shape);
    }

    private void CreateRectangle(ShapePath path, Matrix transform)
    {
        var host = path.GetHost();
        var cage = GetCage(path, transform);

        var layout = new FloatingLayout(
            new HorizontalPosition(cage.GetMinX(), LengthUnit.Point, HorizontalPositionAnchor.Page),
            new VerticalPosition(ShapeGeometry3.ComputeGap(cage.GetMaxY(), processor), LengthUnit.Point, VerticalPositionAnchor.Page),
            new Size(cage.GetWidth(), cage.GetHeight()));
        layout.SetZOrder(shapeId++);
        layout.WrappingStyle = TextWrappingStyle.BehindText;

        var shape = new Shape(Document, ShapeType.Rectangle, layout);

        // The GetLayouts settings drive the fill. If they are enabled with an RGB color, the fill
        // is solid; if enabled with any other color, the default fill stays; if disabled, the fill
        // is set to empty.
        if (host.GetLayouts().IsEnabled())
        {
            if (host.GetLayouts().GetColor().TryGetRgb(out var red, out var green, out var blue))
            {
                shape.Fill.SetSolid(new Color((byte)(host.GetLayouts().GetAlpha() * 255),
                    new Color((byte)(red * 255), (byte)(green * 255), (byte)(blue * 255))));
            }
        }
        else
        {
            shape.Fill.SetEmpty();
        }

        // The GetFonts settings drive the outline in the same way; when they are disabled, the
        // outline is removed.
        if (host.GetFonts().IsEnabled())
        {
            if (host.GetFonts().GetColor().TryGetRgb(out var red, out var green, out var blue))
            {
                shape.Outline.Width = ShapeGeometry3.ScaleByFactor(host.GetFonts().GetWidth(), processor);
                shape.Outline.Fill.SetSolid(new Color((byte)(host.GetFonts().GetAlpha() * 255),
                    new Color((byte)(red * 255), (byte)(green * 255), (byte)(blue * 255))));
            }
        }
        else
        {
            shape.SetOutline(null);
        }

        destination.Inlines.Add(shape);
    }

    /// <summary>
    /// Returns the scaled bounding box of the path's transformed corners. Top is the largest Y and
    /// bottom is the smallest, so Y grows upward here.
    /// </summary>
    private BoundingBox2 GetCage(ShapePath path, Matrix transform)
    {
        var corners = ShapeGeometry3.GetTransformedCorners(path, path.GetFigures()[0], transform);

        var left = ShapeGeometry3.ScaleByFactor(corners.Min(x => x.X()), processor);
        var right = ShapeGeometry3.ScaleByFactor(corners.Max(x => x.X()), processor);
        var top = ShapeGeometry3.ScaleByFactor(corners.Max(x => x.Y()), processor);
        var bottom = ShapeGeometry3.ScaleByFactor(corners.Min(x => x.Y()), processor);

        return BoundingBox2.FromBounds(left, bottom, right, top);
    }

    private void RecordShape(ShapePath path, Matrix transform)
    {
        var cage = GetCage(path, transform);
        // Adds the entry to whichever collection is current, including one set through
        // SetShapeRecords.
        GetShapeRecords().Add(new ShapeRecord(path, cage));
    }

    /// <summary>
    /// Walks the group's content with HandleFloatingObjects through InvokeWithTransform.
    /// </summary>
    private void HandleGroup(AnchoredShape shape, Matrix transform)
    {
        ShapeGeometry3.InvokeWithTransform(shape, transform, HandleFloatingObjects);
    }

    /// <summary>
    /// Cache key that matches pictures sharing the same image data object, compared by reference,
    /// and the same mask color.
    /// </summary>
    private readonly struct ImageKey : IEquatable<ImageKey>
    {
        private readonly DecodeParmsKey imageData;
        private readonly ColorValue4? maskColor;

        internal ImageKey(PictureElement picture)
        {
            imageData = picture.GetImageData();
            // The mask color counts only when the image data has a mask. Otherwise it is null, so
            // unmasked pictures that share image data match regardless of their mask color.
            maskColor = imageData.HasMask() ? picture.GetMaskColor() : default(ColorValue4?);
        }

        public bool Equals(ImageKey other) =>
            ReferenceEquals(imageData, other.imageData) && maskColor == other.maskColor;

        public override bool Equals(object obj) => obj is ImageKey other && Equals(other);

        public override int GetHashCode() => HashCombiner.Combine(imageData.GetHashCode(), maskColor.GetHashCode());
    }
}
