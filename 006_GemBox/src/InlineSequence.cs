/*
 * Wraps a SubtreeEnumerator over an AttributeSource so that its child elements can be used with
 * foreach and LINQ.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal struct InlineSequence : IEnumerable<ElementReader2>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly SubtreeEnumerator enumerator;

    public InlineSequence(AttributeSource source, bool close = false)
    {
        // Starts at the source's aszb() value plus one; a null source uses 0, which is how Empty
        // builds a sequence with no source.
        this.enumerator = new SubtreeEnumerator(source, source != null ? source.aszb() + 1 : 0, close);
    }

    public static InlineSequence Empty()
    {
        return new InlineSequence(null, false);
    }

    public SubtreeEnumerator Items()
    {
        return this.enumerator;
    }

    /// <summary>
    /// Both enumerator methods return the single enumerator stored at construction.
    /// </summary>
    IEnumerator<ElementReader2> IEnumerable<ElementReader2>.GetEnumerator()
    {
        return this.Items();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.Items();
    }
}
