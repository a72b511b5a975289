/// <summary>
/// Supplies display texts for one indexed resource descriptor, each override fetching a string from
/// StringTable by a fixed key.
/// </summary>
internal sealed class LabelProvider2 : ResourceDescriptor {
    public LabelProvider2(DefinitionContext context, int index) : base(context, index) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Title() {
        return StringTable.GetString(-1060853767);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Caption() {
        return StringTable.GetString(-1060854012);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string IndexedTitle() {
        // Appends the index number straight after the looked-up prefix, with no separator added
        // here; index 3 yields that prefix followed by "3".
        return StringTable.GetString(-1060853934) + GetIndex().ToString();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Tooltip() {
        return StringTable.GetString(-1060849476);
    }
}
