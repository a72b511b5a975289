internal sealed partial class GroupWrapper
{
	private readonly GemBox.Document.Drawing.Brush brush;

	/// <summary>
	/// The group is kept in bfla, and every other member reads it through GetGroup.
	/// </summary>
	public GroupWrapper(GemBox.Document.Drawing.Group group)
	{
		bfla = group;
	}

	internal GemBox.Document.Drawing.Group GetGroup()
	{
		return bfla;
	}

	public GemBox.Document.Drawing.Brush GetBrush()
	{
		return brush;
	}

	/// <summary>
	/// Reads and writes go straight to the group's Layout, so the wrapper holds no copy of it.
	/// </summary>
	public GemBox.Document.Layout DocumentLayout
	{
		get
		{
			return GetGroup().Layout;
		}
		set
		{
			GetGroup().Layout = value;
		}
	}

	/// <summary>
	/// The preserved inline is stored on the group's czdt field, not on the wrapper.
	/// </summary>
	public GemBox.Document.PreservedInline GetPreservedInline()
	{
		return GetGroup().czdt;
	}

	public void SetPreservedInline(GemBox.Document.PreservedInline preservedInline)
	{
		GetGroup().czdt = preservedInline;
	}
}
