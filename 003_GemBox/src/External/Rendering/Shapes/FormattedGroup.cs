/*
 * Formats and renders a group of drawings. Formatting formats each child with the same arguments
 * and keeps the results, and rendering draws them in order inside the group's rotate/flip and
 * position transforms. FormatDrawing must run before RenderDrawing, which reads the formatted
 * list.
 */
namespace External.Rendering.Shapes
{
    using System.Collections.Generic;
    using System.Linq;

    using GemBox.Drawing;

    using External.Rendering.DocumentObjectModel.Shapes;
    using External.Rendering.DocumentObjectModel.Shapes.GeometryProviders;

    internal sealed class FormattedGroup : FormattedDrawingObject<Group>
    {
        #region Private fields

        private List<FormattedDrawingObject> formattedDrawingObjects;

        #endregion

        #region Constructors

        public FormattedGroup(Group group) : base(group, new GeometryProvider(new RectangleGeometryCalculator(new Dictionary<string, double>())))
        {
        }

        #endregion
        #region Overridden methods

        protected override void FormatDrawing(DocumentRenderer documentRenderer, FieldInfos fieldInfos,
            RenderInfo prevRenderInfo, Rect area, bool isMinMaxMode) =>
            formattedDrawingObjects = Drawing.Drawings
                .Select((drawing) => FormattedDrawingObject.Format(drawing, documentRenderer, fieldInfos,
                    prevRenderInfo, area, isMinMaxMode)).ToList();
        
        protected override void RenderDrawing(DrawingContext drawingContext, DocumentRenderer documentRenderer,
            FieldInfos fieldInfos)
        {
            // Push and the matching Pop confine the group's transforms to its children, so
            // drawings rendered afterwards are not shifted or rotated.
            drawingContext.Push();

            var rotateFlipMatrix = RotateFlipMatrix;

            if (!rotateFlipMatrix.IsIdentity)
                drawingContext.PrependTransform(rotateFlipMatrix);

            // The translation offsets every child by the group's Bounds origin.
            drawingContext.PrependTransform(Matrix.CreateTranslation(Bounds.X, Bounds.Y));

            foreach (var drawingObject in formattedDrawingObjects)
                drawingObject.Render(drawingContext, documentRenderer, fieldInfos);

            drawingContext.Pop();
        }

        #endregion
    }
}
