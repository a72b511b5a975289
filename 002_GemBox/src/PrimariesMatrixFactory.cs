/*
 * Builds an RGB-to-XYZ matrix from the three primaries of mode.GetDomain() and the vector from
 * mode.GetCurve().anra(). It uses the row-vector convention of System.Numerics, so each primary
 * occupies a row.
 */
using System.Numerics;

internal abstract class PrimariesMatrixFactory
{
	protected PrimariesMatrixFactory()
	{
	}

	public static Matrix4x4 CreateRgbToXyzMatrix(RenderMode mode)
	{
		TripleKey2 primaries = mode.GetDomain();
		float item = primaries.GetFirst().ahfj;
		float item1 = primaries.GetSecond().ahfj;
		float item2 = primaries.GetThird().ahfj;
		float item11 = primaries.GetFirst().ahfk;
		float item21 = primaries.GetSecond().ahfk;
		float item22 = primaries.GetThird().ahfk;
		// Each primary becomes the row (ahfj / ahfk, 1, (1 - ahfj - ahfk) / ahfk), which is the
		// xyY-to-XYZ conversion with luminance 1.
		float item3 = item / item11;
		float item12 = (1f - item) - item11;
		float item23 = item12 / item11;
		float item4 = item1 / item21;
		float item13 = (1f - item1) - item21;
		float item24 = item13 / item21;
		float item5 = item2 / item22;
		float item14 = (1f - item2) - item22;
		float item25 = item14 / item22;
		Matrix4x4 matrix4x4 = new Matrix4x4(item3, 1f, item23, 0f, item4, 1f, item24, 0f, item5, 1f, item25, 0f, 0f, 0f, 0f, 1f);
		Matrix4x4 value;
		Matrix4x4.Invert(matrix4x4, out value);
		// Transforming the anra vector by the inverse gives one scale factor per primary, chosen
		// so that the three scaled rows sum to that vector.
		Vector3 vector3 = Vector3.Transform(mode.GetCurve().anra(), value);
		// Each row is scaled by its own factor. The fourth row and column stay identity, so the
		// matrix acts only on the three components.
		return new Matrix4x4(vector3.X * item3, vector3.X, vector3.X * item23, 0f, vector3.Y * item4, vector3.Y, vector3.Y * item24, 0f, vector3.Z * item5, vector3.Z, vector3.Z * item25, 0f, 0f, 0f, 0f, 1f);
	}
}
