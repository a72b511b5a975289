/// <summary>
/// Serializable WorkbookException subtype whose four constructors pass the message and inner
/// exception unchanged to the base.
/// </summary>
[System.Serializable]
internal sealed class ApplicationFailure : WorkbookException
{
	public ApplicationFailure()
	{
	}

	public ApplicationFailure(string message)
		: base(message)
	{
	}

	public ApplicationFailure(System.Exception inner)
		: base(inner)
	{
	}

	public ApplicationFailure(string message, System.Exception inner)
		: base(message, inner)
	{
	}
}
