/*
 * An immutable singly linked chain of bytes. Push returns a new node that points at the current
 * one, so older chains are never changed and can share their tails. Depth is the node count, Last
 * returns the first byte ever pushed, and CopyTo writes the bytes in order, oldest first.
 */
using System;

internal sealed class Chain
{
  private static readonly Chain Empty = new Chain(0, 0, 0, null);
  private readonly Chain previous;
  private readonly byte value;
  private readonly int count;
  /// <summary>
  /// Set to the node's own byte only in a one-element chain; Push copies the predecessor's value
  /// forward, so every later node keeps the oldest byte here.
  /// </summary>
  private readonly byte type;

  public Chain(byte value)
    : this(value, value, 1, null)
  {
  }

  private Chain(byte value, byte type, int count, Chain previous)
  {
    this.value = value;
    this.type = type;
    this.count = count;
    this.previous = previous;
  }

  public int Depth() => this.count;

  public byte Last() => this.type;

  public Chain Push(byte newValue)
  {
    // Pushing onto the private zero-depth instance starts a fresh depth-1 chain instead of linking
    // to it.
    return ReferenceEquals(this, Chain.Empty) ? new Chain(newValue) : new Chain(newValue, this.Last(), this.Depth() + 1, this);
  }

  public int CopyTo(Span<byte> output, int position)
  {
    if (this.Depth() == 0)
      return 0;
    if (this.Depth() == 1)
    {
      output[position] = this.value;
      return 1;
    }
    Chain current = this;
    int length = this.Depth() - 1;
    // Throws when the chain has more bytes than the output span has slots in total.
    if (length >= output.Length)
      ThrowHelper3.ThrowFormatError(StringResources.GetString(1104323436));
    // Fills from the highest index down while walking back through previous links; after pushing
    // 1, 2 and 3, CopyTo(buf, 0) writes 1, 2, 3 into buf[0..2] and returns 3.
    for (int index = length; index >= 0; --index)
    {
      output[position + index] = current.value;
      current = current.previous;
    }
    return this.Depth();
  }
}
