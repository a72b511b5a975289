/*
 * Declares a generic delegate that turns one sequence of elements into another sequence of the
 * same element type.
 */
using System.Collections.Generic;

namespace GemBox.Pdf.External.Svg.CssSelector
{
    using DataTypes;
    using ExCSS;

    internal delegate IEnumerable<TElement> Selector<TElement>(IEnumerable<TElement> elements);
}
