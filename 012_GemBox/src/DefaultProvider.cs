/*
 * Describes one format through a shared singleton: it reports the media type and file extension,
 * exposes two resource name sets, and creates fresh PixelOptions.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class DefaultProvider : ProviderBase<PixelOptions>, FormatKey
{
    private static readonly DefaultProvider instance = new DefaultProvider();

    public static DefaultProvider GetInstance()
    {
        return DefaultProvider.instance;
    }

    [SpecialName]
    public string Label()
    {
        return "application/eps";
    }

    [SpecialName]
    public string Title()
    {
        return ".eps";
    }

    [SpecialName]
    public IEnumerable<string> __n3d91a53d0addd12da47aff72()
    {
        return (IEnumerable<string>) ResourceNames.andy;
    }

    [SpecialName]
    public IEnumerable<string> __n479fd661cf9cf076bebe9881()
    {
        return (IEnumerable<string>) ResourceNames.andz;
    }

    /// <summary>
    /// Returns a new instance on every call, so callers never share options.
    /// </summary>
    public PixelOptions CreateItem()
    {
        return new PixelOptions();
    }
}
