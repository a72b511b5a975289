using System;

/// <summary>
/// Container base that holds a style set, a transform, an interactive switch and an optional
/// content factory, and is laid out by ContainerLayout.
/// </summary>
internal class ConfigurableContainer : ContainerBase
{
    private Func<ebd> contentFactory;
    private gow styleSet;
    private fko transform;
    private bool interactive;

    public ConfigurableContainer() { }

    public gow GetStyleSet() { return styleSet; }
    public void SetStyleSet(gow a) { styleSet = a; }

    public fko GetTransform() { return transform; }
    public void SetTransform(fko a) { transform = a; }

    public bool IsInteractive() { return interactive; }
    public void SetInteractive(bool a) { interactive = a; }

    /// <summary>
    /// With no factory, each call returns a new empty ebd; with one, every call runs the factory
    /// again, and nothing is cached.
    /// </summary>
    public ebd GetContent() { return contentFactory == null ? new ebd() : contentFactory(); }
    public void SetContentFactory(Func<ebd> a) { contentFactory = a; }

    public override LayoutFactory CreateLayout()
    {
        return new ContainerLayout(this);
    }
}
