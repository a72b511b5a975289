/*
 * Wraps a piece of text taken from a document element as a style span and tracks whether that
 * piece begins and ends the element. Split, SliceBefore, SliceAfter and Slice cut the text into
 * new spans on the same element. Each piece keeps the start or end flag only when it keeps the
 * matching boundary. A cut that keeps the whole text returns this instance. GetValue hands out the
 * element, and Resolve turns it into a content position at the element's start or end.
 */
#nullable disable
using GemBox.Document;


/// <summary>
/// Represents a text span based on an element.
/// </summary>
internal sealed class ElementTextSpan : StyleSpan, IValueProvider
{
    private readonly string text;

    private readonly GemBox.Document.Element element;

    /// <summary>
    /// Both flags start true, so a newly built span counts as covering the whole element until a
    /// slice clears one of them.
    /// </summary>
    private bool atStart = true;

    private bool atEnd = true;


    public ElementTextSpan(GemBox.Document.Element element, string text)
    {
        this.text = text;
        this.element = element;
    }

    public GemBox.Document.Element GetElement()
    {
        return element;
    }

    public bool IsAtStart()
    {
        return atStart;
    }

    private void SetAtStart(bool value)
    {
        atStart = value;
    }

    public bool IsAtEnd()
    {
        return atEnd;
    }

    private void SetAtEnd(bool value)
    {
        atEnd = value;
    }    

    public void Split(int offset, out StyleSpan left, out StyleSpan right)
    {
        left = SliceBefore(offset);
        right = SliceAfter(offset);
    }

    public StyleSpan SliceBefore(int offset)
    {
        if (offset == text.Length)
            return this;
        // An offset past the text length gives an empty piece instead of throwing; e.g. text "abc"
        // with offset 2 gives "ab".
        var tempPosition = new ElementTextSpan(GetElement(), text.Length >= offset ? text.Substring(0, offset) : string.Empty);

        tempPosition.SetAtStart(IsAtStart());
        // The left piece starts the element only when this span does and ends it only when the cut is at the end, a
        // case returned earlier.
        tempPosition.SetAtEnd(IsAtEnd() && offset == text.Length);

        return tempPosition;
    }

    public StyleSpan SliceAfter(int offset)
    {
        if (offset == 0)
            return this;
        var tempPosition = new ElementTextSpan(GetElement(), text.Length >= offset ? text.Substring(offset) : string.Empty);

        // Offset cannot be 0 here because that case returned earlier, so this always clears the
        // start flag: a right piece never begins the element.
        tempPosition.SetAtStart(IsAtStart() && offset == 0);
        tempPosition.SetAtEnd(IsAtEnd());

        return tempPosition;
    }

    public StyleSpan Slice(int offset, int length)
    {
        if (offset == 0 && length == text.Length)
            return this;
        // E.g. text "abcd" with offset 1 and length 2 gives "bc" with both flags cleared, while
        // offset 0 and length 2 keeps the start flag only.
        var tempPosition = new ElementTextSpan(GetElement(), text.Length >= offset ? text.Substring(offset, length) : string.Empty);

        tempPosition.SetAtStart(IsAtStart() && offset == 0);
        tempPosition.SetAtEnd(IsAtEnd() && offset + length == text.Length);

        return tempPosition;
    }

    public object GetValue()
    {
        return GetElement();
    }

    public object Resolve(bool atEnd)
    {
        return new ContentPosition(GetElement(), atEnd);
    }
}
