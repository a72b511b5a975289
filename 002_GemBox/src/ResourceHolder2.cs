/// <summary>
/// Holds a single ImageDecodeSettings value, unset until SetResource is called; the getter returns
/// whatever was last stored, unchecked.
/// </summary>
internal sealed class ResourceHolder2
{
    #region Fields

    private ImageDecodeSettings resource;

    #endregion
    #region Constructors/Destructors

    public ResourceHolder2()
    {
    }
    #endregion
    #region Methods

    public ImageDecodeSettings GetResource() => this.resource;

    public void SetResource(ImageDecodeSettings value) => this.resource = value;

    #endregion
}
