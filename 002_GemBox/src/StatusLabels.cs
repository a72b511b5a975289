internal static class StatusLabels
{
public static readonly System.Collections.Generic.IDictionary<ApprovalState, StatusLabels.LabelPair> LabelsByStatus = new System.Collections.Generic.Dictionary<ApprovalState, StatusLabels.LabelPair>
{
{ ApprovalState.Approved, new StatusLabels.LabelPair(ResourceStrings.ResolveString(1898325804), ResourceStrings.ResolveString(1898325883)) },
{ ApprovalState.Created, new StatusLabels.LabelPair(ResourceStrings.ResolveString(1898325912), ResourceStrings.ResolveString(1898325927)) },
{ ApprovalState.CreatedAndApproved, new StatusLabels.LabelPair(ResourceStrings.ResolveString(1898325963), ResourceStrings.ResolveString(1898325008)) }
};
internal sealed class LabelPair
{
private readonly string title;
private readonly string description;
public LabelPair(string title, string description)
{
this.title = title;
this.description = description;
}
public string GetTitle()
{
return title;
}
public string GetDescription()
{
return description;
}
}
}
