/// <summary>
/// CreatedAndApproved has the value 3, which equals Created | Approved, though no Flags attribute
/// is declared.
/// </summary>
internal enum KeyAlgorithm
{
    None,
    Created,
    Approved,
    CreatedAndApproved
}
