/*
 * Extends a paint source with a line style that can be read, set, or set as the default.
 */
#pragma warning disable CA1010  // Implement IEnumerable
internal interface CacheItem : IPaintSource
{
	ContentId GetLineStyle();

	void SetLineStyle(ContentId lineStyle);

	void SetDefaultLineStyle(ContentId lineStyle);
}
