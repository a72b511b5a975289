/// <summary>
/// A single boolean check of whether the object is valid.
/// </summary>
internal interface IValidatable
{
	bool IsValid();
}
