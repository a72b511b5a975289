#pragma warning disable CS0108
#nullable enable

internal interface IEntryLookup {
/// <summary>
/// When this returns true, p3 is not null; when it returns false, p3 may be null.
/// </summary>
bool TryParse(string p0, System.Globalization.CultureInfo p1, RegistryKey2 p2, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Element7 p3);
System.Collections.Generic.IEnumerable<Element7> ParseAll(string p0, System.Globalization.CultureInfo p1);
System.Collections.Generic.IEnumerable<RegistryKey2> ParseNames(string p0, System.Globalization.CultureInfo p1);
System.Collections.Generic.IEnumerator<Element7> GetResultEnumerator();
}
