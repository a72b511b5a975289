/*
 * A single generic Get<T>, where the caller picks the type of value returned.
 */
#nullable disable

interface IValueProvider
{
	T Get<T>();
}
