using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
    /// <summary>
    /// One continuous outline piece: a start point, a chain of segments, and an optional closing
    /// line back to the start.
    /// </summary>
    internal sealed class PdfSubpath
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfPoint startPoint;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isClosed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfSubpathCollection parent;


        internal PdfSubpath()
        {
            Segments = new PdfLineSegmentCollection(this);
        }

        internal PdfSubpath(PdfPoint startPoint, bool isClosed) : this()
        {
            this.startPoint = startPoint;
            this.isClosed = isClosed;
        }

        /// <exception cref="ArgumentOutOfRangeException"><paramref name="startPoint"/>'s coordinate plus <paramref name="horizontalOffset"/> or <paramref name="verticalOffset"/> is outside [<see cref="PdfConstants.MinimumCoordinate"/>,<see cref="PdfConstants.MaximumCoordinate"/>].</exception>
        internal PdfSubpath(PdfPoint startPoint, double horizontalOffset, double verticalOffset) : this()
        {
            this.startPoint = startPoint;
            // Builds a closed rectangle whose opposite corner is found by adding the offsets to
            // the start point; for example start (10,20) with offsets 5 and 8 gives corner
            // (15,28).
            Segments.AddRectangle(startPoint, startPoint.X + horizontalOffset, startPoint.Y + verticalOffset);
            isClosed = true;
        }

        /// <exception cref="ArgumentOutOfRangeException"><paramref name="endPoint"/>'es coordinate is outside [<see cref="PdfConstants.MinimumCoordinate"/>,<see cref="PdfConstants.MaximumCoordinate"/>].</exception>
        internal PdfSubpath(PdfPoint startPoint, PdfPoint endPoint) : this()
        {
            this.startPoint = startPoint;
            Segments.AddLine(endPoint);
        }

        /// <exception cref="ArgumentOutOfRangeException"><paramref name="point1"/>, <paramref name="point2"/>, or <paramref name="point3"/> is outside [<see cref="PdfConstants.MinimumCoordinate"/>,<see cref="PdfConstants.MaximumCoordinate"/>].</exception>
        internal PdfSubpath(PdfPoint startPoint, bool isClosed, PdfPoint point1, PdfPoint point2, PdfPoint point3) : this()
        {
            this.startPoint = startPoint;
            Segments.AddLine(point1);
            Segments.AddLine(point2);
            Segments.AddLine(point3);
            this.isClosed = isClosed;
        }

        /// <exception cref="ArgumentOutOfRangeException"><paramref name="point1"/>, <paramref name="point2"/>, or <paramref name="point3"/> is outside [<see cref="PdfConstants.MinimumCoordinate"/>,<see cref="PdfConstants.MaximumCoordinate"/>].</exception>
        internal PdfSubpath(PdfPoint startPoint, bool isClosed, PdfPoint point1, PdfPoint point2, PdfPoint point3, PdfPoint point4) : this()
        {
            this.startPoint = startPoint;
            Segments.AddLine(point1);
            Segments.AddLine(point2);
            Segments.AddLine(point3);
            Segments.AddLine(point4);
            this.isClosed = isClosed;
        }

        /// <exception cref="ArgumentOutOfRangeException"><paramref name="point1"/>, <paramref name="point2"/>, or <paramref name="point3"/> is outside [<see cref="PdfConstants.MinimumCoordinate"/>,<see cref="PdfConstants.MaximumCoordinate"/>].</exception>
        internal PdfSubpath(PdfPoint startPoint, bool isClosed, PdfPoint point1, PdfPoint point2, PdfPoint point3, PdfPoint point4, PdfPoint point5) : this()
        {
            this.startPoint = startPoint;
            Segments.AddLine(point1);
            Segments.AddLine(point2);
            Segments.AddLine(point3);
            Segments.AddLine(point4);
            Segments.AddLine(point5);
            this.isClosed = isClosed;
        }

        /// <exception cref="ArgumentOutOfRangeException"><paramref name="points"/> contains a point outside [<see cref="PdfConstants.MinimumCoordinate"/>,<see cref="PdfConstants.MaximumCoordinate"/>].</exception>
        internal PdfSubpath(PdfPoint startPoint, bool isClosed, params PdfPoint[] points) : this()
        {
            this.startPoint = startPoint;
            for (int i = 0; i < points.Length; i++)
                Segments.AddLine(points[i]);
            this.isClosed = isClosed;
        }

        /// <summary>
        /// The copy has no parent, so it can be added to any collection.
        /// </summary>
        private PdfSubpath(PdfSubpath source)
        {
            startPoint = source.StartPoint;
            Segments = new PdfLineSegmentCollection(this, source.Segments);
            isClosed = source.IsClosed;
        }


        /// <summary>
        /// Gets the line segments of this subpath.
        /// </summary>
        /// <returns>Line segments of this subpath.</returns>
        public PdfLineSegmentCollection Segments { get; }

        /// <summary>
        /// Gets or sets the starting point (where the path begins).
        /// </summary>
        /// <returns>Starting point.</returns>
        public PdfPoint StartPoint
        {
            get { return startPoint; }
            set
            {
                if (startPoint != value)
                {
                    startPoint = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the path of subpath automatically closes an open subpath
        /// by adding a straight-line segment from the current point to the subpath's starting point.
        /// </summary>
        /// <returns><c>true</c> if the path of subpath automatically closes an open subpath
        /// by adding a straight-line segment from the current point to the subpath's starting point;
        /// otherwise, <c>false</c>.</returns>
        public bool IsClosed
        {
            get { return isClosed; }
            set
            {
                if (isClosed != value)
                {
                    isClosed = value;
                    OnChanged();
                }
            }
        }


        /// <summary>
        /// Gets the end point.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfPoint EndPoint
        {
            get
            {
                // With no segments the end point is the start point.
                int index = Segments.Count;
                if (index > 0)
                    return Segments[index - 1].EndPoint;
                else
                    return StartPoint;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsDegenerate => (Segments.Count == 0 && IsClosed) || Segments.IsDegenerate(StartPoint);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool HasRenderingOutput
        {
            get
            {
                // A degenerate subpath still draws something when it is stroked with round caps,
                // which paint a dot. This reads through both parent links, so the subpath must
                // belong to a collection that belongs to a path.
                return !IsDegenerate || (PdfRenderingModeHelper.IsSet(parent.parent.renderingModes, PdfRenderingModes.Stroke) && parent.parent.formatData.Stroke.LineCap == PdfLineCap.Round);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool HasOutput => (Segments.Count > 0) || IsClosed;


        /// <summary>
        /// Returns a new <see cref="PdfSubpath"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="PdfSubpath"/> that is a copy of this instance.</returns>
        public PdfSubpath Clone() => new PdfSubpath(this);

        internal void Transform(ref PdfMatrix transform)
        {
            startPoint = transform.Transform(startPoint);
            Segments.Transform(ref transform);
        }

        internal void OnChanged()
        {
            // Changes reach the owning path only while the subpath is in a collection.
            parent?.parent.OnChanged();
        }

        internal bool Write(IPdfContentContext context, bool close)
        {
            // We don't want closed rectangle to be handled by double rectangle operator 'Re',
            // because that operator makes empty subpath and closing it is invisible.
            double width, height;
            // The rectangle operator is used only for closed subpaths that form a rectangle; the
            // true return value reports that the subpath ended closed.
            if (isClosed && Segments.IsRectangle(startPoint, out width, out height))
            {
                context.AppendRectangle(startPoint, width, height);
                return true;
            }
            else
            {
                context.BeginSubpath(startPoint);
                Segments.Write(context, startPoint);

                // The close is written only when the caller asks for it, and the return value
                // tells the caller whether a close was emitted.
                if (isClosed && close)
                {
                    context.CloseSubpath();
                    return true;
                }
                else
                    return false;
            }
        }
    } 
}
