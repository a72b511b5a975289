/// <summary>
/// Kinds of value node: literal, unary, binary, group, array, function, reference, 2D array, range
/// or intersection.
/// </summary>
internal enum CellValueKind2
{
  Literal,
  Unary,
  Binary,
  Group,
  Array,
  Function,
  Reference,
  TwoDimensionalArray,
  Range,
  Intersection,
}
