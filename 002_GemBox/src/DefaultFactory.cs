/*
 * Registers one shared instance as the provider and, on request, builds raw bitmap images and
 * pixel storage; it reports no support for legacy mode.
 */
using System.Runtime.CompilerServices;

sealed class DefaultFactory : dvr, IValidatable
{
    public DefaultFactory()
    {
    }

    /// <summary>
    /// Register always passes this same instance, so repeated calls install the same object again.
    /// </summary>
    static readonly dvr instance = new DefaultFactory();

    [SpecialName]
    public bool SupportsLegacyMode()
    {
        return false;
    }

    public static void Register()
    {
        ProviderHub.SetProvider(instance);
    }

    public ValueBase CreateStream(int a, int b, byte[] c)
    {
        return new RawBitmapImage(a, b, c);
    }

    public ArrayStorage CreateObject(object a) => BitmapPixelData.FromObject(a);
}
