/*
 * A single shared factory, reachable only through GetInstance because the constructor is private.
 * It reports a provider name, an alternative name and the supported filter and subfilter name
 * lists, and builds SignatureProvider objects.
 */
using System.Collections.Generic;

internal sealed class SignatureProviderFactory : IFactory<SignatureProvider>, IDocumentNode {
#nullable enable
    private SignatureProviderFactory() {

    }

    private static readonly SignatureProviderFactory instance = new();

    public static SignatureProviderFactory GetInstance() {
        return instance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string ProviderName() {
        return StringTable.GetString(-1060733757);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string ProviderAltName() {
        return StringTable.GetString(-1060734148);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IEnumerable<string> SupportedFilters() {
        return NameTables.SignatureFilters;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IEnumerable<string> SupportedSubFilters() {
        return NameTables.SignatureSubFilters;
    }

    public SignatureProvider Create() {
        // Returns a new provider on every call; only the factory itself is shared.
        return new SignatureProvider();
    }
#nullable disable
}
