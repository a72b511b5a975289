/// <summary>
/// Holds an integer value and a boolean flag, both assigned at construction.
/// </summary>
internal sealed class FlaggedValue : ValueBase
{
  internal FlaggedValue(int value, bool isFlagged)
  {
    intValue = value;
    flag = isFlagged;
  }
}
