/*
 * A single shared descriptor that supplies a name, a display name and two string lists, and
 * creates fresh mapping entries and option objects on request.
 */
using System.Collections.Generic;

sealed class StandardFilterDescriptor : caf<ContentMapping, OptionalSettings>, ProviderBase<ContentMapping>, INamedResource, MultiPageEncoder
{
    /// <summary>
    /// The private constructor leaves GetInstance as the only way to get an instance, so every
    /// caller receives the same object.
    /// </summary>
    StandardFilterDescriptor()
    { }

    static readonly StandardFilterDescriptor instance = new StandardFilterDescriptor();

    public static StandardFilterDescriptor GetInstance()
    {
        return instance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string __nfb008d21d8277253dadf6006() => ResourceStrings.ResolveString(1898401259);

    [System.Runtime.CompilerServices.SpecialName]
    public string GetDisplayName() => ResourceStrings.ResolveString(1898403108);

    [System.Runtime.CompilerServices.SpecialName]
    public IEnumerable<string> GetTags() => SampleTables.aapj;

    [System.Runtime.CompilerServices.SpecialName]
    public IEnumerable<string> __n2657f68303b2eaaa4efce56a() => SampleTables.aapk;

    /// <summary>
    /// Each call returns a new object, so callers never share entries or options through this
    /// descriptor.
    /// </summary>
    public ContentMapping CreateEntry() => new ContentMapping();

    public OptionalSettings CreateOptions() => new OptionalSettings();
}
