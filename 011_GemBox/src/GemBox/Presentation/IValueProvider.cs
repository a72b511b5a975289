/*
 * Covariant provider of one reference-type value, so IValueProvider<Derived> can pass as
 * IValueProvider<Base>.
 */
namespace GemBox.Presentation;

interface IValueProvider<out T> where T : class
{
	T GetValue();
}
