#pragma warning disable

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GemBox.Collections;

/// <summary>
/// Per-slot sizes. Each slot starts in state 0, meaning default size, and state 1 means an explicit
/// size. The slot count is fixed at construction, and an out-of-range index throws.
/// </summary>
internal sealed class SlotTable
{
  private byte[] slotStates;
  private int defaultWidth;
  private int defaultHeight;
  private int[] widths;
  private int[] heights;

  public SlotTable(Int32 count, Int32 defaultWidth, Int32 defaultHeight)
  {
    this.defaultWidth = defaultWidth;
    this.defaultHeight = defaultHeight;
    this.slotStates = new Byte[count];
  }

  /// <returns>An <c>int</c> value.</returns>
  public Int32 GetDefaultWidth()
  {
    return this.defaultWidth;
  }
  /// <returns>An <c>int</c> value.</returns>
  public Int32 GetDefaultHeight()
  {
    return this.defaultHeight;
  }
  public void SetSlotSize(Int32 index, Int32 width, Int32 height)
  {
    // Throws only when both sizes are negative. A single negative size falls back to that
    // dimension's default.
    if (width < 0 && height < 0)
      throw new ArgumentException();
    this.slotStates[index] = (Byte)1;
    // Both arrays are allocated on first use, sized to the slot count. Slots in state 0 never read
    // them, so they may stay null.
    if (this.widths == null)
    {
      this.widths = new Int32[this.slotStates.Length];
      this.heights = new Int32[this.slotStates.Length];
    }
    this.widths[index] = width >= 0 ? width : this.defaultWidth;
    this.heights[index] = height >= 0 ? height : this.defaultHeight;
    throw new NotImplementedException(StringTable.bvwc(-1060668107));
  }

  /// <returns>A <c>byte</c> value.</returns>
  public Byte GetSlotState(Int32 index)
  {
    return this.slotStates[index];
  }

  /// <returns>An <c>int</c> value.</returns>
  public Int32 GetSlotWidth(Int32 index)
  {
    Byte byte_good;
    byte_good = this.slotStates[index];
    // States 2 and 3 are not served, and any other state throws InvalidOperationException.
    switch (byte_good)
    {
      case (Byte)0:
        {
          return this.defaultWidth;
        }
      case (Byte)1:
        {
          return this.widths[index];
        }
      case (Byte)2:
        {
          throw new NotImplementedException();
        }
      case (Byte)3:
        {
          throw new NotImplementedException();
        }
      default:
        {
          throw new InvalidOperationException(StringTable.bvwc(-1060649828));
        }
    }
  }

  /// <returns>An <c>int</c> value.</returns>
  public Int32 GetSlotHeight(Int32 index)
  {
    Byte byte_good;
    byte_good = this.slotStates[index];
    switch (byte_good)
    {
      case (Byte)0:
        {
          return this.defaultHeight;
        }
      case (Byte)1:
        {
          return this.heights[index];
        }
      case (Byte)2:
        {
          throw new NotImplementedException();
        }
      case (Byte)3:
        {
          throw new NotImplementedException();
        }
      default:
        {
          throw new InvalidOperationException(StringTable.bvwc(-1060649828));
        }
    }
  }


}
