/// <summary>
/// Association kind of a descriptor.
/// </summary>
internal enum DescriptorOptions
{
    /// <summary>
    /// None is 0, so it is also the value of an unset field.
    /// </summary>
    None = 0,
    Associated = 1,
    Unassociated = 2
}
