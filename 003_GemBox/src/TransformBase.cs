/// <summary>
/// Builds a matrix that turns linear RGB into XYZ from the chromaticities of three primaries in the
/// key's second part and a target XYZ from its first part. Each primary becomes an XYZ vector with
/// Y fixed at 1, these rows are scaled so that input (1,1,1) lands exactly on the target, and the
/// result is returned for row-vector use with Vector3.Transform.
/// </summary>
internal abstract class TransformBase {
	protected TransformBase() {
	}

	public static System.Numerics.Matrix4x4 CreateRgbToXyzMatrix(CacheKey key) {
		TriangleVertices primaries = key.GetSecondKey();
		float redX = primaries.First().X;
		float greenX = primaries.Second().X;
		float blueX = primaries.Third().X;
		float redY = primaries.First().Y;
		float greenY = primaries.Second().Y;
		float blueY = primaries.Third().Y;

		// From chromaticity x, y with Y set to 1: X = x / y and Z = (1 - x - y) / y; for x 0.64, y
		// 0.33 this gives about 1.939 and 0.091. A y of 0 divides by zero.
		float redRatioX = redX / redY;
		float redRatioZ = (1f - redX - redY) / redY;
		float greenRatioX = greenX / greenY;
		float greenRatioZ = (1f - greenX - greenY) / greenY;
		float blueRatioX = blueX / blueY;
		float blueRatioZ = (1f - blueX - blueY) / blueY;

		// Rows hold red, green and blue, so a row vector (r, g, b) times this matrix sums the
		// three primary XYZ vectors weighted by r, g and b.
		System.Numerics.Matrix4x4 primaryMatrix = new System.Numerics.Matrix4x4() {
			M11 = redRatioX, M21 = greenRatioX, M31 = blueRatioX,
			M12 = 1f, M22 = 1f, M32 = 1f,
			M13 = redRatioZ, M23 = greenRatioZ, M33 = blueRatioZ,
			M44 = 1f
		};
		System.Numerics.Matrix4x4 inverse;
		System.Numerics.Matrix4x4.Invert(primaryMatrix, out inverse);
		// Solving s times the primary matrix equal to the target gives each primary's scale
		// factor.
		System.Numerics.Vector3 scale = System.Numerics.Vector3.Transform(key.GetFirstKey().ToVector3(), inverse);

		// Each primary row is multiplied by its factor, and Y takes the factor itself because it
		// was 1, so (1,1,1) now maps to the target.
		return new System.Numerics.Matrix4x4() {
			M11 = scale.X * redRatioX, M21 = scale.Y * greenRatioX, M31 = scale.Z * blueRatioX,
			M12 = scale.X, M22 = scale.Y, M32 = scale.Z,
			M13 = scale.X * redRatioZ, M23 = scale.Y * greenRatioZ, M33 = scale.Z * blueRatioZ,
			M44 = 1f
		};
	}
}
