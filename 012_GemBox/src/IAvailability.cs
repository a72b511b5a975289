/// <summary>
/// Declares a single availability query.
/// </summary>
internal interface IAvailability
{
    bool IsAvailable();
}
