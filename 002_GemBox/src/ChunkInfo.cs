/// <summary>
/// Holds a chunk's index, which can be changed later, plus a length and capacity fixed at
/// construction, and a jagged byte array that callers set and read through Rows.
/// </summary>
internal sealed class ChunkInfo
{
   private int index;
   private readonly int length;
   private readonly int capacity;
   private byte[][] rows;

   public ChunkInfo(int index, int length, int capacity)
   {
      SetIndex(index);
      this.length = length;
      this.capacity = capacity;
   }

   public int GetIndex() => index;

   public void SetIndex(int value) => index = value;

   public int GetLength() => length;

   public int GetCapacity() => capacity;

   public byte[][] Rows
   {
      get { return rows; }
      set { rows = value; }
   }
}
