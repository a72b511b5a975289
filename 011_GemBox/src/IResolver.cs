/*
 * Looks up RegistryEntry items by name, optionally within a CultureInfo. Each Get has a TryGet
 * twin that returns success as a bool and the entry through an out parameter.
 */
using System.Collections.Generic;
using System.Globalization;

internal interface IResolver
{
    IEnumerable<RegistryEntry> GetAll();

    RegistryEntry Get(string name);

    bool TryGet(string name, out RegistryEntry entry);

    IEnumerable<RegistryEntry> GetAllForCulture(CultureInfo culture);

    RegistryEntry Get(string name, CultureInfo culture);

    bool TryGet(string name, CultureInfo culture, out RegistryEntry entry);
}
