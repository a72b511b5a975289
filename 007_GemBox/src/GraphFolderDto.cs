/// <summary>
/// Holds one mail folder as received in JSON through System.Text.Json, with each property tied to
/// its camelCase key by attribute. ToFolderInfo then copies the values into the library's own
/// GraphFolderInfo. Any key missing from the JSON leaves its field at the default: null for
/// strings, zero for counts, false for the hidden flag.
/// </summary>
internal sealed class GraphFolderDto
{
    private string id;
    private string displayName;
    private string parentFolderId;
    private int childFolderCount;
    private int totalItemCount;
    private int unreadItemCount;
    private bool isHidden;
    /// <summary>
    /// Explicit key names keep the mapping the same under any serializer naming policy.
    /// </summary>
    [System.Text.Json.Serialization.JsonPropertyNameAttribute("id")]
    public string Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }
    [System.Text.Json.Serialization.JsonPropertyNameAttribute("displayName")]
    public string DisplayName
    {
        get
        {
            return displayName;
        }
        set
        {
            displayName = value;
        }
    }
    [System.Text.Json.Serialization.JsonPropertyNameAttribute("parentFolderId")]
    public string ParentFolderId
    {
        get
        {
            return parentFolderId;
        }
        set
        {
            parentFolderId = value;
        }
    }
    /// <summary>
    /// The counts are int, so a JSON number outside the int range makes deserialization throw
    /// instead of truncating.
    /// </summary>
    [System.Text.Json.Serialization.JsonPropertyNameAttribute("childFolderCount")]
    public int ChildFolderCount
    {
        get
        {
            return childFolderCount;
        }
        set
        {
            childFolderCount = value;
        }
    }
    [System.Text.Json.Serialization.JsonPropertyNameAttribute("totalItemCount")]
    public int TotalItemCount
    {
        get
        {
            return totalItemCount;
        }
        set
        {
            totalItemCount = value;
        }
    }
    [System.Text.Json.Serialization.JsonPropertyNameAttribute("unreadItemCount")]
    public int UnreadItemCount
    {
        get
        {
            return unreadItemCount;
        }
        set
        {
            unreadItemCount = value;
        }
    }
    [System.Text.Json.Serialization.JsonPropertyNameAttribute("isHidden")]
    public bool IsHidden
    {
        get
        {
            return isHidden;
        }
        set
        {
            isHidden = value;
        }
    }
    /// <summary>
    /// Builds a new GraphFolderInfo on each call, copying fields one to one: DisplayName becomes
    /// the name, and TotalItemCount the total count. Null ids or names pass through unchanged.
    /// </summary>
    public GemBox.Email.Graph.GraphFolderInfo ToFolderInfo()
    {
        GemBox.Email.Graph.GraphFolderInfo info = new GemBox.Email.Graph.GraphFolderInfo();
        info.SetFolderId(Id);
        info.SetParentFolderId(ParentFolderId);
        info.SetName(DisplayName);
        info.SetTotalCount(TotalItemCount);
        info.SetChildFolderCount(ChildFolderCount);
        info.SetUnreadCount(UnreadItemCount);
        info.SetIsHidden(IsHidden);
        return info;
    }
}
