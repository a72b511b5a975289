/// <summary>
/// Process-wide singleton, reached through GetInstance, that supplies a label, a title, primary and
/// secondary name lists taken from Signature, and default PrintSettings and SecondarySettings
/// objects.
/// </summary>
internal sealed class DefaultProvider2 : IDualSource<PrintSettings, SecondarySettings>, IKeyedSource<PrintSettings>, IStringList, IValidatable {
    private DefaultProvider2() {
    }
    static readonly DefaultProvider2 instance = new DefaultProvider2();
    public static DefaultProvider2 GetInstance() {
        return instance;
    }
    public string GetLabel() {
        return StringTable.GetLabel(-535590139);
    }
    public string GetTitle() {
        return StringTable.GetLabel(-535590709);
    }
    public System.Collections.Generic.IEnumerable<string> GetPrimaryNames() {
        return Signature.PrimaryNames;
    }
    public System.Collections.Generic.IEnumerable<string> GetSecondaryNames() {
        return Signature.SecondaryNames;
    }
    public PrintSettings GetValue() {
        // Creates a new object on each call, so a caller that changes the returned settings does
        // not affect what later callers receive.
        return new PrintSettings();
    }
    public SecondarySettings GetSecondary() {
        return new SecondarySettings();
    }
}
