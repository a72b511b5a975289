/// <summary>
/// Adds no members; it only binds SettingsHolder to PageCacheOptions and PageCacheItem.
/// </summary>
internal sealed class PageCacheWriter : SettingsHolder<PageCacheOptions, PageCacheItem>
{
    /// <summary>
    /// Hands the settings straight to the base constructor.
    /// </summary>
    public PageCacheWriter(PageCacheOptions settings) : base(settings)
    {
    }
}
