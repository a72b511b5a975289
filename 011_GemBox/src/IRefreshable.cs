/*
 * A single parameterless Refresh method that returns nothing to the caller.
 */
#nullable disable

interface IRefreshable
{
	void Refresh();
}
