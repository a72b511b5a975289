/// <summary>
/// Sign marking for a number: positive, negative or percentage.
/// </summary>
internal enum SignKind
{
	Positive,
	Negative,
	Percentage
}
