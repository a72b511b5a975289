/// <summary>
/// Tells what triggered an open: a document open or an EF open.
/// </summary>
internal enum OpenReason
{
	DocOpen,
	EFOpen
}
