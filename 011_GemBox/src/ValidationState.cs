/// <summary>
/// Validation result: NotSet by default, then Invalid, InvalidEncoding, or Correct.
/// </summary>
internal enum ValidationState : int
{
    NotSet = 0,
    Invalid = 1,
    InvalidEncoding = 2,
    Correct = 3,
}
