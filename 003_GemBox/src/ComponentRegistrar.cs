/*
 * Registers image save options, image load options and an image format handler with the
 * configuration's services, keyed by the shared FormatProvider instance.
 */
#pragma warning disable 1591

internal sealed class ComponentRegistrar : ComponentRegistrarBase
{
    public ComponentRegistrar()
    {
    }

    public void Register(Configuration configuration)
    {
        configuration.GetServices().AddSaveOptions(FormatProvider.GetInstance(), new ImageSaveOptions());
        configuration.GetServices().AddLoadOptions(FormatProvider.GetInstance(), new ImageLoadOptions());
        configuration.GetServices().AddFormat(new ImageFormatHandler());
    }
}
