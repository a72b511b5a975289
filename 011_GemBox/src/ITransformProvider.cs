#pragma warning disable CS0108
#nullable enable

internal interface ITransformProvider {
void SetVisible(bool p0);
Bounds3 GetBounds();
System.Numerics.Matrix3x2 GetTransform();
}
