/*
 * Registers Element7 entries; the culture overload returns a RegistryEntry, and the other overload
 * returns nothing.
 */
using System.Globalization;

internal interface IRegistrar : IEntryLookup
{
	RegistryEntry Register(Element7 element, CultureInfo culture);

	void Register(Element7 element);
}
