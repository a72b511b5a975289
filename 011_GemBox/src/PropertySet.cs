/*
 * Exposes one graphics style through six adapters, each created on first request and cached. All
 * six wrap the same style object. Each setter does not replace the cached adapter. It copies the
 * supplied adapter's values into the style through that adapter type's static copy method.
 * CopyProperties copies visibility, fill, hit-testing, picking, outline and color space from one
 * style to another. A null source resets the color space to the default.
 */
using System.Diagnostics;

internal sealed class PropertySet
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IGraphicsStyle style;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private GeometryAdapter firstPart;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SecondPartAdapter secondPart;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ThirdPartAdapter thirdPart;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FourthPartAdapter fourthPart;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FifthPartAdapter fifthPart;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SettingsAdapter sixthPart;

    internal PropertySet(IGraphicsStyle graphicsStyle)
    {
        style = graphicsStyle;
    }

    public GeometryAdapter FirstPart()
    {
        // The adapter is built once and the same instance is returned on every later call, so all
        // callers share one view of the style.
        return firstPart ?? (firstPart = new GeometryAdapter(style));
    }

    public void FirstPart(GeometryAdapter value)
    {
        // Values are written into the underlying style; the cached adapter field is left as it is.
        GeometryAdapter.CopyPropertiesFrom(style, value);
    }

    public SecondPartAdapter SecondPart()
    {
        return secondPart ?? (secondPart = new SecondPartAdapter(style));
    }

    public void SecondPart(SecondPartAdapter value)
    {
        SecondPartAdapter.CopyPropertiesFrom(style, value);
    }

    public ThirdPartAdapter ThirdPart()
    {
        return thirdPart ?? (thirdPart = new ThirdPartAdapter(style));
    }

    public void ThirdPart(ThirdPartAdapter value)
    {
        ThirdPartAdapter.CopyPropertiesFrom(style, value);
    }

    public FourthPartAdapter FourthPart()
    {
        return fourthPart ?? (fourthPart = new FourthPartAdapter(style));
    }

    public void FourthPart(FourthPartAdapter value)
    {
        FourthPartAdapter.CopyPropertiesFrom(style, value);
    }

    public FifthPartAdapter FifthPart()
    {
        return fifthPart ?? (fifthPart = new FifthPartAdapter(style));
    }

    public void FifthPart(FifthPartAdapter value)
    {
        FifthPartAdapter.CopyPropertiesFrom(style, value);
    }

    internal SettingsAdapter SixthPart()
    {
        return sixthPart ?? (sixthPart = new SettingsAdapter(style));
    }

    internal void SixthPart(SettingsAdapter value)
    {
        // Unlike the other setters, only the color space is copied from the supplied adapter.
        SettingsAdapter.CopyColorSpace(style, value);
    }

    /// <summary>
    /// When source is null, only the color space is reset to ColorSpace3.Default; the other target
    /// properties keep their current values.
    /// </summary>
    internal static void CopyProperties(IGraphicsStyle target, IGraphicsStyle source)
    {
        ColorSpace3 colorSpace;
        if (source != null)
        {
            target.IsVisible(source.IsVisible());
            target.Fill(source.Fill());
            target.IsHitTestable(source.IsHitTestable());
            target.IsPickable(source.IsPickable());
            target.Outline(source.Outline());

            var targetDocument = target.GetStyle();
            var sourceDocument = source.GetStyle();
            // Styles from different documents cannot share a color space directly, so it is cloned
            // through a link created from the target's document to the source's.
            if (!ReferenceEquals(targetDocument, sourceDocument))
            {
                colorSpace = source.ColorSpace().CloneForLink(targetDocument.CreateLink(sourceDocument));
            }
            else
            {
                // Within one document the source's state is synced first, and then its color space
                // object is assigned as it is.
                GraphicsStateExtensions.SyncState((ColorRange)source);
                colorSpace = source.ColorSpace();
            }
        }
        else
        {
            colorSpace = ColorSpace3.Default;
        }

        target.ColorSpace(colorSpace);
    }

    internal static void CopyProperties(IGraphicsStyle target, PropertySet source)
    {
        // A null PropertySet is passed on as a null style, so the target gets the default color
        // space.
        CopyProperties(target, source != null ? source.style : null);
    }
}
