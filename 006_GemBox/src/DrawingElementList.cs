/*
 * Holds drawing elements tied to an owner element and reads or replaces the list's ElementState
 * through afzy.
 */
using GemBox.Document;
using GemBox.Document.Drawing;

internal sealed partial class DrawingElementList : ElementCollection<DrawingElement>
{
    internal DrawingElementList(Element ownerElement)
        : base(ownerElement)
    {
    }

    internal ElementState GetState()
    {
        return this.afzy;
    }

    /// <summary>
    /// Stores the value as given, so GetState returns whatever was last set.
    /// </summary>
    internal void SetState(ElementState value)
    {
        this.afzy = value;
    }
}
