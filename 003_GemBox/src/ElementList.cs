/*
 * Copies an element list: the nested class reuses the source's parent and kind, then fills a new
 * array by reading each source index in order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

[DebuggerTypeProxy(typeof(ElementListDebugView))]
internal abstract partial class ElementList : IEnumerable<Element>, IEnumerable
{
    [DefaultMember("Item")]
    private sealed partial class ElementListCopy : ElementList
    {
        public ElementListCopy(ElementList source) : base(source.GetParent(), source.GetKind())
        {
            // The length is fixed at the source's count when the copy is made.
            items = new Element[source.GetCount()];
            for (int index = 0; index < items.Length; index++)
            {
                items[index] = source[index];
            }
        }
    }
}
