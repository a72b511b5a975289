/*
 * One parameterless test, IsSatisfied, returning true or false for the implementer's own
 * condition.
 */
#nullable disable


interface IConditionalCheck
{
	bool IsSatisfied();
}
