/*
 * Pairs a start and an end content position with a separate anchor position. ToRange keeps only
 * start and end. The anchor can differ from both, as FromStart and FromEnd show by anchoring at
 * one edge of an element's content.
 */
#pragma warning disable IDE0130 // Namespace does not match folder structure.
namespace GemBox.Document
{
    /// <exclude />
    internal sealed class ContentSpan
    {
        private readonly ContentPosition start;
        private readonly ContentPosition end;
        private readonly ContentPosition anchor;

        public ContentSpan(
            ContentPosition start,
            ContentPosition end,
            ContentPosition back)
        {
            this.start = start;
            this.end = end;
            anchor = back;
        }

        public ContentSpan(
            Element? element,
            ContentPosition back)
        {
            // With no element, start and end both collapse to back, giving an empty span sitting
            // at the anchor.
            start = element?.Content.Start ?? back;
            end = element?.Content.End ?? back;
            anchor = back;
        }

        public ContentPosition Start()
        {
            return start;
        }

        public ContentPosition End()
        {
            return end;
        }

        public ContentPosition Anchor()
        {
            return anchor;
        }

        public static ContentSpan FromStart(
            Element element)
        {
            return new(element, element.Content.Start);
        }

        public static ContentSpan FromEnd(
            Element element)
        {
            return new(element, element.Content.End);
        }

        public ContentRange ToRange()
        {
            return new(Start(), End());
        }
    }
}
