/// <summary>
/// Named, titled item that exposes hidden and locked flags.
/// </summary>
internal interface StreamSource2
{
	string GetName();

	string GetTitle();

	bool IsHidden();

	bool IsLocked();
}
