internal abstract partial class ShapeRenderer<TSource> : ShapeRenderBase<TSource> where TSource : IStyleSource {
	/// <summary>
	/// Calls adef on the source once and passes both to the base.
	/// </summary>
	protected ShapeRenderer(TSource source) : base(source, source.adef()) {
	}

	/// <summary>
	/// Drops both cached results after the base cache is cleared, so the next request rebuilds
	/// them.
	/// </summary>
	protected override void InvalidateCache() {
		base.InvalidateCache();
		bowv = null;
		boww = null;
	}

	private PathSettings GetPathSettings() {
		return aewi().addz();
	}

	protected bool GetReversed() {
		return bowu;
	}

	/// <summary>
	/// Invalidates because the flag decides whether GetTransformedPaths adjusts the geometry.
	/// </summary>
	protected void SetReversed(bool value) {
		bowu = value;
		InvalidateCache();
	}

	/// <summary>
	/// Gives aogb only when aogc is false, else 0, and 0 turns off the reversed adjustment.
	/// </summary>
	protected double GetOffset() {
		if (!GetPathSettings().aogc()) {
			return GetPathSettings().aogb();
		}
		return 0d;
	}

	/// <summary>
	/// No extra transform by default; an override that returns a value marks the paths as
	/// transformed.
	/// </summary>
	protected virtual System.Nullable<TransformValue> GetOptionalTransform() {
		return default(System.Nullable<TransformValue>);
	}

	private bool IsHidden() {
		return bghh().adcf();
	}

	/// <summary>
	/// Cached in bowv. When reversed with offset 4, bghu goes through bokl with 2; an optional
	/// transform follows. If either was applied, the matrix is bgio combined with a bgip placement,
	/// otherwise bgia.
	/// </summary>
	private U[] GetTransformedPaths() {
		if (bowv == null) {
			ShapeGeometry geometry;
			bool transformed = false;
			geometry = bghu();
			if (GetReversed() && GetOffset() > 0d) {
				transformed = true;
				geometry = ShapeGeometry.bokl(geometry, GetOffset() / 2d);
			}

			System.Nullable<TransformValue> transform = GetOptionalTransform();
			if (transform.HasValue) {
				transformed = true;
				geometry = ShapeGeometry.bokn(geometry, transform.Value);
			}

			System.Numerics.Matrix3x2 matrix;
			if (transformed) {
				matrix = MatrixMath.bgio(geometry, bghu());
				System.Numerics.Matrix3x2 placement = MatrixMath.bgip(geometry, bghw(), bghx(), bghy(), bggs(), bggt());
				MatrixOps.bfex(ref matrix, in placement);
			} else {
				matrix = bgia();
			}

			System.Collections.Generic.List<U> paths = new System.Collections.Generic.List<U>();
			foreach (U path in bghh().adce()) {
				bool? fill;
				bool? stroke;
				path.camv(out fill, out stroke);
				// Paths whose fill and stroke flags are both not true, meaning false or null, are
				// left out.
				if (fill != true && stroke != true) {
					continue;
				}

				paths.Add(path.camt(matrix));
			}

			bowv = paths.ToArray();
		}

		return bowv;
	}

	/// <summary>
	/// Cached in boww: a single path is returned transformed by bgia; otherwise the first path with
	/// no flag true is returned alone, and only if there is none are all paths merged under a
	/// nonzero rule.
	/// </summary>
	protected U BuildMergedPath() {
		if (boww == null) {
			U[] paths = bghh().adce();
			if (paths.Length == 1) {
				boww = paths[0].camt(bgia());
			} else {
				foreach (U path in paths) {
					bool? fill;
					bool? stroke;
					path.camv(out fill, out stroke);
					if (fill != true && stroke != true) {
						boww = path.camt(bgia());
						break;
					}
				}

				if (boww == null) {
					U.ivu builder = new U().camg();
					builder.__n4ad705d33fb398448b81e48d(ax.Nonzero);
					foreach (U path in paths) {
						builder.catv(path.camt(bgia()));
					}

					boww = builder.__n4948efb1c79b6d0327fe521f();
				}
			}
		}

		return boww;
	}

	/// <summary>
	/// Each cached path is turned into geometry by ToGeometry, and bokp joins the results.
	/// </summary>
	protected sealed override ShapeGeometry CreateGeometry() {
		return ShapeGeometry.bokp(System.Linq.Enumerable.Select<U, ShapeGeometry>((System.Collections.Generic.IEnumerable<U>)GetTransformedPaths(), new System.Func<U, ShapeGeometry>(ToGeometry)));
	}

	/// <summary>
	/// Builds the paths before the hidden check. With one path, stroke needs both the caller flag
	/// and the path flag true; fill needs the caller flag and a path flag that is not false, so
	/// null fills. Several paths go to DrawMultipleShapes.
	/// </summary>
	protected void DrawShapes(DrawingContext context, bool stroke, bool fill) {
		U[] paths = GetTransformedPaths();
		if (IsHidden()) {
			return;
		}

		int count = paths.Length;
		if (count != 0) {
			if (count != 1) {
				DrawMultipleShapes(context, stroke, fill);
				return;
			}

			U path = paths[0];
			path.camv(out bool? fillFlag, out bool? strokeFlag);
			bool drawStroke;
			if (stroke) {
				drawStroke = strokeFlag == true;
			} else {
				drawStroke = false;
			}

			bool drawFill;
			if (fill) {
				drawFill = fillFlag != false;
			} else {
				drawFill = false;
			}

			DrawShape(context, path, drawStroke, drawFill);
		}
	}

	/// <summary>
	/// First unions the geometries of paths whose flags are not false, then draws each path between
	/// one Push and Pop; where a style's transformer reports true, the style is rebuilt over the
	/// union with an identity matrix.
	/// </summary>
	private void DrawMultipleShapes(DrawingContext context, bool stroke, bool fill) {
		PathSettings strokeSettings;
		PathStyle fillStyle;
		ShapeGeometry strokeGeometry;
		ShapeGeometry fillGeometry = ShapeGeometry.boiv;
		strokeGeometry = ShapeGeometry.boiv;
		System.Numerics.Matrix3x2 identity;
		foreach (U path in GetTransformedPaths()) {
			path.camv(out bool? fillFlag, out bool? strokeFlag);
			if (fillFlag != false) {
				fillGeometry = fillGeometry.bokq(path.camm());
			}

			if (strokeFlag != false) {
				strokeGeometry = strokeGeometry.bokq(path.camm());
			}
		}

		context.Push();
		foreach (U path in GetTransformedPaths()) {
			path.camv(out bool? fillFlag, out bool? strokeFlag);
			fillStyle = PathStyle.alps;
			if (fillFlag != false && fill) {
				fillStyle = path.came() ? aewi().addz().aoga() : aewi().adeb();
				fillStyle = fillStyle.alqp(path.camc());
				Transformer transformer = fillStyle.alqa();
				if (transformer.__nbef007ae7414f1a590a5d6ac(true, out bool _)) {
					identity = System.Numerics.Matrix3x2.Identity;
					fillStyle = fillStyle.alqk(transformer.__ndf64e01f400249d29c870425(in fillGeometry, default(FillRule), in identity));
				}
			}

			strokeSettings = default(PathSettings);
			if (strokeFlag == true && stroke) {
				strokeSettings = aewi().addz();
				Transformer transformer = strokeSettings.aoga().alqa();
				if (transformer.__nbef007ae7414f1a590a5d6ac(true, out bool _)) {
					// The stroke union is widened through bokl by half of aogb before it is given
					// to the transformer.
					ShapeGeometry outline = ShapeGeometry.bokl(strokeGeometry, strokeSettings.aogb() / 2d);
					identity = System.Numerics.Matrix3x2.Identity;
					strokeSettings = strokeSettings.aogj(transformer.__ndf64e01f400249d29c870425(in outline, default(FillRule), in identity));
				}
			}

			context.DrawPath(fillStyle, strokeSettings, path);
		}

		context.Pop();
	}

	/// <summary>
	/// Hidden renderers pass null, which DrawPathCore ignores. When came is true the fill base is
	/// aoga of the stroke settings rather than adeb, and camc is then applied through alqp.
	/// </summary>
	protected void DrawShape(DrawingContext context, U path, bool stroke, bool fill) {
		DrawingContext target = context;
		U visiblePath = IsHidden() ? null : path;
		PathSettings settings, strokeSettings;
		PathStyle fillStyle;
		if (!stroke) {
			settings = default(PathSettings);
			strokeSettings = settings;
		} else {
			strokeSettings = aewi().addz();
		}

		if (!fill) {
			fillStyle = PathStyle.alps;
		} else {
			PathStyle baseStyle;
			if (!path.came()) {
				baseStyle = aewi().adeb();
			} else {
				settings = aewi().addz();
				baseStyle = settings.aoga();
			}

			fillStyle = baseStyle.alqp(path.camc());
		}

		ShapeRenderer<TSource>.DrawPathCore(target, visiblePath, strokeSettings, fillStyle);
	}

	/// <summary>
	/// Returns without drawing when the path is null, when calx is true, or when fill.alpz and
	/// stroke.aogc are both true.
	/// </summary>
	private static void DrawPathCore(DrawingContext context, U path, PathSettings stroke, PathStyle fill) {
		if (path == null || path.calx()) {
			return;
		}

		if (fill.alpz() && stroke.aogc()) {
			return;
		}

		context.Push();
		context.DrawPath(fill, stroke, path);
		context.Pop();
	}

	private ShapeGeometry ToGeometry(U path) {
		PathSettings settings = GetPathSettings();
		return path.camp(in settings, true, 0.25);
	}
}
