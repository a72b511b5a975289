/// <summary>
/// Two modes, Content being the zero default and Reading the other.
/// </summary>
internal enum ContentMode
{
  Content,
  Reading,
}
