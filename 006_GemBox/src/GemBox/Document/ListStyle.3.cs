using GemBox.Document.Drawing;

namespace GemBox.Document
{
    /// <summary>
    /// Declares the list style type; no members are added beyond its bases.
    /// </summary>
    public sealed partial class ListStyle : Style, IStyleContainer
    {
    }
}
