/*
 * Element that owns a registry built with itself as owner, an enabled flag that defaults to true,
 * and settings kept in the inherited qew field.
 */
using System.Runtime.CompilerServices;

sealed class ConfigurableElement : Component, ContainerElement
{
    private readonly ElementListAdapter registry;
    private bool enabled;

    public ConfigurableElement(bool enabled = true)
    {
        registry = new(this);
        SetEnabled(enabled);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ElementListAdapter GetRegistry() => registry;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool GetEnabled() => enabled;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetEnabled(bool value) => enabled = value;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ContentBlockSet GetSettings() => qew;

    /// <summary>
    /// Returns the same qew as GetSettings, so base-class code sees whatever SetSettings last
    /// stored.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private protected override WrappedCollection __ndd7e089cfed7d7b9d56bc646() => qew;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void SetSettings(ContentBlockSet value) => qew = value;

    /// <summary>
    /// Returns a fixed DescriptorDefaults value whatever the element's state.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    BoxLayout ContainerElement.__nf82bd81e7559f869ba5a88e4() => DescriptorDefaults.aasg;
}
