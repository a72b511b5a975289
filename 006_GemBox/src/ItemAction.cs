/// <summary>
/// Callback delegate that takes a ParseResult and returns nothing.
/// </summary>
internal delegate void ItemAction(ParseResult result);
