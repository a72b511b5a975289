/// <summary>
/// Declares a single validity check.
/// </summary>
internal interface IValidatable
{
    bool IsValid();
}
