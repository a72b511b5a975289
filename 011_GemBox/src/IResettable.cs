/*
 * One parameterless void member; callers get no result back from it.
 */
#nullable disable

interface IResettable
{
	void __n81c8ba641561f4d9a67b03fc();
}
