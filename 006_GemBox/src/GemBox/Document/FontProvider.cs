/*
 * Computes per-character boxes from font metrics and maps them, through the text state's size and
 * rise and a caller's matrix, into four-cornered quads. CreateFor picks one of three nested
 * subclasses: an empty-box one when there is no font or the flag is false, one using axis metrics
 * for fonts that are not loaded, and one reading a width table otherwise. The base constructor
 * derives scale, the vertical flag and the final scale once. GetOrCreateEntry gets a box from the
 * subclass, and GetTransform places it, using the rotated layout for vertical fonts.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace GemBox.Document
{
	using Text;
	using Drawing;
	using Drawing.Primitives;

	/// <exclude/>
	abstract class FontProvider
    {
        private readonly EvaluationContext context;
        /// <summary>
        /// The font's width tolerance, which the subclasses multiply into every width, ascent and
        /// descent they read.
        /// </summary>
        protected readonly double scale;
        private readonly bool isVertical;
        private readonly double finalScale;

        protected abstract DoubleRect CreateEntry(int p_iChar);

        protected FontProvider(EvaluationContext p_fi)
        {
            context = p_fi;
            // Without a font the constructor returns early, leaving scale, isVertical and
            // finalScale at 0 and false. Through CreateFor, only NullTransform is built this way.
            if (p_fi.GetFont() == null)
                return;
            scale = p_fi.GetFont().GetWidthTolerance();
            isVertical = p_fi.GetFont().IsStandardFont();
            // Order matters: ComputeBaseScale checks IsVertical, so isVertical must be set first.
            // Example: a base of 1000, a tolerance of 0.001 and a size of 12 give 12.
            finalScale = ComputeBaseScale(p_fi.GetFont()) * scale * p_fi.GetFontSize();
        }

        public bool IsVertical()
        {
            return isVertical;
        }

        public double FinalScale()
        {
            return finalScale;
        }

        /// <summary>
        /// Vertical fonts take the plot item's default metric. Otherwise the first nonzero value
        /// wins among line height, ascent, em size and bounding-box height. With no descriptor, or
        /// with all of these zero, the reciprocal of the tolerance is used, e.g. 1 / 0.001 = 1000.
        /// </summary>
        private double ComputeBaseScale(FontObject fo)
        {
            if (IsVertical())
            {
                return ((PlotItem)fo).GetMetrics().GetDefaultValue();
            }

            var fm = fo.GetFontDescriptor();
            if (fm == null)
            {
                return 1 / fo.GetWidthTolerance();
            }

            double value;
            if ((value = fm.GetLineHeight()) != 0)
            {
                return value;
            }

            if ((value = fm.GetAscent() ?? 0) != 0)
            {
                return value;
            }

            if ((value = fm.GetEmSize()) != 0)
            {
                return value;
            }

            if ((value = fm.FontBoundingBox?.GetHeight() ?? 0) != 0)
            {
                return value;
            }

            return 1 / fo.GetWidthTolerance();
        }

		/// <summary>
		/// Multiplies x values by the absolute font size and y values by the signed size, then
		/// hands the corners to BuildQuad with a matrix that scales by the size and shifts by the
		/// rise.
		/// </summary>
		internal Quad BuildDirectTransform(DoubleRect rect, Matrix xform, out Point2D p1, out Point2D p2)
		{
            double xy = context.GetFontSize();
            double yx = xy;
            double xx = Math.Abs(yx);
            return BuildQuad(new Matrix(xy, 0, 0, xy, 0, context.GetRise()), xform, (rect.GetLeft() * xx), (rect.GetTop() * yx), (rect.GetWidth() * xx), (rect.GetHeight() * yx), out p1, out p2);
        }

		/// <summary>
		/// For vertical text, centres a box one em wide on the glyph origin, keeping the box's top
		/// and height but subtracting one font size from the top. The em size falls back to the
		/// bounding-box height, then to 1000. For example, an em of 1000 gives a left of -500 and a
		/// width of 1000 before scaling by size times tolerance.
		/// </summary>
		internal Quad BuildRotatedTransform(DoubleRect rect, Matrix xform, out Point2D p1, out Point2D p2)
		{
            double size = context.GetFontSize();
            double ySize = size * scale;
            double ySizeAbs = Math.Abs(ySize);

            var fontMetrics = context.GetFont().GetFontDescriptor();
            double emSquare = fontMetrics.GetEmSize();
            if (emSquare == 0)
                emSquare = fontMetrics.FontBoundingBox?.GetHeight() ?? 1000;
            emSquare /= 2;

            DoubleRect r2 = new DoubleRect(-emSquare, rect.GetTop(), emSquare * 2, rect.GetHeight());

            return BuildQuad(new Matrix(size, 0, 0, size, 0, context.GetRise()), xform,
                (r2.GetLeft() * ySizeAbs),
                (r2.GetTop() * ySize) - size,
                (r2.GetWidth() * ySizeAbs),
                (r2.GetHeight() * ySize),
                out p1, out p2);
        }

		/// <summary>
		/// Transforms the four corners of the rectangle (x, y, m, n). Through p1 and p2 it also
		/// returns the points at the rectangle's left and right edges on the baseline y = 0.
		/// </summary>
		private static Quad BuildQuad(Matrix glyphUserSpaceToBaseline, Matrix baselineToWorld, double x, double y, double m, double n, out Point2D p1, out Point2D p2)
		{
			Quad res = new Quad();
			res.TopLeft = TransformPoint(glyphUserSpaceToBaseline, baselineToWorld, new Point2D(x, y));
			res.TopRight = TransformPoint(glyphUserSpaceToBaseline, baselineToWorld, new Point2D(x + m, y));
			res.BottomRight = TransformPoint(glyphUserSpaceToBaseline, baselineToWorld, new Point2D(x + m, y + n));
			res.BottomLeft = TransformPoint(glyphUserSpaceToBaseline, baselineToWorld, new Point2D(x, y + n));

			p1 = TransformPoint(glyphUserSpaceToBaseline, baselineToWorld, new Point2D(x, 0));
			p2 = TransformPoint(glyphUserSpaceToBaseline, baselineToWorld, new Point2D(x + m, 0));

			return res;
		}

		private static Point2D TransformPoint(Matrix glyphUserSpaceToBaseline, Matrix baselineToWorld, Point2D point)
		{
			baselineToWorld.Translate(in point);
			glyphUserSpaceToBaseline.Append(in baselineToWorld);

			return glyphUserSpaceToBaseline.GetOrigin();
		}

		public static FontProvider CreateFor(EvaluationContext a, bool b)
		{
			FontObject fo = a.GetFont();

			if (fo == null || !b)
			{
				return new NullTransform(a);
			}
			if (!fo.IsLoaded())
			{
				return new AxisMetricsTransform((PlotItem)fo, a);
			}

			return new FontMetricsTransform((MatcherBase)fo, a);
		}

		public Quad GetTransform(DoubleRect rect, Matrix xform)
		{
            if (IsVertical())
            {
                return BuildRotatedTransform(rect, xform, out var _, out var _);
            }

            return BuildDirectTransform(rect, xform, out var _, out var _);
        }

		public Quad GetTransformWithBounds(DoubleRect rect, Matrix xform, out Point2D p1, out Point2D p2)
		{
			if (!IsVertical())
			{
				return BuildDirectTransform(rect, xform, out p1, out p2);
			}

			return BuildRotatedTransform(rect, xform, out p1, out p2);
		}

		/// <summary>
		/// Checks the optional cache first. A null cache means CreateEntry runs on every call, and
		/// a miss stores the new box for later calls.
		/// </summary>
		public DoubleRect GetOrCreateEntry(int p_iChar, Dictionary<int, DoubleRect> cache)
		{
			DoubleRect entry = default;
			if (cache?.TryGetValue(p_iChar, out entry) == true)
			{
				return entry;
			}

			entry = CreateEntry(p_iChar);
			if (cache != null)
			{
				cache[p_iChar] = entry;
			}

			return entry;
		}

		private sealed class AxisMetricsTransform : FontProvider
        {
			private readonly PlotItem font;
			private readonly double ascent;
			private readonly double descent;

			public AxisMetricsTransform(PlotItem r, EvaluationContext xf)
                : base(xf)
			{
				font = r;
                var fo = r.GetFontDescriptor();
                var bbox = fo.FontBoundingBox;
                // The bounding-box top is preferred over the descriptor ascent, with 0 as the last
                // fallback, and the bottom and descent work the same way. Both results are
                // multiplied by scale.
                ascent = (bbox?.GetTop() ?? fo.GetAscent() ?? 0) * scale;
                descent = (bbox?.GetBottom() ?? fo.GetDescent() ?? 0) * scale;

            }

            protected override DoubleRect CreateEntry(int p_iChar)
            {
                // Negative widths are clamped to 0. Vertical fonts use the negated CID info value
                // as the height; other fonts span from descent to ascent.
                var width = System.Math.Max(0, font.GetDescriptor().GetEntry(p_iChar) * scale);
                if (IsVertical())
                {
                    var d = font.GetCidInfo().GetEntry(p_iChar);
                    return new DoubleRect(0, 0, width, -d.GetValue());
                }
                return new DoubleRect(0, descent, width, ascent - descent);
            }
        }

        private sealed class NullTransform : FontProvider
        {
            public NullTransform(EvaluationContext a)
                : base(a)
            {
            }

			protected override DoubleRect CreateEntry(int p_iChar)
			{
				return new DoubleRect();
			}
		}

        private sealed class FontMetricsTransform : FontProvider
        {
			private readonly MatcherBase font;
            private readonly double ascent;
            private readonly double descent;
            private readonly double missingWidth;

            public FontMetricsTransform(MatcherBase r, EvaluationContext xf)
                : base(xf)
			{
				font = r;
                var fo = r.GetFontDescriptor();
                // Uses the descriptor's bounding box when a descriptor exists, otherwise the
                // container's own bounding box, otherwise none.
                var bbox = fo != null ? fo.FontBoundingBox : (r as TextContainer)?.GetBoundingBox();

                // The defaults are 0.8 and -0.2 divided by scale, so after multiplying by scale
                // they become 0.8 and -0.2.
                ascent = ChooseMetric(fo?.GetAscent(), bbox?.GetTop(), 0.8 / scale) * scale;
                descent = ChooseMetric(fo?.GetDescent(), bbox?.GetBottom(), -0.2 / scale) * scale;
                // The descriptor's width, or 500 without one, is scaled by tolerance like the other
                // widths. For example, 500 at tolerance 0.001 gives 0.5.
                missingWidth = (fo?.GetMissingWidth() ?? 500) * scale;
            }

            /// <summary>
            /// Returns the default when both values are missing, and the present value when only
            /// one is missing. Returns the second when the first is 0, and the first when the
            /// second's magnitude exceeds twice the first's; otherwise returns the second. Example:
            /// 800 and 900 give 900, while 800 and 2000 give 800.
            /// </summary>
            private static double ChooseMetric(double? a_v1, double? a_v2, double a_s2)
            {
                if (!a_v1.HasValue && !a_v2.HasValue)
                    return a_s2;

                if (!a_v1.HasValue)
                    return a_v2.Value;

                if (!a_v2.HasValue)
                    return a_v1.Value;

                var v1 = a_v1.Value;
                var v2 = a_v2.Value;

                if (v1 == 0)
                    return v2;

                var v1a = Math.Abs(v1);
                var v2a = Math.Abs(v2);
                if (v2a > v1a * 2)
                    return v1;

                return v2;
            }

            protected override DoubleRect CreateEntry(int p_iChar)
            {
                byte ch;
                // Codes up to 255 index the width table directly. Larger codes are packed high
                // byte first, converted from Unicode to ASCII, and the first resulting character
                // becomes the index.
                if (p_iChar <= 255)
                {
                    ch = (byte)p_iChar;
                }
                else
                {
                    var bytes = Encoding.Convert(Encoding.Unicode, Encoding.ASCII, new byte[] { (byte)(p_iChar >> 8), (byte)p_iChar });
                    ch = (byte)Encoding.ASCII.GetString(bytes)[0];
                }

                var charWidth = font.GetWidths()?[ch] * scale;
                var width = charWidth ?? double.NaN;

                // A missing width table gives null, which becomes NaN here and selects the
                // zero-height missing-width box.
                if (double.IsNaN(width))
                    return new DoubleRect(0, 0, missingWidth, 0);
                else
                    return new DoubleRect(0, descent, width, ascent - descent);
            }
		}
	}
}
