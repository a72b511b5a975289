using System.Numerics;

/// <summary>
/// Object with bounds and a transform.
/// </summary>
internal interface IBounded
{
    void SetVisible(bool visible);

    /// <summary>
    /// Bounds and matrix come from separate calls.
    /// </summary>
    Bounds GetBounds();

    Matrix3x2 GetMatrix();
}
