using System;
using System.Numerics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
    /// <summary>
    /// Represents a pencil-mark annotation (<c>Ink</c>) which displays one or more free-hand scribbles composed of one or more subpaths.
    /// </summary>
    public sealed partial class PdfPencilMarkAnnotation : PdfMarkupAnnotation, IGraphicsStateOwner
    {
        /// <summary>
        /// Marks the type as initialized; while the flag is set, UpdateAppearance always writes the
        /// Subpaths entry, even for straight-line scribbles.
        /// </summary>
        static PdfPencilMarkAnnotation()
        {
            IsInitialized = true;
            // InkList is required since PDF 1.0. Subpaths is optional and only exists from PDF
            // 2.0, which is why it is allowed to be absent.
            InkListSpec = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898167695), PdfObjectType.Array, 413, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
            SubpathsSpec = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898283949), PdfObjectType.Array, 0, PdfVersion.PDF_2_0, PdfEntryRequirement.Optional, null);
            // Registers a factory so that dictionaries read from a document are turned into this
            // type.
            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfPencilMarkAnnotation>(value => new PdfPencilMarkAnnotation(value)));
        }

        PdfPencilMarkAnnotation(PdfDictionary dictionary) : base(dictionary)
        { }

        internal static bool GetIsInitialized()
        {
            return IsInitialized;
        }

        internal static void SetIsInitialized(bool value)
        {
            IsInitialized = value;
        }

        internal static PdfPencilMarkAnnotation CreateWithBounds(PdfRectangle rectangle)
        {
            var annotation = new PdfPencilMarkAnnotation(PdfDictionary.Create());
            // InitializeNew fills the fresh dictionary with Subtype, Rect and an empty InkList
            // before the instance is handed out.
            annotation.InitializeNew(rectangle);
            return annotation;
        }

        private protected override void InitializeNew(PdfRectangle rectangle)
        {
            SetSubtype(PdfAnnotationType.Ink);
            SetRectangle(rectangle);
            // InkList is a required entry, so a new annotation starts with an empty array rather
            // than none.
            SetInkListArray(PdfArray.Create());
        }
        
        /// <inheritdoc/>
        public override PdfAnnotationType AnnotationType { get { return PdfAnnotationType.Ink; } }

        /// <summary>
        /// Gets the pencil-mark annotation appearance.
        /// </summary>
        public PdfPencilMarkAppearance Appearance { get { return appearance ?? (appearance = new PdfPencilMarkAppearance(this)); } }
        
        PdfArray GetInkListArray()
        {
            return (PdfArray)Dictionary.GetEntry(InkListSpec);
        }

        void SetInkListArray(PdfArray value)
        {
            Dictionary.SetEntry(InkListSpec, value);
        }
        
        PdfArray GetPathsArray()
        {
            return (PdfArray)Dictionary.GetEntry(SubpathsSpec);
        }

        void SetPathsArray(PdfArray value)
        {
            Dictionary.SetEntry(SubpathsSpec, value);
        }

        internal bool HasSubpathsEntry()
        {
            return Dictionary.ContainsKey(SubpathsSpec.GetPdfName());
        }

        /// <summary>
        /// Gets the collection of free-hand scribbles ordered from bottom to top. Each scribble is represented by a freeform path, with zero or more
        /// disjoint subpaths which decribe straight line segments or Bézier cubic curve segments.
        /// </summary>
        public PdfSubpathCollection Subpaths
        {
            get
            {
                if (subpathCollection == null)
                {
                    var pathsArray = GetPathsArray();
                    // Prefers the Subpaths array because it can hold curves and arcs. Otherwise it
                    // falls back to the points-only InkList, read in relaxed mode. The result is
                    // cached, so later changes to either array in the dictionary are not picked up
                    // by this collection.
                    subpathCollection = pathsArray != null
                        ? PdfSubpathCollection.ReadPdfArray(this, pathsArray, false)
                        : PdfSubpathCollection.ReadPdfArrayRelaxed(this, GetInkListArray(), false);
                }

                return subpathCollection;
            }
        }

        internal void SetSubpaths(PdfSubpathCollection value)
        {
            // The first call builds a new collection. Later calls clear and refill the existing
            // instance, so references already handed out stay valid. Source subpaths are always
            // cloned, so the caller's collection is never shared. A null value leaves the
            // annotation empty.
            if (subpathCollection is null)
            {
                subpathCollection = value is null
                    ? new PdfSubpathCollection(this)
                    : new PdfSubpathCollection(this, value.CloneSubpaths());
            }
            else
            {
                subpathCollection.Clear();

                if (value is not null)
                {
                    for (var index = 0; index < value.Count; index++)
                        subpathCollection.Add(value[index].Clone());
                }
            }

            // Passing true forces the dictionary arrays to be rewritten even when the change
            // version has not moved.
            UpdateAppearance(true);
        }

        /// <summary>
        /// Starts a new subpath at the given point.
        /// <para>
        /// All drawing commands are appended to the current subpath, whereas a starting point of a subpath can only be set via this command.
        /// Subpaths are unclosed but new ones can be fixed to the last point of the previous one if a zero-length subpath is specified by the same coordinates.
        /// </para>
        /// </summary>
        /// <param name="startPoint">The start point of the subpath.</param>
        /// <returns>The annotation itself, to support fluent calls.</returns>
        public PdfPencilMarkAnnotation BeginSubpath(PdfPoint startPoint)
        {
            // A subpath started here is open. Segments added by LineTo, BezierTo and ArcTo append
            // to the last subpath.
            return this.AddSubpath(startPoint, false);
        }

        /// <summary>
        /// Starts a new subpath at the given coordinates.
        /// <para>
        /// All drawing commands are appended to the current subpath, whereas a starting point of a subpath can only be set via this command.
        /// Subpaths are unclosed but new ones can be fixed to the last point of the previous one if a zero-length subpath is specified by the same coordinates.
        /// </para>
        /// </summary>
        /// <param name="startPointX">The X-coordinate of the subpath start point.</param>
        /// <param name="startPointY">The Y-coordinate of the subpath start point.</param>
        /// <returns>The annotation itself, to support fluent calls.</returns>
        public PdfPencilMarkAnnotation BeginSubpath(double startPointX, double startPointY)
        {
            return this.AddSubpath(new PdfPoint(startPointX, startPointY), false);
        }
        
        internal PdfPencilMarkAnnotation AddSubpath(PdfPoint startPoint, bool isClosed)
        {
            Subpaths.Add(new PdfSubpath(startPoint, isClosed));
            return this;
        }
        
        internal PdfPencilMarkAnnotation AddSubpath(double startPointX, double startPointY, bool isClosed)
        {
            return this.AddSubpath(new PdfPoint(startPointX, startPointY), isClosed);
        }
        
        /// <summary>
        /// Adds a line segment to the current subpath where the segment starts from the most recent point in the subpath and ends at the specified end point.
        /// </summary>
        /// <param name="endPoint">The end point of a line segment.</param>
        /// <returns>The annotation itself, to support fluent calls.</returns>
        public PdfPencilMarkAnnotation LineTo(PdfPoint endPoint)
        {
            // Requires a subpath begun earlier with BeginSubpath, because the segment is appended
            // to the last one.
            this.Subpaths.Last().Segments.Add(new PdfLineSegment(endPoint));
            return this;
        }

        /// <summary>
        /// Adds a line segment to the current subpath where the segment starts from the most recent point in the subpath and ends at the specified end point.
        /// </summary>
        /// <param name="endPointX">The X-coordinate of the line segment end point.</param>
        /// <param name="endPointY">The Y-coordinate of the line segment end point.</param>
        /// <returns>The annotation itself, to support fluent calls.</returns>
        public PdfPencilMarkAnnotation LineTo(double endPointX, double endPointY)
        {
            return this.LineTo(new PdfPoint(endPointX, endPointY));
        }

        /// <summary>
        /// Adds a cubic Bézier curve segment to the current subpath where the segment starts from the most recent point in the subpath and ends at the specified end point
        /// using two control points which describe the curve shape.
        /// </summary>
        /// <param name="controlPoint1">The first control point for a <c>v</c> or <c>y</c> curve.</param>
        /// <param name="controlPoint2">The second control point for a <c>v</c>, <c>y</c>, or <c>c</c> curve.</param>
        /// <param name="endPoint">The end point of a curve segment.</param>
        /// <returns>The annotation itself, to support fluent calls.</returns>
        public PdfPencilMarkAnnotation BezierTo(PdfPoint controlPoint1, PdfPoint controlPoint2, PdfPoint endPoint)
        {
            // A cubic curve is stored as a line segment that carries two control points.
            this.Subpaths.Last().Segments.Add(new PdfLineSegment(controlPoint1, controlPoint2, endPoint));
            return this;
        }

        /// <summary>
        /// Adds a cubic Bézier curve segment to the current subpath, at the specified end point, using two control points which describe the curve shape.
        /// </summary>
        /// <param name="controlPoint1X">The X-coordinate of the first control point for a <c>v</c> or <c>y</c> curve.</param>
        /// <param name="controlPoint1Y">The Y-coordinate of the first control point for a <c>v</c> or <c>y</c> curve.</param>
        /// <param name="controlPoint2X">The X-coordinate of the second control point for a <c>v</c>, <c>y</c>, or <c>c</c> curve.</param>
        /// <param name="controlPoint2Y">The Y-coordinate of the second control point for a <c>v</c>, <c>y</c>, or <c>c</c> curve.</param>
        /// <param name="endPointX">The X-coordinate of the curve segment end point.</param>
        /// <param name="endPointY">The Y-coordinate of the curve segment end point.</param>
        /// <returns>The annotation itself, to support fluent calls.</returns>
        public PdfPencilMarkAnnotation BezierTo(double controlPoint1X, double controlPoint1Y, double controlPoint2X, double controlPoint2Y, double endPointX, double endPointY)
        {
            return this.BezierTo(new PdfPoint(controlPoint1X, controlPoint1Y), new PdfPoint(controlPoint2X, controlPoint2Y), new PdfPoint(endPointX, endPointY));
        }
        
        /// <summary>
        /// Adds an elliptical arc to the current subpath.
        /// The arc segment starts from the most recent point in the subpath and ends at the specified end point with the specified radius of an ellipse,
        /// dictated by the sweep direction and the arc size flags in combination with the whether the curve should be rotated along the x-axis
        /// which gives rise to a largest arc greater than zero and smaller than or equal to 180 degrees.
        /// </summary>
        /// <param name="radius">The radius of an ellipse.</param>
        /// <param name="endPoint">The end point of an arc segment.</param>
        /// <param name="isSweepDirectionClockwise">The value indicating whether the angle of an ellipse is measured in clockwise direction.</param>
        /// <param name="isLargeArc">The value indicating whether the arc sweep is greater than or equal to zero and less than or equal to 180 degrees when set to <see langword="true"/>.</param>
        /// <param name="rotationAngle">The angle, in degrees, that specifies to what degree the ellipse is rotated along the x-axis.</param>
        /// <returns>The annotation itself, to support fluent calls.</returns>
        public PdfPencilMarkAnnotation ArcTo(PdfSize radius, PdfPoint endPoint, bool isSweepDirectionClockwise = false, bool isLargeArc = false, double rotationAngle = 0)
        {
            // The sweep flag is passed inverted because the writer expects the opposite
            // orientation from this public parameter.
            this.Subpaths.CreateWriter().ArcTo(new DoubleSize(radius.Width, radius.Height), endPoint.ToVector2(), !isSweepDirectionClockwise, isLargeArc, rotationAngle, true, false);
            return this;
        }

        /// <summary>
        /// Adds an elliptical arc to the current subpath.
        /// The arc segment starts from the most recent point in the subpath and ends at the specified end point with the specified radius of an ellipse,
        /// dictated by the sweep direction and the arc size flags in combination with the whether the curve should be rotated along the x-axis
        /// which gives rise to a largest arc greater than zero and smaller than or equal to 180 degrees.
        /// </summary>
        /// <param name="radiusX">The radius of an ellipse in the x-direction.</param>
        /// <param name="radiusY">The radius of an ellipse in the y-direction.</param>
        /// <param name="endPointX">The X-coordinate of the arc segment end point.</param>
        /// <param name="endPointY">The Y-coordinate of the arc segment end point.</param>
        /// <param name="isSweepDirectionClockwise">The value indicating whether the angle of an ellipse is measured in clockwise direction.</param>
        /// <param name="isLargeArc">The value indicating whether the arc sweep is greater than or equal to zero and less than or equal to 180 degrees when set to <see langword="true"/>.</param>
        /// <param name="rotationAngle">The angle, in degrees, that specifies to what degree the ellipse is rotated along the x-axis.</param>
        /// <returns>The annotation itself, to support fluent calls.</returns>
        public PdfPencilMarkAnnotation ArcTo(double radiusX, double radiusY, double endPointX, double endPointY, bool isSweepDirectionClockwise = false, bool isLargeArc = false, double rotationAngle = 0)
        {
            return this.ArcTo(new PdfSize(radiusX, radiusY), new PdfPoint(endPointX, endPointY), isSweepDirectionClockwise, isLargeArc, rotationAngle);
        }

        internal PdfPencilMarkAnnotation CloseSubpath()
        {
            // Only the last subpath can be closed; subpaths added earlier keep their state.
            Subpaths.Last().IsClosed = true;
            return this;
        }

        internal PdfPencilMarkAnnotation AddRectangle(PdfPoint startPoint, PdfSize size)
        {
            // A rectangle is added as its own closed subpath, not appended to the current one.
            Subpaths.Add(new PdfSubpath(startPoint, size.Width, size.Height, true));
            return this;
        }

        internal PdfPencilMarkAnnotation AddRectangle(double startPointX, double startPointY, double width, double height)
        {
            return this.AddRectangle(new PdfPoint(startPointX, startPointY), new PdfSize(width, height));
        }

        internal PdfPencilMarkAnnotation AddEllipse(PdfPoint startPoint, PdfSize size)
        {
            // The ellipse is emitted through the path writer as new subpath data.
            Subpaths.CreateWriter().AddEllipse(startPoint.ToVector2(), new DoubleSize(size.Width, size.Height), true, true);
            return this;
        }

        internal PdfPencilMarkAnnotation AddEllipse(double startPointX, double startPointY, double width, double height)
        {
            return this.AddEllipse(new PdfPoint(startPointX, startPointY), new PdfSize(width, height));
        }

        private protected override PdfAppearance GetAppearance()
        {
            return this.Appearance;
        }

        internal override PdfAnnotation CreateInstance(PdfRectangle newBounds)
        {
            return PdfPencilMarkAnnotation.CreateWithBounds(newBounds);
        }

        internal override void CopyFrom(PdfAnnotation source)
        {
            base.CopyFrom(source);
            this.CopyFrom((PdfPencilMarkAnnotation)source);
        }

        void CopyFrom(PdfPencilMarkAnnotation source)
        {
            var sourceInkListArray = source.GetInkListArray();
            var sourcePathsArray = source.GetPathsArray();

            var destinationDocument = this.ownerDocument;
            // Within one document, writable copies of the arrays are enough. Across documents, the
            // arrays must be resolved into the destination so no references point back to the
            // source.
            if (destinationDocument == source.ownerDocument)
            {
                this.SetInkListArray((PdfArray)sourceInkListArray.GetWritable(true));
                // When the source has no Subpaths array, null is set, which leaves this annotation
                // with only the InkList.
                this.SetPathsArray((PdfArray)sourcePathsArray?.GetWritable(true));
                return;
            }

            // The source InkList is assumed present, since it is a required entry.
            this.SetInkListArray((PdfArray)PdfObjectExtensions.ResolveCollection(sourceInkListArray, destinationDocument));
            this.SetPathsArray((PdfArray)(sourcePathsArray != null ? PdfObjectExtensions.ResolveCollection(sourcePathsArray, destinationDocument) : null));
        }

        internal bool UpdateAppearance(bool isDirty)
        {
            // Runs when forced, or when OnBeforeUpdateAppearance has bumped changeVersion since
            // the last apply. Returning true tells BuildAppearance that the bounds must be
            // recomputed.
            if (isDirty || appliedVersion != changeVersion)
            {
                // InkList can hold only points, so curves are flattened here with a tolerance of
                // 0.25.
                var currSubpaths = this.Subpaths;

                // Set values to dictioanry.

                SetInkListArray(currSubpaths.ToFlattenedPdfArray(0.25));

                // Subpaths is written when curves exist, when the entry was already present, or
                // while the initialized flag is set. Otherwise null drops it, leaving the
                // flattened InkList as the only geometry.
                SetPathsArray(currSubpaths.HasCurvedSegments() || Dictionary.ContainsKey(SubpathsSpec.GetPdfName()) || GetIsInitialized() ?
                    currSubpaths.ToPdfArray() : null);

                // Records the applied version so an unforced call returns false until the next
                // edit.
                appliedVersion = changeVersion;
                
                return true;
            }

            return false;
        }

        PathPaintMode IGraphicsStateOwner.GetPaintMode()
        {
            // Ink is only ever stroked, never filled.
            return PathPaintMode.Stroke;
        }

        PdfFillRule IGraphicsStateOwner.GetFillRule()
        {
            return PdfFillRule.NonzeroWindingNumber;
        }

        void IGraphicsStateOwner.SetFillRule(PdfFillRule value)
        {
            // The fill rule is fixed at nonzero winding, so setting it is rejected.
            throw new NotSupportedException();
        }

        PdfFillRule IGraphicsStateOwner.GetTextFillRule()
        {
            return PdfFillRule.NonzeroWindingNumber;
        }

        void IGraphicsStateOwner.SetTextFillRule(PdfFillRule value)
        {
            throw new NotSupportedException();
        }

        PdfLineCap IGraphicsStateOwner.GetLineCap()
        {
            // Strokes always use round caps; BuildAppearance computes the bounds with the same
            // cap.
            return PdfLineCap.Round;
        }

        void IGraphicsStateOwner.OnBeforeUpdateAppearance()
        {
            // Advancing the version makes the next UpdateAppearance rewrite the dictionary arrays
            // before the appearance is edited.
            changeVersion++;
            this.Appearance.InitForEditing();
        }
    }
}
