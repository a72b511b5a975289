using System.Linq;
using GemBox.Presentation;

internal sealed class CommentAuthorCollection : Collection<CommentAuthor>
{
    internal CommentAuthorCollection()
    {
    }

    /// <summary>
    /// Gets comment author specified by name.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("Authors")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public CommentAuthor this[string name]
    {
        // Name comparison is ordinal and case-sensitive; returns null when no author matches, and
        // the first match when names repeat.
        get { return GetSourceCore().FirstOrDefault(author => author.Name == name); }
    }

    /// <summary>
    /// Gets existing or adds a new comment author specified by name.
    /// </summary>
    /// <param name="name">A string that contains the author name.</param>
    /// <returns>
    /// A <see cref="CommentAuthor"/> instance with specified name.
    /// </returns>
    public CommentAuthor GetOrCreate(string name)
    {
        CommentAuthor author = this[name];

        if (author == null)
            Add(author = new CommentAuthor(name, CommentAuthor.GetInitials(name)));

        return author;
    }

    /// <summary>
    /// Makes new author objects, carrying indices and id over so copies match the source authors.
    /// </summary>
    internal void CopyFrom(CommentAuthorCollection other)
    {
        foreach (CommentAuthor input in other)
        {
            CommentAuthor target = new CommentAuthor(input.Name, input.Initials);
            target.SetLastIndex(input.GetLastIndex());
            target.SetColorIndex(input.GetColorIndex());
            target.SetId(input.GetId());

            Add(target);
        }
    }
}
