/*
 * Runs once when the module loads and registers the code-pages provider, so Encoding.GetEncoding
 * can return code-page encodings.
 */
using System.Runtime.CompilerServices;
using System.Text;

#nullable enable

internal static class ModuleSetup
{
    [ModuleInitializer]
    public static void RegisterEncodings() =>
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
}
#nullable restore
