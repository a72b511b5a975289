#pragma warning disable CS0108
#nullable enable

internal interface IRegistry : IResolver {
RegistryEntry Read(string p0);
RegistryEntry Read(string p0, out FontVariant p1);
RegistryEntry Read(System.IO.Stream p0);
RegistryEntry Read(System.IO.Stream p0, out FontVariant p1);
System.Collections.Generic.IEnumerable<RegistryEntry> ReadAll(string p0);
System.Collections.Generic.IEnumerable<RegistryEntry> ReadAll(string p0, out System.Collections.Generic.IEnumerable<FontVariant> p1);
System.Collections.Generic.IEnumerable<RegistryEntry> ReadAll(System.IO.Stream p0);
System.Collections.Generic.IEnumerable<RegistryEntry> ReadAll(System.IO.Stream p0, out System.Collections.Generic.IEnumerable<FontVariant> p1);
RegistryEntry Read(string p0, System.Globalization.CultureInfo p1);
RegistryEntry Read(string p0, System.Globalization.CultureInfo p1, out FontVariant p2);
RegistryEntry Read(System.IO.Stream p0, System.Globalization.CultureInfo p1);
RegistryEntry Read(System.IO.Stream p0, System.Globalization.CultureInfo p1, out FontVariant p2);
System.Collections.Generic.IEnumerable<RegistryEntry> ReadAll(string p0, System.Globalization.CultureInfo p1);
System.Collections.Generic.IEnumerable<RegistryEntry> ReadAll(string p0, System.Globalization.CultureInfo p1, out System.Collections.Generic.IEnumerable<FontVariant> p2);
System.Collections.Generic.IEnumerable<RegistryEntry> ReadAll(System.IO.Stream p0, System.Globalization.CultureInfo p1);
System.Collections.Generic.IEnumerable<RegistryEntry> ReadAll(System.IO.Stream p0, System.Globalization.CultureInfo p1, out System.Collections.Generic.IEnumerable<FontVariant> p2);
}
