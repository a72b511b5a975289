/*
 * A group drawing that reports DrawingType.Page; children live in the inherited collection and it
 * adds no state.
 */
using System.Diagnostics;

namespace External.Fixed.Content
{
    internal sealed class PageDrawing : GroupDrawing
    {
        public PageDrawing()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override DrawingType DrawingType
        {
            get { return DrawingType.Page; }
        }
    }
}
