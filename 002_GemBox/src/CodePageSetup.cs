/// <summary>
/// Makes legacy code-page encodings available by registering their provider when the module loads.
/// </summary>
internal static class CodePageSetup
{
    [System.Runtime.CompilerServices.ModuleInitializer]
    public static void RegisterCodePages()
    {
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
    }
}
