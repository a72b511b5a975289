internal sealed partial class CompositeKey : EqualityBase<CompositeKey>
{
  public CompositeKey() {}
  public override int GetHashCode()
  {
    // Both sides of each XOR are symmetric, so the order of terms, including Part11 before Part10,
    // does not change the result; equal keys always hash alike because every compared value is
    // included.
    return Hash(GetName()) ^ Hash((object)GetPart1()) ^ Hash((object)GetPart2()) ^ Hash(
      (object)GetPart3()) ^ Hash((object)GetPart4()) ^ Hash((object)GetPart5()) ^ Hash((
      object)GetPart6()) ^ Hash((object)GetPart7()) ^ Hash((object)GetPart8()) ^ Hash(
      (object)GetPart9()) ^ Hash(GetPart11()) ^ Hash(GetPart10());
  }
  public override bool Equals(CompositeKey other)
  {
    // Casting to object makes the name check a reference comparison, not a string-content
    // comparison, and it runs only after PartsEqual succeeds.
    return PartsEqual(other) && (object)GetName() == (object)other.GetName();
  }
}
