using System;
using System.Collections.Generic;

namespace GemBox.Pdf.Content;

/// <summary>
/// Represents a sequence of consecutive <see cref="PdfContentDataElement"/>s in a
/// <see cref="PdfContentElementCollection"/> that make up a graphics object of a single
/// <see cref="PdfContentElementType">type</see>.
/// <para>
/// A group that starts with a <see cref="PdfContentElementType.Mark"/> element and holds more than one element
/// is treated as a <see cref="PdfContentElementType.Text"/> graphics object.
/// </para>
/// </summary>
internal struct PdfContentElementGroup : IEnumerable<PdfContentElement>
{
    /// <summary>
    /// The first content element in this group.
    /// </summary>
    public PdfContentElement Start { get; }

    /// <summary>
    /// The last content element in this group.
    /// </summary>
    public PdfContentElement End { get; }

    /// <summary>
    /// Start and End are not checked to lie in the same collection; End must be reachable from
    /// Start through Next, or enumeration runs past it.
    /// </summary>
    public PdfContentElementGroup(PdfContentElement start, PdfContentElement end)
    {
        Start = start;
        End = end;
    }

    /// <summary>
    /// The type of the graphics object that this element group represents.
    /// </summary>
    public PdfContentElementType GraphicsObjectType
    {
        get
        {
            var type = Start.ElementType;
            // A Mark followed by other elements makes a text object; a lone Mark stays a Mark.
            return type == PdfContentElementType.Mark && End != Start ? PdfContentElementType.Text : type;
        }
    }

    /// <summary>
    /// Returns the only content element in this group, or <see langword="null"/> if the group holds more than one element.
    /// </summary>
    public PdfContentElement? Single => Start == End ? Start : null;

    /// <summary>
    /// Returns the first text element in this group, or <see langword="null"/> if the group contains no text.
    /// </summary>
    public PdfTextContent? FirstText
    {
        get
        {
            foreach (var element in this)
            {
                if (element.ElementType == PdfContentElementType.Text)
                {
                    // The cast relies on the Text element type always being carried by
                    // PdfTextContent.
                    return (PdfTextContent)element;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Returns a string representation of the <see cref="GraphicsObjectType"/>.
    /// </summary>
    public override string ToString() => GraphicsObjectType.ToString();

    /// <summary>
    /// Returns an enumerator that iterates through all subpaths in the group that have output.
    /// </summary>
    public IEnumerable<PdfSubpath> GetSubpaths()
    {
        // The explicit cast in foreach throws InvalidCastException if any element is not a path,
        // so call this only on groups whose elements are all paths.
        foreach (PdfPathContent path in this)
        {
            foreach (var subpath in path.Subpaths)
            {
                // Subpaths without output are skipped, so an enumerated group can yield nothing
                // even when it holds paths.
                if (subpath.HasOutput)
                {
                    yield return subpath;
                }
            }
        }
    }

    /// <summary>
    /// Returns an enumerator that iterates through all content elements in the group.
    /// </summary>
    public Enumerator GetEnumerator() => new(this);

    IEnumerator<PdfContentElement> IEnumerable<PdfContentElement>.GetEnumerator() => GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// Enumerates the content elements in a <see cref="PdfContentElementGroup"/>, its <see cref="Start"/>
    /// and <see cref="End"/> elements included.
    /// </summary>
    public struct Enumerator : IEnumerator<PdfContentElement>
    {
        private readonly PdfContentElementGroup group;
        private PdfContentElement next;
        private PdfContentElement? current;

        internal Enumerator(PdfContentElementGroup group)
        {
            this.group = group;
            // next is read ahead of current so each MoveNext only follows one Next link.
            next = this.group.Start;
            current = null;
        }

        public PdfContentElement Current => current!;

        public bool MoveNext()
        {
            // Start is always returned, even when Start equals End; iteration stops only after End
            // has been returned.
            if (current != group.End)
            {
                current = next;
                next = current.Next;
                return true;
            }

            return false;
        }

        public void Reset()
        {
            // Rebuilding the struct resets both cursors in one step, so Reset always matches a
            // freshly created enumerator.
            this = new(group);
        }

        public void Dispose()
        {
        }

        object System.Collections.IEnumerator.Current => Current;
    }
}
