/// <summary>
/// Says whether pixel data has no alpha, associated (premultiplied) alpha, or unassociated alpha.
/// </summary>
internal enum AlphaMode
{
	UnspecifiedData,
	AssociatedAlphaData,
	UnassociatedAlphaData
}
