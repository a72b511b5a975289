/// <summary>
/// Holds an immutable ushort code and string name, both set by the constructor and read back
/// through the two getters.
/// </summary>
internal sealed class CodeName {
    private readonly ushort code;
    private readonly string name;
    internal CodeName(ushort code, string name) {
        this.name = name;
        this.code = code;
    }
    public ushort GetCode() => code;
    public string GetName() => name;
}
