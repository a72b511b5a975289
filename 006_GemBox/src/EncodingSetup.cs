/*
 * Registers the code-page encoding provider when the module initializes, before other code in the
 * module runs.
 */
using System.Text;
using System.Runtime.CompilerServices;

internal static class EncodingSetup
{
	[ModuleInitializer]
	public static void RegisterEncodings()
	{
		Encoding.RegisterProvider( CodePagesEncodingProvider.Instance );
	}
}
