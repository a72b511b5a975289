/// <summary>
/// Copies the first lenRow by lenCol block of a rectangular long array into a new jagged array,
/// with one separately allocated row per index.
/// </summary>
internal sealed class ArrayConverter2
{
  public ArrayConverter2()
  {
  }

  private long[][] ToJaggedArray(long[,] array, int lenRow, int lenCol)
  {
    long[][] newArray = new long[lenRow][];
    for (int i = 0; i < lenRow; i++)
    {
      newArray[i] = new long[lenCol];
      for (int j = 0; j < lenCol; j++)
      {
        newArray[i][j] = array[i, j];
      }
    }
    return newArray;
  }
}
