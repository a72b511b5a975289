/*
 * Wraps a drawing context and holds back work inside Push/Pop scopes. Each Push opens a scope
 * whose DeferredDrawingContext2 becomes the target of forwarded calls. Pop replays that scope's
 * pending actions onto the next target down, adding a push and clip only when its bounds or
 * transform require one. Glyph runs, images and non-rectangular clips first force every scope out
 * through FlushAll. While isFlushing is set, Push, Pop and IntersectClip go straight to the
 * target, so replayed actions open no new scopes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

internal sealed class DeferredDrawingContext : DrawingContextBase
	{
	/// <summary>
	/// Page, line, signature, bookmark-option and image-source members read this directly, whatever
	/// scopes are open.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DrawingContextBase inner;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Queue<Action> pendingActions = new Queue<Action>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ClipStateStack clipStack = new ClipStateStack();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isFlushing;

	/// <summary>
	/// Counts target pushes that FlushAll left open; Pop spends them only once no deferred scope
	/// remains on the stack.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int flushedDepth;

	public DeferredDrawingContext(DrawingContextBase inner)
		{
		this.inner = inner;
		}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ClipState CurrentState => clipStack.IsEmpty() ? null : clipStack.PeekState();

	/// <summary>
	/// Resolved at call time, so a forwarded drawing call reaches the top scope's context, or inner
	/// when no scope is open.
	/// </summary>
	public DrawingContextBase GetTarget() => CurrentState?.context ?? inner;

	public override int PageNumber => inner.PageNumber;

	public override int LineNumber { get => inner.LineNumber; set => inner.LineNumber = value; }

	public override void Close()
		{
		// Every open scope is popped and flushed first, so its drawing is not lost.
		while (CurrentState != null)
			{
			var state = CurrentState;
			clipStack.PopState();
			FlushState(state);
			}
		GetTarget().Close();
		}

	public override void Clear(ColorValue2 color) => GetTarget().Clear(color);

	public override void DrawLine(Pen2 pen, Vector2 start, Vector2 end) => GetTarget().DrawLine(pen, start, end);

	public override void DrawRectangle(ColorValue2 fill, Pen2 pen, Bounds rectangle) => GetTarget().DrawRectangle(fill, pen, rectangle);

	public override void DrawRoundedRectangle(ColorValue2 fill, Pen2 pen, Bounds rectangle, SizeD radius) => GetTarget().DrawRoundedRectangle(fill, pen, rectangle, radius);

	public override void DrawEllipse(ColorValue2 fill, Pen2 pen, Vector2 center, SizeD radius) => GetTarget().DrawEllipse(fill, pen, center, radius);

	public override void DrawPolyline(Pen2 pen, Vector2[] points) => GetTarget().DrawPolyline(pen, points);

	public override void DrawPolygon(ColorValue2 fill, Pen2 pen, Vector2[] points, FillRule fillRule) => GetTarget().DrawPolygon(fill, pen, points, fillRule);

	public override void DrawPath(ColorValue2 fill, Pen2 pen, PathBuilder path)
		{
		// A path that is an axis-aligned rectangle after its transform is drawn through
		// DrawRectangle instead.
		if (TryGetRectangle(path, out var rectangle))
			{
			GetTarget().DrawRectangle(fill, pen, rectangle);
			return;
			}

		GetTarget().DrawPath(fill, pen, path);
		}

	private protected override void DrawPathCore(ColorValue2 fill, Pen2 pen, PathBuilder path) => throw new NotSupportedException();

	public override void DrawGlyphRun(TextRun4 glyphRun, Vector2 origin)
		{
		// FlushAll empties the scope stack, so earlier deferred work reaches inner before this
		// glyph run.
		FlushAll();
		GetTarget().DrawGlyphRun(glyphRun, origin);
		}

	public override void DrawGlyphRun(TextRun4 glyphRun, Matrix3x2 transform, Pen2 pen)
		{
		FlushAll();
		GetTarget().DrawGlyphRun(glyphRun, transform, pen);
		}

	public override void DrawImage(CachedResource image, Bounds rectangle)
		{
		FlushAll();
		GetTarget().DrawImage(image, rectangle);
		}

	public override void DrawRoundedRectCorners(ColorValue2 fill, Pen2 pen, Bounds rectangle, double topLeft, double topRight, double bottomRight, double bottomLeft) => GetTarget().DrawRoundedRectCorners(fill, pen, rectangle, topLeft, topRight, bottomRight, bottomLeft);

	public override void Push()
		{
		if (isFlushing)
			{
			GetTarget().Push();
			return;
			}

		// Nothing reaches the target yet; the scope only records until Pop or FlushAll plays it
		// out.
		clipStack.PushState(new DeferredDrawingContext2(this));
		}

	public override void Pop()
		{
		if (isFlushing)
			{
			GetTarget().Pop();
			return;
			}

		// Scopes already opened by FlushAll on the target are closed there, one level per Pop, once
		// no deferred scope pushed after them is left.
		if (flushedDepth > 0 && clipStack.IsEmpty())
			{
			flushedDepth--;
			GetTarget().Pop();
			return;
			}

		// With no scope left and flushedDepth at zero, PopState throws InvalidOperationException.
		var state = CurrentState;
		clipStack.PopState();
		FlushState(state);
		}

	private void FlushState(ClipState state)
		{
		// A scope with nothing queued is dropped without touching the target, and its bounds and
		// transform are discarded with it.
		var deferred = state?.context as DeferredDrawingContext2;
		if (deferred == null || deferred.GetPendingActions().Count == 0)
			return;

		var target = GetTarget();
		isFlushing = true;

		var bounds = state.bounds;
		var clip = deferred.ResolveCurrentClip();
		// A clip is applied only when it would cut something: for bounds (0,0,100,100) and a
		// resolved clip of (10,10,50,50) the bounds contain the clip, so needsClip is false.
		bool needsClip = !bounds.IsEmpty() && !clip.IsEmpty() && !clip.IsInfinite() && !bounds.Contains(clip), pushed;

		// A target Push brackets the replay when a clip is needed or the scope's transform is not
		// identity; pushed remembers this for the closing Pop.
		if (pushed = needsClip || !deferred.GetCurrentTransform().IsIdentity)
			target.Push();

		if (needsClip)
			target.IntersectClip(bounds);

		// When the next scope down is itself deferred, its actions and resolved clip are handed
		// over to wait for that scope's own Pop; otherwise they run now on inner.
		if (target is DeferredDrawingContext2 deferredTarget)
			{
			deferredTarget.GetCurrentNode().AddClip(deferred.ResolveCurrentClip(), true, true);
			while (deferred.GetPendingActions().Count > 0)
				deferredTarget.GetPendingActions().Enqueue(deferred.GetPendingActions().Dequeue());
			}
		else
			{
			while (deferred.GetPendingActions().Count > 0)
				deferred.GetPendingActions().Dequeue().Invoke();
			}

		if (pushed)
			target.Pop();

		isFlushing = false;
		}

	private void FlushAll()
		{
		// Pops scopes from the top down; the loop ends on an empty stack because every scope
		// created by Push holds a DeferredDrawingContext2.
		for (var state = CurrentState; state?.context is DeferredDrawingContext2 deferred; state = CurrentState)
			{
			clipStack.PopState();
			flushedDepth++;

			var target = GetTarget();
			isFlushing = true;

			var bounds = state.bounds;
			// Unlike FlushState, this Push is unconditional and stays open after the loop.
			target.Push();

			if (!bounds.IsEmpty())
				target.IntersectClip(bounds);

			while (deferred.GetPendingActions().Count > 0)
				deferred.GetPendingActions().Dequeue().Invoke();

			isFlushing = false;
			}
		}

	public override void PrependTransform(Matrix3x2 transform)
		{
		if (!transform.IsIdentity)
			GetTarget().PrependTransform(transform);
		}

	public override void IntersectClip(Bounds clip)
		{
		if (CurrentState == null || isFlushing)
			{
			GetTarget().IntersectClip(clip);
			return;
			}

		// Inside a scope the rectangle is only recorded, replacing that scope's earlier bounds
		// rather than intersecting with them, and it is applied when the scope is flushed.
		CurrentState.bounds = clip;
		}

	public override void IntersectClip(PathBuilder clip)
		{
		// Rectangular paths stay deferred through the Bounds overload; any other shape forces a
		// full flush and is clipped on inner.
		if (TryGetRectangle(clip, out var rectangle))
			{
			IntersectClip(rectangle);
			return;
			}

		FlushAll();
		GetTarget().IntersectClip(clip);
		}

	public override void IntersectClip(IEnumerable<(TextRun4, Matrix3x2)> clip)
		{
		FlushAll();
		GetTarget().IntersectClip(clip);
		}

	public override void BeginHyperlink(string uri, bool isInternal, int pageIndex, string tooltip) => GetTarget().BeginHyperlink(uri, isInternal, pageIndex, tooltip);

	public override void EndHyperlink(Bounds area) => GetTarget().EndHyperlink(area);

	public override bool IsSignatureAnnotation(object annotation) => inner.IsSignatureAnnotation(annotation);

	public override DrawingContextBase CreateSignatureDrawingContext(Bounds area) => inner.CreateSignatureDrawingContext(area);

	public override object SignatureDetached => inner.SignatureDetached;

	public override bool CreateBookmarksUsingHeadings => inner.CreateBookmarksUsingHeadings;

	public override bool CreateBookmarksUsingBookmarks => inner.CreateBookmarksUsingBookmarks;

	public override void AddBookmark(int level, string title) => GetTarget().AddBookmark(level, title);

	public override CachedResource GetImageSource(object key) => inner.GetImageSource(key);

	protected override DrawingContextBase CreateImageSourceCore(object key, SizeD size, out CachedResource image) => inner.CreateImageSourceInternal(key, size, out image);

	public override void WriteComment(string comment) => GetTarget().WriteComment(comment);

	[System.Runtime.CompilerServices.SpecialName]
	public override bool HasDrawingFeature() => inner.HasDrawingFeature();

	/// <summary>
	/// Accepts a figure start plus three right-angle lines, then either a closed figure with
	/// nothing more or a fourth line back to the start, all after the path transform. Example:
	/// start (0,0), lines to (10,0), (10,5), (0,5), closed, gives Bounds(0,0,10,5). A rotating
	/// transform makes the edges diagonal, so the check fails.
	/// </summary>
	private bool TryGetRectangle(PathBuilder path, out Bounds rectangle)
		{
		rectangle = Bounds.Empty;

		if (path.GetSegmentCount() is not (4 or 5))
			return false;

		var transform = path.GetTransform();
		var segments = path.GetSegmentEnumerator();

		if (!segments.MoveNext())
			return false;

		var segment = segments.Current;

		if (segment.GetKind() != PathBuilder.SegmentKind.Figure)
			return false;

		var figure = (PathBuilder.PathFigure)segment;
		var first = MatrixExtensions.Transform(transform, figure.GetStartPoint());

		if (!segments.MoveNext())
			return false;

		segment = segments.Current;

		if (segment.GetKind() != PathBuilder.SegmentKind.Line)
			return false;

		var line = (PathBuilder.PathLine)segment;
		var second = MatrixExtensions.Transform(transform, line.GetPoint());
		bool horizontal;

		// Exactly one coordinate may change on the first edge; horizontal records which one, and
		// the following edges must alternate.
		if ((horizontal = first.X != second.X) == (first.Y != second.Y))
			return false;

		if (!segments.MoveNext())
			return false;

		segment = segments.Current;

		if (segment.GetKind() != PathBuilder.SegmentKind.Line)
			return false;

		line = (PathBuilder.PathLine)segment;
		var third = MatrixExtensions.Transform(transform, line.GetPoint());

		if (horizontal)
			{
			if (second.X != third.X || second.Y == third.Y)
				return false;
			}
		else
			{
			if (second.Y != third.Y || second.X == third.X)
				return false;
			}

		if (!segments.MoveNext())
			return false;

		segment = segments.Current;

		if (segment.GetKind() != PathBuilder.SegmentKind.Line)
			return false;

		line = (PathBuilder.PathLine)segment;
		var fourth = MatrixExtensions.Transform(transform, line.GetPoint());

		if (horizontal)
			{
			if (third.Y != fourth.Y || first.X != fourth.X)
				return false;
			}
		else
			{
			if (third.X != fourth.X || first.Y != fourth.Y)
				return false;
			}

		if (figure.IsClosed())
			{
			if (segments.MoveNext())
				return false;
			}
		else
			{
			if (!segments.MoveNext())
				return false;

			segment = segments.Current;

			if (segment.GetKind() != PathBuilder.SegmentKind.Line)
				return false;

			line = (PathBuilder.PathLine)segment;
			Vector2 last = MatrixExtensions.Transform(transform, line.GetPoint());

			if (first != last)
				return false;
			}

		// first and third are opposite corners, so their minimum and maximum give the rectangle
		// whatever the winding direction.
		float left = Math.Min(first.X, third.X), top = Math.Min(first.Y, third.Y), right = Math.Max(first.X, third.X), bottom = Math.Max(first.Y, third.Y);

		rectangle = new Bounds(left, top, right - left, bottom - top);
		return true;
		}

	private sealed class ClipState
		{
		public DrawingContextBase context;
		public Bounds bounds = Bounds.Empty;

		public ClipState(DrawingContextBase context) => this.context = context;
		}

	private sealed class ClipStateStack
		{
		private readonly Stack<ClipState> states = new Stack<ClipState>();

		public ClipStateStack()
			{
			}

		public bool IsEmpty() => states.Count == 0;

		public ClipState PeekState() => states.Peek();

		public void PushState(DrawingContextBase context) => states.Push(new ClipState(context));

		public void PopState()
			{
			if (IsEmpty())
				throw new InvalidOperationException(ResourceStrings.GetString(-1865243958));

			states.Pop();
			}
		}
	}
