/// <summary>
/// Three count rules, with Multiple as the default value 0.
/// </summary>
internal enum CountConstraint
{
    Multiple,
    AtLeast,
    Exactly
}
