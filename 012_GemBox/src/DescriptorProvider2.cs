/// <summary>
/// Supplies one shared provider for Descriptor3 objects: a display name and description read from
/// the string resources, primary and secondary key names from KnownKeyNames, and a factory. The
/// private constructor leaves Instance as the only way to reach it.
/// </summary>
internal sealed class DescriptorProvider2 : ProviderBase<Descriptor3>, FormatKey
{
    private DescriptorProvider2()
    {
    }

    private static readonly DescriptorProvider2 _singleton = new DescriptorProvider2();

    public static DescriptorProvider2 Instance()
    {
        return _singleton;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetDisplayName()
    {
        return StringResources.GetString(1104319255);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetDescription()
    {
        return StringResources.GetString(1104320383);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.IEnumerable<string> GetPrimaryNames()
    {
        return KnownKeyNames.PrimaryNames;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.Generic.IEnumerable<string> GetSecondaryNames()
    {
        return KnownKeyNames.SecondaryNames;
    }
    // Factory methods.

    public Descriptor3 CreateInstance()
    {
        // Each call returns a new, separate Descriptor3.
        return new Descriptor3();
    }
}
