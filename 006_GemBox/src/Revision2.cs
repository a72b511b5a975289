/*
 * Holds one tracked change: its type, author, date, tag and child revisions, plus a random string
 * id. Equality and hashing use only that id and the runtime type, so two instances with the same
 * field values but different ids are unequal. Clone copies the descriptive fields under a new id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Document.Tracking;

internal class Revision2
{
    /// <summary>
    /// Shared by every instance to draw ids.
    /// </summary>
    private static Random s_random = new Random();
    private string id;
    private string author;
    private DateTime date;
    private string tag;
    private readonly RevisionType type;
    private IList<Revision2> children = new List<Revision2>();

    internal string GetId()
    {
        return id;
    }

    internal void SetId(string v)
    {
        this.id = v;
    }

    public string Author { get => author; set => author = value; }

    public DateTime GetDate()
    {
        return date;
    }

    public void SetDate(DateTime v)
    {
        this.date = v;
    }

    internal string GetTag()
    {
        return tag;
    }

    internal void SetTag(string tag)
    {
        this.tag = tag;
    }

    public RevisionType GetRevisionType()
    {
        return type;
    }

    public Revision2(RevisionType type)
    {
        this.type = type;
        // Ids are decimal strings from 100 up to 9999999, formatted with the invariant culture.
        SetId(s_random.Next(100, 10000000).ToString(CultureInfo.InvariantCulture));
    }

    internal IList<Revision2> GetChildren()
    {
        return children;
    }

    internal void SetChildren(IList<Revision2> value)
    {
        this.children = value;
    }

    private protected bool HasSameId(Revision2 other)
    {
        return GetId() == other.GetId();
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        // Requires the exact same runtime type, so a subclass instance never equals a base
        // instance.
        if (obj.GetType() != GetType())
            return false;

        return HasSameId((Revision2)obj);
    }

    public override int GetHashCode()
    {
        return HashExtensions.SafeHashCode(GetId());
    }

    /// <summary>
    /// The copy gets a fresh id from the constructor and an empty child list; only author, date and
    /// tag are copied.
    /// </summary>
    public virtual Revision2 Clone()
    {
        var rev = new Revision2(GetRevisionType());
        CopyTo(rev);
        return rev;
    }

    protected void CopyTo(Revision2 rev)
    {
        rev.Author = Author;
        rev.SetDate(GetDate());
        rev.SetTag(GetTag());
    }

}
