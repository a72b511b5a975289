/*
 * Holds three unrelated helpers. ScanState is a plain holder of scan fields whose getters and
 * setters do no checking. ClipExtensions crops an Element3 by applying a CropEffect.
 * LargeArrayAllocator hands out new managed arrays after size checks. Nothing here pools or
 * releases memory, and ScanState keeps its word buffer without disposing it.
 */
using System.Buffers;
using System.Runtime.CompilerServices;

sealed class ScanState
{
   private int rowStart;
   private TokenSequence tokens;
   private int columnCount;
   private int rowCount;
   private int cellCount;
   private IMemoryOwner<uint> wordBuffer;
   private int wordCount;

   private RowLine[] rowLines;

   private ColumnLine[] columnLines;

   public ScanState()
   {
   }

   public int GetRowStart() => rowStart;
   public void SetRowStart(int value) => rowStart = value;

   public TokenSequence GetTokens() => tokens;
   public void SetTokens(TokenSequence value) => tokens = value;

   public int GetColumnCount() => columnCount;
   public void SetColumnCount(int value) => columnCount = value;

   public int GetRowCount() => rowCount;
   public void SetRowCount(int value) => rowCount = value;

   public int GetCellCount() => cellCount;
   public void SetCellCount(int value) => cellCount = value;

   public IMemoryOwner<uint> GetWordBuffer() => wordBuffer;
   public void SetWordBuffer(IMemoryOwner<uint> value) => wordBuffer = value;

   public int GetWordCount() => wordCount;
   public void SetWordCount(int value) => wordCount = value;

   public RowLine[] GetRowLines() => rowLines;
   public void SetRowLines(RowLine[] value) => rowLines = value;

   public ColumnLine[] GetColumnLines() => columnLines;
   public void SetColumnLines(ColumnLine[] value) => columnLines = value;
}

static class ClipExtensions
{
   #region Methods

   public static Element3 ClipToRect(this Element3 original, int width, int height)
   {
      // The width/height overload crops to a placement anchored at the origin.
      return ClipToRect(original, new Placement(0, 0, width, height));
   }

   public static Element3 ClipToRect(this Element3 original, Placement placement)
   {
      // The crop effect receives both the target placement and the element's current extent.
      return original.ApplyEffect((IEffect)new CropEffect(placement, original.GetExtent()));
   }
   #endregion
}

sealed class LargeArrayAllocator : MemoryAllocatorBase
{
   #region Methods

   public LargeArrayAllocator()
   {
   }

   protected internal override int GetMaxCount() => int.MaxValue;

   public override IMemoryOwner<T> Rent<T>(int length, AllocationOptions poolOptions = AllocationOptions.None)
   {
      if (length < 0)
         throw new UnsafeAllocationException($"{StringResources.GetString(1104299120)}{length}{StringResources.GetString(1104336660)}");

      // The size is computed in ulong so the product cannot overflow; e.g. 1,000,000 uint elements
      // give 4,000,000 bytes, which is compared with GetMaximumArrayLength before allocating.
      // Negative lengths are rejected first because the ulong cast would turn them into huge
      // values.
      ulong size = (ulong)length * (ulong)Unsafe.SizeOf<T>();

      if (size > (ulong)GetMaximumArrayLength())
         throw new UnsafeAllocationException($"{StringResources.GetString(1104299403)}{size}{StringResources.GetString(1104299483)}{GetMaximumArrayLength()}{StringResources.GetString(1104336660)}");

      // Each call allocates a fresh array, and the allocation options are not used.
      return new ArrayMemoryOwner<T>(new T[length]);
   }

   #endregion
}
