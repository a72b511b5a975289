/*
 * Extension methods that run layout and rendering queries over the floating drawings in a
 * container. The layout helpers either pass one rectangle through each drawing in turn or stop at
 * the first drawing that rejects it. The rendering helper merges two containers, filters by layer
 * and an optional predicate, then sorts and draws. The measuring helpers return the largest width
 * or bottom among the drawings, with 0 when there are none.
 */
namespace External.Rendering.Shapes
{
    using System.Collections.Generic;

    using GemBox.Drawing;

    using External.Rendering.DocumentObjectModel.Shapes;

    internal static class FloatingDrawingsContainerExtensions
    {
        #region Internal methods

        /// <summary>
        /// Each drawing receives the rectangle produced by the previous one, so the result reflects
        /// all drawings in container order; the caller's rectangle is updated as well.
        /// </summary>
        internal static Rect GetMaxRectCore(this IFloatingDrawingsContainer floatingDrawingsContainer, ref Rect sourceRect, double actualSourceWidth)
        {
            if (floatingDrawingsContainer.HasAnyFloatingDrawing)
            {
                foreach (var drawingObject in floatingDrawingsContainer.FloatingDrawings)
                    sourceRect = drawingObject.GetMaxRect(ref sourceRect, actualSourceWidth, floatingDrawingsContainer);
            }

            return sourceRect;
        }

        /// <summary>
        /// Returns false at the first drawing that does not fit, together with that drawing's
        /// suggested new X and new-line flag. When all drawings fit, or there are none, newX is
        /// null and newLine is false. Drawings may adjust contentRect, and each one receives its
        /// current width.
        /// </summary>
        internal static bool DoesFitCore(this IFloatingDrawingsContainer floatingDrawingsContainer, ref Rect contentRect,
            out double? newX, out bool newLine)
        {
            if (floatingDrawingsContainer.HasAnyFloatingDrawing)
            {
                foreach (var drawingObject in floatingDrawingsContainer.FloatingDrawings)
                {
                    if (!drawingObject.DoesFit(ref contentRect, contentRect.Width, floatingDrawingsContainer, out newX, out newLine))
                        return false;
                }
            }

            newX = null;
            newLine = false;

            return true;
        }

        /// <summary>
        /// Same contract as DoesFitCore, but each drawing is checked with its right-to-left fit
        /// test.
        /// </summary>
        internal static bool DoesFitInRtlCore(this IFloatingDrawingsContainer floatingDrawingsContainer, ref Rect contentRect,
            out double? newX, out bool newLine)
        {
            if (floatingDrawingsContainer.HasAnyFloatingDrawing)
            {
                foreach (var drawingObject in floatingDrawingsContainer.FloatingDrawings)
                {
                    if (!drawingObject.DoesFitInRtl(ref contentRect, contentRect.Width, floatingDrawingsContainer, out newX, out newLine))
                        return false;
                }
            }

            newX = null;
            newLine = false;

            return true;
        }

        /// <summary>
        /// Either container may be null. Drawings whose in-front-of-text flag matches
        /// renderDrawingsInFrontOfText and that pass the predicate are gathered from both
        /// containers, sorted by their own ordering and drawn, so one call draws one layer.
        /// </summary>
        public static void RenderFloatingDrawings(this IFloatingDrawingsContainer floatingDrawingsContainer,
            DrawingContext drawingContext, DocumentRenderer documentRenderer, FieldInfos fieldInfos,
            bool renderDrawingsInFrontOfText, System.Predicate<FormattedDrawingObject> predicate = null,
            IFloatingDrawingsContainer otherFloatingDrawingsContainer = null)
        {
            if (!(floatingDrawingsContainer?.HasAnyFloatingDrawing ?? false) &&
                !(otherFloatingDrawingsContainer?.HasAnyFloatingDrawing ?? false))
                return;

            var floatingDrawingObjects = new List<FormattedDrawingObject>();

            if (floatingDrawingsContainer != null)
            {
                foreach (var drawingObject in floatingDrawingsContainer.FloatingDrawings)
                {
                    if (renderDrawingsInFrontOfText == drawingObject.IsInFrontOfText)
                    {
                        if (predicate != null && !predicate(drawingObject))
                            continue;
                        
                        floatingDrawingObjects.Add(drawingObject);
                    }
                }
            }

            if (otherFloatingDrawingsContainer != null)
            {
                foreach (var drawingObject in otherFloatingDrawingsContainer.FloatingDrawings)
                {
                    if (renderDrawingsInFrontOfText == drawingObject.IsInFrontOfText)
                    {
                        if (predicate != null && !predicate(drawingObject))
                            continue;
                        
                        floatingDrawingObjects.Add(drawingObject);
                    }
                }
            }

            floatingDrawingObjects.Sort();

            foreach (var drawingObject in floatingDrawingObjects)
            {
                drawingObject.Render(drawingContext, documentRenderer, fieldInfos);
                // Removal walks the local list rather than the containers, so it does not disturb
                // the loop; the drawing is removed from both containers.
                if (drawingObject.RemoveFromContainerAfterRendering)
                {
                    floatingDrawingsContainer?.FloatingDrawings.Remove(drawingObject);
                    otherFloatingDrawingsContainer?.FloatingDrawings.Remove(drawingObject);
                }
            }
        }

        /// <summary>
        /// Only drawings that affect layout count; the result is 0 when there are none.
        /// </summary>
        public static double MaxRenderBoundsWidth(this IFloatingDrawingsContainer floatingDrawingsContainer)
        {
            var maxRenderBoundsWidth = 0.0;
            if (floatingDrawingsContainer.HasAnyFloatingDrawing)
            {
                foreach (var drawingObject in floatingDrawingsContainer.FloatingDrawings)
                {
                    if (drawingObject.AffectsLayout)
                    {
                        var renderBoundsWidth = drawingObject.RenderBounds.Width;
                        if (renderBoundsWidth > maxRenderBoundsWidth)
                            maxRenderBoundsWidth = renderBoundsWidth;
                    }
                }
            }

            return maxRenderBoundsWidth;
        }

        /// <summary>
        /// Drawings positioned from the top, or with no set position, contribute their bottom edge;
        /// any other top position contributes only their height. Example with Top 50 and Height 20:
        /// 70 in the first case, 20 in the second.
        /// </summary>
        public static double MaxRenderBoundsBottom(this IFloatingDrawingsContainer floatingDrawingsContainer)
        {
            var maxRenderBoundsBottom = 0.0;
            if (floatingDrawingsContainer.HasAnyFloatingDrawing)
            {
                foreach (var drawingObject in floatingDrawingsContainer.FloatingDrawings)
                {
                    if (drawingObject.AffectsLayout)
                    {
                        var renderBoundsBottom =
                            drawingObject.TopShapePosition == ShapePosition.Undefined ||
                            drawingObject.TopShapePosition == ShapePosition.Top
                                ? drawingObject.RenderBounds.Bottom
                                : drawingObject.RenderBounds.Height;
                        
                        if (renderBoundsBottom > maxRenderBoundsBottom)
                            maxRenderBoundsBottom = renderBoundsBottom;
                    }
                }
            }

            return maxRenderBoundsBottom;
        }

        /// <summary>
        /// Unlike the overload above, every drawing counts, not only layout-affecting ones,
        /// provided its top lies in [0, availableHeight). Bottoms are clipped to availableHeight.
        /// Example with 100: Top 80 and Height 40 gives 100, and a drawing with Top 100 is skipped.
        /// </summary>
        public static double MaxRenderBoundsBottom(this IFloatingDrawingsContainer floatingDrawingsContainer, double availableHeight)
        {
            var maxRenderBoundsBottom = 0.0;
            if (floatingDrawingsContainer.HasAnyFloatingDrawing)
            {
                foreach (var drawingObject in floatingDrawingsContainer.FloatingDrawings)
                {
                    var drawingBounds = drawingObject.RenderBounds;

                    if ((drawingBounds.Top >= 0) && (drawingBounds.Top < availableHeight))
                    {
                        var renderBoundsBottom = drawingBounds.Bottom;
                        if (renderBoundsBottom > availableHeight)
                            renderBoundsBottom = availableHeight;

                        if (renderBoundsBottom > maxRenderBoundsBottom)
                            maxRenderBoundsBottom = renderBoundsBottom;
                    }
                }
            }

            return maxRenderBoundsBottom;
        }

        #endregion
    }
}
