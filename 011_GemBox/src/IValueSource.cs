/*
 * Extends ffp and gbo with one parameterless member returning the type argument T0.
 */
#nullable disable

interface IValueSource<T0> : ffp, gbo
{
	T0 __n8144f6009a5b97ba10e6cd57();
}
