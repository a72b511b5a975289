/// <summary>
/// Cloning contract with a parameterless Clone and an overload that takes a deep flag.
/// </summary>
internal interface Border2
{
	object Clone();

	object Clone(bool deep);
}
