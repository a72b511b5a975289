/// <summary>
/// Holds a name, a locale and a numeric id; the locale and id are fixed at construction, and only
/// the name can be replaced.
/// </summary>
internal sealed class NameRecord
{
private string name;
private readonly string locale;
private readonly int nameId;
public NameRecord(string name, string locale, int nameId)
{
SetName(name);
this.locale = locale;
this.nameId = nameId;
}
public string GetName() => name;
public void SetName(string value) => name = value;
public string GetLocale() => locale;
public int GetNameId() => nameId;
}
