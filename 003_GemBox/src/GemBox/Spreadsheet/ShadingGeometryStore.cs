/*
 * Adapts shading entries to IGeometryStore. The node value is the shading name held in a
 * GraphicsStateCache and is compared as a PdfName, and drawing applies the shape's geometry to the
 * target.
 */
using System;

namespace GemBox.Spreadsheet
{
    internal sealed class ShadingGeometryStore : IGeometryStore
    {
        public ShadingGeometryStore() {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ValueDescriptor GetRoot() {
            return ClipShape.RootDescriptor;
        }

        public void Draw(IColorProperty target, ClipShape shape) {
            EntryApplier.Apply(target, shape.GetGeometry(), true);
        }

        public Value2 GetNode(GraphicsStateCache state) {
            return state.GetShading().GetName();
        }

        public void SetNode(GraphicsStateCache state, Value2 value) {
            state.GetShading().SetName((PdfName)value);
        }

        public bool AreEqual(Value2 first, Value2 second) {
            // Both casts throw if a value is not a PdfName.
            return ((PdfName)first).Equals((PdfName)second);
        }

        public int GetDepth(Value2 value) {
            // Returns the value's hash code unchanged.
            return value.GetHashCode();
        }
    }
}
