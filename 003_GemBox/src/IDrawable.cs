/// <summary>
/// Drawable item that can be enabled or disabled and exposes its clip region and 2D transform.
/// </summary>
internal interface IDrawable
{
    #region Methods

    void SetEnabled(bool p0);
    ClipRegion GetClipRegion();
    System.Numerics.Matrix3x2 GetTransform();

    #endregion
}
