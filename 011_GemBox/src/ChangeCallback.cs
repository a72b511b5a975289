/// <summary>
/// Callback that receives a ChangeInfo as its sender and returns nothing.
/// </summary>
internal delegate void ChangeCallback(ChangeInfo sender);
