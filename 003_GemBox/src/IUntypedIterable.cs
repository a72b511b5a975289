/// <summary>
/// Non-generic source whose only method returns an iterator cursor.
/// </summary>
internal interface IUntypedIterable
{
  IIteratorCursor GetStyle();
}
