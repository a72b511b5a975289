/// <summary>
/// Holds the working state of a range coder. There are five long counters, a flags word, a position
/// and an offset, plus fixed arrays of 16 codes, 256 lookups, 128 probabilities, 16 bit bytes and a
/// 2 by 3 weight grid. The array getters return the live arrays, so callers change this state in
/// place. Clear zeroes only the arrays. Reset, CopyFrom and Add touch only the five counters and
/// the flags, never the arrays, the position or the offset. Reset sets the fifth counter to a large
/// constant rather than zero.
/// </summary>
sealed class RangeCoderState {
  long frequency0;
  long frequency1;
  long frequency2;
  long frequency3;
  long frequency4;
  readonly short[] codes;
  readonly short[] lookup;
  readonly short[] probabilities;
  int position;
  readonly byte[] bits;
  int offset;
  uint flags;
  readonly int[,] weights;
  public RangeCoderState () {
    codes = new short[16];
    lookup = new short[256];
    probabilities = new short[128];
    bits = new byte[16];
    weights = new int[2, 3];
  }
  public long GetFrequency0 () {
    return frequency0;
  }
  public void SetFrequency0 (long value) {
    frequency0 = value;
  }
  public long GetFrequency1 () {
    return frequency1;
  }
  public void SetFrequency1 (long value) {
    frequency1 = value;
  }
  public long GetFrequency2 () {
    return frequency2;
  }
  public void SetFrequency2 (long value) {
    frequency2 = value;
  }
  public long GetFrequency3 () {
    return frequency3;
  }
  public void SetFrequency3 (long value) {
    frequency3 = value;
  }
  public long GetFrequency4 () {
    return frequency4;
  }
  public void SetFrequency4 (long value) {
    frequency4 = value;
  }
  public short[] GetCodes () {
    return codes;
  }
  public short[] GetLookup () {
    return lookup;
  }
  public short[] GetProbabilities () {
    return probabilities;
  }
  public int GetPosition () {
    return position;
  }
  public void SetPosition (int value) {
    position = value;
  }
  public byte[] GetBits () {
    return bits;
  }
  public int GetOffset () {
    return offset;
  }
  public void SetOffset (int value) {
    offset = value;
  }
  public uint GetFlags () {
    return flags;
  }
  public void SetFlags (uint value) {
    flags = value;
  }
  public int[,] GetWeights () {
    return weights;
  }
  public void Clear () {
    System.Array.Clear (GetCodes (), 0, GetCodes ().Length);
    System.Array.Clear (GetLookup (), 0, GetLookup ().Length);
    System.Array.Clear (GetProbabilities (), 0, GetProbabilities ().Length);
    System.Array.Clear (GetBits (), 0, GetBits ().Length);
    // Array.Clear on the two-dimensional array clears all six elements, because Length counts
    // every element.
    System.Array.Clear (GetWeights (), 0, GetWeights ().Length);
  }
  public void Reset () {
    SetFrequency0 (0L);
    SetFrequency1 (0L);
    SetFrequency3 (0L);
    SetFrequency2 (0L);
    SetFlags (0u);
    SetFrequency4 (36028797018963967L);
  }
  public void CopyFrom (RangeCoderState other) {
    SetFrequency0 (other.GetFrequency0 ());
    SetFrequency1 (other.GetFrequency1 ());
    SetFrequency3 (other.GetFrequency3 ());
    SetFrequency2 (other.GetFrequency2 ());
    SetFlags (other.GetFlags ());
    SetFrequency4 (other.GetFrequency4 ());
  }
  public void Add (RangeCoderState other) {
    SetFrequency0 (GetFrequency0 () + other.GetFrequency0 ());
    SetFrequency1 (GetFrequency1 () + other.GetFrequency1 ());
    SetFrequency3 (GetFrequency3 () + other.GetFrequency3 ());
    SetFrequency2 (GetFrequency2 () + other.GetFrequency2 ());
    // Flags are merged with a bitwise OR, while the counters are summed.
    SetFlags (GetFlags () | other.GetFlags ());
    SetFrequency4 (GetFrequency4 () + other.GetFrequency4 ());
  }
  public void UpdateCost (int factor) {
    // Replaces the fifth counter outright. For example, with counters 0 to 3 at 1, 2, 3 and 4 and
    // a factor of 10, the result is (4 + 3) × 10 + 256 × (1 + 2) = 838.
    SetFrequency4 ((GetFrequency3 () + GetFrequency2 ()) * factor + 256L * (GetFrequency0 () + GetFrequency1 ()));
  }
}
