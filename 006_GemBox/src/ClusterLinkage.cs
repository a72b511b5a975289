/// <summary>
/// Chooses how the distance between clusters is measured: single, complete or average linkage.
/// </summary>
internal enum ClusterLinkage
{
	SingleLinkage,
	CompleteLinkage,
	AverageLinkage
}
