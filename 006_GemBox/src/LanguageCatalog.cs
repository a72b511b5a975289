/*
 * Process-wide single catalog, created eagerly in a static field and reached only through
 * GetInstance because the constructor is private. It returns two fixed names from resource
 * strings, exposes LanguageNameTable.ttl and ttm as string sequences, and builds a new CatalogItem
 * on each CreateItem call.
 */
using System.Text;

internal sealed class LanguageCatalog : IProducer<CatalogItem>, ICatalog
{
    private static readonly LanguageCatalog instance = new LanguageCatalog();

    private LanguageCatalog()
    {
    }

    public static LanguageCatalog GetInstance() => LanguageCatalog.instance;

    [System.Runtime.CompilerServices.SpecialName]
    public string PrimaryName() => ResourceStrings.GetString(-1865276114);

    [System.Runtime.CompilerServices.SpecialName]
    public string SecondaryName() => ResourceStrings.GetString(-1865275890);

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.IEnumerable<string> Names() => (System.Collections.Generic.IEnumerable<string>)LanguageNameTable.ttl;

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.IEnumerable<string> Aliases() => (System.Collections.Generic.IEnumerable<string>)LanguageNameTable.ttm;

    public CatalogItem CreateItem() => new CatalogItem();
}
