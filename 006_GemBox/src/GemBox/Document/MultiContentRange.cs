using System.Collections.Generic;

namespace GemBox.Document
{
    /// <summary>
    /// Represents a range between two document positions, which may span across multiple document ranges, for example in different document sections.
    /// </summary>
    public sealed class MultiContentRange
    {
        /// <summary>
        /// Holds one position per range part; Start and End hand out these same lists rather than
        /// copies.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly IList<ContentPosition> startPositions;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly IList<ContentPosition> endPositions;

        /// <summary>
        /// The lists are stored as given, so later changes by the creator show through Start and
        /// End.
        /// </summary>
        internal MultiContentRange(IList<ContentPosition> start, IList<ContentPosition> end)
        {
            startPositions = start;
            endPositions = end;
        }

        /// <summary>
        /// Single-part range: each list holds exactly one position.
        /// </summary>
        internal MultiContentRange(ContentPosition start, ContentPosition end) : this(
            new List<ContentPosition>() { start },
            new List<ContentPosition>() { end })
        {
        }

        /// <summary>
        /// Covers the whole element: the false flag marks the position at its start and true the
        /// position at its end.
        /// </summary>
        internal MultiContentRange(Element element) : this(
            new ContentPosition(element, false),
            new ContentPosition(element, true))
        {
        }

        /// <summary>
        /// Gets the start positions in all range parts.
        /// </summary>
        /// <remarks>This will be one or two positions depending on whether the range is in a single element or spans multiple elements.</remarks>
        public IList<ContentPosition> Start => startPositions;

        /// <summary>
        /// Gets the end positions in all range parts.
        /// </summary>
        /// <remarks>This will be one or two positions depending on whether the range is in a single element or spans multiple elements.</remarks>
        public IList<ContentPosition> End => endPositions;
    }
}
