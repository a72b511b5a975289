/*
 * Gives the debugger a flat view of a PdfDictionary. Each read of Items copies the entries into a
 * new NamedValue array, and RootHidden shows them directly.
 */
using System.Collections;
using System.Diagnostics;

namespace GemBox.Pdf.Objects
{
    internal sealed partial class PdfDictionaryDebugView
    {
        public PdfDictionaryDebugView(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public NamedValue[] Items
        {
            get
            {
                // The array is sized from Count, so CopyTo at index 0 fills it exactly.
                var items = new NamedValue[dictionary.Count];
                ((ICollection)dictionary).CopyTo(items, 0);

                return items;
            }
        }
    }
}
