/// <summary>
/// Exposes one shared instance that supplies a label, a title and the primary and secondary name
/// lists for a function group, read from StringTable and ReservedNames. The private constructor
/// leaves GetInstance as the only source of the group, while GetValue builds a new DefaultFunction
/// on every call.
/// </summary>
internal sealed class DefaultFunctionGroup : IKeyedSource<DefaultFunction>, IStringList {
    private DefaultFunctionGroup() {}

    private static readonly DefaultFunctionGroup instance = new DefaultFunctionGroup();

    public static DefaultFunctionGroup GetInstance() {
        return instance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetLabel() {
        return StringTable.GetLabel(-535588569);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetTitle() {
        return StringTable.GetLabel(-535589410);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.IEnumerable<string> GetPrimaryNames() {
        return ReservedNames.PrimaryNames;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.IEnumerable<string> GetSecondaryNames() {
        return ReservedNames.SecondaryNames;
    }

    public DefaultFunction GetValue() {
        return new DefaultFunction();
    }
}
