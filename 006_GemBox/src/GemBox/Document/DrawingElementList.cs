/*
 * Holds drawing elements belonging to an owner element and exposes read and write access to the
 * base collection's settings field.
 */
namespace GemBox.Document
{
    internal sealed class DrawingElementList : ElementCollection<Drawing.DrawingElement>
    {
        internal DrawingElementList(Element owner) : base(owner) { }

        internal CollectionSettings GetSettings()
        {
            return this.tms;
        }

        /// <summary>
        /// Stores the given settings as is, with no null check here.
        /// </summary>
        internal void SetSettings(CollectionSettings value)
        {
            this.tms = value;
        }
    }
}
