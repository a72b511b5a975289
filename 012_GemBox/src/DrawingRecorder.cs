/*
 * Records drawing calls into a WPF DrawingGroup through a DrawingContext opened on it, converting
 * the library's fills, pens, paths, glyph runs and images through the render options before
 * forwarding them. Transforms and clips are pushed on the context and mirrored in pushedEntries,
 * which lets Save/Restore pop exactly the pushes made since the matching Save. It also lets a new
 * frame close the current group, open a fresh one and replay the same pushes. Most shape calls
 * first pass a lazily caching bounds struct to BoundsExtensions.UpdateBounds. Complete unwinds
 * frames and pushes, closes the context and, when wjk() holds, flattens redundant nested groups.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using SWMD = System.Windows.Media.DrawingContext;
using SWMDG = System.Windows.Media.DrawingGroup;
using SWMG = System.Windows.Media.Geometry;
using SWMGD = System.Windows.Media.GlyphRun;
using SWMIS = System.Windows.Media.ImageSource;
using SWMTR = System.Windows.Media.Transform;

internal partial class DrawingRecorder : DrawingContext2 {
	/// <summary>
	/// One saved pushCount per outstanding Save. Restore pops it back after undoing the pushes made
	/// since that Save.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Stack<int> savedPushCounts;
	/// <summary>
	/// Every transform or clip currently pushed on CurrentContext, oldest first. Each entry must be
	/// a Transform or a Geometry, because the frame replay throws on anything else.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly List<System.Windows.Freezable> pushedEntries;
	/// <summary>
	/// Each entry holds the group that was being recorded when a new frame began, with its blend
	/// mode, clip and pending count.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Stack<RecordingFrame> frames;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly RenderOptions2 renderOptions;
	/// <summary>
	/// CurrentGroup and CurrentContext are replaced together when a frame starts. The VisualHost
	/// recorder reads CurrentGroup after Complete has closed the context.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] protected SWMDG CurrentGroup;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] protected SWMD CurrentContext;
	/// <summary>
	/// Number of pushes made since the latest Save, or since construction when no Save is
	/// outstanding.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private int pushCount;
	/// <summary>
	/// Saved into each new frame and reset to zero when one starts.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private int pendingCount;

	/// <summary>
	/// With applyResolution, a 96/72 scale on both axes is pushed through AddTransform, so 72 input
	/// units become 96 WPF units. Because the scale is an ordinary entry, it counts toward
	/// pushCount, is replayed in every new frame and is popped by Complete.
	/// </summary>
	public DrawingRecorder(RenderOptions2 options, bool applyResolution = true)
	{
		savedPushCounts = new Stack<int>();
		pushedEntries = new List<System.Windows.Freezable>();
		frames = new Stack<RecordingFrame>();
		renderOptions = options;

		CurrentContext = (CurrentGroup = new SWMDG()).Open();

		if (applyResolution)
		{
			var matrix = VectorFactory.pxz(96f / 72f, 96f / 72f);
			AddTransform(GeometryExtensions.lkt(in matrix));
		}
	}

	[SpecialName]
	public override int GetBaseDepth() => renderOptions.anza();

	[SpecialName]
	public override int GetDepth() => renderOptions.anzc();

	[SpecialName]
	public override void SetDepth(int value) => renderOptions.anzd(value);

	[SpecialName]
	private protected override ArcMode GetPositionMode() => renderOptions.wjl();

	/// <summary>
	/// Flush is called until frames is empty, so each call must remove a frame or this loop never
	/// ends. Frames are flushed before the remaining pushes are popped. RemoveLast leaves pushCount
	/// unchanged here.
	/// </summary>
	public override void Complete()
	{
		while (frames.Count > 0)
			Flush();

		while (pushedEntries.Count > 0)
			RemoveLast();

		CurrentContext.Close();

		if (!renderOptions.wjk())
			return;

		Simplify(CurrentGroup);
	}

	/// <summary>
	/// Returns true when the group can be dissolved into its parent. That needs no transform, a
	/// rectangle clip containing all of its content, opacity 1 and no opacity mask. A group with no
	/// clip, any transform or a non-rectangular clip is kept. Frozen groups can't be changed, so
	/// they are left as they are.
	/// </summary>
	private static bool Simplify(SWMDG drawingGroup)
	{
		if (drawingGroup.IsFrozen)
			return false;

		// Inline child groups whose clip, transform and opacity have no effect, reducing nesting depth.
		for (int index = drawingGroup.Children.Count - 1; index >= 0; index--)
			if (drawingGroup.Children[index] is SWMDG group && Simplify(group))
			{
				drawingGroup.Children.RemoveAt(index);

				for (int childIndex = 0; childIndex < group.Children.Count; childIndex++)
					drawingGroup.Children.Insert(index + childIndex, group.Children[childIndex]);

				// The moved children are cleared from the dissolved group, so each drawing now has
				// a single parent.
				group.Children.Clear();
			}

		if (drawingGroup.Transform == null && drawingGroup.ClipGeometry is System.Windows.Media.RectangleGeometry rect)
		{
			// The clip is cleared before Bounds is read, so the bounds measure the unclipped
			// content. If the rectangle fails to contain them, the clip is put back and the group
			// is kept.
			drawingGroup.ClipGeometry = null;

			if (!rect.Rect.Contains(drawingGroup.Bounds))
			{
				drawingGroup.ClipGeometry = rect;
				return false;
			}

			// When the rectangle covers everything, the clip stays removed even if opacity
			// prevents inlining, because it clipped nothing.
			return drawingGroup.Opacity == 1 && drawingGroup.OpacityMask == null;
		}

		return false;
	}

	/// <summary>
	/// Fills a fixed rectangle from (0,0) to (10000,10000) in current coordinates with the
	/// converted brush and no pen. Content outside that range isn't painted.
	/// </summary>
	public override void ClipTo(PaletteEntry background) => CurrentContext.DrawRectangle(renderOptions.wjp(background),
			null, new System.Windows.Rect(0, 0, 10000, 10000));

	public override void DrawLine(Pen2 lineStyle, System.Numerics.Vector2 start, System.Numerics.Vector2 end)
	{
		// The struct holds the converted WPF points, and the line is drawn from its fields after
		// UpdateBounds has received it by ref.
		var lineBounds = new LineBoundsCache(GeometryExtensions.ToWpfPoint(in start), GeometryExtensions.ToWpfPoint(in end), in lineStyle, renderOptions);

		BoundsExtensions.UpdateBounds(ref lineStyle, ref lineBounds, ArcMode.Absolute);

		CurrentContext.DrawLine(renderOptions.wjq(lineStyle), lineBounds.StartPoint, lineBounds.EndPoint);
	}

	/// <summary>
	/// Fill bounds are reported only when sko() is false, using the wjl() position mode. Stroke
	/// bounds are reported only when hyi() is false, always in ArcMode.Absolute. The rectangle is
	/// drawn in every case, with both styles converted by wjp and wjq.
	/// </summary>
	public override void DrawRectangle(PaletteEntry background, Pen2 lineStyle, Bounds area)
	{
		if (!background.sko())
		{
			var bgs = new RectFill(in area);

			BoundsExtensions.UpdateBounds(ref background, ref bgs, renderOptions.wjl());
		}

		if (!lineStyle.hyi())
		{
			var lts = new RectStroke(in area, lineStyle.hyh());

			BoundsExtensions.UpdateBounds(ref lineStyle, ref lts, ArcMode.Absolute);
		}

		CurrentContext.DrawRectangle(renderOptions.wjp(background), renderOptions.wjq(lineStyle), (System.Windows.Rect)area);
	}

	/// <summary>
	/// Same reporting rules as DrawRectangle. The two components of corners become the X and Y
	/// corner radii.
	/// </summary>
	public override void DrawRectangleStyled(PaletteEntry background, Pen2 lineStyle, Bounds area, DoubleSize corners)
	{
		if (!background.sko())
		{
			var bgs = new RectFill(in area);

			BoundsExtensions.UpdateBounds(ref background, ref bgs, renderOptions.wjl());
		}

		if (!lineStyle.hyi())
		{
			var lts = new RectStroke(in area, lineStyle.hyh());

			BoundsExtensions.UpdateBounds(ref lineStyle, ref lts, ArcMode.Absolute);
		}

		CurrentContext.DrawRoundedRectangle(renderOptions.wjp(background), renderOptions.wjq(lineStyle), (System.Windows.Rect)area, corners.akxy(), corners.akya());
	}

	public override void DrawPointStyled(PaletteEntry background, Pen2 lineStyle, System.Numerics.Vector2 center, DoubleSize radius)
	{
		// fillBounds stays Bounds.kex unless a fill is present. In that case the fill's cached
		// bounds are passed to OvalStroke for reuse.
		Bounds fillBounds = Bounds.kex;

		if (!background.sko())
		{
			var s = new BoundsBox(center, radius);

			BoundsExtensions.UpdateBounds(ref background, ref s, renderOptions.wjl());

			fillBounds = s.GetCachedBounds();
		}

		if (!lineStyle.hyi())
		{
			var lts = new OvalStroke(center, radius, lineStyle.hyh(), fillBounds);

			BoundsExtensions.UpdateBounds(ref lineStyle, ref lts, ArcMode.Absolute);
		}

		CurrentContext.DrawEllipse(renderOptions.wjp(background), renderOptions.wjq(lineStyle), GeometryExtensions.ToWpfPoint(in center), radius.akxy(), radius.akya());
	}

	public override void Render(PaletteEntry background, Pen2 lineStyle, VectorPath path)
	{
		// The geometry is built once, with true and the wjj() flag, and shared by both bounds
		// structs and the draw call.
		var geometry = path.ahws(true, renderOptions.wjj());

		System.Windows.Media.Geometry fillOutline = null;

		if (!background.sko())
		{
			var s = new TransformedGeometryBoundsCache(path, geometry, renderOptions.wjj());

			BoundsExtensions.UpdateBounds(ref background, ref s, renderOptions.wjl());

			// An untransformed outline the fill struct may have built is handed to the stroke
			// struct as its starting outline, so ResolveGeometry doesn't build it again.
			fillOutline = s.CachedGeometry;
		}

		if (!lineStyle.hyi())
		{
			var lts = new PenGeometryBoundsCache(path, geometry, in lineStyle, renderOptions, fillOutline);

			BoundsExtensions.UpdateBounds(ref lineStyle, ref lts, ArcMode.Absolute);
		}

		CurrentContext.DrawGeometry(renderOptions.wjp(background), renderOptions.wjq(lineStyle), geometry);
	}

	/// <summary>
	/// Draws the same geometry as Render, but skips every bounds update.
	/// </summary>
	private protected override void DrawCore(PaletteEntry background, Pen2 lineStyle, VectorPath path) =>
			CurrentContext.DrawGeometry(renderOptions.wjp(background), renderOptions.wjq(lineStyle),
			path.ahws(true, renderOptions.wjj()));

	public override void DrawText(GlyphRun2 text, System.Numerics.Vector2 point)
	{
		// When wjv fails, nothing is drawn and no bounds are reported. Otherwise the brush comes
		// from text.aowf.afcj(), and the glyph ink box feeds UpdateBounds.
		if (renderOptions.wjv(text, point, out SWMGD glyphRun))
		{
			var background = text.aowf.afcj();

			var glyphBounds = new GlyphRunBoundsCache(glyphRun);

			BoundsExtensions.UpdateBounds(ref background, ref glyphBounds, renderOptions.wjl());

			CurrentContext.DrawGlyphRun(renderOptions.wjp(background), glyphRun);
		}
	}

	public override void DrawText(GlyphRun2 text, System.Numerics.Matrix3x2 matrix, Pen2 lineStyle)
	{
		// The matrix's translation is passed to wjv as the run's origin, then zeroed. The matrix
		// left over decides the path taken. Example: scale 1 with translation (10,20) gives origin
		// (10,20) and an identity matrix, so no transform is applied.
		if (!renderOptions.wjv(text, matrix.Translation, out SWMGD glyphRun))
			return;

		matrix.Translation = default;

		var background = text.aowf.afcj();

		if (matrix.IsIdentity)
			DrawGlyphRun(background, lineStyle, glyphRun);
		else
			DrawTransformedGlyphRun(background, lineStyle, glyphRun, GeometryExtensions.lkt(in matrix));
	}

	public override void DrawImage(IRenderSource image, Bounds area)
	{
		// A CachedDrawing with a recorded drawing is replayed as vectors. A null drawing draws
		// nothing. Any other source is converted by wju, and it is drawn only when that yields an
		// ImageSource.
		if (image is CachedDrawing visual)
		{
			var cachedImage = visual.Drawing;

			if (cachedImage != null)
			{
				var actualRenderSize = visual.Source;

				if (area == new Bounds(actualRenderSize))
					DrawingWriter.wro(CurrentContext, cachedImage, !renderOptions.wjk());
				else
				{
					// The scale is built from the ratios of area.kfi() to akxy() and of area.kfk()
					// to akya(), together with kfe() and kfg(). Example: 200 over 100 gives a
					// factor of 2. It is pushed and popped around this single write, so it never
					// enters pushedEntries.
					var scale = VectorFactory.pyb(
							area.kfi() / actualRenderSize.akxy(),
							area.kfk() / actualRenderSize.akya(), area.kfe(), area.kfg());

					CurrentContext.PushTransform(GeometryExtensions.lkt(in scale));

					DrawingWriter.wro(CurrentContext, cachedImage, !renderOptions.wjk());

					CurrentContext.Pop();
				}
			}
		}
		else if (renderOptions.wju(image) is SWMIS source)
			CurrentContext.DrawImage(source, (System.Windows.Rect)area);
	}

	/// <summary>
	/// True only when every advance width is zero and GlyphOffsets is present. A run with no
	/// advances but with offsets also returns true.
	/// </summary>
	private static bool HasZeroAdvances(System.Windows.Media.GlyphRun glyphRun)
	{
		foreach (double advanceWidth in glyphRun.AdvanceWidths)
		{
			if (advanceWidth != 0)
				return false;
		}

		return glyphRun.GlyphOffsets != null;
	}

	/// <summary>
	/// Lazily yields one single-glyph run per glyph, each built from the slices orr(index, 1) gives
	/// for that glyph. Each run is placed at the baseline origin plus the glyph's offset, with the
	/// Y offset subtracted. Example: origin (10,50) and offset (3,4) give (13,46).
	/// </summary>
	private static IEnumerable<System.Windows.Media.GlyphRun> SplitGlyphRun(SWMGD glyphRun)
	{
		var origin = glyphRun.BaselineOrigin;
		var glyphIndices = (ArrayHelper<ushort>)glyphRun.GlyphIndices;
		var advanceWidths = (ArrayHelper<double>)glyphRun.AdvanceWidths;
		var glyphOffsets = (ArrayHelper<System.Windows.Point>)glyphRun.GlyphOffsets;
		var characters = (ArrayHelper<char>)glyphRun.Characters;

		for (int index = 0, count = glyphRun.GlyphIndices.Count; index < count; index++)
		{
			System.Windows.Point offset = glyphOffsets[index];

			yield return new System.Windows.Media.GlyphRun(glyphRun.GlyphTypeface,
					glyphRun.BidiLevel, false, glyphRun.FontRenderingEmSize,
					(IList<ushort>)glyphIndices.orr(index, 1),
					new System.Windows.Point(origin.X + offset.X, origin.Y - offset.Y),
					(IList<double>)advanceWidths.orr(index, 1), null, (IList<char>)characters.orr(index, 1),
					glyphRun.DeviceFontName, null, null, glyphRun.Language);
		}
	}

	/// <summary>
	/// Starts a new frame. The open group is closed and stacked, and a fresh group is opened with
	/// the same transforms and clips re-pushed. Drawing therefore continues in the same coordinate
	/// space.
	/// </summary>
	public override void __n2a2996efbad3da26d7b5dff2(BlendMode display = BlendMode.Normal, LayerInfo clipBounds = null)
	{
		if (clipBounds != null)
		{
			var context = clipBounds.iyd().skp();

			// The entry count passed to iyj is all entries when no Save is outstanding. Otherwise
			// it excludes the pushes since the latest Save. Example: 5 entries with pushCount 2
			// gives 3.
			if (!context.__ne05bca2232fe018a8419eb4a())
				clipBounds = clipBounds.iyj(pushedEntries, pushedEntries.Count - (savedPushCounts.Count > 0 ? pushCount : 0));
		}

		frames.Push(new RecordingFrame(CurrentGroup, display, clipBounds, pendingCount));

		// Every open push is popped on the old context before it is closed, then replayed oldest
		// first on the new one. pushCount and pushedEntries stay unchanged.
		for (int remaining = pushedEntries.Count; remaining > 0; remaining--)
			CurrentContext.Pop();

		CurrentContext.Close();

		CurrentContext = (CurrentGroup = new SWMDG()).Open();

		for (var enumerator = pushedEntries.GetEnumerator(); enumerator.MoveNext();)
		{
			switch (enumerator.Current)
			{
				case SWMTR transform:
					CurrentContext.PushTransform(transform);

					break;
				case SWMG geometry:
					CurrentContext.PushClip(geometry);

					break;
				default:
					throw new System.NotSupportedException();
			}
		}

		pendingCount = 0;
	}

	public override void Save()
	{
		// Resetting pushCount lets Restore undo only the pushes made after this Save.
		savedPushCounts.Push(pushCount);

		pushCount = 0;
	}

	/// <summary>
	/// Pops the pushes made since the matching Save, then restores the earlier count. A Restore
	/// without a Save throws from Stack.Pop.
	/// </summary>
	public override void Restore()
	{
		while (pushCount > 0)
		{
			RemoveLast();

			pushCount--;
		}

		pushCount = savedPushCounts.Pop();
	}

	private void AddTransform(SWMTR transform)
	{
		// Once pushCount reaches 128, the run of transforms at the top of the stack, limited to
		// pushes since the latest Save, is popped and folded with the new one into a single
		// matrix.
		if (pushCount >= 128)
		{
			// To avoid deep visual tree structure, pop and combine all transforms.

			var matrix = GeometryExtensions.FromWpfTransform(transform);
			int n;

			// The loop stops at the first clip or at the Save boundary, so Restore still pops the
			// right number of entries. If the top entry is a clip, nothing is merged and pushCount
			// can exceed 128.
			for (n = pushedEntries.Count - 1; n >= pushedEntries.Count - pushCount; n--)
			{
				if (pushedEntries[n] is not SWMTR prevTransform)
					break;

				// Multiplication runs from newest to oldest, starting from the incoming transform.
				matrix *= GeometryExtensions.FromWpfTransform(prevTransform);

				CurrentContext.Pop();
			}

			// Example: 128 transforms since the Save are all removed, pushCount drops to 0, and
			// the combined transform is pushed, making it 1.
			int removeCount = pushedEntries.Count - (n + 1);

			if (removeCount > 0)
			{
				pushedEntries.RemoveRange(n + 1, removeCount);

				pushCount -= removeCount;

				// When lkt yields null for the combined matrix, the method returns with nothing
				// pushed and the reduced count kept.
				if ((transform = GeometryExtensions.lkt(in matrix)) == null)
					return;
			}
		}

		CurrentContext.PushTransform(transform);
		pushedEntries.Add(transform);

		pushCount++;
	}

	/// <summary>
	/// Clips are never merged, unlike transforms.
	/// </summary>
	private void AddClip(SWMG geometry)
	{
		CurrentContext.PushClip(geometry);
		pushedEntries.Add(geometry);

		pushCount++;
	}

	/// <summary>
	/// Keeps the context and pushedEntries in step. Callers adjust pushCount themselves.
	/// </summary>
	private void RemoveLast()
	{
		CurrentContext.Pop();
		pushedEntries.RemoveAt(pushedEntries.Count - 1);
	}

	public override void SetTransform(System.Numerics.Matrix3x2 transform) => AddTransform(GeometryExtensions.lkt(in transform));

	public override void Draw(VectorPath clipPath) => AddClip(
			clipPath.ahws(true, renderOptions.wjj()));

	public override void __naf81d6b415baab7c92748f4e(string name, bool repeat, int charCode, string url) { }

	public override void ClipRect2(Bounds pageBounds) { }

	public override bool Matches(object canvas) => false;

	public override DrawingContext2 __nf7da63c19a806d1dbadab01b(Bounds pageBounds) => null;

	[SpecialName]
	public override object GetTarget() => null;

	[SpecialName]
	public override bool IsRoot() => false;

	[SpecialName]
	public override bool IsLocked() => false;

	public override void WriteMessage(int level, string name) { }

	public override IRenderSource LoadImage(object canvas) => renderOptions.wjs(canvas);

	/// <summary>
	/// Creates a CachedDrawing of renderSize, registers it on canvas through wjt, hands it out as
	/// image and returns its drawing pass.
	/// </summary>
	protected override DrawingContext2 CreateContext(
			object canvas, DoubleSize renderSize, out IRenderSource image)
	{
		var visual = new CachedDrawing(renderSize, renderOptions);

		renderOptions.wjt(canvas, visual);

		image = visual;
		return visual.CreatePass();
	}

	public override void SetName(string tag) { }

	/// <summary>
	/// bounds starts as Bounds.kex and is filled from the geometry's Bounds on the first read while
	/// kfm() holds, then reused. It ignores SetCacheDirty and reports an identity transform.
	/// </summary>
	private struct GeometryBoundsCache : BoundsProvider
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly SWMG outline;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private Bounds bounds;

		public GeometryBoundsCache(SWMG outline)
		{
			this.outline = outline;
			bounds = Bounds.kex;
		}

		public void SetCacheDirty(bool withTransform) { }

		[SpecialName]
		public Bounds __n044dbd6a007ca3ed425dbef0()
		{
			if (bounds.kfm())
				bounds = (Bounds)outline.Bounds;

			return bounds;
		}

		[SpecialName]
		public System.Numerics.Matrix3x2 GetTransform() => System.Numerics.Matrix3x2.Identity;
	}

	private struct LineBoundsCache : BoundsProvider
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly System.Windows.Point StartPoint;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly System.Windows.Point EndPoint;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Pen2 lineStyle;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly RenderOptions2 renderOptions;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private Bounds bounds;

		public LineBoundsCache(System.Windows.Point start, System.Windows.Point end, in Pen2 lineStyle, RenderOptions2 options)
		{
			StartPoint = start;
			EndPoint = end;
			this.lineStyle = lineStyle;
			renderOptions = options;
			bounds = Bounds.kex;
		}

		public void SetCacheDirty(bool withTransform) { }

		[SpecialName]
		public Bounds __n044dbd6a007ca3ed425dbef0()
		{
			// Uses the render bounds of a line geometry under the converted pen from
			// lineStyle.hyo(dys.ajtb), so the pen widens the result.
			if (bounds.kfm())
			{
				bounds = (Bounds)new System.Windows.Media.LineGeometry(StartPoint,
						EndPoint).GetRenderBounds(renderOptions.wjq(lineStyle.hyo(dys.ajtb)));
			}

			return bounds;
		}

		[SpecialName]
		public System.Numerics.Matrix3x2 GetTransform() => System.Numerics.Matrix3x2.Identity;
	}

	private struct PenGeometryBoundsCache : BoundsProvider
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly VectorPath path;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly SWMG geometry;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Pen2 lineStyle;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly RenderOptions2 renderOptions;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private SWMG outline;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool useTransformed;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private Bounds bounds;

		public PenGeometryBoundsCache(VectorPath path, SWMG geometry, in Pen2 lineStyle, RenderOptions2 options, SWMG lineOutline = null)
		{
			this.path = path;
			this.geometry = geometry;
			this.lineStyle = lineStyle;
			renderOptions = options;
			outline = lineOutline;
			useTransformed = true;
			bounds = Bounds.kex;
		}

		/// <summary>
		/// useTransformed becomes true when withTransform is false or the path's transform is
		/// identity, and false otherwise. A change clears the cached bounds. Example: withTransform
		/// true with a scaled path selects the untransformed outline.
		/// </summary>
		public void SetCacheDirty(bool withTransform)
		{
			if (useTransformed == (!withTransform || path.GetTransform().IsIdentity))
				return;

			useTransformed = !useTransformed;
			bounds = Bounds.kex;
		}

		[SpecialName]
		public Bounds __n044dbd6a007ca3ed425dbef0()
		{
			if (bounds.kfm())
			{
				bounds = (Bounds)TransformedGeometryBoundsCache.ResolveGeometry(path,
						geometry, renderOptions.wjj(), useTransformed, ref outline).GetRenderBounds(
						renderOptions.wjq(lineStyle.hyo(dys.ajtb)));
			}

			return bounds;
		}

		[SpecialName]
		public System.Numerics.Matrix3x2 GetTransform()
		{
			// With the untransformed outline, the path's transform is returned for UpdateBounds to
			// apply.
			if (!useTransformed)
				return path.GetTransform();

			return System.Numerics.Matrix3x2.Identity;
		}
	}

	private struct GlyphRunBoundsCache : BoundsProvider
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly System.Windows.Media.GlyphRun glyphRun;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private Bounds bounds;

		public GlyphRunBoundsCache(SWMGD glyph)
		{
			glyphRun = glyph;
			bounds = Bounds.kex;
		}

		public void SetCacheDirty(bool withTransform) { }

		[SpecialName]
		public Bounds __n044dbd6a007ca3ed425dbef0()
		{
			// The ink box is computed once and then reused.
			if (bounds.kfm())
				bounds = (Bounds)glyphRun.ComputeInkBoundingBox();

			return bounds;
		}

		[SpecialName]
		public System.Numerics.Matrix3x2 GetTransform() => System.Numerics.Matrix3x2.Identity;
	}

	/// <summary>
	/// Snapshot of the state needed to resume a stacked group: the group, blend mode, optional clip
	/// and pending count.
	/// </summary>
	private readonly struct RecordingFrame
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly SWMDG Group;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly BlendMode Mode;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly LayerInfo Clip;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly int PendingCount;

		public RecordingFrame(SWMDG visualRoot, BlendMode display, LayerInfo clipBounds, int imageCount)
		{
			Group = visualRoot;
			Mode = display;
			Clip = clipBounds;
			PendingCount = imageCount;
		}
	}

	private struct TransformedGeometryBoundsCache : BoundsProvider
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly VectorPath path;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly SWMG geometry;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly bool evenOdd;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private SWMG cachedOutline;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool useTransformed;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private Bounds bounds;

		public TransformedGeometryBoundsCache(VectorPath path, SWMG geometry, bool evenOdd)
		{
			cachedOutline = null;

			this.path = path;
			this.geometry = geometry;
			this.evenOdd = evenOdd;

			useTransformed = true;
			bounds = Bounds.kex;
		}

		/// <summary>
		/// Null until ResolveGeometry has built the untransformed outline.
		/// </summary>
		internal SWMG CachedGeometry => cachedOutline;

		/// <summary>
		/// Returns the prebuilt geometry when withTransform is true. Otherwise it builds the
		/// untransformed outline once via ahws(false, evenOdd) and stores it through the ref
		/// argument. Both path-based bounds structs share this.
		/// </summary>
		internal static SWMG ResolveGeometry(VectorPath path, SWMG geometry, bool evenOdd, bool withTransform,
				ref SWMG cachedOutline)
		{
			if (withTransform)
				return geometry;

			if (cachedOutline == null)
				cachedOutline = path.ahws(withTransform, evenOdd);

			return cachedOutline;
		}

		/// <summary>
		/// Uses the same toggle rule as PenGeometryBoundsCache. Fill bounds come from the
		/// geometry's Bounds, without a pen.
		/// </summary>
		public void SetCacheDirty(bool withTransform)
		{
			if (useTransformed == (!withTransform || path.GetTransform().IsIdentity))
				return;

			useTransformed = !useTransformed;
			bounds = Bounds.kex;
		}

		[SpecialName]
		public Bounds __n044dbd6a007ca3ed425dbef0()
		{
			if (bounds.kfm())
				bounds = (Bounds)ResolveGeometry(path, geometry, evenOdd,
						useTransformed, ref cachedOutline).Bounds;

			return bounds;
		}

		[SpecialName]
		public System.Numerics.Matrix3x2 GetTransform()
		{
			if (!useTransformed)
				return path.GetTransform();

			return System.Numerics.Matrix3x2.Identity;
		}
	}

	/// <summary>
	/// Like GeometryBoundsCache, but measures render bounds under the converted pen from
	/// lineStyle.hyo(dys.ajtb).
	/// </summary>
	private struct GeometryRenderBoundsCache : BoundsProvider
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly SWMG outline;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Pen2 lineStyle;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly RenderOptions2 renderOptions;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private Bounds bounds;

		public GeometryRenderBoundsCache(SWMG outline, in Pen2 lineStyle, RenderOptions2 options)
		{
			this.outline = outline;
			this.lineStyle = lineStyle;
			renderOptions = options;
			bounds = Bounds.kex;
		}

		public void SetCacheDirty(bool withTransform) { }

		[SpecialName]
		public Bounds __n044dbd6a007ca3ed425dbef0()
		{
			if (bounds.kfm())
			{
				bounds = (Bounds)outline.GetRenderBounds(renderOptions.wjq(
						lineStyle.hyo(dys.ajtb)));
			}

			return bounds;
		}

		[SpecialName]
		public System.Numerics.Matrix3x2 GetTransform() => System.Numerics.Matrix3x2.Identity;
	}
}
