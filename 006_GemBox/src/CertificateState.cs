/// <summary>
/// Certificate states.
/// </summary>
internal enum CertificateState
{
    None = 0,
    Created = 1,
    Approved = 2,
    /// <summary>
    /// CreatedAndApproved is 3, which equals Created | Approved.
    /// </summary>
    CreatedAndApproved = 3
}
