/*
 * Format result for a page break. It reports itself complete, starting and ending, and never
 * empty, so the layout treats it as one finished, non-empty block.
 */
namespace External.Rendering
{
    internal sealed class PageBreakFormatInfo : FormatInfo
    {
        public PageBreakFormatInfo()
        { }

        internal override bool EndingIsComplete
        { get { return true; } }

        internal override bool IsComplete
        { get { return true; } }
        
        internal override bool IsEmpty
        { get { return false; } }
        
        internal override bool IsEnding
        { get { return true; } }
        
        internal override bool IsStarting
        { get { return true; } }

        internal override bool StartingIsComplete
        { get { return true; } }
    }
}
