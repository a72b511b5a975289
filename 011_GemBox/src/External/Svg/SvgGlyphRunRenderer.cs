/*
 * Turns one positioned glyph run into SVG elements, choosing for each cluster between real text,
 * an outline path, or a path overlaid with transparent text. DrawGlyphRun first maps any
 * non-default fill or stroke against the glyph bounds. It then splits the run into segments in the
 * shared glyphRunDrawings list and emits either one element or a group with an element per
 * segment. Finally it clears the list. Runs written as a single simple text element are merged
 * into the previous SvgText when their properties match; lastText and lastTextProperties track
 * that, and every other output path resets them.
 */
namespace External.Svg
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Numerics;

	internal sealed class SvgGlyphRunRenderer
	{
		/// <summary>
		/// Text segments may hold several grouped clusters, TextStandalone is one irregular cluster
		/// with its own text element, PathAndTransparentText draws an outline plus text, and Path
		/// draws only the outline.
		/// </summary>
		private enum GlyphRunDrawingType
		{
			Text,
			TextStandalone,
			PathAndTransparentText,
			Path
		}

		private readonly SvgDrawingRendererContext rendererContext;
		private readonly SvgDrawingDefinitionList definitions;
		private readonly IMetricsProvider textMetricsContext;
		/// <summary>
		/// The SvgText most recently created in single-element mode; only it can receive appended
		/// characters from later runs.
		/// </summary>
		private SvgText lastText;
		private (BackgroundType Color, Bounds Pen, FontBase2 Typeface, double FontSize, TextDirection3 FlowDirection,
			Matrix3x2 TextMatrix, double YCoord, bool HasAnyYOffset) lastTextProperties;
		/// <summary>
		/// Scratch list filled by PopulateGlyphRunDrawings, read by both draw methods and emptied
		/// at the end of each DrawGlyphRun call.
		/// </summary>
		private readonly List<(GlyphPositions GlyphRun, GlyphRunDrawingType DrawingType)> glyphRunDrawings =
			new List<(GlyphPositions GlyphRun, GlyphRunDrawingType DrawingType)>();

		public SvgGlyphRunRenderer(SvgDrawingRendererContext rendererContext,
			SvgDrawingDefinitionList definitions, IMetricsProvider textMetricsContext)
		{
			this.rendererContext = rendererContext;
			this.definitions = definitions;
			// A null metrics provider falls back to DefaultOptions.Instance.
			this.textMetricsContext = textMetricsContext ?? DefaultOptions.Instance;
		}

		public void DrawGlyphRun(SvgGroup currentGroup, in GlyphPositions glyphRun,
			Matrix3x2 textTransform, Bounds pen)
		{
			var glyphInfo = glyphRun.ItemsSource;
			var color = glyphInfo.GetColor();
			// Black brush with no pen needs no paint mapping, which also lets the group method
			// move the text transform onto the group.
			bool defaultPen = color.GetBrush().IsBlack() && pen.IsNone();
			if (!defaultPen)
			{
				AdjustColorAndPenIfNeeded(ref color, ref pen, in glyphRun, in textTransform);
			}

			// The translation is split off as the origin, so positions go into x and y and the
			// transform keeps only its linear part.
			var origin = textTransform.Translation;
			textTransform.Translation = default;

			var font = glyphInfo.GetFont();
			var typeface = rendererContext.GetSystemTypeface(font.GetFontFamily(), out var textDrawingOk, out _);
			// Text is the default only when a system typeface was found, the run has explicit
			// glyph positions, and either the transform is identity or the paint is default;
			// otherwise the default is path plus transparent text.
			var defaultDrawingType = textDrawingOk && (textTransform.IsIdentity | defaultPen)
				&& glyphRun.HasGlyphPositions() ? GlyphRunDrawingType.Text
				: GlyphRunDrawingType.PathAndTransparentText;

			PopulateGlyphRunDrawings(glyphRun, defaultDrawingType,
				glyphRunDrawings, out var textCount, out var pathCount);

			// PathAndTransparentText counts as both text and path, so even a single such segment
			// gives 1 + 1 = 2 and is drawn as a group.
			if (textCount + pathCount > 1)
			{
				DrawGlyphRunAsGroup(currentGroup, color, pen, typeface, font.GetFontSize(),
					glyphInfo.GetFlowDirection(), textTransform, origin, textCount > 0, defaultPen);
			}
			else
			{
				DrawGlyphRunAsSingleElement(currentGroup, color, pen, typeface, font.GetFontSize(),
					glyphInfo.GetFlowDirection(), in textTransform, origin);
			}

			glyphRunDrawings.Clear();
		}

		/// <summary>
		/// Fill is mapped first because its resulting bounds feed the stroke adjuster; a solid fill
		/// leaves those bounds as Bounds3.Empty.
		/// </summary>
		private void AdjustColorAndPenIfNeeded(ref BackgroundType color, ref Bounds pen,
			in GlyphPositions glyphRun, in Matrix3x2 textTransform)
		{
			var colorBounds = Bounds3.Empty;
			if (!color.IsSolid())
			{
				var infoLookup = new FillPaintAdjuster(in glyphRun, in textTransform, textMetricsContext);

				PaintMapper.Map(ref color, ref infoLookup, SvgDrawingContext.GetFillMappingMode(color.GetBrush()));
				colorBounds = infoLookup.GetBounds();
			}
			if (!pen.IsNone())
			{
				var infoLookup = new StrokePaintAdjuster(in glyphRun, in textTransform, textMetricsContext,
					pen.GetCoordinateSpace(), colorBounds);

				PaintMapper.Map(ref pen, ref infoLookup, BoundsContext.Absolute);
			}
		}

		private static void PopulateGlyphRunDrawings(GlyphPositions glyphRun,
			GlyphRunDrawingType defaultDrawingType,
			List<(GlyphPositions GlyphRun, GlyphRunDrawingType DrawingType)> glyphRunDrawings,
			out int textCount, out int pathCount)
		{
			// index counts characters and charIndex counts glyphs; each Slice gets the character
			// start and count, then the glyph start and count.
			int index = 0;
			int charIndex = 0;
			int groupCharCount = 0;
			// Passed on as the flag that makes single-glyph irregular clusters TextStandalone
			// instead of PathAndTransparentText.
			bool canGroupChars = defaultDrawingType == GlyphRunDrawingType.Text;

			foreach (var cluster in glyphRun.GetClusters())
			{
				bool charDefined = true;
				for (int i = 0; i < cluster.GetCharCount(); i++)
				{
					// index + groupCharCount is the first character of this cluster, because every
					// pending grouped cluster holds exactly one character; a U+FFFD replacement
					// character makes the cluster undefined.
					if (glyphRun.GetCharacters()[index + groupCharCount + i] == '\uFFFD')
					{
						charDefined = false;
						break;
					}
				}

				if (IsGlyphRunClusterRegular(charDefined, cluster,
					canGroupChars, out var clusterDrawingType))
				{
					// A regular cluster only extends the pending group; nothing is emitted until
					// an irregular cluster or the end of the run.
					groupCharCount++;
				}
				else
				{
					// The pending group is flushed first so segments keep run order; with default
					// Text, "ab", then a one-char two-glyph cluster, then "c" yield Text "ab",
					// PathAndTransparentText, Text "c".
					if (groupCharCount > 0)
					{
						glyphRunDrawings.Add((glyphRun.Slice(index, groupCharCount,
							charIndex, groupCharCount), defaultDrawingType));
						index += groupCharCount;
						charIndex += groupCharCount;
						groupCharCount = 0;
					}
					glyphRunDrawings.Add((glyphRun.Slice(index, cluster.GetCharCount(),
						charIndex, cluster.GetGlyphCount()), clusterDrawingType));
					index += cluster.GetCharCount();
					charIndex += cluster.GetGlyphCount();
				}
			}

			if (groupCharCount > 0)
			{
				glyphRunDrawings.Add((glyphRun.Slice(index, groupCharCount,
					charIndex, groupCharCount), defaultDrawingType));
			}
			// PathAndTransparentText is counted in both totals, since it produces both a path and
			// a text element.
			textCount = glyphRunDrawings.Count(x =>
				x.DrawingType == GlyphRunDrawingType.Text
				|| x.DrawingType == GlyphRunDrawingType.TextStandalone
				|| x.DrawingType == GlyphRunDrawingType.PathAndTransparentText);
			pathCount = glyphRunDrawings.Count(x =>
				x.DrawingType == GlyphRunDrawingType.PathAndTransparentText
				|| x.DrawingType == GlyphRunDrawingType.Path);
		}

		private void DrawGlyphRunAsGroup(SvgGroup currentGroup, in BackgroundType color, in Bounds pen,
			FontBase2 typeface, double fontSize, TextDirection3 flowDirection,
			Matrix3x2 textTransform, Vector2 origin, bool hasAnyTextElement, bool textTransformDoesntAffectColorAndPen)
		{
			// A group breaks adjacency with any earlier text, so later runs must not merge into
			// it.
			ResetLastText();

			var group = new SvgGroup();
			currentGroup.Children.Add(group);

			// Fill, stroke and font set on the group are inherited by the child elements, which
			// set none of their own except transparent overrides.
			rendererContext.SetFill(group, in color, definitions);
			rendererContext.SetStroke(group, in pen, definitions);
			if (hasAnyTextElement)
			{
				rendererContext.SetFont(group, typeface, fontSize);
				if (flowDirection != TextDirection3.LeftToRight)
				{
					group.TextAnchor = SvgTextAnchor.End;
				}
			}

			// The transform moves onto the group only when paint is default, because mapped paint
			// was computed against the untransformed children.
			if (!textTransform.IsIdentity & textTransformDoesntAffectColorAndPen)
			{
				group.Transforms = textTransform.ToSvg();
				textTransform = Matrix3x2.Identity;
			}

			foreach (var drawing in glyphRunDrawings)
			{
				switch (drawing.DrawingType)
				{
					case GlyphRunDrawingType.Text:
					case GlyphRunDrawingType.TextStandalone:
						DrawGlyphRunAsSvgText(group.Children, drawing.GlyphRun, origin, textTransform);
						break;

					case GlyphRunDrawingType.PathAndTransparentText:
						DrawGlyphRunAsSvgPath(group.Children, drawing.GlyphRun, origin, textTransform);
						DrawGlyphRunAsSvgText(group.Children, drawing.GlyphRun, origin, textTransform,
							!color.IsSolid(), !pen.IsNone());
						break;

					case GlyphRunDrawingType.Path:
						DrawGlyphRunAsSvgPath(group.Children, drawing.GlyphRun, origin, textTransform);
						break;
				}
				// Each segment starts where the previous one ended; right-to-left runs move the
				// origin leftwards by each advance width.
				origin.X += (flowDirection == TextDirection3.LeftToRight ? 1 : -1) * (float)drawing.GlyphRun.GetAdvanceWidth();
			}
		}

		private void DrawGlyphRunAsSingleElement(SvgGroup currentGroup, in BackgroundType color, in Bounds pen,
			FontBase2 typeface, double fontSize, TextDirection3 flowDirection,
			in Matrix3x2 textTransform, Vector2 origin)
		{
			// Only reached when the run has at most one segment, so this is the whole run.
			var drawing = glyphRunDrawings[0];

			if (drawing.DrawingType == GlyphRunDrawingType.Text)
			{
				bool hasAnyYOffset = drawing.GlyphRun.GetGlyphOffsets().Any(go => go.GetOffsetY() != 0);
				bool appendToLastText = false;

				if (this.lastText != null)
				{
					int lastTextIndex = currentGroup.Children.Count;

					// Merging requires lastText to still be the group's last child, so nothing may
					// have been added after it.
					if (lastTextIndex > 0 && ReferenceEquals(currentGroup.Children[lastTextIndex - 1], this.lastText))
					{
						var props = this.lastTextProperties;

						// All eight properties must match; for example two runs with the same
						// font, paint, transform and baseline y become one text element with
						// concatenated characters and x lists.
						appendToLastText = props.Color == color
							&& props.Pen == pen
							&& ReferenceEquals(props.Typeface, typeface)
							&& props.FontSize == fontSize
							&& props.FlowDirection == flowDirection
							&& props.TextMatrix == textTransform
							&& props.YCoord == origin.Y
							&& props.HasAnyYOffset == hasAnyYOffset;
					}
				}

				if (!appendToLastText)
				{
					// The out flag is ignored because characters and positions are appended below
					// in both the new and the merged case.
					var text = CreateSvgText(drawing.GlyphRun, origin, textTransform, hasAnyYOffset, out _);

					currentGroup.Children.Add(text);
					this.lastText = text;
					this.lastTextProperties = (color, pen, typeface, fontSize, flowDirection,
						textTransform, (double)origin.Y, hasAnyYOffset);
					InitializeSvgText(text, in color, in pen, typeface, fontSize, flowDirection);
				}

				AppendTextAndGlyphPositionsToSvgText(this.lastText, drawing.GlyphRun, origin, hasAnyYOffset);
			}
			else if (drawing.DrawingType == GlyphRunDrawingType.TextStandalone)
			{
				// Standalone text is never merged, so later runs must not append to it.
				ResetLastText();

				var textElement = CreateSvgText(drawing.GlyphRun, origin, textTransform, false, out var appendPositions);

				currentGroup.Children.Add(textElement);
				InitializeSvgText(textElement, in color, in pen, typeface, fontSize, flowDirection);
				if (appendPositions)
				{
					AppendTextAndGlyphPositionsToSvgText(textElement, drawing.GlyphRun, origin, false);
				}
			}
			else
			{
				ResetLastText();
				// This overload sets fill and stroke on the path itself, since no parent group
				// carries them.
				DrawGlyphRunAsSvgPath(currentGroup.Children, drawing.GlyphRun,
					origin, textTransform, color, pen);
			}
		}

		/// <summary>
		/// A cluster is regular when its character is defined and it maps one character to one
		/// glyph. Undefined characters give Path, several glyphs give PathAndTransparentText, and
		/// any other irregular cluster depends on the default. For a regular cluster the out value
		/// is Text, but callers use the run's default type for grouped clusters instead.
		/// </summary>
		private static bool IsGlyphRunClusterRegular(bool isCharDefined, GlyphSpan cluster, bool isDefaultDrawingText,
			out GlyphRunDrawingType clusterDrawingType)
		{
			if (isCharDefined && cluster.GetCharCount() == 1 && cluster.GetGlyphCount() == 1)
			{
				clusterDrawingType = GlyphRunDrawingType.Text;
				return true;
			}

			if (!isCharDefined)
			{
				clusterDrawingType = GlyphRunDrawingType.Path;
			}
			else if (cluster.GetGlyphCount() > 1)
			{
				clusterDrawingType = GlyphRunDrawingType.PathAndTransparentText;
			}
			else
			{
				clusterDrawingType = isDefaultDrawingText ? GlyphRunDrawingType.TextStandalone
					: GlyphRunDrawingType.PathAndTransparentText;
			}

			return false;
		}

		private void ResetLastText()
		{
			this.lastText = null;
			this.lastTextProperties = default;
		}

		private void DrawGlyphRunAsSvgText(SvgElementCollection collection, GlyphPositions glyphRun,
			Vector2 origin, Matrix3x2 textTransform,
			bool transparentColor = false, bool transparentStroke = false)
		{
			// Any non-zero vertical offset forces a per-glyph y list instead of one baseline y.
			bool hasAnyYOffset = glyphRun.GetGlyphOffsets().Any(go => go.GetOffsetY() != 0);

			var text = CreateSvgText(glyphRun, origin, textTransform, hasAnyYOffset, out var appendPositions);
			collection.Add(text);

			if (appendPositions)
			{
				AppendTextAndGlyphPositionsToSvgText(text, glyphRun, origin, hasAnyYOffset);
			}

			if (transparentColor)
			{
				text.Fill = SvgPaintServer.Transparent;
			}
			if (transparentStroke)
			{
				text.Stroke = SvgPaintServer.Transparent;
			}
		}

		private void DrawGlyphRunAsSvgPath(SvgElementCollection collection, GlyphPositions glyphRun,
			Vector2 origin, Matrix3x2 textTransform)
		{
			// The origin becomes the translation so the geometry is placed directly at the
			// segment's position.
			textTransform.Translation = origin;

			collection.Add(glyphRun.GetGeometry(textTransform).ToSvg());
		}

		private void DrawGlyphRunAsSvgPath(SvgElementCollection collection, GlyphPositions glyphRun,
			Vector2 origin, Matrix3x2 textTransform, BackgroundType color, Bounds pen)
		{
			textTransform.Translation = origin;

			var path = glyphRun.GetGeometry(textTransform).ToSvg();
			collection.Add(path);

			rendererContext.SetFill(path, in color, definitions);
			rendererContext.SetStroke(path, in pen, definitions);
		}

		/// <summary>
		/// With glyph positions, X starts empty and Y holds only the baseline unless there are y
		/// offsets, so the caller must append text and positions. Without positions, the characters
		/// and a single x and y are written here.
		/// </summary>
		private static SvgText CreateSvgText(GlyphPositions glyphRun,
			Vector2 origin, Matrix3x2 textTransform, bool hasAnyYOffset,
			out bool appendTextAndGlyphPositions)
		{
			var text = new SvgText();
			if (!textTransform.IsIdentity)
			{
				text.Transforms = textTransform.ToSvg();
			}

			if (glyphRun.HasGlyphPositions())
			{
				appendTextAndGlyphPositions = true;

				text.X = new SvgUnitCollection();
				text.Y = !hasAnyYOffset
					? new SvgUnitCollection { origin.Y }
					: new SvgUnitCollection();
			}
			else
			{
				appendTextAndGlyphPositions = false;

				text.Text = CharBuffer<char>.CreateString(glyphRun.GetCharacters());
				text.X = new SvgUnitCollection { origin.X };
				text.Y = new SvgUnitCollection { origin.Y };
			}

			return text;
		}

		private void InitializeSvgText(SvgText text, in BackgroundType color, in Bounds pen,
			FontBase2 typeface, double fontSize, TextDirection3 flowDirection)
		{
			rendererContext.SetFill(text, in color, definitions);
			rendererContext.SetStroke(text, in pen, definitions);
			rendererContext.SetFont(text, typeface, fontSize);
			if (flowDirection != TextDirection3.LeftToRight)
			{
				text.TextAnchor = SvgTextAnchor.End;
			}
		}

		/// <summary>
		/// Precondition: text.X, and text.Y when hasAnyYOffset, are already created by
		/// CreateSvgText. Offsets and advances are multiplied by the rendering em size; with em
		/// size 12 and advances of 0.5, x values are origin, origin+6, origin+12.
		/// </summary>
		private static void AppendTextAndGlyphPositionsToSvgText(SvgText text, GlyphPositions glyphRun,
			Vector2 origin, bool hasAnyYOffset)
		{
			text.Text += CharBuffer<char>.CreateString(glyphRun.GetCharacters());

			var glyphInfos = glyphRun.ItemsSource;
			var renderingEmSize = (float)glyphInfos.GetFont().GetRenderingEmSize();
			var offset = glyphInfos.GetFlowDirection() == TextDirection3.LeftToRight ? 1 : -1;

			var glyphOffsets = glyphRun.GetGlyphOffsets();
			var glyphAdvances = glyphRun.GetGlyphAdvances();

			for (int i = 0, l = glyphRun.GetGlyphIndices().Count; i < l; i++)
			{
				var glyphOffset = glyphOffsets[i];
				// The y offset is negated because SVG y grows downward, so a positive offset moves
				// the glyph up.
				var newOrigin = origin + new Vector2((float)glyphOffset.GetOffsetX(), (float)-glyphOffset.GetOffsetY()) * renderingEmSize;

				text.X.Add(newOrigin.X);
				if (hasAnyYOffset)
				{
					text.Y.Add(newOrigin.Y);
				}

				origin.X += offset * glyphAdvances[i] * renderingEmSize;
			}
		}
	}
}
