/*
 * Resolves a font name to a stream source.
 */
using System.Runtime.CompilerServices;

internal interface ResourceResolver
{
	StreamSource2 Resolve(string fontName);
}
