/*
 * Holds a page's layout, style, enabled flag and optional content factory, and wraps itself in a
 * PageStateView when a view state is requested.
 */
using System;

#nullable disable
internal class PageCacheState : PageCacheBase
{
  public PageLayout GetLayout() => this.aprz;

  public void SetLayout(PageLayout value) => this.aprz = value;

  public PageStyle GetStyle() => this.apsa;

  public void SetStyle(PageStyle value) => this.apsa = value;

  public bool IsEnabled() => this.apsb;

  public void SetEnabled(bool value) => this.apsb = value;

  /// <summary>
  /// With no factory set, each call returns a new empty PageContent; otherwise the factory runs on
  /// every call.
  /// </summary>
  public PageContent BuildContent() => this.apry == null ? new PageContent() : this.apry();

  public void SetContentFactory(Func<PageContent> value) => this.apry = value;

  public override ViewState CreateViewState() => new PageStateView(this);
}
