/*
 * Copies the key's alib value into the version parameter, then returns null if it is positive or a
 * fixed table string otherwise.
 */
using System.Runtime.CompilerServices;

internal sealed class FallbackTextProvider : TextProviderBase {
	protected override string __n447c43d6147dffedec185263(bool authenticationOnly, djo documentKey, cgu id, ref mz byteArray, ref string prefix, ref string suffix, ref int version)
	{
		version = documentKey.alib;
		if (version > 0)
		{
			return null;
		}
		return StringTable.aowo(1961826755);
	}
}
