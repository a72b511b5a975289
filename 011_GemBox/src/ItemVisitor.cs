/// <summary>
/// Callback that receives an EntryVisit.
/// </summary>
internal delegate void ItemVisitor(EntryVisit visit);
