/// <summary>
/// Holds mutable render settings in a UniqueItemSet: a WorksheetRelations style, LayoutSettings, a
/// NameFilter alignment, a depth, enabled and visible flags and an optional index. Each is read and
/// written through plain accessors with no checks.
/// </summary>
internal class RenderState2 : UniqueItemSet
{
    private WorksheetRelations style;

    private LayoutSettings layout;

    private NameFilter alignment;

    private int depth;

    private bool enabled;

    private bool visible;

    /// <summary>
    /// Null means no index has been set; the field starts null, and SetIndex(null) clears it.
    /// </summary>
    private int? index;

    public WorksheetRelations GetStyle()
    {
	    return this.style; 
    }

    public void SetStyle(WorksheetRelations value)
    {
	    this.style = value; 
    }

    /// <summary>
    /// Layout alone is a property; the other values use Get/Set method pairs.
    /// </summary>
    public LayoutSettings Layout
    {
	    get
	    {
		    return this.layout; 
	    }
	    set
	    {
		    this.layout = value; 
	    } 
    }

    public NameFilter GetAlignment()
    {
	    return this.alignment; 
    }

    public void SetAlignment(NameFilter value)
    {
	    this.alignment = value; 
    }

    public int GetDepth()
    {
	    return this.depth; 
    }

    public void SetDepth(int value)
    {
	    this.depth = value; 
    }

    public bool GetEnabled()
    {
	    return this.enabled; 
    }

    public void SetEnabled(bool value)
    {
	    this.enabled = value; 
    }

    public bool GetVisible()
    {
	    return this.visible; 
    }

    public void SetVisible(bool value)
    {
	    this.visible = value; 
    }

    public System.Nullable<int> GetIndex()
    {
	    return index; 
    }

    public void SetIndex(System.Nullable<int> value)
    {
	    this.index = value; 
    }
}
