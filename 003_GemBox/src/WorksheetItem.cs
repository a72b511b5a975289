/*
 * Holds one item that belongs to a Book, with a fixed owner and CalcValue context plus a mutable
 * tag and title. Its index is not stored. GetIndex looks the item up in the owner's item
 * collection on each call, so the result follows any reordering of that collection.
 */
using System.Diagnostics;

internal sealed class WorksheetItem
{
    #region Fields

    /// <summary>
    /// Owner and context are hidden from debugger variable views.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Book owner;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CalcValue context;

    private string tag;

    private string title;

    #endregion


    #region Ctors

    internal WorksheetItem(Book owner, CalcValue context)
    {
        this.owner = owner;
        this.context = context;
    }

    #endregion


    #region Getters & Setters

    internal string GetTag()
    {
        return this.tag;
    }


    internal void SetTag(string value)
    {
        this.tag = value;
    }


    public string GetTitle()
    {
        return this.title;
    }


    public void SetTitle(string value)
    {
        this.title = value;
    }


    internal Book GetOwner()
    {
        return this.owner;
    }


    public CalcValue GetContext()
    {
        return this.context;
    }

    #endregion


    #region Methods

    public bool HasTitle()
    {
        // An empty title counts the same as a missing one.
        return ! string.IsNullOrEmpty(this.GetTitle());
    }


    public string GetContextText()
    {
        // Throws if the context passed to the constructor was null.
        return this.GetContext().ToString();
    }


    public int GetIndex()
    {
        // The index is recomputed on each call by searching the owner's items for this exact
        // instance.
        return this.GetOwner().GetItems().IndexOf(this);
    }

    #endregion
}
