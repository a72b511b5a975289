/// <summary>
/// Single-method contract that exposes an integer through GetIndex.
/// </summary>
internal interface IIndexed2 {
  int GetIndex();
}
