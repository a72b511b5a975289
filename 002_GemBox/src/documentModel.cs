/*
 * Text layout pieces: RecordingContext collects positioned glyph runs and inline objects and cuts
 * them into lines, GammaPalette fills a byte ramp from a gamma value, DeferredDrawingContext2
 * buffers drawing between Push and Pop, and ImageBase gives images equality by data key. In
 * RecordingContext, AppendGlyphRun and AppendInlineObject grow the pending content, and BuildLine
 * removes a prefix as a BidiRunCollection, splitting the boundary glyph run when needed. In
 * DeferredDrawingContext2, each Push records into a DeferredDrawingContext entry. Pop, Close and
 * any operation that cannot be recorded replay those actions on the target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

/// <summary>
/// Pending content spans position to position + length. LayoutRuns created with this as provider
/// resolve their index through GetSubEntry or GetObjectAt into the matching list.
/// </summary>
internal sealed class RecordingContext : IResourceProvider
{
	/// <summary>
	/// Width of the last glyph entry, merged pieces included; AppendGlyphRun uses it to predict
	/// where an adjacent run should begin.
	/// </summary>
	private double lastRunWidth;

	/// <summary>
	/// Document offset of the first pending character; BuildLine advances it past each line it
	/// emits.
	/// </summary>
	private int position;

	/// <summary>
	/// Count of pending characters, the sum of the lengths of every entry in runs.
	/// </summary>
	private int length;

	private TextRunList documentStore;

	/// <summary>
	/// Entries in document order; a glyph entry's index points into glyphRuns and an
	/// embedded-object entry's index points into inlineObjects.
	/// </summary>
	private readonly ValueList<LayoutRun> runs = new ValueList<LayoutRun>();

	private readonly ValueList<GlyphRun4> glyphRuns = new ValueList<GlyphRun4>();

	private readonly ValueList<BidiRunResolver> inlineObjects = new ValueList<BidiRunResolver>();

	public int GetPosition()
	{
		return position;
	}

	private void SetPosition(int value)
	{
		position = value;
	}

	public int GetLength()
	{
		return length;
	}

	private void SetLength(int value)
	{
		length = value;
	}

	public TextRunList GetDocumentStore()
	{
		return documentStore;
	}

	private void SetDocumentStore(TextRunList value)
	{
		documentStore = value;
	}

	public int GetEntryCount()
	{
		return runs.Count;
	}

	public LayoutRun this[int index] => runs[index];

	/// <summary>
	/// The lists and lastRunWidth are reset only when length is above zero; with length zero they
	/// are left untouched.
	/// </summary>
	public void Reset(TextRunList store, int start)
	{
		SetDocumentStore(store);
		SetPosition(start);
		if (GetLength() > 0)
		{
			runs.Clear();
			glyphRuns.Clear();
			inlineObjects.Clear();
			lastRunWidth = 0.0;
			SetLength(0);
		}
	}

	/// <summary>
	/// Returns true when a new entry was added, false when the run was merged into the last one.
	/// Merging needs a last glyph entry, an adjacent glyph run and, unless ignorePosition, a
	/// location within 1E-06 of where that entry ends. Example: last entry at X=10 with width 25
	/// expects X=35 left-to-right, or X=-15 right-to-left.
	/// </summary>
	public bool AppendGlyphRun(Vector2 location, GlyphRun4 glyphRun, bool ignorePosition)
	{
		int count = glyphRun.GetText().Count;
		int lastIndex = runs.Count - 1;
		if (lastIndex >= 0)
		{
			LayoutRun lastRun = runs[lastIndex];
			if (lastRun.GetKind() == RunKind2.Glyphs)
			{
				GlyphRun4 lastGlyphRun = lastRun.GetGlyphRun();
				bool canMerge = true;
				if (!ignorePosition)
				{
					Vector2 expected = GeometryHelpers.CreateVector(lastRun.GetPosition().X + (lastGlyphRun.Context.GetFlowDirection() == TextRunList.LeftToRight ? lastRunWidth : -lastRunWidth), lastRun.GetPosition().Y);
					canMerge = MatrixExtensions.IsWithinDistance(in location, in expected, 1E-06f);
				}
				if (canMerge && lastGlyphRun.IsAdjacentTo(in glyphRun))
				{
					// The merged entry keeps its start, position and index and only gains length,
					// so its index still points at the grown glyph run.
					runs[lastIndex] = new LayoutRun(lastRun.GetStart(), lastRun.GetLength() + count, RunKind2.Glyphs, lastRun.GetPosition(), lastRun.GetIndex(), this);
					glyphRuns[lastRun.GetIndex()] = lastGlyphRun.Append(in glyphRun);
					lastRunWidth += glyphRun.GetWidth();
					SetLength(GetLength() + count);
					return false;
				}
			}
		}
		// Starts right after the pending content; the index equals glyphRuns.Count before the Add,
		// so it points at the run added next.
		runs.Add(new LayoutRun(GetPosition() + GetLength(), count, RunKind2.Glyphs, location, glyphRuns.Count, this));
		glyphRuns.Add(glyphRun);
		// A new entry resets the width chain, so a later merge measures from this run's position
		// alone.
		lastRunWidth = glyphRun.GetWidth();
		SetLength(GetLength() + count);
		return true;
	}

	public void AppendInlineObject(Vector2 location, BidiRunResolver inlineObject)
	{
		// An inline object always occupies exactly one character.
		runs.Add(new LayoutRun(GetPosition() + GetLength(), 1, RunKind2.EmbeddedObject, location, inlineObjects.Count, this));
		inlineObjects.Add(inlineObject);
		int newLength = GetLength() + 1;
		SetLength(newLength);
	}

	BidiRunCollection IResourceProvider.GetCollection()
	{
		// Pending runs report no collection; the copies BuildLine puts into a line use the line
		// itself as provider.
		return null;
	}

	GlyphRun4 IResourceProvider.GetSubEntry(int index)
	{
		return glyphRuns[index];
	}

	BidiRunResolver IResourceProvider.GetObjectAt(int index)
	{
		return inlineObjects[index];
	}

	/// <summary>
	/// Emits the first request.RunCount entries as a line. When request.Length covers all pending
	/// characters everything is taken; otherwise the boundary glyph run is split first and only the
	/// requested counts of glyph runs and objects are copied.
	/// </summary>
	public BidiRunCollection BuildLine(in LayoutRequest request, bool keepPositions)
	{
		// Zero or negative run counts share the empty array rather than allocating.
		LayoutRun[] lineRuns = ((request.RunCount <= 0) ? Array.Empty<LayoutRun>() : new LayoutRun[request.RunCount]);
		bool consumesAll = request.Length == GetLength();
		GlyphRun4[] lineGlyphRuns;
		BidiRunResolver[] lineObjects;
		if (consumesAll)
		{
			// Nothing will remain to merge into after this line, so the width chain is cleared.
			lastRunWidth = 0.0;
			lineGlyphRuns = glyphRuns.ToArray();
			lineObjects = inlineObjects.ToArray();
		}
		else
		{
			// Splitting happens before copying, so index runCount-1 holds only the head and the
			// tail becomes the first entry left behind.
			SplitBoundaryRun(request.RunCount, request.Length, keepPositions);
			lineGlyphRuns = glyphRuns.ToArray(0, request.GlyphRunCount);
			lineObjects = inlineObjects.ToArray(0, request.InlineObjectCount);
		}
		BidiRunCollection line = new BidiRunCollection(GetPosition(), request.Length + request.BreakLength, request.TrimmedLength + request.BreakLength, request.BreakLength, request.Indent, request.Offset, request.Width, request.Ascent, request.Descent, request.LineHeight, new EdgeThickness(request.PaddingLeft, request.PaddingTop, request.PaddingRight, request.PaddingBottom), GetDocumentStore(), lineRuns, lineGlyphRuns, lineObjects);
		// Copies keep their indexes, which match the line's arrays because those arrays start at
		// list index 0.
		for (int i = 0; i < request.RunCount; i++)
		{
			LayoutRun run = runs[i];
			lineRuns[i] = new LayoutRun(run.GetStart(), run.GetLength(), run.GetKind(), run.GetPosition(), run.GetIndex(), line);
		}
		if (consumesAll)
		{
			glyphRuns.Clear();
			inlineObjects.Clear();
			runs.Clear();
			SetLength(0);
		}
		else
		{
			glyphRuns.RemoveRange(0, request.GlyphRunCount);
			inlineObjects.RemoveRange(0, request.InlineObjectCount);
			runs.RemoveRange(0, request.RunCount);
			// Without keepPositions the remaining entries move left by Indent + Offset; indent 5
			// and offset 3 subtract 8 from each X.
			Vector2 offset = ((!keepPositions) ? GeometryHelpers.CreateVector(-(request.Indent + request.Offset), 0f) : default(Vector2));
			for (int j = 0; j < runs.Count; j++)
			{
				LayoutRun run = runs[j];
				// Indexes are rebased onto the shortened lists: a glyph index 4 after removing 3
				// glyph runs becomes 1.
				runs[j] = new LayoutRun(run.GetStart(), run.GetLength(), run.GetKind(), run.GetPosition() + offset, run.GetIndex() - (run.GetKind() == RunKind2.Glyphs ? request.GlyphRunCount : request.InlineObjectCount), this);
			}
			SetLength(GetLength() - request.Length);
		}
		// The position moves by the length the new line reports, which includes
		// request.BreakLength.
		SetPosition(GetPosition() + line.GetLength());
		return line;
	}

	/// <summary>
	/// Cuts the line's last entry in two when it is a glyph run that runs past the line end.
	/// Example: position 100, lineLength 20, entry start 115 length 10 gives splitOffset 5: head
	/// covers 115 to 119, tail 120 to 124.
	/// </summary>
	private void SplitBoundaryRun(int runCount, int lineLength, bool keepPositions)
	{
		if (runCount <= 0)
		{
			return;
		}
		LayoutRun run = runs[runCount - 1];
		if (run.GetKind() != RunKind2.Glyphs)
		{
			return;
		}
		int splitOffset = GetPosition() + lineLength - run.GetStart();
		// The entry ends at or before the line end, so nothing crosses the boundary.
		if (splitOffset >= run.GetLength())
		{
			return;
		}
		GlyphRun4 glyphRun = run.GetGlyphRun();
		ClusterRun span = glyphRun.GetSpan();
		// Converts the character offset to a glyph offset so both slices cut on the same cluster
		// boundary.
		int glyphOffset = glyphRun.GetRelativeIndex(splitOffset);
		GlyphRun4 head = glyphRun.Slice(0, splitOffset, 0, glyphOffset);
		GlyphRun4 tail = glyphRun.Slice(splitOffset, span.GetCharacterCount() - splitOffset, glyphOffset, span.GetGlyphCount() - glyphOffset);
		glyphRuns[run.GetIndex()] = head;
		glyphRuns.Insert(run.GetIndex() + 1, tail);
		LayoutRun headRun = new LayoutRun(run.GetStart(), splitOffset, run.GetKind(), run.GetPosition(), run.GetIndex(), this);
		// Unless keepPositions, the tail starts one head width further along the flow direction,
		// leftward for right-to-left.
		LayoutRun tailRun = new LayoutRun(run.GetStart() + splitOffset, run.GetLength() - splitOffset, run.GetKind(), run.GetPosition() + (keepPositions ? default(Vector2) : GeometryHelpers.CreateVector(head.Context.GetFlowDirection() == TextRunList.LeftToRight ? head.GetWidth() : -head.GetWidth(), 0f)), run.GetIndex() + 1, this);
		runs[runCount - 1] = headRun;
		runs.Insert(runCount, tailRun);
		// The Insert shifted later glyph runs by one, so later glyph entries get index + 1; object
		// entries keep theirs.
		for (int i = runCount + 1; i < runs.Count; i++)
		{
			run = runs[i];
			if (run.GetKind() == RunKind2.Glyphs)
			{
				runs[i] = new LayoutRun(run.GetStart(), run.GetLength(), run.GetKind(), run.GetPosition(), run.GetIndex() + 1, this);
			}
		}
		// When the tail is the last entry and last glyph run, later merges continue from the tail,
		// so its width becomes the chain width.
		if (runCount == runs.Count - 1 && tailRun.GetIndex() == glyphRuns.Count - 1)
		{
			lastRunWidth = tail.GetWidth();
		}
	}
}
internal sealed class GammaPalette : ByteBufferEntry
{
	/// <summary>
	/// Fills data with round((i / (count - 1)) ^ gamma * maxValue), gamma read as fixed point from
	/// table entry 0. Example: count 256, gamma 2, maxValue 255, i 128 gives 0.252 * 255 = 64.25,
	/// plus 0.5 floored to 64.
	/// </summary>
	public GammaPalette(GlyphIndexTable table, int count, byte maxValue)
		: base(table, count, maxValue)
	{
		double gamma = GlyphIndexTable.FromFixedPoint(table.GetEntry(0));
		for (int i = 0; i < count; i++)
		{
			data[i] = (byte)Math.Floor(Math.Pow((double)i / (double)(count - 1), gamma) * maxValue + 0.5);
		}
	}
}
/// <summary>
/// Each Push starts a recording entry instead of touching the target. Pop replays it with its clip;
/// glyph runs, images and non-rectangular clips force early replay, which leaves a Push open on the
/// target counted by flushedDepth.
/// </summary>
internal sealed class DeferredDrawingContext2 : DrawingContext3
{
	/// <summary>
	/// Clip starts as PreciseRect.Empty and holds the rectangle passed to IntersectClip while the
	/// entry is current.
	/// </summary>
	private sealed class DeferredEntry
	{
		public DrawingContext3 Target;

		public PreciseRect Clip = PreciseRect.Empty;

		public DeferredEntry(DrawingContext3 target)
		{
			Target = target;
		}
	}

	private sealed class EntryStack
	{
		private readonly Stack<DeferredEntry> items = new Stack<DeferredEntry>();

		public bool IsEmpty()
		{
			return items.Count == 0;
		}

		public DeferredEntry PeekEntry()
		{
			return items.Peek();
		}

		public void PushEntry(DrawingContext3 target)
		{
			items.Push(new DeferredEntry(target));
		}

		/// <summary>
		/// An unbalanced pop throws with the library's message rather than Stack's own.
		/// </summary>
		public void PopEntry()
		{
			if (IsEmpty())
			{
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898436757));
			}
			items.Pop();
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DrawingContext3 inner;

	/// <summary>
	/// True while recorded actions replay; Push, Pop and IntersectClip then go straight to the
	/// target so replayed calls are not recorded again.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isFlushing;

	/// <summary>
	/// Number of entries replayed early by ApplyPendingEntries, each leaving one open Push on the
	/// target for a later Pop to close.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int flushedDepth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Queue<Action> pendingActions = new Queue<Action>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EntryStack entries = new EntryStack();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DeferredEntry CurrentEntry
	{
		get
		{
			if (!entries.IsEmpty())
			{
				return entries.PeekEntry();
			}
			return null;
		}
	}

	/// <inheritdoc />
	public override int PageNumber
	{
		get
		{
			return inner.PageNumber;
		}
	}

	/// <inheritdoc />
	public override int LineNumber
	{
		get
		{
			return inner.LineNumber;
		}
		set
		{
			inner.LineNumber = value;
		}
	}

	/// <inheritdoc />
	public override object SignatureDetached
	{
		get
		{
			return inner.SignatureDetached;
		}
	}

	/// <inheritdoc />
	public override bool CreateBookmarksUsingHeadings
	{
		get
		{
			return inner.CreateBookmarksUsingHeadings;
		}
	}

	/// <inheritdoc />
	public override bool CreateBookmarksUsingBookmarks
	{
		get
		{
			return inner.CreateBookmarksUsingBookmarks;
		}
	}

	public DeferredDrawingContext2(DrawingContext3 target)
	{
		inner = target;
	}

	/// <summary>
	/// Inside a Push this is the current recorder, so forwarded drawing calls land there rather
	/// than on the inner context.
	/// </summary>
	public DrawingContext3 GetTarget()
	{
		return CurrentEntry?.Target ?? inner;
	}

	/// <inheritdoc />
	public override void Close()
	{
		// Entries are flushed from the top down so nested content replays into its enclosing
		// recorder before the final Close.
		while (CurrentEntry != null)
		{
			DeferredEntry entry = CurrentEntry;
			entries.PopEntry();
			FlushEntry(entry);
		}
		GetTarget().Close();
	}

	/// <inheritdoc />
	public override void Clear(Brush4 brush)
	{
		GetTarget().Clear(brush);
	}

	/// <inheritdoc />
	public override void DrawLine(Stroke stroke, Vector2 start, Vector2 end)
	{
		GetTarget().DrawLine(stroke, start, end);
	}

	/// <inheritdoc />
	public override void DrawRectangle(Brush4 brush, Stroke stroke, PreciseRect rectangle)
	{
		GetTarget().DrawRectangle(brush, stroke, rectangle);
	}

	/// <inheritdoc />
	public override void DrawRoundedRectangle(Brush4 brush, Stroke stroke, PreciseRect rectangle, DoubleSize radius)
	{
		GetTarget().DrawRoundedRectangle(brush, stroke, rectangle, radius);
	}

	/// <inheritdoc />
	public override void DrawEllipse(Brush4 brush, Stroke stroke, Vector2 center, DoubleSize radius)
	{
		GetTarget().DrawEllipse(brush, stroke, center, radius);
	}

	/// <inheritdoc />
	public override void FillPolygon(Stroke stroke, Vector2[] points)
	{
		GetTarget().FillPolygon(stroke, points);
	}

	/// <inheritdoc />
	public override void DrawPolygon(Brush4 brush, Stroke stroke, Vector2[] points, FillRule2 fillRule)
	{
		GetTarget().DrawPolygon(brush, stroke, points, fillRule);
	}

	/// <inheritdoc />
	public override void DrawPath(Brush4 brush, Stroke stroke, PathGeometry4 geometry)
	{
		// Paths that are axis-aligned rectangles after their transform are drawn as rectangles.
		if (TryGetRectangle(geometry, out var rectangle))
		{
			GetTarget().DrawRectangle(brush, stroke, rectangle);
			return;
		}
		GetTarget().DrawPath(brush, stroke, geometry);
	}

	/// <inheritdoc />
	private protected override void DrawPathCore(Brush4 brush, Stroke stroke, PathGeometry4 geometry)
	{
		// Unreachable through this class, because DrawPath is overridden and forwards to the
		// target directly.
		throw new NotSupportedException();
	}

	/// <inheritdoc />
	public override void DrawGlyphRun(GlyphRun4 glyphRun, Vector2 origin)
	{
		// Glyph runs are not recorded: open entries are replayed first and the run goes to the
		// real target.
		ApplyPendingEntries();
		GetTarget().DrawGlyphRun(glyphRun, origin);
	}

	/// <inheritdoc />
	public override void DrawGlyphRun(GlyphRun4 glyphRun, Matrix3x2 transform, Stroke stroke)
	{
		ApplyPendingEntries();
		GetTarget().DrawGlyphRun(glyphRun, transform, stroke);
	}

	/// <inheritdoc />
	public override void DrawImage(ImageSource3 image, PreciseRect rectangle)
	{
		ApplyPendingEntries();
		GetTarget().DrawImage(image, rectangle);
	}

	/// <inheritdoc />
	public override void DrawArc(Brush4 brush, Stroke stroke, PreciseRect rectangle, double topLeft, double topRight, double bottomRight, double bottomLeft)
	{
		GetTarget().DrawArc(brush, stroke, rectangle, topLeft, topRight, bottomRight, bottomLeft);
	}

	/// <inheritdoc />
	public override void Push()
	{
		if (isFlushing)
		{
			GetTarget().Push();
		}
		else
		{
			// The new recorder wraps this context and becomes what GetTarget returns until the
			// matching Pop.
			entries.PushEntry(new DeferredDrawingContext(this));
		}
	}

	/// <inheritdoc />
	public override void Pop()
	{
		if (isFlushing)
		{
			GetTarget().Pop();
			return;
		}
		// With no entries left, this Pop matches a Push that ApplyPendingEntries already issued on
		// the target.
		if (flushedDepth > 0 && entries.IsEmpty())
		{
			flushedDepth--;
			GetTarget().Pop();
			return;
		}
		DeferredEntry entry = CurrentEntry;
		entries.PopEntry();
		FlushEntry(entry);
	}

	/// <summary>
	/// Replays a popped entry's actions into the new current target. Entries that recorded nothing
	/// are dropped with no Push at all; if the target is itself a recorder, the actions are moved
	/// into its queue and its clip grows by the entry's bounds.
	/// </summary>
	private void FlushEntry(DeferredEntry entry)
	{
		if (!(entry?.Target is DeferredDrawingContext deferred) || deferred.GetPendingActions().Count == 0)
		{
			return;
		}
		DrawingContext3 target = GetTarget();
		isFlushing = true;
		PreciseRect clip = entry.Clip;
		PreciseRect bounds = deferred.GetClipBounds();
		// Clipping is needed only when clip and bounds are valid, bounds has area and the two
		// differ; a clip equal to the drawn bounds changes nothing.
		bool needsClip = !clip.IsNegative() && !bounds.IsNegative() && !bounds.IsDegenerate() && !clip.NearlyEquals(bounds);
		// A transform left on the recorder also needs a Push/Pop pair so it does not leak into the
		// target.
		bool needsPush = needsClip || !deferred.GetCurrentTransform().IsIdentity;
		if (needsPush)
		{
			target.Push();
		}
		if (needsClip)
		{
			target.IntersectClip(clip);
		}
		if (target is DeferredDrawingContext deferredTarget)
		{
			deferredTarget.GetClip().Include(deferred.GetClipBounds(), true, true);
			while (deferred.GetPendingActions().Count > 0)
			{
				deferredTarget.GetPendingActions().Enqueue(deferred.GetPendingActions().Dequeue());
			}
		}
		else
		{
			while (deferred.GetPendingActions().Count > 0)
			{
				deferred.GetPendingActions().Dequeue()();
			}
		}
		if (needsPush)
		{
			target.Pop();
		}
		isFlushing = false;
	}

	/// <summary>
	/// Replays every open recorder from the top down, stopping at the first entry that is not a
	/// DeferredDrawingContext. Each replay pushes the target and applies the entry's clip; that
	/// Push stays open and is counted in flushedDepth.
	/// </summary>
	private void ApplyPendingEntries()
	{
		DeferredEntry entry;
		for (entry = CurrentEntry; entry?.Target is DeferredDrawingContext deferred; entry = CurrentEntry)
		{
			entries.PopEntry();
			flushedDepth++;
			DrawingContext3 target = GetTarget();
			isFlushing = true;
			PreciseRect clip = entry.Clip;
			target.Push();
			if (!clip.IsNegative())
			{
				target.IntersectClip(clip);
			}
			while (deferred.GetPendingActions().Count > 0)
			{
				deferred.GetPendingActions().Dequeue()();
			}
			isFlushing = false;
		}
	}

	/// <inheritdoc />
	public override void PrependTransform(Matrix3x2 transform)
	{
		// Identity transforms change nothing and are not forwarded.
		if (!transform.IsIdentity)
		{
			GetTarget().PrependTransform(transform);
		}
	}

	/// <inheritdoc />
	public override void IntersectClip(PreciseRect clip)
	{
		// While recording, the rectangle is stored on the entry and applied at replay; a second
		// call replaces the stored one.
		if (CurrentEntry == null || isFlushing)
		{
			GetTarget().IntersectClip(clip);
		}
		else
		{
			CurrentEntry.Clip = clip;
		}
	}

	/// <inheritdoc />
	public override void IntersectClip(PathGeometry4 geometry)
	{
		// Rectangular geometry takes the recordable path; any other shape needs the real target,
		// so open entries are replayed first.
		if (TryGetRectangle(geometry, out var rectangle))
		{
			IntersectClip(rectangle);
			return;
		}
		ApplyPendingEntries();
		GetTarget().IntersectClip(geometry);
	}

	/// <inheritdoc />
	public override void IntersectClip(IEnumerable<(GlyphRun4, Matrix3x2)> glyphRuns)
	{
		ApplyPendingEntries();
		GetTarget().IntersectClip(glyphRuns);
	}

	/// <inheritdoc />
	public override void BeginHyperlink(string uri, bool isInternal, int pageIndex, string bookmarkName)
	{
		GetTarget().BeginHyperlink(uri, isInternal, pageIndex, bookmarkName);
	}

	/// <inheritdoc />
	public override void EndHyperlink(PreciseRect bounds)
	{
		GetTarget().EndHyperlink(bounds);
	}

	/// <inheritdoc />
	public override bool IsSignatureAnnotation(object annotation)
	{
		// Signature, image and tagging queries always use the inner context, ignoring open
		// entries.
		return inner.IsSignatureAnnotation(annotation);
	}

	/// <inheritdoc />
	public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect bounds)
	{
		return inner.CreateSignatureDrawingContext(bounds);
	}

	/// <inheritdoc />
	public override void AddBookmark(int level, string title)
	{
		GetTarget().AddBookmark(level, title);
	}

	/// <inheritdoc />
	public override ImageSource3 GetImageSource(object key)
	{
		return inner.GetImageSource(key);
	}

	/// <inheritdoc />
	protected override DrawingContext3 CreateImageSourceCore(object key, DoubleSize size, out ImageSource3 imageSource)
	{
		return inner.CreateImageSource(key, size, out imageSource);
	}

	/// <inheritdoc />
	public override void WriteComment(string comment)
	{
		GetTarget().WriteComment(comment);
	}

	/// <inheritdoc />
	public override bool IsTagged()
	{
		return inner.IsTagged();
	}

	/// <summary>
	/// Accepts a figure whose transformed points form an axis-aligned rectangle: start, three
	/// lines, then a closed figure or a fourth line back to start. Example: (0,0), (10,0), (10,5),
	/// (0,5), closed, gives rectangle (0, 0, 10, 5).
	/// </summary>
	private bool TryGetRectangle(PathGeometry4 geometry, out PreciseRect rectangle)
	{
		rectangle = PreciseRect.Empty;
		PathGeometry4.GeometryKind kind = geometry.GetGeometryKind();
		if (kind != PathGeometry4.GeometryKind.Rectangle && kind != PathGeometry4.GeometryKind.RectangleFigure)
		{
			return false;
		}
		Matrix3x2 transform = geometry.GetTransform();
		PathGeometry4.FigureEnumerator segments = geometry.GetSegments();
		if (!segments.MoveNext())
		{
			return false;
		}
		PathGeometry4.PathSegment segment = segments.Current;
		if (segment.GetKind() != PathGeometry4.SegmentKind.Figure)
		{
			return false;
		}
		PathGeometry4.PathFigure figure = (PathGeometry4.PathFigure)segment;
		Vector2 point = figure.GetStartPoint();
		Vector2 start = MatrixExtensions.TransformPoint(in transform, in point);
		if (!segments.MoveNext())
		{
			return false;
		}
		segment = segments.Current;
		if (segment.GetKind() != PathGeometry4.SegmentKind.Line)
		{
			return false;
		}
		point = ((PathGeometry4.LineSegment)segment).GetPoint();
		Vector2 second = MatrixExtensions.TransformPoint(in transform, in point);
		// The first edge must change exactly one coordinate; diagonal or zero-length edges fail.
		bool horizontal = start.X != second.X;
		bool vertical = start.Y != second.Y;
		if (horizontal == vertical)
		{
			return false;
		}
		if (!segments.MoveNext())
		{
			return false;
		}
		segment = segments.Current;
		if (segment.GetKind() != PathGeometry4.SegmentKind.Line)
		{
			return false;
		}
		point = ((PathGeometry4.LineSegment)segment).GetPoint();
		Vector2 third = MatrixExtensions.TransformPoint(in transform, in point);
		// The second edge must turn a right angle: fixed X with changing Y after a horizontal
		// edge, the reverse after a vertical one.
		if (horizontal)
		{
			if (second.X != third.X || second.Y == third.Y)
			{
				return false;
			}
		}
		else if (second.Y != third.Y || second.X == third.X)
		{
			return false;
		}
		if (!segments.MoveNext())
		{
			return false;
		}
		segment = segments.Current;
		if (segment.GetKind() != PathGeometry4.SegmentKind.Line)
		{
			return false;
		}
		point = ((PathGeometry4.LineSegment)segment).GetPoint();
		Vector2 fourth = MatrixExtensions.TransformPoint(in transform, in point);
		if (horizontal)
		{
			if (third.Y != fourth.Y || start.X != fourth.X)
			{
				return false;
			}
		}
		else if (third.X != fourth.X || start.Y != fourth.Y)
		{
			return false;
		}
		// A closed figure must end after four points; an open one needs a fifth line exactly at
		// the start point.
		if (figure.IsClosed())
		{
			if (segments.MoveNext())
			{
				return false;
			}
		}
		else
		{
			if (!segments.MoveNext())
			{
				return false;
			}
			segment = segments.Current;
			if (segment.GetKind() != PathGeometry4.SegmentKind.Line)
			{
				return false;
			}
			point = ((PathGeometry4.LineSegment)segment).GetPoint();
			Vector2 closing = MatrixExtensions.TransformPoint(in transform, in point);
			if (start != closing)
			{
				return false;
			}
		}
		// Start and third point are opposite corners, so their extremes give the rectangle
		// whatever the winding.
		float minX = Math.Min(start.X, third.X);
		float minY = Math.Min(start.Y, third.Y);
		float maxX = Math.Max(start.X, third.X);
		float maxY = Math.Max(start.Y, third.Y);
		rectangle = new PreciseRect(minX, minY, maxX - minX, maxY - minY);
		return true;
	}
}
/// <summary>
/// Images compare and hash by DataKey alone. By default an image is not drawable, Draw and WithCrop
/// throw, Crop is empty and WithScale returns the same instance.
/// </summary>
internal abstract class ImageBase : IEquatable<ImageBase>, IFormattable
{
	public abstract object DataKey
	{
		get;
	}

	public abstract DoubleSize Size
	{
		get;
	}

	public virtual EdgeThickness Crop
	{
		get
		{
			return default(EdgeThickness);
		}
	}

	public virtual bool IsDrawable
	{
		get
		{
			return false;
		}
	}

	protected ImageBase()
	{
	}

	public virtual void Draw(DrawingContext3 context)
	{
		throw new NotSupportedException();
	}

	public virtual ImageBase WithCrop(EdgeThickness crop)
	{
		throw new NotSupportedException();
	}

	public virtual ImageBase WithScale(double scale)
	{
		return this;
	}

	public override int GetHashCode()
	{
		return DataKey.GetHashCode();
	}

	/// <summary>
	/// Sealed so every equality check goes through Equals(ImageBase), which subclasses can
	/// override.
	/// </summary>
	public sealed override bool Equals(object obj)
	{
		return Equals(obj as ImageBase);
	}

	public virtual bool Equals(ImageBase other)
	{
		if (other != null)
		{
			return DataKey.Equals(other.DataKey);
		}
		return false;
	}

	public sealed override string ToString()
	{
		return ToString(null, null);
	}

	public abstract string ToString(string format, IFormatProvider formatProvider);

	/// <summary>
	/// Scales Size into bounds at the origin; size 100x50 with scale (2, 0.5) gives 200x25. A zero
	/// or negative scale component fails with default bounds.
	/// </summary>
	public bool TryGetBounds(Vector2 scale, out PreciseRect bounds)
	{
		if (scale.X <= 0f || scale.Y <= 0f)
		{
			bounds = default(PreciseRect);
			return false;
		}
		DoubleSize size = Size;
		bounds = new PreciseRect(0.0, 0.0, size.GetWidth() * scale.X, size.GetHeight() * scale.Y);
		return true;
	}
}
