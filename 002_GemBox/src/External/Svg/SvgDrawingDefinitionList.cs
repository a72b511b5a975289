/*
 * Keeps the shared definitions list free of duplicate IDs, and builds use elements that point at
 * definitions through the renderer context.
 */
using System.Collections.Generic;
using External.Svg;

namespace External.Svg
{
    internal sealed class SvgDrawingDefinitionList
    {
        private readonly SvgDefinitionList definitions;
        /// <summary>
        /// IDs already added. A second element with the same ID is not added again.
        /// </summary>
        private readonly HashSet<string> referencedElementIds = new HashSet<string>();

        public SvgDrawingDefinitionList(SvgDefinitionList definitions)
        {
            this.definitions = definitions;
        }

        public bool Add(SvgElement referencedElement)
        {
            var id = referencedElement.ID;
            // Only the first element with a given ID is appended and reported true; later ones
            // return false.
            if (this.referencedElementIds.Add(id))
            {
                this.definitions.Children.Add(referencedElement);
                return true;
            }

            return false;
        }

        public SvgUse CreateSvgUse(SvgElement referencedElement, SvgDrawingRendererContext rendererContext)
        {
            // Registration goes through the renderer context before the reference URI is built.
            rendererContext.AddReferencedElementToDefinitionList(this, referencedElement);
            return new SvgUse { ReferencedElement = rendererContext.GetHashReferenceUri(referencedElement) };
        }
    }
}
