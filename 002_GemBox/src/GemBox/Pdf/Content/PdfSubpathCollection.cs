/*
 * Stores the ordered subpaths of one path and links each to a graphics-state owner. The owner
 * supplies fill rule, clip rule, paint mode and line cap, and receives a change notice after
 * public edits. Every subpath carries an ownerCollection back-reference: it is set on attach and
 * cleared on removal. The public Add, Insert and indexer reject a subpath that is already
 * attached. BuildPath replays the subpaths into a geometry builder, ToPdfArray and
 * ToFlattenedPdfArray serialize them, and ReadPdfArray parses them back. CreateWriter returns a
 * builder that turns move, line and curve calls into subpaths and segments appended here.
 */
namespace GemBox.Pdf.Content;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using GemBox.Collections;
using GemBox.Pdf.Objects;

/// <summary>
/// Represents the collection of subpaths.
/// </summary>
[DebuggerDisplay("Count = {Count}")]
[DebuggerTypeProxy(typeof(EnumerableDebugView<PdfSubpath>))]
public sealed class PdfSubpathCollection : IList<PdfSubpath>
{
    /// <summary>
    /// The owner is reached from every subpath through ownerCollection. Subpaths read paint mode
    /// and line cap from it, and every change notice ends in its OnChanged.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly IGraphicsStateOwner stateOwner;
    /// <summary>
    /// Internal helpers below edit this list directly, which skips validation and notices.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<PdfSubpath> items;

    internal PdfSubpathCollection(IGraphicsStateOwner p)
        : this(p, new()) { }

    /// <summary>
    /// Uses the given list as backing storage and points every subpath in it at this collection.
    /// Unlike Add, it does not check whether a subpath was already attached elsewhere.
    /// </summary>
    internal PdfSubpathCollection(IGraphicsStateOwner p, List<PdfSubpath> q)
    {
        this.stateOwner = p;
        this.items = q;

        this.items.ForEach(c => c.ownerCollection = this);
    }

    /// <summary>
    /// The returned builder appends to this collection and starts from the end point of the last
    /// existing subpath.
    /// </summary>
    internal PathGeometry4.PathBuilder2 CreateWriter() => new SubpathCollectionWriter(this);

    /// <summary>
    /// Uses the clip rule or the fill rule depending on isClip, derives the clip-or-fill flag and
    /// the stroke flag from the paint mode, then calls the matrix overload.
    /// </summary>
    internal PathGeometry4 BuildPath(in Matrix3x2 matrix, bool isClip)
        => this.BuildPath(
            in matrix,
            isClip ? this.stateOwner.GetClipRule() : this.stateOwner.GetFillRule(),
            PaintOperatorExtensions.HasPaint(this.stateOwner.GetPaintMode(), isClip ? PathPaintMode.Clip : PathPaintMode.Fill),
            PaintOperatorExtensions.HasPaint(this.stateOwner.GetPaintMode(), PathPaintMode.Stroke));

    /// <summary>
    /// The builder applies the matrix, so points are passed untransformed. The clip-or-fill flag
    /// becomes the checkClosed argument of MoveTo. The closed flag is passed only when stroking.
    /// IsStraight decides between LineTo and CurveTo.
    /// </summary>
    internal PathGeometry4 BuildPath(in Matrix3x2 matrix, PdfFillRule fillRule, bool isClip, bool isStroke)
    {
        var builder = new PathGeometry4()
            .CreateBuilder()
            .UseFillRule(PdfConversionExtensions.ToNativeFillRule(fillRule))
            .SetTransform(matrix);

        for (int i = 0; i < this.items.Count; i++)
        {
            var subpath = this.items[i];

            builder.MoveTo(subpath.StartPoint.ToVector2(), isClip, subpath.IsClosed && isStroke);

            var segments = subpath.Segments;

            for (int j = 0; j < segments.Count; j++)
            {
                var segment = segments[j];

                if (segment.IsStraight)
                {
                    builder.LineTo(segment.EndPoint.ToVector2(), isStroke, false);
                }
                else
                {
                    builder.CurveTo(
                        segment.ControlPoint1.ToVector2(),
                        segment.ControlPoint2.ToVector2(),
                        segment.EndPoint.ToVector2(),
                        isStroke,
                        false);
                }
            }
        }

        return builder.ToGeometry();
    }

    /// <summary>
    /// Same flag derivation as the matrix overload, but for the offset version.
    /// </summary>
    internal PathGeometry4 BuildPath(PdfPoint p, bool isClip)
        => this.BuildPath(
            p,
            isClip ? this.stateOwner.GetClipRule() : this.stateOwner.GetFillRule(),
            PaintOperatorExtensions.HasPaint(this.stateOwner.GetPaintMode(), isClip ? PathPaintMode.Clip : PathPaintMode.Fill),
            PaintOperatorExtensions.HasPaint(this.stateOwner.GetPaintMode(), PathPaintMode.Stroke));

    /// <summary>
    /// Same replay as the matrix overload, except that each point is shifted by offset and no
    /// transform is set on the builder.
    /// </summary>
    internal PathGeometry4 BuildPath(PdfPoint offset, PdfFillRule fillRule, bool isClip, bool isStroke)
    {
        var builder = new PathGeometry4()
            .CreateBuilder()
            .UseFillRule(PdfConversionExtensions.ToNativeFillRule(fillRule));

        for (int i = 0; i < this.items.Count; i++)
        {
            var subpath = this.items[i];

            builder.MoveTo(subpath.StartPoint.ToOffsetVector2(offset), isClip, subpath.IsClosed && isStroke);

            var segments = subpath.Segments;

            for (int j = 0; j < segments.Count; j++)
            {
                var segment = segments[j];

                if (segment.IsStraight)
                {
                    builder.LineTo(segment.EndPoint.ToOffsetVector2(offset), isStroke, false);
                }
                else
                {
                    builder.CurveTo(
                        segment.ControlPoint1.ToOffsetVector2(offset),
                        segment.ControlPoint2.ToOffsetVector2(offset),
                        segment.EndPoint.ToOffsetVector2(offset),
                        isStroke,
                        false);
                }
            }
        }

        return builder.ToGeometry();
    }

    #region IList implementation

    /// <summary>
    /// Gets the number of subpaths contained in this collection.
    /// </summary>
    public int Count => this.items.Count;

    /// <summary>
    /// Gets or sets the <see cref="PdfSubpath"/> at the specified index.
    /// </summary>
    public PdfSubpath this[int index]
    {
        get => this.items[index];
        set
        {
            // Validation runs before anything changes, so a null or attached value leaves the slot
            // as it was. Assigning the instance already at this index is rejected, because that
            // instance is already attached.
            ValidateSubpath(value, ResourceStrings.ResolveString(1898425893));

            this.items[index].ownerCollection = null;
            value.ownerCollection = this;
            this.items[index] = value;

            this.NotifyChanged();
        }
    }

    /// <summary>
    /// Adds subpath to collection.
    /// </summary>
    public void Add(PdfSubpath subpath)
    {
        // Rejects null and any attached subpath, including one already in this collection, so the
        // same instance cannot appear twice.
        ValidateSubpath(subpath, ResourceStrings.ResolveString(1898135924));

        subpath.ownerCollection = this;
        this.items.Add(subpath);

        this.NotifyChanged();
    }

    /// <summary>
    /// Inserts an subpath to the collection at the specified index.
    /// </summary>
    public void Insert(int index, PdfSubpath subpath)
    {
        // Same ownership rule as Add. The index range is checked by the list after validation has
        // passed.
        ValidateSubpath(subpath, ResourceStrings.ResolveString(1898135924));

        subpath.ownerCollection = this;
        this.items.Insert(index, subpath);

        this.NotifyChanged();
    }

    /// <summary>
    /// Removes the subpath at the specified index.
    /// </summary>
    public void RemoveAt(int index)
    {
        // Detaching first lets the removed subpath be added to another collection later.
        this.items[index].ownerCollection = null;
        this.items.RemoveAt(index);

        this.NotifyChanged();
    }

    /// <summary>
    /// Removes specified subpath from collection.
    /// </summary>
    public bool Remove(PdfSubpath subpath)
    {
        // IndexOf returns -1 without scanning when the subpath is attached elsewhere or is null.
        var index = this.IndexOf(subpath);

        if (index >= 0)
        {
            this.RemoveAt(index);
            this.NotifyChanged();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears subpaths from collection.
    /// </summary>
    public void Clear()
    {
        // Clearing an empty collection sends no change notice.
        if (this.items.Count > 0)
        {
            this.items.ForEach(c => c.ownerCollection = null);
            this.items.Clear();
            this.NotifyChanged();
        }
    }

    /// <summary>
    /// Gets value indicating whether this collection contains subpath.
    /// </summary>
    public bool Contains(PdfSubpath subpath) => subpath?.ownerCollection == this;

    /// <summary>
    /// Gets zero-based index of the specified subpath contained by this collection.
    /// If the collection doesn't contain this subpath, -1 will be returned.
    /// </summary>
    public int IndexOf(PdfSubpath subpath) => subpath != null && subpath.ownerCollection == this ? this.items.IndexOf(subpath) : -1;

    /// <summary>
    /// Copies all the subpaths in the collection to a given array, starting at a particular index.
    /// </summary>
    public void CopyTo(PdfSubpath[] array, int arrayIndex) => this.items.CopyTo(array, arrayIndex);

    /// <exclude/>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool ICollection<PdfSubpath>.IsReadOnly => false;

    /// <exclude/>
    public IEnumerator<PdfSubpath> GetEnumerator() => this.items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

    #endregion

    /// <summary>
    /// Transforms subpath points with provided matrix.
    /// </summary>
    public void Transform(PdfMatrix transform)
    {
        // An identity matrix returns without a notice. Otherwise every subpath is transformed in
        // place and a single notice covers the whole batch.
        if (transform.IsIdentity)
        {
            return;
        }

        for (int i = 0, length = this.items.Count; i < length; i++)
        {
            this.items[i].ApplyTransform(in transform);
        }

        this.NotifyChanged();
    }

    /// <summary>
    /// Null raises ArgumentNullException and an attached subpath raises ArgumentException; both
    /// name paramName.
    /// </summary>
    private static void ValidateSubpath(PdfSubpath subpath, string paramName)
    {
        if (subpath == null)
        {
            throw new ArgumentNullException(paramName);
        }

        if (subpath.ownerCollection != null)
        {
            throw new ArgumentException(ResourceStrings.ResolveString(1898135914), paramName);
        }
    }

    private void NotifyChanged() => this.stateOwner.OnChanged();

    /// <summary>
    /// Bulk internal append: attaches and appends the subpaths with no validation and no change
    /// notice.
    /// </summary>
    internal void AddSubpaths(List<PdfSubpath> subpaths)
    {
        subpaths.ForEach(c => c.ownerCollection = this);

        this.items.AddRange(subpaths);
    }

    /// <summary>
    /// Moves every subpath to the end of target, repoints their ownership and empties this list.
    /// Neither collection sends a notice.
    /// </summary>
    internal void TransferTo(PdfSubpathCollection target)
    {
        this.items.ForEach(c => c.ownerCollection = target);

        target.items.AddRange(this.items);
        this.items.Clear();
    }

    /// <summary>
    /// The clones are detached because Clone does not copy ownerCollection, so they can be given to
    /// another collection.
    /// </summary>
    internal List<PdfSubpath> CloneSubpaths() => this.items.ConvertAll(d => d.Clone());

    /// <summary>
    /// Throws InvalidOperationException when empty, with a message built from the state owner's
    /// type name. The writer's LineTo, CurveTo and ClosePath depend on this, so a MoveTo must come
    /// first.
    /// </summary>
    internal PdfSubpath Last()
    {
        if (this.items.Count == 0)
        {
            throw new InvalidOperationException(ContentFormatter.Quote(this.stateOwner.GetType().Name));
        }

        return this.items[this.items.Count - 1];
    }

    /// <summary>
    /// True when any subpath reports curved segments.
    /// </summary>
    internal bool HasCurvedSegments() => this.items.Exists(c => c.Segments.HasCurves());

    /// <summary>
    /// Builds a collection sized to the array and fills it through the instance ReadPdfArray.
    /// </summary>
    internal static PdfSubpathCollection ReadPdfArray(IGraphicsStateOwner owner, PdfArray array, bool option)
    {
        var subpaths = new PdfSubpathCollection(owner, new List<PdfSubpath>(array.Count));
        subpaths.ReadPdfArray(array, option);
        return subpaths;
    }

    /// <summary>
    /// Previous items are detached first. Parsed subpaths are added directly and then attached to
    /// this collection, and no change notification is raised.
    /// </summary>
    internal void ReadPdfArray(PdfArray array, bool option)
    {
        this.items.ForEach(c => c.ownerCollection = null);
        this.items.Clear();

        // Each item is fetched with pointArrayDescriptor and cast to PdfArray.
        // PdfSubpath.FromPdfArray parses the point list, and option is passed through unchanged.
        for (int i = 0; i < array.Count; i++)
        {
            this.items.Add(PdfSubpath.FromPdfArray(
                (PdfArray)PdfObjectExtensions3.GetArrayItem(array, i, PdfSubpath.pointArrayDescriptor),
                option));
        }

        this.items.ForEach(c => c.ownerCollection = this);
    }

    /// <summary>
    /// One entry per subpath, in collection order, each produced by PdfSubpath.ToPdfArray.
    /// </summary>
    internal PdfArray ToPdfArray()
    {
        var data = PdfArray.Create(this.items.Count);

        for (int i = 0; i < this.items.Count; i++)
        {
            data.Add(this.items[i].ToPdfArray());
        }

        return data;
    }

    /// <summary>
    /// Same as ReadPdfArray, except that each item is parsed by the relaxed reader.
    /// </summary>
    internal static PdfSubpathCollection ReadPdfArrayRelaxed(IGraphicsStateOwner owner, PdfArray array, bool option)
    {
        var subpaths = new PdfSubpathCollection(owner, new List<PdfSubpath>(array.Count));
        subpaths.ReadPdfArrayRelaxed(array, option);
        return subpaths;
    }

    /// <summary>
    /// Detaches and clears the old items, parses each item with FromPdfArrayRelaxed, then attaches
    /// the results. No change notice is sent.
    /// </summary>
    internal void ReadPdfArrayRelaxed(PdfArray array, bool option)
    {
        this.items.ForEach(c => c.ownerCollection = null);
        this.items.Clear();

        for (int i = 0; i < array.Count; i++)
        {
            this.items.Add(PdfSubpath.FromPdfArrayRelaxed(
                (PdfArray)PdfObjectExtensions3.GetArrayItem(array, i, PdfSubpath.pointArrayDescriptor),
                option));
        }

        this.items.ForEach(c => c.ownerCollection = this);
    }

    /// <summary>
    /// Replays the subpaths into an ArrayPathWriter created with the given scale. ArrayPathWriter
    /// does not override CurveTo, so curves go through PathBuilderBase. Each MoveTo opens a new
    /// number array, and a closed subpath ends with ClosePath, which appends its start point again.
    /// </summary>
    internal PdfArray ToFlattenedPdfArray(double additionalScale)
    {
        var writer = new ArrayPathWriter(additionalScale);

        for (int i = 0; i < this.items.Count; i++)
        {
            var subpath = this.items[i];

            writer.MoveTo(subpath.StartPoint.ToVector2(), true, false);

            var segments = subpath.Segments;

            for (int j = 0; j < segments.Count; j++)
            {
                var segment = segments[j];

                if (segment.IsStraight)
                {
                    writer.LineTo(segment.EndPoint.ToVector2(), true, false);
                }
                else
                {
                    writer.CurveTo(
                        segment.ControlPoint1.ToVector2(),
                        segment.ControlPoint2.ToVector2(),
                        segment.EndPoint.ToVector2(),
                        true,
                        false);
                }
            }

            if (subpath.IsClosed)
            {
                writer.ClosePath();
            }
        }

        return writer.GetResult();
    }

    /// <summary>
    /// Builder that records into the target collection instead of making geometry. MoveTo adds a
    /// subpath through Add, which sends a notice, and LineTo and CurveTo append segments to the
    /// last subpath.
    /// </summary>
    private sealed class SubpathCollectionWriter : PathGeometry4.PathSink
    {
        private readonly PdfSubpathCollection target;

        public SubpathCollectionWriter(PdfSubpathCollection subpaths)
        {
            this.target = subpaths;

            if (this.target.Count > 0)
            {
                // Continuing a non-empty collection starts from the end point of its last subpath.
                this.CurrentPoint = this.target.Last().GetEndPoint().ToVector2();
            }
        }

        /// <summary>
        /// Stores the rule on the state owner as the fill rule, the clip rule or both, depending on
        /// which modes the paint mode includes. If it includes neither, the rule is dropped.
        /// </summary>
        public override PathGeometry4.PathBuilder2 UseFillRule(FillRule2 fillRule)
        {
            var rule = PdfConversionExtensions.ToPdfFillRule(fillRule);

            if (PaintOperatorExtensions.HasPaint(this.target.stateOwner.GetPaintMode(), PathPaintMode.Fill))
            {
                this.target.stateOwner.SetFillRule(rule);
            }

            if (PaintOperatorExtensions.HasPaint(this.target.stateOwner.GetPaintMode(), PathPaintMode.Clip))
            {
                this.target.stateOwner.SetClipRule(rule);
            }

            return this;
        }

        public override PathGeometry4.PathBuilder2 MoveTo(
            Vector2 destination,
            bool checkClosed = true,
            bool isClosed = false)
        {
            this.CurrentPoint = destination;

            // The caller's isClosed becomes the new subpath's closed flag; checkClosed is not
            // used.
            this.target.Add(new PdfSubpath(PdfConversionExtensions.ToPdfPoint(this.CurrentPoint), isClosed));

            return this;
        }

        public override PathGeometry4.PathBuilder2 ClosePath()
        {
            // Marks the last subpath closed, which sends a notice when the flag changes.
            // CurrentPoint resets to the zero vector, not to the subpath start.
            this.CurrentPoint = default;

            this.target.Last().IsClosed = true;

            return this;
        }

        public override PathGeometry4.PathBuilder2 LineTo(
            Vector2 destination,
            bool checkClosed = true,
            bool isClosed = false)
        {
            this.CurrentPoint = destination;

            // A straight segment is built from its end point alone.
            this.target.Last().Segments.Add(new PdfLineSegment(PdfConversionExtensions.ToPdfPoint(this.CurrentPoint)));

            return this;
        }

        public override PathGeometry4.PathBuilder2 CurveTo(
            Vector2 startControl,
            Vector2 endControl,
            Vector2 destination,
            bool checkClosed = true,
            bool isClosed = false)
        {
            this.CurrentPoint = destination;

            // A curved segment is built from both control points and the end point.
            this.target.Last().Segments.Add(new PdfLineSegment(
                PdfConversionExtensions.ToPdfPoint(startControl),
                PdfConversionExtensions.ToPdfPoint(endControl),
                PdfConversionExtensions.ToPdfPoint(this.CurrentPoint)));

            return this;
        }
    }

    /// <summary>
    /// Singleton owner for collections without a graphics state. Every getter and setter throws
    /// NotSupportedException, and OnChanged does nothing so that edits still succeed. The
    /// rule-deriving BuildPath overloads and IsVisibleAsStroke on a dot therefore throw under this
    /// owner.
    /// </summary>
    internal sealed class UnsupportedGraphicsState : IGraphicsStateOwner
    {
        private UnsupportedGraphicsState() { }

        public static readonly UnsupportedGraphicsState Instance = new();

        public PathPaintMode GetPaintMode() => throw new NotSupportedException();

        public PdfFillRule GetFillRule() => throw new NotSupportedException();

        public void SetFillRule(PdfFillRule fillRule) => throw new NotSupportedException();

        public PdfFillRule GetClipRule() => throw new NotSupportedException();

        public void SetClipRule(PdfFillRule clipRule) => throw new NotSupportedException();

        public PdfLineCap GetLineCap() => throw new NotSupportedException();

        public void OnChanged() { }
    }

    /// <summary>
    /// Writes coordinates as numbers, one array per subpath. The current field is the array of the
    /// open subpath, and subpathStart holds its first point for ClosePath.
    /// </summary>
    private sealed class ArrayPathWriter : PathGeometry4.PathBuilderBase
    {
        private readonly PdfArray result;

        private PdfArray? current;
        private Vector2 subpathStart;

        public ArrayPathWriter(double additionalScale)
            : base(additionalScale)
        {
            this.result = PdfArray.Create();
        }

        public PdfArray GetResult() => this.result;

        public override PathGeometry4.PathBuilder2 MoveTo(
            Vector2 destination,
            bool checkClosed = true,
            bool isClosed = false)
        {
            // The start is remembered so ClosePath can repeat it.
            this.subpathStart = destination;
            this.CurrentPoint = destination;

            this.result.Add(this.current = PdfArray.Create(4));
            this.current.Add(PdfNumber.Create(destination.X));
            this.current.Add(PdfNumber.Create(destination.Y));
            return this;
        }

        public override PathGeometry4.PathBuilder2 ClosePath()
        {
            // Closing appends the start point again. For example, MoveTo (0,0), LineTo (2,0),
            // ClosePath gives [0 0 2 0 0 0]. A MoveTo must come first, because current is
            // dereferenced.
            this.CurrentPoint = this.subpathStart;
            this.subpathStart = default;

            this.current!.Add(PdfNumber.Create(this.CurrentPoint.X));
            this.current!.Add(PdfNumber.Create(this.CurrentPoint.Y));
            return this;
        }

        public override PathGeometry4.PathBuilder2 LineTo(
            Vector2 destination,
            bool checkClosed = true,
            bool isClosed = false)
        {
            // Appends the destination as x then y to the array of the open subpath.
            this.CurrentPoint = destination;

            this.current!.Add(PdfNumber.Create(destination.X));
            this.current!.Add(PdfNumber.Create(destination.Y));
            return this;
        }
    }
}
