internal sealed partial class PageCacheHost : ResourceBase, IResourceHandler
{
  public PageCacheHost()
  {
    // Assigned first because GetBridge on the next line only returns this field, so reversing the
    // two steps would pass azyu null instead of the bridge built around this host.
    rkm = new ResourceBridge(this);
    azyu((IBridgeTarget)GetBridge());
  }

  [System.Runtime.CompilerServices.SpecialName]
  public ResourceBridge GetBridge()
  {
    return rkm;
  }

  public CacheSession GetSession()
  {
    return rkl;
  }

  public void SetSession(CacheSession session)
  {
    rkl = session;
  }

  public bool IsEnabled()
  {
    return rkn;
  }

  public void SetEnabled(bool enabled)
  {
    rkn = enabled;
  }
}
