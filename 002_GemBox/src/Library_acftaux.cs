/*
 * Rasterizes glyph runs and their underline, strikeout and overline strokes into sample buffers
 * and queues them as draw commands, reusing rasters from a local or a shared cache where it can.
 * Per run the base class calls TryGetBounds, which picks patterns and either finds a cached raster
 * or shifts the transform for a fresh render; EndPath then builds or reuses the fill, bold-outline
 * and effect rasters. AppendArc collects decoration lines into one pending segment per kind, and
 * MergeSegment, Reset and FlushSegment turn them into their own commands. AssemblyIdentity parses
 * and formats a name/version/token prefix of resource paths and finds matching assemblies, and
 * LazyValue runs a factory through ThreadedInvoker.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed partial class TextDecorationRenderer : TextRunBase2, IDrawableElement, IPathBuilder {
	/// <summary>
	/// Its anmf() transform maps run rectangles and decoration outlines to device space, and its
	/// anmb() options form part of the shared cache key.
	/// </summary>
	private readonly ClipRegion graphic_state_;
	private readonly MemoryPoolBase memory_pool_;
	/// <summary>
	/// Default effect and stroke pattern, used when the paint's handle does not supply its own.
	/// </summary>
	private readonly DecorationEffect graphic_state_fill_;
	private readonly Equatable graphic_state_stroke_;
	/// <summary>
	/// Set only when the shape supplies a path. GetPathTransform uses it to place runs along that
	/// path, and while it is set MergeSegment never joins segments.
	/// </summary>
	private readonly IScalableFontSource functional_shader;
	private FontHandle font_handle_;
	/// <summary>
	/// Per-run primary pattern and secondary effect, chosen in TryGetBounds; EndPath may replace
	/// the primary with a brush set by Apply.
	/// </summary>
	private Equatable fiber_group_pattern_;
	private DecorationEffect fiber_group_pattern_cached_;
	/// <summary>
	/// Pending decoration line for each kind; it grows while adjacent arcs merge and becomes a draw
	/// command when flushed.
	/// </summary>
	private DecorationSegment? underline_segment_;
	private DecorationSegment? strikeout_segment_;
	private DecorationSegment? overline_segment_;
	private bool is_vertical_;
	private BoundsF bounds_;
	private bool is_bold_;
	private float bold_stroke_width_;
	/// <summary>
	/// Local cache keyed by paint plus bounds whose location is the sub-pixel fraction snapped to
	/// eighths, so equal glyphs at nearby offsets share one raster.
	/// </summary>
	private readonly Dictionary<(Paint, BoundsF), CachedDecoration> pattern_cache_;
	/// <summary>
	/// Set by TryGetBounds: true on a cache miss, telling EndPath to rasterize instead of reusing
	/// cached_entry_.
	/// </summary>
	private bool needs_render_;
	/// <summary>
	/// The constructor makes exactly one of follows_path_, use_local_cache_ and
	/// global_pattern_cache_global true, which picks the caching mode.
	/// </summary>
	private readonly bool follows_path_;
	private readonly bool use_local_cache_;
	private readonly ResultCache2 global_pattern_cache_other;
	private readonly bool global_pattern_cache_global;
	private (Paint, BoundsF) pattern_cache_key_;
	private CachedDecoration cached_entry_;
	private readonly List<ItemState> fib_list;

	/// <summary>
	/// Passes no shared cache, so this renderer uses its local dictionary unless it follows a path.
	/// </summary>
	public TextDecorationRenderer(eue vector_graphics_shape_, ClipRegion graphic_state_, MemoryPoolBase memory_pool, DecorationEffect graphic_state_fill_, Equatable graphic_state_stroke_, int capacity = 0) : this(vector_graphics_shape_, graphic_state_, memory_pool, graphic_state_fill_, graphic_state_stroke_, capacity, null) {
	}
	public TextDecorationRenderer(eue vector_graphics_shape_, ClipRegion graphic_state_, MemoryPoolBase memory_pool, DecorationEffect graphic_state_fill_, Equatable graphic_state_stroke_, int capacity, ResultCache2 shared_pattern_cache) : base(graphic_state_.anmf()) {
		this.graphic_state_ = graphic_state_;
		this.memory_pool_ = memory_pool;
		this.graphic_state_fill_ = graphic_state_fill_;
		this.graphic_state_stroke_ = graphic_state_stroke_;
		this.fib_list = new List<ItemState>();
		this.global_pattern_cache_other = shared_pattern_cache;
		this.pattern_cache_ = new Dictionary<(Paint, BoundsF), CachedDecoration>(capacity);
		// A path that is not already an IScalableFontSource is wrapped in a one-element
		// CompositePath so it can be sampled.
		DrawOptions path = vector_graphics_shape_.atwg();
		if (path != null) {
			needs_render_ = true;
			follows_path_ = true;
			if (path is IScalableFontSource functional_shader) {
				this.functional_shader = functional_shader;
			} else {
				this.functional_shader = new CompositePath(new DrawOptions[] { path });
			}
		}
		// The shared cache is used only when not following a path, when one was supplied, and when
		// the AppContext switch is missing or false.
		global_pattern_cache_global = !follows_path_ && global_pattern_cache_other != null && (!AppContext.TryGetSwitch(ResourceStrings.ResolveString(1898438925), out bool switch_value) || !switch_value);
		use_local_cache_ = !follows_path_ && !global_pattern_cache_global;
	}
	public List<ItemState> GetDrawCommands() => fib_list;
	internal int GetCacheCount()  {
		if(!(global_pattern_cache_global))
			return pattern_cache_.Count;
		return global_pattern_cache_other.GetCount();
	}
	/// <summary>
	/// 1024 matches the point at which EndPath evicts from the local dictionary.
	/// </summary>
	internal int GetCacheCapacity()  {
		if(!(global_pattern_cache_global))
			return 1024;
		return global_pattern_cache_other.GetMaxCount();
	}
	protected override bool IsCachingDisabled() {
		return false;
	}
	/// <summary>
	/// Frees the buffers of queued commands. Uncached buffers, or all of them when following a
	/// path, are disposed; cached ones go back to the shared cache, and those owned by the local
	/// dictionary are left for it.
	/// </summary>
	protected override void AddSegment(in Rect2 _) { 
		for(int i = 0; i < GetDrawCommands( ).Count; ++ i)  {
			ItemState fib = GetDrawCommands( )[i];
			if(follows_path_ || !fib.IsVisible( ))
				fib.GetSamples( ).Dispose();
			else if(fib.IsVisible( )&& global_pattern_cache_global )
				global_pattern_cache_other.Release( fib.GetSamples( ) );
		}
		GetDrawCommands( ).Clear( );
	}
	/// <summary>
	/// Returns true when the run must be rasterized, and false when cached_entry_ already holds a
	/// matching raster. Along the way it sets orientation, bold width, patterns and the device
	/// bounds that EndPath relies on.
	/// </summary>
	protected override bool TryGetBounds(in Rect2 rect, in Paint paint)  {
		cached_entry_ = default(CachedDecoration);
		// Clears any brush from an earlier Apply, so each run starts with no override.
		amvu = default(Brush2?);
		BaselineKind baseline = paint.GetSource();
		is_vertical_ = baseline == BaselineKind.TopToBottom || baseline == BaselineKind.BottomToTop;
		is_bold_ = paint.IsBold();
		float scale = 1f;
		Matrix3x2 current_transform = oam().bihb();
		// The smaller decomposed scale factor is used, so the bold stroke follows the narrower
		// axis; if decomposition fails the scale stays 1.
		if(MatrixExtensions.Decompose(in current_transform, out Vector2 _, out Vector2 scaling, out float _, out Matrix3x2 _)) {
			scale = Math.Min(scaling.X, scaling.Y);
		}
		// For example, a size of 12, a line height of 96 and a scale of 1 give 12*96/72*1*0.02 =
		// 0.32.
		bold_stroke_width_ = paint.GetSize() * paint.GetLineHeight() / 72f * scale * 0.02f;
		font_handle_ = paint.GetHandle();
		// A style overrides both patterns when it supplies at least one of them, even if the other
		// is null.
		if(paint.GetHandle() is DecorationStyle style && (style.Primary() != null || style.Secondary() != null)) {
			fiber_group_pattern_ = style.Primary();
			fiber_group_pattern_cached_ = style.Secondary();
		} else {
			fiber_group_pattern_ = graphic_state_stroke_;
			fiber_group_pattern_cached_ = graphic_state_fill_;
		}
		if(fiber_group_pattern_  ==  null  &&  fiber_group_pattern_cached_ == null) {
			fiber_group_pattern_ = graphic_state_stroke_;
			fiber_group_pattern_cached_ = graphic_state_fill_;
		}
		Matrix3x2 transform = graphic_state_.anmf();
		bounds_ = new BoundsF((FloatPoint2)rect.aykf(), new PageSize2(rect.aykd(), rect.ayke()));
		MatrixExtensions.ApplyToFloatBounds(in transform, ref bounds_);
		// The top-left corner is split into a whole pixel position and the fractional remainder
		// from it; only the remainder enters the cache key.
		FloatPoint2 location = bounds_.akwt();
		IntPoint pixel_location = oan(location);
		FloatPoint2 fraction = location - (FloatPoint2)pixel_location;
		if(!follows_path_) {
			// For example, a fraction of (0.30, 0.06) snaps to (0.25, 0).
			FloatPoint2 snapped = SnapToEighth(fraction);
			pattern_cache_key_ = (paint, new BoundsF(snapped, bounds_.akwv()));
			if(global_pattern_cache_global) {
				EncoderOptions2 options = graphic_state_.anmb();
				if(global_pattern_cache_other.TryGet(transform, options.GetEnabled(), options.GetLevel(), fiber_group_pattern_cached_, paint, pattern_cache_key_.Item2, out cached_entry_)) {
					needs_render_ = false;
					return false;
				}
			}
			else if(pattern_cache_.TryGetValue(pattern_cache_key_, out cached_entry_)) {
				needs_render_ = false;
				return false;
			}
		}
		// The translation is removed before inverting, so only the linear part maps the pixel
		// offset back into run space. The resulting shift makes the raster start near the pixel
		// origin.
		Matrix3x2 inverse = transform;
		inverse.M31 = 0f;
		inverse.M32 = 0f;
		MatrixExtensions.Invert(ref inverse);
		Vector2 pixel_offset = new Vector2(pixel_location.GetX(), pixel_location.GetY());
		Vector2 shift = -MatrixExtensions.TransformPoint(in inverse, in pixel_offset);
		oam().bihh(new FloatPoint2(shift.X, shift.Y));
		needs_render_ = true;
		return true;
	}
	/// <summary>
	/// Sets a solid-colour override brush for the current run; EndPath turns it into the primary
	/// pattern.
	/// </summary>
	public void Apply(ColorSource c_) {
		amvu = new Brush2(new ColorData(c_.bcqs(), c_.bcqr(), c_.bcqq(), c_.bcqt()));
	}
	/// <summary>
	/// Combines the handle's own decoration kinds with every kind for which the style supplies a
	/// pattern.
	/// </summary>
	public override DecorationKind3 ToGeometry() {
		DecorationKind3 kinds = font_handle_.ajfp();
		if(font_handle_ is DecorationStyle style) {
			if(style.Quaternary() != null) {
				kinds |= DecorationKind3.Underline;
			}
			if(style.Tertiary() != null) {
				kinds |= DecorationKind3.Strikeout;
			}
			if(style.Quinary() != null) {
				kinds |= DecorationKind3.Overline;
			}
		}
		return kinds;
	}
	/// <summary>
	/// Zero-width arcs and kinds other than the three decoration kinds are ignored.
	/// </summary>
	public override void AppendArc(DecorationKind3 kind, Vector2 pos, Vector2 end, float max_width) {
		if(max_width  ==  0f)
			return;
		ref DecorationSegment? segment = ref strikeout_segment_;
		if(kind == DecorationKind3.Strikeout) {
			segment = ref strikeout_segment_;
		} else if(kind == DecorationKind3.Underline) {
			segment = ref underline_segment_;
		} else if(kind == DecorationKind3.Overline) {
			segment = ref overline_segment_;
		} else {
			return;
		}
		DecorationEffect pattern = null;
		if(font_handle_ is DecorationStyle style) {
			if(kind == DecorationKind3.Strikeout) {
				pattern = style.Tertiary() ?? pattern;
			} else if(kind == DecorationKind3.Underline) {
				pattern = style.Quaternary() ?? pattern;
			} else if(kind == DecorationKind3.Overline) {
				pattern = style.Quinary();
			}
		}
		// A style pattern supplies its own width. Otherwise the width is rounded and kept at least
		// 1, so 0.4 becomes 1 and 2.6 becomes 3.
		if(pattern != null) {
			max_width = pattern.auls();
		}
		else {
			max_width = MathF.Max(1f, MathF.Round(max_width));
			pattern = new DecorationPaint(fiber_group_pattern_  ??  graphic_state_stroke_, max_width);
		}
		Vector2 offset = Vector2.Zero;
		bool vertical = is_vertical_;
		// Shifts the line by half its thickness: an underline moves +y (or -x when vertical) and
		// an overline moves -y (or +x), while strikeout stays centred.
		if(kind  ==  DecorationKind3.Overline) {
			offset = vertical ? new Vector2(max_width * 0.5f, 0f) : new Vector2(0f, -(max_width * 0.5f));
		} else if(kind  ==  DecorationKind3.Underline) {
			offset = vertical ? new Vector2(-(max_width * 0.5f), 0f) : new Vector2(0f, max_width * 0.5f);
		}
		MergeSegment(ref segment, (Vector2)oan((FloatPoint2)(pos + offset), (int)max_width, vertical), (Vector2)oan((FloatPoint2)(end + offset), (int)max_width, vertical), pattern, max_width, vertical);
	}
	/// <summary>
	/// Builds or reuses the rasters for the current run and queues up to three draw commands that
	/// share one pixel origin.
	/// </summary>
	protected override void EndPath() {
		Vector2 origin;
		CachedDecoration entry = default(CachedDecoration);
		DrawOptions bold_outline;
		IntPoint corner;
		IntPoint pixel_origin;
		bool has_fill = false;
		bool has_effect = false;
		// Brushes from Apply are wrapped once per distinct value in amvq, so runs with the same
		// colour share one pattern object.
		if(fiber_group_pattern_ != null || amvu.HasValue) {
			has_fill = true;
			if(amvu.HasValue) {
				if(amvq == null) {
					amvq = new Dictionary<Brush2, Equatable>(64);
				}
				if(amvq.TryGetValue(amvu.Value, out Equatable cached_brush)) {
					fiber_group_pattern_ = cached_brush;
				}
				else {
					fiber_group_pattern_ = new BrushWrapper(amvu.Value);
					amvq[amvu.Value] = fiber_group_pattern_;
				}
			}
		}
		// The secondary effect is drawn only when no override brush is in force.
		if(fiber_group_pattern_cached_ != null && !amvu.HasValue) {
			has_effect = true;
		}
		origin = (Vector2)bounds_.akwt();
		pixel_origin = oan((FloatPoint2)origin);
		if(follows_path_ || needs_render_) {
			List<DrawOptions> paths = oal();
			DrawOptions path = paths[paths.Count - 1];
			BoundsF path_bounds = path.Bounds();
			// Empty or non-finite bounds end the run without queuing any command.
			if(path_bounds.Equals(BoundsF.akwg) || !Comparisons.IsFinite(path_bounds.akwl()) || !Comparisons.IsFinite(path_bounds.akwn()) || !Comparisons.IsFinite(path_bounds.akwp()) || !Comparisons.IsFinite(path_bounds.akwr())) {
				return;
			}
			bold_outline = null;
			// Bold is faked by stroking the glyph path with bold_stroke_width_, using the first
			// non-null pattern in the fallback chain.
			if(is_bold_) {
				Equatable pattern = fiber_group_pattern_ ?? fiber_group_pattern_cached_?.aulr() ?? graphic_state_stroke_ ?? graphic_state_fill_?.aulr();
				if(pattern != null) {
					bold_outline = new DecorationPaint(pattern, bold_stroke_width_).aulz(path);
				}
			}
			corner = oan(path_bounds.akwt());
			if(bold_outline != null) {
				IntPoint bold_corner = oan(bold_outline.Bounds().akwt());
				corner = new IntPoint(Math.Min(corner.GetX(), bold_corner.GetX()), Math.Min(corner.GetY(), bold_corner.GetY()));
			}
			DrawOptions effect_path = bold_outline ?? path;
			// The effect wraps the bold outline when there is one. If applying it throws, the
			// effect is dropped for this run.
			if(has_effect) {
				try
				{
					effect_path = fiber_group_pattern_cached_.aulz(effect_path);
					IntPoint effect_corner = oan(effect_path.Bounds().akwt());
					corner = new IntPoint(Math.Min(corner.GetX(), effect_corner.GetX()), Math.Min(corner.GetY(), effect_corner.GetY()));
				}
				catch (Exception)
				{
					has_effect = false;
				}
			}
			// Every path is moved so the shared top-left corner sits at zero, and both origins are
			// shifted by the same amount so the rasters stay aligned.
			if(corner != default(IntPoint)) {
				path = ReferenceComparer.aitn(path, (FloatPoint2)(-corner));
				bold_outline = bold_outline != null ? ReferenceComparer.aitn(bold_outline, (FloatPoint2)(-corner)) : null;
				effect_path = ReferenceComparer.aitn(effect_path, (FloatPoint2)(-corner));
				origin += (Vector2)corner;
				pixel_origin += corner;
			}
			// Going by the code, underlineHandle holds the glyph fill raster, strikeoutHandle the
			// bold outline and overlineHandle the effect.
			if(has_fill) {
				entry.underlineHandle = amwt(path);
				if(bold_outline != null) {
					entry.strikeoutHandle = amwt(bold_outline);
				}
			}
			if(has_effect) {
				entry.overlineHandle = amwt(effect_path);
			}
			// size stores the corner offset and origin stores the fractional part of the origin; a
			// later cache hit needs both.
			entry.size = corner;
			entry.origin = origin - (Vector2)pixel_origin;
			// The local cache is capped at 1024 entries by evicting one unused entry after each
			// insert past that count.
			if(use_local_cache_) {
				pattern_cache_[pattern_cache_key_] = entry;
				if(pattern_cache_.Count > 1024) {
					EvictCacheEntry();
				}
			}
			else if(global_pattern_cache_global) {
				// Each handle is retained before the entry is stored under a key that also holds
				// the transform, encoder options and effect.
				global_pattern_cache_other.Retain(entry.underlineHandle);
				global_pattern_cache_other.Retain(entry.strikeoutHandle);
				global_pattern_cache_other.Retain(entry.overlineHandle);
				(Paint key_paint, BoundsF key_bounds) = pattern_cache_key_;
				EncoderOptions2 options = graphic_state_.anmb();
				global_pattern_cache_other.Store(graphic_state_.anmf(), options.GetEnabled(), options.GetLevel(), fiber_group_pattern_cached_, key_paint, key_bounds, entry);
			}
		}
		else {
			// On a cache hit the origin is nudged on one axis only (Y first) toward the stored
			// fraction. For example, a cached Y of 0.25 and a current Y of 0.30 lower the origin
			// by 0.05.
			entry = cached_entry_;
			Vector2 cached_fraction = entry.origin;
			Vector2 fraction = origin - (Vector2)oan((FloatPoint2)origin);
			if(cached_fraction.Y > fraction.Y)
				origin += new Vector2(0f, cached_fraction.Y - fraction.Y);
			else if(cached_fraction.Y < fraction.Y)
				origin -= new Vector2(0f, fraction.Y - cached_fraction.Y);
			else if(cached_fraction.X > fraction.X)
				origin += new Vector2(cached_fraction.X - fraction.X, 0f);
			else if(cached_fraction.X < fraction.X)
				origin -= new Vector2(fraction.X - cached_fraction.X, 0f);
			pixel_origin = oan((FloatPoint2)origin) + entry.size;
		}
		// Commands whose buffers belong to a cache are marked visible; AddSegment and
		// ClearDecorations then release them instead of disposing them.
		bool external_cache_ = use_local_cache_ || global_pattern_cache_global;
		if(entry.underlineHandle != null) {
			ItemState item = default(ItemState);
			item.SetFillStyle(pixel_origin);
			item.SetSamples(entry.underlineHandle);
			item.SetTransform(fiber_group_pattern_);
			item.SetAlpha(0);
			item.SetVisible(external_cache_);
			fib_list.Add(item);
		}
		if(entry.strikeoutHandle != null) {
			ItemState item = default(ItemState);
			item.SetFillStyle(pixel_origin);
			item.SetSamples(entry.strikeoutHandle);
			item.SetTransform(fiber_group_pattern_);
			item.SetAlpha(0);
			item.SetVisible(external_cache_);
			fib_list.Add(item);
		}
		if(entry.overlineHandle != null) {
			ItemState item = default(ItemState);
			item.SetFillStyle(pixel_origin);
			item.SetSamples(entry.overlineHandle);
			// The effect raster draws with the effect's own pattern and falls back to the primary.
			// Alpha codes are 0 for fill and bold, 1 for the effect, and 2 for the decoration
			// lines that FlushSegment queues.
			item.SetTransform(fiber_group_pattern_cached_?.aulr() ?? fiber_group_pattern_);
			item.SetAlpha(1);
			item.SetVisible(external_cache_);
			fib_list.Add(item);
		}
	}
	/// <summary>
	/// Flushes every pending decoration segment, so lines still being merged are drawn.
	/// </summary>
	protected override void Reset() {
		FlushSegment(ref overline_segment_);
		FlushSegment(ref underline_segment_);
		FlushSegment(ref strikeout_segment_);
	}
	/// <summary>
	/// Uses banker's rounding: 0.1875*8 = 1.5 becomes 2 and gives 0.25, while 0.0625*8 = 0.5
	/// becomes 0 and gives 0.
	/// </summary>
	static FloatPoint2 SnapToEighth(FloatPoint2 point) {
		int steps = 8;
		return new FloatPoint2((float)Math.Round((double)(point.aquf() * steps), MidpointRounding.ToEven) / steps, (float)Math.Round((double)(point.aquh() * steps), MidpointRounding.ToEven) / steps);
	}
	/// <summary>
	/// Strokes the straight line from start to end with the segment's pattern and thickness, moves
	/// it along the path and through the state transform, and rasterizes it. Zero-width or
	/// zero-height results are skipped. The segment is cleared either way.
	/// </summary>
	void FlushSegment(ref DecorationSegment? segment) {
		if(segment.HasValue) {
			DecorationSegment value = segment.Value;
			DrawOptions line = new RunSequence(new PathGeometry2[] { new Polygon((FloatPoint2)value.GetStart(), (FloatPoint2)value.GetEnd()) });
			DrawOptions outline = value.GetFont().aulz(line, value.GetThickness(), Matrix3x2.Identity);
			BoundsF outline_bounds = outline.Bounds();
			Rect2 rect = new Rect2((Vector2)outline_bounds.akwt(), new Vector2(outline_bounds.akwp(), outline_bounds.akwr()));
			Matrix3x2 path_transform = GetPathTransform(in rect);
			Matrix3x2 transform = graphic_state_.anmf();
			outline = outline.Transform(path_transform * transform);
			outline_bounds = outline.Bounds();
			if(outline_bounds.akwp() != 0f && outline_bounds.akwr() != 0f) {
				ItemState item = default(ItemState);
				item.SetTransform(value.GetFont().aulr());
				item.SetFillStyle(oan(outline_bounds.akwt()));
				item.SetSamples(amwt(outline));
				item.SetAlpha(2);
				fib_list.Add(item);
			}
			segment = default(DecorationSegment?);
		}
	}
	/// <summary>
	/// Joins a new piece with the pending one when thickness and pattern match, both lie on the
	/// same line, and the gap is at most one pixel. For example, a previous end of (10,5) and a new
	/// start of (10.8,5) merge horizontally. Otherwise the pending segment is flushed first.
	/// </summary>
	void MergeSegment(ref DecorationSegment? segment, Vector2 start, Vector2 end, DecorationEffect pattern, float max_width, bool vertical) {
		if(segment.HasValue && functional_shader == null) {
			DecorationSegment previous = segment.Value;
			if(vertical) {
				if(max_width == previous.GetThickness() && previous.GetEnd().Y + 1f >= start.Y && previous.GetEnd().X == start.X && previous.GetFont().Equals(pattern)) {
					start = previous.GetStart();
					segment = default(DecorationSegment?);
				}
			}
			else if(max_width == previous.GetThickness() && previous.GetEnd().Y == start.Y && previous.GetEnd().X + 1f >= start.X && previous.GetFont().Equals(pattern)) {
				start = previous.GetStart();
				segment = default(DecorationSegment?);
			}
		}
		FlushSegment(ref segment);
		DecorationSegment next = default(DecorationSegment);
		next.SetStart(start);
		next.SetEnd(end);
		next.SetFont(pattern);
		next.SetThickness(max_width);
		segment = next;
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	void ApplyPathTransform(in Rect2 rect) {
		oam().bihe(GetPathTransform(in rect));
	}
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	Matrix3x2 GetPathTransform(in Rect2 rect)  {
		if(functional_shader == null) {
			return Matrix3x2.Identity;
		}
		Vector2 half = new Vector2(rect.aykd() * 0.5f, 0f);
		GlyphPosition2 position = functional_shader.Scale(rect.aykl() + half.X);
		return Matrix3x2.CreateTranslation((Vector2)position.axge - rect.aykf() - half + new Vector2(0f, rect.ayki())) * Matrix3x2.CreateRotation(position.axgf - MathF.PI, (Vector2)position.axge);
	}
	/// <summary>
	/// Returns at once when oai is set. Otherwise it clears the queued commands and disposes every
	/// local cache entry before the base cleanup.
	/// </summary>
	protected override void DisposeCore(bool disposing) {
		if(oai) {
			return;
		}
		if(disposing) {
			ClearDecorations( );
			foreach(KeyValuePair<(Paint, BoundsF), CachedDecoration> pair in pattern_cache_) {
				pair.Value.Dispose();
			}
			pattern_cache_.Clear();
		}
		base.DisposeCore(disposing);
	}
	/// <summary>
	/// Pending segments are discarded without being drawn, and the local cache is emptied only in
	/// local-cache mode.
	/// </summary>
	public void ClearDecorations() {
		for(int i = 0; i < GetDrawCommands().Count; ++ i) {
			ItemState fib = GetDrawCommands()[i];
			if(!fib.IsVisible( )) {
				fib.GetSamples( ).Dispose();
			}
			else if(global_pattern_cache_global) {
				global_pattern_cache_other.Release(fib.GetSamples( ));
			}
		}
		GetDrawCommands( ).Clear();
		if(use_local_cache_) {
			foreach(KeyValuePair<(Paint, BoundsF), CachedDecoration> pair in pattern_cache_) {
				pair.Value.Dispose();
			}
			pattern_cache_.Clear();
		}
		underline_segment_ = default(DecorationSegment?);
		strikeout_segment_ = default(DecorationSegment?);
		overline_segment_ = default(DecorationSegment?);
	}
	/// <summary>
	/// Removes at most one entry: the first that is not the current key and whose buffers no queued
	/// command uses. The loop stops right after removing it, because the dictionary is being
	/// enumerated.
	/// </summary>
	void EvictCacheEntry() {
		var in_use = new HashSet<ImageBuffer<float>>();
		for(int i = 0; i < GetDrawCommands().Count; ++i) {
			in_use.Add(GetDrawCommands()[i].GetSamples());
		}
		foreach(KeyValuePair<(Paint, BoundsF), CachedDecoration> pair in pattern_cache_) {
			if(!pair.Key.Equals(pattern_cache_key_) && !in_use.Contains(pair.Value.underlineHandle) && !in_use.Contains(pair.Value.strikeoutHandle) && !in_use.Contains(pair.Value.overlineHandle)) {
				pattern_cache_.Remove(pair.Key);
				pair.Value.Dispose();
				break;
			}
		}
	}
	private struct DecorationSegment {
		private Vector2 start_;
		private Vector2 end_;
		private DecorationEffect font_;
		private float thickness_;
		public readonly Vector2 GetStart() => start_;
		public void SetStart(Vector2 value) => start_ = value;
		public readonly Vector2 GetEnd() => end_;
		public void SetEnd(Vector2 value) => end_ = value;
		public readonly DecorationEffect GetFont() => font_;
		public void SetFont(DecorationEffect value) => font_ = value;
		public readonly float GetThickness() => thickness_;
		internal void SetThickness(float value) => thickness_ = value;
	}
	/// <summary>
	/// Dispose releases whichever of the three buffers are set.
	/// </summary>
	internal struct CachedDecoration : IDisposable {
		public Vector2 origin;
		public IntPoint size;
		public ImageBuffer<float> underlineHandle;
		public ImageBuffer<float> strikeoutHandle;
		public ImageBuffer<float> overlineHandle;
		public readonly void Dispose()  {
			underlineHandle?.Dispose();
			strikeoutHandle?.Dispose();
			overlineHandle?.Dispose();
		}
	}
}
/// <summary>
/// Each GetValue call goes through ThreadedInvoker.RunOnThread, whose Execute stores the factory's
/// result in value_; the stored value is then returned.
/// </summary>
internal sealed class LazyValue<T0> : ThreadedInvoker {
	private readonly Func<T0> factory_;
	private T0 value_;
	public LazyValue(Func<T0> factory) {
		factory_ = factory;
	}
	public T0 GetValue(bool a) {
		RunOnThread(null, a);
		return value_;
	}
	protected override Delegate GetTargetDelegate() => factory_;
	protected override void Execute(object state) =>
		value_ = factory_();
}
/// <summary>
/// Name, version and public key token compared case-insensitively; an identity with a null name
/// counts as empty.
/// </summary>
internal readonly struct AssemblyIdentity : IEquatable<AssemblyIdentity> {
	readonly string version_;
	readonly string public_key_token_;
	readonly string name_;
	AssemblyIdentity(string name, string version, string public_key_token) {
		name_ = name;
		version_ = version;
		public_key_token_ = public_key_token;
	}
	static readonly char[] separators = new char[] {';'};
	internal string GetName() => name_;
	internal bool IsEmpty() => GetName() == null;
	internal static AssemblyIdentity FromAssembly(Assembly a) {
		AssemblyName aa = new AssemblyName(a.FullName);
		var version = aa.Version;
		return new AssemblyIdentity(aa.Name, version == null || version.Major == 1 && version.Minor == 0 && version.Build == 0 && version.Revision == 0 ? null : version.ToString(), ToHexString(aa.GetPublicKeyToken()));
	}
	/// <summary>
	/// Splits an optional leading slash and a first segment ending with the resolved suffix into an
	/// identity; b receives the rest of the path. Empty input gives an empty identity and an empty
	/// b; a path without that segment gives a nameless identity and the path after the slash.
	/// </summary>
	internal static AssemblyIdentity Parse(string a, out string b) {
		if (string.IsNullOrEmpty(a))
		{
			b = string.Empty;
			return default;
		}
		int i;
		string[] parts;
		int start = a[0] == '/' ? 1 : 0;
		int slash = a.IndexOf('/', start);
		string first, version, token;
		int count;
		bool is_assembly = false;
		first = null;
		if (slash > 0) {
			first = a.Substring(start, slash - start);
			if(first.EndsWith(ResourceStrings.ResolveString(1898188444), StringComparison.OrdinalIgnoreCase)) {
				is_assembly = true;
			}
		}
		string name = null;
		version = null;
		token = null;
		if(is_assembly) {
			b = a.Substring(slash + 1);
			// Two to four ';' parts are allowed. Part one is the unescaped name, middle parts
			// starting with v or V give the version and other middle parts the token, and a repeat
			// of either throws; the last part is not read.
			parts = first.Split(separators);
			count = parts.Length;
			if(count < 2 || count > 4) {
				throw new UriFormatException(ResourceStrings.ResolveString(1898188429));
			}
			name = Uri.UnescapeDataString(parts[0]);
			for(i = 1; i < count - 1; ++i) {
				if(parts[i].StartsWith('v') || parts[i].StartsWith('V')) {
					if(version != null) {
						throw new UriFormatException(ResourceStrings.ResolveString(1898188429));
					}
					version = parts[i].Substring(1);
				}
				else {
					if(token != null) {
						throw new UriFormatException(ResourceStrings.ResolveString(1898188429));
					}
					token = parts[i];
				}
			}
		}
		else 
			b = a.Substring(start);
		return new AssemblyIdentity(name, version, token);
	}
	/// <summary>
	/// Prefixes the path with "/name", ";v" plus version and ";" plus token when present, then the
	/// suffix; empty identities get no prefix.
	/// </summary>
	internal string ToResourcePath(string a) {
		string prefix = string.Empty;
		if(!IsEmpty()) {
			StringBuilder b = new StringBuilder();
			b.Append('/');
			b.Append(Uri.EscapeDataString(GetName()));
			if(version_ != null) {
				b.Append(';');
				b.Append('v');
				b.Append(version_);
			}
			if(public_key_token_ != null) {
				b.Append(';');
				b.Append(public_key_token_);
			}
			b.Append(ResourceStrings.ResolveString(1898188444));
			prefix = b.ToString();
		}
		return prefix + ResourceStrings.ResolveString(1898397001) + a;
	}
	public bool Equals(AssemblyIdentity a) {
		return
			string.Equals(GetName(), a.GetName(), StringComparison.OrdinalIgnoreCase)
			&&  string.Equals(version_, a.version_, StringComparison.OrdinalIgnoreCase)
			&&  string.Equals(public_key_token_, a.public_key_token_, StringComparison.OrdinalIgnoreCase);
	}
	public override bool Equals(object a) {
		if(a is AssemblyIdentity b) {
			return Equals(b);
		}
		return false;
	}
	/// <summary>
	/// Case-insensitive like Equals, with null parts left out, so equal identities hash alike.
	/// </summary>
	public override int GetHashCode() {
		int hash = GetName() != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(GetName()) : 0;
		if(version_ != null)
			hash = HashHelper2.arkl(hash) + StringComparer.OrdinalIgnoreCase.GetHashCode(version_);
		if(public_key_token_ != null)
			hash = HashHelper2.arkl(hash) + StringComparer.OrdinalIgnoreCase.GetHashCode(public_key_token_);
		return hash;
	}
	public override string ToString() {
		return string.Format(null, ResourceStrings.ResolveString(1898188680), GetName(), version_, public_key_token_);
	}
	/// <summary>
	/// Searches loaded assemblies from last to first for an exact name match, then version, culture
	/// and token wherever the wanted name sets them. It loads through Assembly.Load only when
	/// nothing matches.
	/// </summary>
	internal Assembly LoadAssembly() {
		AssemblyName wanted = CreateAssemblyName();
		int i;
		AssemblyName a;
		var version = wanted.Version;
		var culture = wanted.CultureInfo;
		var token = wanted.GetPublicKeyToken();
		Assembly[] bb = AppDomain.CurrentDomain.GetAssemblies();
		for(i = bb.Length - 1; i >= 0; --i) {
			Assembly d = bb[i];
			a = new AssemblyName(d.FullName);
			if(a.Name == wanted.Name) {
				if(version == null || version.Equals(a.Version)) {
					if(culture == null || culture.Equals(a.CultureInfo)) {
						if (token == null || BytesEqual(token, a.GetPublicKeyToken())) {
							return d;
						}
					}
				}
			}
		}
		return Assembly.Load(wanted);
	}
	AssemblyName CreateAssemblyName() {
		AssemblyName ee = new AssemblyName(GetName()) { CultureInfo = CultureTable.GetCultureByName(string.Empty) };
		if (!string.IsNullOrEmpty(version_)) {
			ee.Version = new Version(version_);
		}
		byte[] b = ParseHexBytes(public_key_token_);
		if (b != null) {
			ee.SetPublicKeyToken(b);
		}
		return ee;
	}
	/// <summary>
	/// Reads two hex digits per byte, so "ab12" gives {0xAB, 0x12}; a trailing odd digit is
	/// ignored.
	/// </summary>
	static byte[] ParseHexBytes(string a) {
		if(!string.IsNullOrEmpty(a)) {
			int i, c = a.Length / 2;
			byte[] b = new byte[c];
			for(i = 0; i < c; ++i) {
				string d = a.Substring(i * 2, 2);
				b[i] = byte.Parse(d, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}
			return b;
		}
		return null;
	}
	/// <summary>
	/// Returns null for a null or empty token, so FromAssembly records no token.
	/// </summary>
	static string ToHexString(byte[] a) {
		if(a == null || a.Length == 0) {
			return null;
		}
		int i, b = a.Length;
		StringBuilder c = new StringBuilder(b * 2);
		for (i = 0; i < b; ++i) {
			c.Append(a[i].ToString(ResourceStrings.ResolveString(1898420862), CultureInfo.InvariantCulture));
		}
		return c.ToString();
	}
	/// <summary>
	/// Two nulls are equal, one null is unequal, and otherwise length and every byte must match.
	/// </summary>
	static bool BytesEqual(byte[] a, byte[] b) {
		var equal = false;
		if(a == null && b == null) {
			equal = true;
		}
		else if(a != null && b != null && a.Length == b.Length)  {
			equal = true;
			for(int i = 0; i < a.Length; ++i) {
				if(a[i] != b[i]) {
					equal = false;
					break;
				}
			}
		}
		return equal;
	}
}
